/*
 * Carries a search request to searchers: the wanted types, plus a settable slot for the converter
 * found.
 */
using System;

namespace Jalmevia.ExpandableContainers.Conversion
{
    public interface ISearchConverterArgs
    {
        Type InputType { get; }
        Type OutputType { get; }
        Type ConverterType { get; }
        bool IsConverterSet { get; }
        IConverter Converter { get; set; }
    }
}
