/*
 * Builds a typed converter from a delegate whose types are known only at run time, by closing
 * ConverterFromDelegate<,> over the delegate's own generic arguments.
 */
using System;
using System.Reflection;
using System.Linq;

namespace Jalmevia.ExpandableContainers.Conversion.Converters
{
    public static class ConverterFromDelegate
    {
        public static IConverter Create(Delegate funcWithInputAndOutput)
        {
            if (funcWithInputAndOutput == null)
                throw new ArgumentNullException("funcWithInputAndOutput");

            var ti = funcWithInputAndOutput.GetType().GetTypeInfo();

            // Only the exact two-argument Func shape is accepted. A Func<T1, T2, TResult>, or a
            // custom delegate type with one parameter, is rejected.
            if (ti.IsGenericType == false || ti.GetGenericTypeDefinition() != typeof(Func<,>))
                throw new ArgumentException("funcWithInputAndOutput must be a Func<T, TResult> delegate.", "funcWithInputAndOutput");

            var types = ti.GenericTypeArguments;

            var type = typeof(ConverterFromDelegate<,>).MakeGenericType(types);
            // For a Func<string, int>, this builds ConverterFromDelegate<string, int> through its
            // single declared constructor and passes the delegate to it.
            return (IConverter)type.GetTypeInfo().DeclaredConstructors.Single().Invoke(new object[] { funcWithInputAndOutput });
        }
    }
}
