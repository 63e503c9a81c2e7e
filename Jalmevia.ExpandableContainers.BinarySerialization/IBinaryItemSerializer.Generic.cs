namespace Jalmevia.ExpandableContainers.BinarySerialization
{
    /// <summary>
    /// Typed version of <see cref="IBinaryItemSerializer"/>.
    /// </summary>
    /// <typeparam name="T">Type of item handled by this serializer.</typeparam>
    public interface IBinaryItemSerializer<T> : IBinaryItemSerializer
    {
        /// <summary>
        /// Serializes an item value.
        /// </summary>
        /// <param name="serializer">Binary serializer that is processing this data.</param>
        /// <param name="item">The item to be serialized.</param>
        void Serialize(IBinarySerializer serializer, T item);

        /// <summary>
        /// Deserializes an item value.
        /// </summary>
        /// <param name="serializer">Binary serializer that is processing this data.</param>
        /// <returns>A deserialized item instance.</returns>
        new T Deserialize(IBinarySerializer serializer);
    }
}
