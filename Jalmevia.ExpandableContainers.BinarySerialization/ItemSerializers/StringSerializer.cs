using System;
using System.IO;

namespace Jalmevia.ExpandableContainers.BinarySerialization.ItemSerializers
{
	/// <summary>
	/// This item serializer, its only instance is "Instance", knows how to serialize nullable
	/// instances of System.String in UTF-8 format.
	/// </summary>
	public sealed class StringSerializer:
	BinaryItemSerializer<String>
	{
		/// <summary>
		/// The constructor is private so that Instance stays the only object of this type.
		/// </summary>
		StringSerializer()
		{}

		/// <summary>
		/// This is the only instance of this item-serializer that will be created or used. 
		/// </summary>
		public static readonly StringSerializer Instance=new StringSerializer();

		/// <summary>
		/// Serialize a nullable string instance in UTF-8 format.
		/// </summary>
		/// <param name="serializer">The serializador being used.</param>
		/// <param name="item">The value being serialized</param>
		public override void Serialize(IBinarySerializer serializer, String item)
		{
			// Item may be null, as the class summary says. It is passed to WriteString unchanged,
			// so the null and UTF-8 format is whatever WriteString and ReadString agree on.
			serializer.Stream.WriteString(item);
		}

		/// <summary>
		/// Deserialize a string instance in UTF-8 format.
		/// </summary>
		/// <param name="deserializer">The serializador being used.</param>
		/// <returns>The deserialized value.</returns>
		public override String Deserialize(IBinarySerializer deserializer)
		{
			// This must stay paired with WriteString in Serialize so both sides use the same
			// bytes.
			return deserializer.Stream.ReadString();
		}
	}
}
