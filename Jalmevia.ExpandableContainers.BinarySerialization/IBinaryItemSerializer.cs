using System;

namespace Jalmevia.ExpandableContainers.BinarySerialization
{
    /// <summary>
    /// Defines serialization/deserialization features for a specific data type. See also its generic-version.
    /// </summary>
    /// <seealso cref="IBinaryItemSerializer{T}"/>
    public interface IBinaryItemSerializer
    {
        /// <summary>
        /// Data-type handled by this object.
        /// </summary>
        /// <remarks>
        /// This can be a base object/interface type, in such case this
        /// instance will be the binary serializer for those derived classes.
        /// </remarks>
        Type DataType { get; }

        /// <summary>
        /// "Readonly-interface"-version of <see cref="DataType"/>.
        /// </summary>
        Type AsType { get; }

        /// <summary>
        /// Serializes an item value.
        /// </summary>
        /// <param name="serializer">Binary serializer that is processing this data.</param>
        /// <param name="item">The item to be serialized.</param>
        void Serialize(IBinarySerializer serializer, object item);

        /// <summary>
        /// Deserializes an item value.
        /// </summary>
        /// <param name="serializer">Binary serializer that is processing this data.</param>
        /// <returns>A deserialized item instance.</returns>
        object Deserialize(IBinarySerializer serializer);
    }
}
