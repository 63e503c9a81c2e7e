using System.IO;

namespace Jalmevia.ExpandableContainers.BinarySerialization.ItemSerializers
{
	/// <summary>
	/// This item-serializer, the only instance is "Instance", knows how to serialize bytes.
	/// Note that "byte" isn't a nullable value. Then all the possible has actual and
	/// serializable value.
	/// </summary>
	public sealed class ByteSerializer:
	BinaryItemSerializer<byte>
	{
		/// <summary>
		/// The constructor is private so that Instance stays the only object of this type.
		/// </summary>
		ByteSerializer()
		{}

		/// <summary>
		/// This is the only instance of this item-serializer that will be created or used. 
		/// </summary>
		public static readonly ByteSerializer Instance=new ByteSerializer();

		/// <summary>
		/// Serialize a byte.
		/// </summary>
		/// <param name="serializer">The binary serializer where this item will be serialized to.</param>
		/// <param name="item">The item value to be serialized.</param>
		public override void
		Serialize(IBinarySerializer serializer, byte item)
		{
			// The byte is written unchanged, with no marker or length. All values from 0 to 255
			// round-trip in one byte.
			serializer.Stream.WriteByte(item);
		}

		/// <summary>
		/// Desarialize a byte.
		/// </summary>
		/// <param name="deserializer">The serializer used to do the deserialization.</param>
		/// <returns>The item that was deserialized.</returns>
		public override byte Deserialize(IBinarySerializer deserializer)
		{
			// Reads exactly the one byte that Serialize wrote for this item.
			return deserializer.Stream.ReadByteOrThrow();
		}
	}
}
