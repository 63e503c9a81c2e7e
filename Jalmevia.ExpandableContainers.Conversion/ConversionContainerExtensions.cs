/*
 * Extension methods let a searcher object be registered with a conversion container, which itself
 * only accepts a ConverterSearcher delegate plus a priority. Plain searchers are wrapped by
 * binding their Search method. Composite searchers are wrapped in a lambda that captures the
 * container, so each search hands them that same container for looking up further converters.
 * Overloads without a priority take the searcher's DefaultPriority. Each overload rejects a null
 * container or searcher with ArgumentNullException before anything is registered.
 */
using System;

namespace Jalmevia.ExpandableContainers.Conversion
{
    public static class ConversionContainerExtensions
    {
        public static void RegisterSearcher(this IConversionContainer container,
            IConverterSearcher searcher)
        {
            if (container == null) throw new ArgumentNullException("container");
            if (searcher == null) throw new ArgumentNullException("searcher");
            // DefaultPriority is read once, here; changing the property later does not alter the
            // priority already registered.
            container.RegisterSearcher(
                new ConverterSearcher(searcher.Search),
                searcher.DefaultPriority);
        }

        public static void RegisterSearcher(this IConversionContainer container,
            IConverterSearcher searcher,
            decimal defaultPriority)
        {
            if (container == null) throw new ArgumentNullException("container");
            if (searcher == null) throw new ArgumentNullException("searcher");
            container.RegisterSearcher(
                new ConverterSearcher(searcher.Search),
                defaultPriority);
        }

        public static void RegisterSearcher(this IConversionContainer container,
            ICompositeConverterSearcher searcher)
        {
            if (container == null) throw new ArgumentNullException("container");
            if (searcher == null) throw new ArgumentNullException("searcher");

            // The captured container is the one being registered into, so the composite searcher
            // always receives its own container.
            var convSearcher = new ConverterSearcher(
                args => searcher.Search(container, args));

            container.RegisterSearcher(convSearcher, searcher.DefaultPriority);
        }

        public static void RegisterSearcher(this IConversionContainer container,
            ICompositeConverterSearcher searcher,
            decimal defaultPriority)
        {
            if (container == null) throw new ArgumentNullException("container");
            if (searcher == null) throw new ArgumentNullException("searcher");

            var convSearcher = new ConverterSearcher(
                args => searcher.Search(container, args));

            container.RegisterSearcher(convSearcher, defaultPriority);
        }
    }
}
