using System;
using System.IO;

namespace Jalmevia.ExpandableContainers.BinarySerialization
{
    /// <summary>
    /// Represents a binary serializer (and deserializer.)
    /// </summary>
    public interface IBinarySerializer
    {
        /// <summary>
        /// Associated <see cref="IBinarySerializationContainer"/> object being used to get serializers/deserializers.
        /// </summary>
        IBinarySerializationContainer Container { get; }

        /// <summary>
        /// Underlying <see cref="Stream"/> where the serializer gets to read/write data.
        /// </summary>
        Stream Stream { get; }

        /// <summary>
        /// Serializes an item value.
        /// </summary>
        /// <param name="item">The item must have a not-null <see cref="object.GetType"/> value corresponding to supported item types.</param>
        void Serialize(object item);

        /// <summary>
        /// Deserializes an item. It must have been previously serialized by a <see cref="Serialize(object)"/> method call.
        /// A default data type able to decode the data must be registered through <see cref="RegisterDefaultDataType(Type)"/> method.
        /// </summary>
        /// <returns>The deserialized item.</returns>
        object Deserialize();

        /// <summary>
        /// Registers a default data type to be used when reading.
        /// </summary>
        /// <param name="dataType">A data type that's able to decode the data being deserialized from a Stream.</param>
        void RegisterDefaultDataType(Type dataType);

        /// <summary>
        /// Fills the passed <paramref name="deserializedAction"/> right after the item is deserialized.
        /// Should be called during a deserializing cycle.
        /// </summary>
        /// <param name="deserializedAction">This Action will take the deserialized object as parameter.</param>
        void FillWhenDeserialized(Action<object> deserializedAction);
    }
}
