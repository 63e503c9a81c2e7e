using System.IO;
using Jalmevia.Extensions;

namespace Jalmevia.ExpandableContainers.BinarySerialization.ItemSerializers
{
	/// <summary>
	/// This item-serializer, the only instance is "Instance", knows how to serialize byte arrays.
	/// Note that "byte" is a value type, then they don't create nullable byte arrays, but arrays
	/// that may contain any value of "byte" that exists (zero to 255).
	/// </summary>
	public sealed class ByteArraySerializer:
	BinaryItemSerializer<byte []>
	{
		ByteArraySerializer()
		{}

		/// <summary>
		/// This is the only instance of this item-serializer that will be created or used. 
		/// </summary>
		public static readonly ByteArraySerializer Instance=new ByteArraySerializer();

		/// <summary>
		/// Serialize a byte array.
		/// </summary>
		/// <param name="serializer">The binary serializer where this item will be serialized to.</param>
		/// <param name="bytes">The array to be serialized.</param>
		public override void
		Serialize(IBinarySerializer serializer, byte[] bytes)
		{
			var stream=serializer.Stream;
			stream.WriteCompressedInt32(bytes.Length);
			stream.Write(bytes);
		}

		/// <summary>
		/// Desarialize a byte array.
		/// </summary>
		/// <param name="deserializer">The serializer used to do the deserialization.</param>
		/// <returns>The array that was deserialized.</returns>
		public override byte[]
		Deserialize(IBinarySerializer deserializer)
		{
			var st=deserializer.Stream;
			var len=st.ReadCompressedInt32();
			var ret=new byte[len];
			st.FullRead(ret);
			return ret;
		}
	}
}
