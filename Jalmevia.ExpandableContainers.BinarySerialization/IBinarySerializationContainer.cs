using System;
using System.IO;

namespace Jalmevia.ExpandableContainers.BinarySerialization
{
    /// <summary>
    /// Defines basic attributes for a binary serialization container.
    /// </summary>
    public interface IBinarySerializationContainer
    {
        /// <summary>
        /// Registers a <see cref="IBinaryItemSerializer"/>.
        /// </summary>
        /// <param name="itemSerializer">Item serializer that is able to serialize/deserialize a given object type.</param>
        void Register(IBinaryItemSerializer itemSerializer);

        /// <summary>
        /// Registers a <see cref="BinaryItemSerializerSearcher"/>.
        /// </summary>
        /// <param name="searcher">Object searcher.</param>
        /// <param name="priority">Priority in calling this searcher. The greater the better.</param>
        void RegisterSearcher(BinaryItemSerializerSearcher searcher, decimal priority);

        /// <summary>
        /// Registers a default data type to be used when reading.
        /// </summary>
        /// <param name="dataType">A data type that's able to decode the data being deserialized from a Stream.</param>
        void RegisterDefaultDataType(Type dataType);

        /// <summary>
        /// Gets the item serializer for a specified data type.
        /// </summary>
        /// <param name="dataType">Data type to get a <see cref="IBinaryItemSerializer"/>.</param>
        /// <returns>An item serializer, or null if there's no serialization supported for that data type.</returns>
        IBinaryItemSerializer TryGetItemSerializer(Type dataType);

        /// <summary>
        /// Gets the item serializer for a specified data type.
        /// </summary>
        /// <typeparam name="T">Data type to get a <see cref="IBinaryItemSerializer"/></typeparam>
        /// <returns>An item serializer, or null if there's no serialization supported for that data type.</returns>
        IBinaryItemSerializer<T> TryGetItemSerializer<T>();

        /// <summary>
        /// Creates a serializer object to work with a <see cref="Stream"/>.
        /// </summary>
        /// <param name="stream">Stream where the binary serializer gets to read/write data.</param>
        /// <returns>A <see cref="IBinarySerializer"/> instance.</returns>
        IBinarySerializer CreateSerializer(Stream stream);
    }
}
