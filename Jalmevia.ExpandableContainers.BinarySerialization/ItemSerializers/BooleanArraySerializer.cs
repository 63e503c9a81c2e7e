using System.IO;
using Jalmevia.Extensions;

namespace Jalmevia.ExpandableContainers.BinarySerialization.ItemSerializers
{
	/// <summary>
	/// This item-serializer, the only instance is "Instance", knows how to serialize boolean arrays.
	/// </summary>
	public sealed class BooleanArraySerializer:
	BinaryItemSerializer<bool[]>
	{
		BooleanArraySerializer()
		{}

		/// <summary>
		/// This is the only instance of this item-serializer that will be created or used. 
		/// </summary>
		public static readonly BooleanArraySerializer Instance=new BooleanArraySerializer();

		/// <summary>
		/// Serialize a boolean array.
		/// </summary>
		/// <param name="serializer">The binary serializer where this item will be serialized to.</param>
		/// <param name="item">The item value to be serialized.</param>
		public override void
		Serialize(IBinarySerializer serializer, bool[] item)
		{
			var stream=serializer.Stream;
			stream.WriteCompressedInt32(item.Length);
			stream.WriteBooleanArray(item);
		}

		/// <summary>
		/// Desarialize a boolean array. Calls to IBinarySerializer.FillWhenDeserialized
		/// are ignored, because this type isn't a reference type.
		/// </summary>
		/// <param name="deserializer">The serializer used to do the deserialization.</param>
		/// <returns>The array that was deserialized.</returns>
		public override bool[] Deserialize(IBinarySerializer deserializer)
		{
			var st=deserializer.Stream;
			var len=st.ReadCompressedInt32();
			var ret=new bool[len];
			st.ReadBooleanArray(ret);
			return ret;
		}
	}
}
