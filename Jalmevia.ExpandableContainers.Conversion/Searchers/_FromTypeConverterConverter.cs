using System;
using System.Globalization;

namespace Jalmevia.ExpandableContainers.Conversion.Searchers
{
    /// <summary>
    /// Converts through the TypeConverters that <see cref="FromTypeDescriptorConverterSearcher"/>
    /// finds: the input type's converter where it can convert to TOutput, else the output type's
    /// converter, in the invariant culture. TypeConverter is reached through dynamic, so no
    /// System.ComponentModel type is named.
    /// </summary>
    internal sealed class _FromTypeConverterConverter<TInput, TOutput> : ConverterBase<TInput, TOutput>
    {
        private _FromTypeConverterConverter() { }

        public static readonly _FromTypeConverterConverter<TInput, TOutput> Instance = new _FromTypeConverterConverter<TInput, TOutput>();

        public override bool CanFail
        {
            get { return true; }
        }

        public override TOutput Convert(TInput input)
        {
            var getConverter = FromTypeDescriptorConverterSearcher.Instance._getConverter;

            dynamic inputTypeConverter = getConverter(typeof(TInput));
            if (inputTypeConverter != null && inputTypeConverter.CanConvertTo(typeof(TOutput)))
                return (TOutput)inputTypeConverter.ConvertTo(null, CultureInfo.InvariantCulture, input, typeof(TOutput));

            dynamic outputTypeConverter = getConverter(typeof(TOutput));
            return (TOutput)outputTypeConverter.ConvertFrom(null, CultureInfo.InvariantCulture, input);
        }

        public override TOutput TryConvert(TInput input, out bool succeeded)
        {
            try
            {
                succeeded = true;
                return Convert(input);
            }
            catch
            {
                succeeded = false;
                return default(TOutput);
            }
        }
    }
}
