/*
 * Wraps a Func<TInput, TOutput> as a converter whose only failures are the exceptions the delegate
 * throws.
 */
using System;

namespace Jalmevia.ExpandableContainers.Conversion.Converters
{
    public sealed class ConverterFromDelegate<TInput, TOutput> :
        ConverterBase<TInput, TOutput>
    {
        private readonly Func<TInput, TOutput> _converter;

        public ConverterFromDelegate(Func<TInput, TOutput> converter)
        {
            _converter = converter;
        }

        public override bool CanFail
        {
            get { return true; }
        }

        /// <summary>
        /// Any exception from the delegate is caught and reported as succeeded false with
        /// default(TOutput), for example 0 for an int output. Convert lets the same exception
        /// propagate instead.
        /// </summary>
        public override TOutput TryConvert(TInput input, out bool succeeded)
        {
            try
            {
                succeeded = true;
                return _converter(input);
            }
            catch
            {
                succeeded = false;
                return default(TOutput);
            }
        }

        public override TOutput Convert(TInput input)
        {
            return _converter(input);
        }
    }
}
