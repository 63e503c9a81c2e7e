namespace Jalmevia.ExpandableContainers.BinarySerialization
{
    /// <summary>
    /// Represents a searcher of binary item serializers.
    /// </summary>
    /// <remarks>
    /// Instances of this interface should be registered into a <see cref="IBinarySerializationContainer"/> by using
    /// the <see cref="BinarySerializationContainerExtensions.RegisterSearcher(IBinarySerializationContainer,IBinaryItemSerializerSearcher)"/>
    /// extension method.
    /// </remarks>
    public interface IBinaryItemSerializerSearcher
    {
        /// <summary>
        /// Gets the default priority for this searcher.
        /// </summary>
        decimal DefaultPriority { get; }

        /// <summary>
        /// Searches for an item serializer, setting it into the arguments when found.
        /// </summary>
        void Search(ISearchBinaryItemSerializerArgs args);
    }
}
