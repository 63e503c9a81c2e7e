/*
 * Lets a typed lambda be registered directly. It is wrapped in ConverterFromDelegate, so the
 * container receives a converter whose CanFail is true.
 */
using Jalmevia.ExpandableContainers.Conversion.Converters;
using System;

namespace Jalmevia.ExpandableContainers.Conversion
{
    public static class RegisterFromDelegateExtensions
    {
        public static void Register<TInput, TOutput>
            (this IConversionContainer container, Func<TInput, TOutput> converter)
        {
            // Both arguments are checked here, so a null delegate never reaches the wrapper.
            if (container == null) throw new ArgumentNullException("container");
            if (converter == null) throw new ArgumentNullException("converter");
            container.Register(new ConverterFromDelegate<TInput, TOutput>(converter));
        }
    }
}
