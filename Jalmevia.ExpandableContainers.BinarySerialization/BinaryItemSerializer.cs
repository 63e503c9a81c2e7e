using System;

namespace Jalmevia.ExpandableContainers.BinarySerialization
{
    /// <summary>
    /// Base class for binary item serializers of a specific data type.
    /// </summary>
    /// <typeparam name="T">Type of item handled by this implementation.</typeparam>
    public abstract class BinaryItemSerializer<T> : IBinaryItemSerializer<T>
    {
        public virtual Type AsType
        {
            get
            {
                return typeof(T);
            }
        }

        /// <summary>
        /// The non-generic entry point casts to T. A wrong type throws InvalidCastException. For a
        /// value type T, a null item also throws, while a reference type T lets null through to
        /// Serialize.
        /// </summary>
        void IBinaryItemSerializer.Serialize(IBinarySerializer serializer, object item)
        {
            this.Serialize(serializer, (T)item);
        }

        /// <summary>
        /// For a value type T the result is boxed on return.
        /// </summary>
        object IBinaryItemSerializer.Deserialize(IBinarySerializer serializer)
        {
            return this.Deserialize(serializer);
        }

        /// <summary>
        /// DataType is always typeof(T), even when AsType is overridden, so an override changes
        /// only AsType.
        /// </summary>
        Type IBinaryItemSerializer.DataType { get { return typeof(T); } }

        /// <summary>
        /// Serializes it according to given serializer.
        /// </summary>
        /// <param name="serializer">Binary serializer that is processing this data.</param>
        /// <param name="item">The item to be serialized.</param>
        public abstract void Serialize(IBinarySerializer serializer, T item);

        /// <summary>
        /// Deserializes an item.
        /// </summary>
        /// <param name="serializer">Binary serializer that is processing this data.</param>
        /// <returns>A deserialized item instance.</returns>
        public abstract T Deserialize(IBinarySerializer serializer);
    }
}
