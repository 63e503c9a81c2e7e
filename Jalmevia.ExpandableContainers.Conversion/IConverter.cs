/*
 * Describes converters in an untyped form carrying their input and output types, a typed form, and
 * the object form of a searcher.
 */
namespace Jalmevia.ExpandableContainers.Conversion
{
    public interface IConverter
    {
        System.Type InputType { get; }
        System.Type OutputType { get; }
        bool CanFail { get; }
        /// <summary>
        /// Success is reported through the out flag rather than by the return value.
        /// </summary>
        object TryConvert(object input, out bool succeeded);
        object Convert(object input);
    }

    public interface IConverterSearcher
    {
        decimal DefaultPriority { get; }
        void Search(ISearchConverterArgs args);
    }

    /// <summary>
    /// Extending the untyped interface lets typed converters be stored and passed around as plain
    /// IConverter.
    /// </summary>
    public interface IConverter<TInput, TOutput> : IConverter
    {
        TOutput TryConvert(TInput input, out bool succeeded);
        TOutput Convert(TInput input);
    }
}
