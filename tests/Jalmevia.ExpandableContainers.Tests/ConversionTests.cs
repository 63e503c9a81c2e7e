using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using Jalmevia.ExpandableContainers.Conversion;
using Jalmevia.ExpandableContainers.Conversion.Converters;
using Jalmevia.ExpandableContainers.Conversion.Decorators;
using Jalmevia.ExpandableContainers.Conversion.Searchers;
using Xunit;

namespace Jalmevia.ExpandableContainers.Tests
{
    // A caller's own type, with a converter, a searcher and a composite searcher that
    // ConversionContainerFactory.RegisterAllFromAssembly picks up by their static Instance.
    public sealed class Meters
    {
        public double Value;
    }

    public sealed class MetersToDoubleConverter : ConverterBase<Meters, double>
    {
        public static readonly MetersToDoubleConverter Instance = new MetersToDoubleConverter();
        public override bool CanFail { get { return false; } }
        public override double Convert(Meters input) { return input.Value; }
        public override double TryConvert(Meters input, out bool succeeded) { succeeded = true; return input.Value; }
    }

    public sealed class DoubleToMetersSearcher : IConverterSearcher
    {
        public static readonly DoubleToMetersSearcher Instance = new DoubleToMetersSearcher();
        public decimal DefaultPriority { get { return 0; } }
        public void Search(ISearchConverterArgs args)
        {
            if (args.InputType == typeof(double) && args.OutputType == typeof(Meters))
                args.Converter = new ConverterFromDelegate<double, Meters>(value => new Meters { Value = value });
        }
    }

    // Chains two converters that it asks its container for, while the container is searching.
    public sealed class MetersToStringSearcher : ICompositeConverterSearcher
    {
        public static readonly MetersToStringSearcher Instance = new MetersToStringSearcher();
        public decimal DefaultPriority { get { return 0; } }
        public void Search(IConversionContainer container, ISearchConverterArgs args)
        {
            if (args.InputType != typeof(Meters) || args.OutputType != typeof(string))
                return;
            var toDouble = container.TryGetConverter<Meters, double>();
            var toString = container.TryGetConverter<double, string>();
            args.Converter = new ConverterFromDelegate<Meters, string>(m => toString.Convert(toDouble.Convert(m)) + " m");
        }
    }

    public class ConversionTests
    {
        static readonly ThreadSafeConversionContainer Shipped = new ConversionContainerFactory().CreateThreadSafeContainer();

        static TOutput Convert<TInput, TOutput>(IConversionContainer container, TInput input)
        {
            return container.TryGetConverter<TInput, TOutput>().Convert(input);
        }

        sealed class RecordingSearcher : IConverterSearcher, ICompositeConverterSearcher
        {
            public readonly List<IConversionContainer> Containers = new List<IConversionContainer>();
            public decimal DefaultPriority { get { return 2; } }
            public void Search(ISearchConverterArgs args) { Containers.Add(null); }
            public void Search(IConversionContainer container, ISearchConverterArgs args) { Containers.Add(container); }
        }

        [Fact]
        public void Factory_fills_containers_with_the_shipped_converters_and_searchers()
        {
            Assert.Same(StringToInt32Converter.Instance, Shipped.TryGetConverter<string, int>());
            Assert.Equal(2, Convert<FileAccess, int>(Shipped, FileAccess.Write));

            var factory = new ConversionContainerFactory();
            factory.AvoidRegistering(StringToInt64Converter.Instance);
            factory.AvoidRegistering(EnumToUnderlyingConverterSearcher.Instance);
            var container = new ConversionContainer();
            factory.RegisterDefaults(container);
            Assert.Same(StringToDecimalConverter.Instance, container.TryGetConverter(typeof(string), typeof(decimal)));
            // string to long now comes from the Parse searcher instead.
            Assert.NotSame(StringToInt64Converter.Instance, container.TryGetConverter<string, long>());
            Assert.Null(container.TryGetConverter<FileAccess, int>());

            Assert.Throws<ArgumentException>(() => factory.AvoidRegistering(ConverterFromDelegate.Create(new Func<int, int>(i => i))));
            Assert.Throws<ArgumentException>(() => factory.AvoidRegistering((IConverterSearcher)new RecordingSearcher()));
            Assert.Throws<ArgumentException>(() => factory.AvoidRegistering((ICompositeConverterSearcher)new RecordingSearcher()));
        }

