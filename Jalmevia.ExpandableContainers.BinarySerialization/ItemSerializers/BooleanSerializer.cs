using System.IO;

namespace Jalmevia.ExpandableContainers.BinarySerialization.ItemSerializers
{
	/// <summary>
	/// This item-serializer, the only instance is "Instance", knows how to serialize boolean items.
	/// </summary>
	public sealed class BooleanSerializer:
	BinaryItemSerializer<bool>
	{
		/// <summary>
		/// The constructor is private so that Instance stays the only object of this type.
		/// </summary>
		BooleanSerializer()
		{}

		/// <summary>
		/// This is the only instance of this item-serializer that will be created or used. 
		/// </summary>
		public static readonly BooleanSerializer Instance=new BooleanSerializer();

		/// <summary>
		/// Serialize a boolean.
		/// </summary>
		/// <param name="serializer">The binary serializer where this item will be serialized to.</param>
		/// <param name="item">The item value to be serialized.</param>
		public override void Serialize(IBinarySerializer serializer, bool item)
		{
			// Each boolean always takes exactly one byte: 1 for true and 0 for false.
			if (item)
				serializer.Stream.WriteByte(1);
			else
				serializer.Stream.WriteByte(0);
		}

		/// <summary>
		/// Desarialize a boolean. Calls to IBinarySerializer.FillWhenDeserialized
		/// are ignored, because this type isn't a reference type.
		/// </summary>
		/// <param name="deserializer">The serializer used to do the deserialization.</param>
		/// <returns>The item that was deserialized.</returns>
		public override bool Deserialize(IBinarySerializer deserializer)
		{
			// Any nonzero byte reads as true, not only the 1 that Serialize writes.
			return 0!=deserializer.Stream.ReadByteOrThrow();
		}
	}
}
