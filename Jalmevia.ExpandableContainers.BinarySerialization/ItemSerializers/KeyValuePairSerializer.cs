using System.Collections.Generic;
using Jalmevia.DataTypes;

namespace Jalmevia.ExpandableContainers.BinarySerialization.ItemSerializers
{
	/// <summary>
	/// Knows how to serialize a key value pair.
	/// </summary>
	/// <typeparam name="TKey"></typeparam>
	/// <typeparam name="TValue"></typeparam>
	public sealed class KeyValuePairSerializer<TKey,TValue>:
	BinaryItemSerializer<KeyValuePair<TKey,TValue>>
	{
		private KeyValuePairSerializer()
		{}

		/// <summary>
		/// "Instance" is the only instance of this serializer that should be create or used.
		/// </summary>
		public static readonly KeyValuePairSerializer<TKey,TValue> Instance=new KeyValuePairSerializer<TKey,TValue>();

		/// <summary>
		/// Serialize the given pair.
		/// </summary>
		/// <param name="serializer">The serializador being used.</param>
		/// <param name="item">The value being serialized</param>
		public override void
		Serialize(
			IBinarySerializer serializer,
			KeyValuePair<TKey, TValue> item)
		{
			serializer.Serialize(item.Key);
			serializer.Serialize(item.Value);
		}

		/// <summary>
		/// Deserialize a pair.
		/// </summary>
		/// <param name="deserializer">The serializador being used.</param>
		/// <returns>The deserialized pair.</returns>
		public override KeyValuePair<TKey, TValue>
		Deserialize(IBinarySerializer deserializer)
		{
			TKey key=(TKey)deserializer.Deserialize();
			TValue value=(TValue)deserializer.Deserialize();
			return new KeyValuePair<TKey,TValue>(key, value);
		}
	}
}
