/*
 * Defines the conversion container contract: converters are registered directly, searcher
 * delegates with a priority, and converters are requested by input and output type.
 */
namespace Jalmevia.ExpandableContainers.Conversion
{
    public delegate void CompositeConverterSearcher(
        IConversionContainer container,
        ISearchConverterArgs args);

    /// <summary>
    /// Returns nothing; a searcher hands back its result through args, whose Converter property is
    /// settable.
    /// </summary>
    public delegate void ConverterSearcher(ISearchConverterArgs args);

    public interface ICompositeConverterSearcher
    {
        decimal DefaultPriority { get; }
        void Search(IConversionContainer container, ISearchConverterArgs args);
    }

    public interface IConversionContainer
    {
        void Register(IConverter converter);
        void RegisterSearcher(ConverterSearcher searcher, decimal priority);
        IConverter TryGetConverter(System.Type inputType, System.Type outputType);
        IConverter<TInput, TOutput> TryGetConverter<TInput, TOutput>();
    }
}
