using System;
using System.IO;

namespace Jalmevia.ExpandableContainers.BinarySerialization.ItemSerializers
{
	/// <summary>
	/// This item-serializer, the only instance is "Instance", knows how to serialize 64-bit integers
	/// with variable length format.
	/// </summary>
	public sealed class Int64Serializer:
	BinaryItemSerializer<Int64>
	{
		Int64Serializer()
		{}

		/// <summary>
		/// This is the only instance of this item-serializer that will be created or used. 
		/// </summary>
		public static readonly Int64Serializer Instance=new Int64Serializer();
		
		/// <summary>
		/// Serialize a 64-bit integer.
		/// </summary>
		/// <param name="serializer">The binary serializer where this item will be serialized to.</param>
		/// <param name="value">The item value to be serialized.</param>
		public override void Serialize(IBinarySerializer serializer, Int64 value)
		{
			serializer.Stream.WriteCompressedInt64(value);
		}

		/// <summary>
		/// Desarialize a 64-bit integer.
		/// </summary>
		/// <param name="deserializer">The serializer used to do the deserialization.</param>
		/// <returns>The item that was deserialized.</returns>
		public override Int64 Deserialize(IBinarySerializer deserializer)
		{
			return deserializer.Stream.ReadCompressedInt64();
		}
	}
}