        [Fact]
        public void RegisterAllFromAssembly_picks_up_a_callers_converters_and_searchers()
        {
            ConversionContainerFactory.RegisterAllFromAssembly(typeof(Meters).Assembly);
            var container = new ConversionContainerFactory().CreateThreadSafeContainer();

            Assert.Same(MetersToDoubleConverter.Instance, container.TryGetConverter<Meters, double>());
            Assert.Equal(2.5, Convert<double, Meters>(container, 2.5).Value);
            Assert.Equal("2.5 m", Convert<Meters, string>(container, new Meters { Value = 2.5 }));
        }

        [Fact]
        public void Shipped_string_converters_throw_or_report_failure_on_bad_input()
        {
            bool succeeded;
            Assert.Equal(-12, StringToInt32Converter.Instance.Convert("-12"));
            Assert.Equal(12345678901L, StringToInt64Converter.Instance.Convert("12345678901"));
            Assert.Equal(1.5m, StringToDecimalConverter.Instance.Convert("1.5"));
            Assert.Throws<FormatException>(() => StringToInt32Converter.Instance.Convert("x"));
            Assert.Throws<FormatException>(() => StringToInt64Converter.Instance.Convert("x"));
            Assert.Throws<FormatException>(() => StringToDecimalConverter.Instance.Convert("x"));
            Assert.Equal(1000, StringToInt32Converter.Instance.TryConvert("1,000", out succeeded));
            Assert.True(succeeded);
            StringToInt32Converter.Instance.TryConvert("99999999999", out succeeded);
            Assert.False(succeeded);
            StringToInt64Converter.Instance.TryConvert("x", out succeeded);
            Assert.False(succeeded);
            StringToDecimalConverter.Instance.TryConvert("x", out succeeded);
            Assert.False(succeeded);
        }

        [Fact]
        public void Converters_from_delegates()
        {
            var converter = (IConverter<string, int>)ConverterFromDelegate.Create(new Func<string, int>(s => s.Length));
            Assert.Equal(3, converter.Convert("abc"));
            Assert.Throws<ArgumentException>(() => ConverterFromDelegate.Create(new Converter<string, int>(s => s.Length)));

            var container = new ThreadSafeConversionContainer();
            container.Register<string, Uri>(s => new Uri(s));
            bool succeeded;
            Assert.Null(container.TryGetConverter<string, Uri>().TryConvert("not a uri", out succeeded));
            Assert.False(succeeded);
            Assert.Equal("example.org", container.TryGetConverter<string, Uri>().TryConvert("http://example.org/", out succeeded).Host);
            Assert.True(succeeded);
        }

