/*
 * Supplies pass-through converters when the output type is the input type or can be assigned from
 * it, such as string to object. Search tests assignability and then calls GetConverter.
 * GetConverter closes _AlreadyCompatibleConverter over the type pair and returns that pair's
 * static Instance, so each pair shares one converter object. The converter only casts through
 * object, so it reports CanFail false.
 */
using System;
using System.Reflection;

namespace Jalmevia.ExpandableContainers.Conversion.Searchers
{
    public sealed class AlreadyCompatibleConverterSearcher : IConverterSearcher
    {
        private AlreadyCompatibleConverterSearcher() { }
        public static readonly AlreadyCompatibleConverterSearcher Instance = new AlreadyCompatibleConverterSearcher();

        /// <summary>
        /// Among the searchers here, this sits between the delegate searcher's -1000 and the enum
        /// searcher's 0.
        /// </summary>
        public decimal DefaultPriority
        {
            get { return -100; }
        }

        public void Search(ISearchConverterArgs args)
        {
            Type inputType = args.InputType;
            Type outputType = args.OutputType;
            // When the types are unrelated, args.Converter is left untouched so that another
            // searcher can supply one.
            if (outputType.GetTypeInfo().IsAssignableFrom(inputType.GetTypeInfo()))
            {
                args.Converter = GetConverter(inputType, outputType);
            }
        }

        /// <summary>
        /// Gets a converter to convert values of type <paramref name="inputType"/>
        /// </summary>                
        public static IConverter GetConverter(Type inputType, Type outputType)
        {
            if (inputType == null) throw new ArgumentNullException("inputType");
            if (outputType == null) throw new ArgumentNullException("outputType");
            if (!outputType.GetTypeInfo().IsAssignableFrom(inputType.GetTypeInfo())) // http://stackoverflow.com/questions/1750918/checking-if-one-system-type-can-be-set-to-another-i-e-isassignablefrom
                throw new ArgumentException
                    ("outputType must already support the inputType (that is, inputType must be outputType or any of its subclasses).");

            // MakeGenericType also enforces the TInput : TOutput constraint. For string and object
            // it yields _AlreadyCompatibleConverter<string, object>.
            Type fixedArgumentsType = typeof(_AlreadyCompatibleConverter<,>).MakeGenericType(new Type[] { inputType, outputType });

            var fi = fixedArgumentsType.GetRuntimeField("Instance");

            // Reading Instance through reflection runs that closed type's static initializer,
            // which creates its singleton on the first request.
            return (IConverter)fi.GetValue(null);
        }
    }

    internal sealed class _AlreadyCompatibleConverter<TInput, TOutput> :
        ConverterBase<TInput, TOutput>
    where TInput : TOutput
    {
        public _AlreadyCompatibleConverter() { }

        public static readonly _AlreadyCompatibleConverter<TInput, TOutput> Instance = new _AlreadyCompatibleConverter<TInput, TOutput>();

        public override bool CanFail
        {
            get { return false; }
        }

        public override TOutput Convert(TInput value)
        {
            // The cast through object boxes value types and leaves references as they are, so a
            // string returned as object is the same reference.
            return (TOutput)(object)value;
        }

        public override TOutput TryConvert(TInput value, out bool succeeded)
        {
            succeeded = true;
            return (TOutput)(object)value;
        }
    }
}
