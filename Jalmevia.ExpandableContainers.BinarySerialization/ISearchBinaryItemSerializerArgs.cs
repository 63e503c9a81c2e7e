using System;

namespace Jalmevia.ExpandableContainers.BinarySerialization
{
    /// <summary>
    /// Represents the searching arguments for binary item searchers.
    /// </summary>
    public interface ISearchBinaryItemSerializerArgs
    {
        /// <summary>
        /// Data-type being stored.
        /// </summary>
        Type DataType { get; }

        /// <summary>
        /// Tells if the result has already been set.
        /// </summary>
        bool IsSerializerSet { get; }

        /// <summary>
        /// This must be set by any searcher that manages to find a serializer for the data type.
        /// </summary>
        IBinaryItemSerializer Serializer { get; set; }
    }
}
