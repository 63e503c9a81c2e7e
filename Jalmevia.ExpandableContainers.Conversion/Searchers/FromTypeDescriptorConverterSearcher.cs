/*
 * Finds the runtime's TypeDescriptor.GetConverter by reflection and uses it to decide whether a
 * converter pair exists between two types. The static constructor builds a delegate for that
 * method once and stores it in the shared Instance. Search asks the delegate for a converter on
 * both the input and output types, and sets the result from a generic converter type closed over
 * the pair.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;
using static System.Linq.Expressions.Expression;

namespace Jalmevia.ExpandableContainers.Conversion.Searchers {
    // Note: Windows Phone 8 (WP8) can't use TypeConverter, so we must use this second approach
    // (well, actually we could use reflected TypeDescriptor.GetConverter, however it also is not available on WP8)

    public sealed class FromTypeDescriptorConverterSearcher : IConverterSearcher {
        public static readonly FromTypeDescriptorConverterSearcher Instance;

        static FromTypeDescriptorConverterSearcher() {
            var uriKind = typeof(UriKind);
            var assembly = uriKind.GetTypeInfo().Assembly;

            // Looked up by name in the assembly that holds UriKind; if it is absent, or
            // GetConverter is not static, the constructor returns early and Instance stays null.
            var typeDescriptorType = assembly.GetType("System.ComponentModel.TypeDescriptor");
            if (typeDescriptorType == null)
                return;

            var methodInfo = typeDescriptorType.GetRuntimeMethod("GetConverter", new[] { typeof(Type) });
            if (methodInfo == null || !methodInfo.IsStatic)
                return;

            var paramType = Parameter(typeof(System.Type), "type");
            var callMethod = Call(methodInfo, paramType);

            // Compiling the expression tree gives a direct delegate call instead of
            // MethodInfo.Invoke on every lookup.
            var lambda = Lambda<Func<Type,object>>(callMethod, paramType);
            Instance = new FromTypeDescriptorConverterSearcher(lambda.Compile());
        }

        private FromTypeDescriptorConverterSearcher(Func<Type, object> getConverter) {
            _getConverter = getConverter;
        }

        internal readonly Func<Type, object> _getConverter;

        public decimal DefaultPriority => -100000;

        public void Search(ISearchConverterArgs args) {
            var inputType = args.InputType;
            var outputType = args.OutputType;

            // Through dynamic, CanConvertTo and CanConvertFrom bind at run time with no
            // compile-time TypeConverter reference.
            dynamic inputTypeConverter = _getConverter(inputType);
            dynamic outputTypeConverter = _getConverter(outputType);

            // Either direction suffices, and a null converter is skipped by its own check.
            if ((inputTypeConverter != null && inputTypeConverter.CanConvertTo(outputType)) || (outputTypeConverter != null && outputTypeConverter.CanConvertFrom(inputType))) {
                var converterType = typeof(_FromTypeConverterConverter<,>).MakeGenericType(inputType, outputType);
                var fi = converterType.GetRuntimeField("Instance");
                // Instance is a static field, so it is read with a null target.
                args.Converter = (IConverter)fi.GetValue(null);
            }
        }
    }
}