        [Fact]
        public void Shipped_searchers_find_converters()
        {
            Assert.Equal("text", Convert<string, object>(Shipped, "text"));
            Assert.Equal(FileShare.Delete, Convert<int, FileShare>(Shipped, 4));
            Assert.Equal(new DateTime(2026, 12, 14), Convert<string, DateTime>(Shipped, "2026-12-14"));
            Assert.Equal(1, Convert<Func<string, int>, Converter<string, int>>(Shipped, s => s.Length)("x"));
            Assert.Null(Shipped.TryGetConverter<long, FileShare>());

            var culture = CultureInfo.CurrentCulture;
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                Assert.Equal("1234.5", Convert<double, string>(Shipped, 1234.5));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void TypeConverter_searcher_converts_where_TypeDescriptor_is_available()
        {
#if NETFRAMEWORK
            Assert.Equal("example.org", Convert<string, Uri>(Shipped, "http://example.org/a").Host);
            bool succeeded;
            Shipped.TryGetConverter<string, Uri>().TryConvert("http://[bad", out succeeded);
            Assert.False(succeeded);
#else
            Assert.Null(FromTypeDescriptorConverterSearcher.Instance);
            Assert.Null(Shipped.TryGetConverter<string, Uri>());
#endif
        }

        [Fact]
        public void Containers_ask_searchers_by_priority_and_cache_the_result()
        {
            foreach (var container in new IConversionContainer[] { new ConversionContainer(), new ThreadSafeConversionContainer() })
            {
                var asked = new List<string>();
                ConverterSearcher low = args => asked.Add("low");
                ConverterSearcher first = args => asked.Add("first");
                ConverterSearcher second = args => { asked.Add("second"); if (args.InputType == typeof(int)) args.Converter = StringToInt32Converter.Instance; };
                container.RegisterSearcher(low, 1);
                container.RegisterSearcher(first, 5);
                container.RegisterSearcher(second, 5);

                Assert.Null(container.TryGetConverter(typeof(string), typeof(int)));
                Assert.Null(container.TryGetConverter(typeof(string), typeof(int)));
                Assert.Equal(new[] { "second", "first", "low" }, asked);

                asked.Clear();
                container.RegisterSearcher(low, 9);
                Assert.Throws<InvalidOperationException>(() => container.TryGetConverter(typeof(int), typeof(int)));
                Assert.Equal(new[] { "low", "second" }, asked);
            }

            // A failed look-up is kept until Register replaces it.
            foreach (var container in new IConversionContainer[] { new ConversionContainer(), new ThreadSafeConversionContainer() })
            {
                Assert.Null(container.TryGetConverter<string, int>());
                container.Register(StringToInt32Converter.Instance);
                Assert.Same(StringToInt32Converter.Instance, container.TryGetConverter<string, int>());
            }
        }

        [Fact]
        public void ThreadBoundConversionContainer_refuses_other_threads()
        {
            var container = new ThreadBoundConversionContainer(new ThreadSafeConversionContainer());
            container.Register(StringToInt32Converter.Instance);
            Assert.Same(StringToInt32Converter.Instance, container.TryGetConverter<string, int>());

            Exception error = null;
            var thread = new Thread(() => error = Record.Exception(() => container.TryGetConverter<string, int>()));
            thread.Start();
            thread.Join();
            Assert.IsType<InvalidOperationException>(error);
        }

        [Fact]
        public void ThreadIsolatedConversionContainer_gives_each_thread_its_own_container()
        {
            var container = new ThreadIsolatedConversionContainer(() => new ThreadSafeConversionContainer());
            container.Register(StringToInt32Converter.Instance);

            IConverter other = StringToInt32Converter.Instance;
            var thread = new Thread(() => other = container.TryGetConverter(typeof(string), typeof(int)));
            thread.Start();
            thread.Join();
            Assert.Null(other);
            Assert.Same(StringToInt32Converter.Instance, container.TryGetConverter<string, int>());

            var failing = new ThreadIsolatedConversionContainer(() => null);
            Assert.Throws<InvalidOperationException>(() => failing.TryGetConverter<string, int>());
        }

        [Fact]
        public void Searcher_extensions_and_the_global_container()
        {
            var container = new ConversionContainer();
            var other = new ConversionContainer();
            var searcher = new RecordingSearcher();
            container.RegisterSearcher((IConverterSearcher)searcher);
            container.RegisterSearcher((ICompositeConverterSearcher)searcher, 1);
            other.RegisterSearcher((ICompositeConverterSearcher)searcher);
            other.RegisterSearcher((IConverterSearcher)searcher, 3);

            container.TryGetConverter<int, int>();
            Assert.Equal(new IConversionContainer[] { null, container }, searcher.Containers);
            searcher.Containers.Clear();
            other.TryGetConverter<int, int>();
            Assert.Equal(new IConversionContainer[] { null, other }, searcher.Containers);
            Assert.Throws<ArgumentNullException>(() => container.RegisterSearcher((IConverterSearcher)null));

            GlobalConversionContainer.Instance = null;
            Assert.Throws<InvalidOperationException>(() => GlobalConversionContainer.Get());
            GlobalConversionContainer.Instance = container;
            Assert.Same(container, GlobalConversionContainer.Get());
            GlobalConversionContainer.Instance = null;
        }
    }
}
