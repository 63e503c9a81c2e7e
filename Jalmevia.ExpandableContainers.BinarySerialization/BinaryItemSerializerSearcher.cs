namespace Jalmevia.ExpandableContainers.BinarySerialization
{
    /// <summary>
    /// Represents a delegate for binary item serializer searchers.
    /// </summary>
    /// <remarks>
    /// Instances of this delegate can be registered into a <see cref="IBinarySerializationContainer"/> by using
    /// the <see cref="IBinarySerializationContainer.RegisterSearcher"/> method.
    /// </remarks>
    public delegate void BinaryItemSerializerSearcher(ISearchBinaryItemSerializerArgs args);
}
