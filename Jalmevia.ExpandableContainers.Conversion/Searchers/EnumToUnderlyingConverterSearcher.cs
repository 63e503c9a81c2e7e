/*
 * Converts an enum value to its underlying integral type, such as a byte-backed enum to byte. The
 * searcher matches only when the requested output is exactly the underlying type, so asking this
 * searcher for int from a byte-backed enum finds nothing. The converter for each pair compiles an
 * expression-tree conversion once, in its static constructor, and reuses it on every call.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace Jalmevia.ExpandableContainers.Conversion.Searchers
{
    public sealed class EnumToUnderlyingConverterSearcher : IConverterSearcher
    {
        private EnumToUnderlyingConverterSearcher() { }
        public static readonly EnumToUnderlyingConverterSearcher Instance = new EnumToUnderlyingConverterSearcher();

        public decimal DefaultPriority
        {
            get { return 0; }
        }

        public void Search(ISearchConverterArgs args)
        {
            var inputType = args.InputType;
            var outputType = args.OutputType;

            if (inputType.GetTypeInfo().IsEnum == false)
                return;

            Type underlyingEnumType = Enum.GetUnderlyingType(inputType);
            // Example: for an enum declared with base type short, only a request for short gets a
            // converter, and args is left unchanged for any other output type.
            if (outputType == underlyingEnumType)
            {
                Type converterType = typeof(_EnumToUnderlyingConverter<,>).MakeGenericType(new Type[] { inputType, outputType });

                FieldInfo instanceField = converterType.GetRuntimeField("Instance");
                args.Converter = (IConverter)instanceField.GetValue(null);
            }
        }
    }

    internal sealed class _EnumToUnderlyingConverter<TEnum, TUnderlying> : ConverterBase<TEnum, TUnderlying>
    {
        public static readonly _EnumToUnderlyingConverter<TEnum, TUnderlying> Instance = new _EnumToUnderlyingConverter<TEnum, TUnderlying>();

        private static readonly Func<TEnum, TUnderlying> _delegate;
        /// <summary>
        /// Instance is created by its field initializer before this body runs. A mismatched type
        /// pair throws here, which appears as a TypeInitializationException on first use of the
        /// closed type. For an enum member whose value is 2, the compiled delegate returns 2.
        /// </summary>
        static _EnumToUnderlyingConverter()
        {
            if (typeof(TEnum).GetTypeInfo().IsEnum == false)
                throw new InvalidOperationException("TEnum should be an enum type.");

            if (Enum.GetUnderlyingType(typeof(TEnum)) != typeof(TUnderlying))
                throw new InvalidOperationException("TUnderlying should be the TEnum underlying type.");

            var parameter = Expression.Parameter(typeof(TEnum));
            UnaryExpression converted = Expression.Convert(parameter, typeof(TUnderlying));
            Expression<Func<TEnum, TUnderlying>> lambda = Expression.Lambda<Func<TEnum, TUnderlying>>(converted, parameter);
            _delegate = lambda.Compile();
        }

        /// <summary>
        /// Exposes the compiled conversion for callers that want the Func itself rather than the
        /// converter.
        /// </summary>
        public static Func<TEnum, TUnderlying> Delegate
        {
            get { return _delegate; }
        }

        public override bool CanFail
        {
            // The conversion never fails, because every enum value is stored in its own underlying
            // type.
            get { return false; }
        }

        public override TUnderlying Convert(TEnum value)
        {
            return _delegate(value);
        }

        public override TUnderlying TryConvert(TEnum value, out bool succeeded)
        {
            succeeded = true;
            return _delegate(value);
        }
    }
}
