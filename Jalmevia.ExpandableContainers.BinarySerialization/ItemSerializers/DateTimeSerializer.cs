using System;
using System.IO;

namespace Jalmevia.ExpandableContainers.BinarySerialization.ItemSerializers
{
	/// <summary>
	/// This is the object that knows how to serialize DateTime instances.
	/// </summary>
	public sealed class DateTimeSerializer:
	BinaryItemSerializer<DateTime>
	{
		private DateTimeSerializer()
		{}
		
		/// <summary>
		/// "Instance" is the only instance of this serializer that should be create or used.
		/// </summary>
		public static readonly DateTimeSerializer Instance=new DateTimeSerializer();

		/// <summary>
		/// Serialize the given date-time.
		/// </summary>
		/// <param name="serializer">The serializador being used.</param>
		/// <param name="item">The value being serialized</param>
		public override void
		Serialize(IBinarySerializer serializer, DateTime item)
		{
			// Only Ticks is stored. Kind is dropped, so a UTC or local value reads back as
			// Unspecified.
			serializer.Stream.WriteCompressedInt64(item.Ticks);
		}

		/// <summary>
		/// Deserialize a date-time.
		/// </summary>
		/// <param name="deserializer">The serializador being used.</param>
		/// <returns>The deserialized date-time.</returns>
		public override DateTime
		Deserialize(IBinarySerializer deserializer)
		{
			// This must stay paired with WriteCompressedInt64 in Serialize.
			var val=deserializer.Stream.ReadCompressedInt64();
			// Ticks outside the DateTime range make this constructor throw
			// ArgumentOutOfRangeException.
			return new DateTime(val);
		}
	}
}
