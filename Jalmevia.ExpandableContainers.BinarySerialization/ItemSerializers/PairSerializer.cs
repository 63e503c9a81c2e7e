using Jalmevia.DataTypes;

namespace Jalmevia.ExpandableContainers.BinarySerialization.ItemSerializers
{
	/// <summary>
	/// Knows how to serialize couples of key and value.
	/// </summary>
	/// <typeparam name="TKey"></typeparam>
	/// <typeparam name="TValue"></typeparam>
	public sealed class PairSerializer<TKey,TValue>:
	BinaryItemSerializer<Pair<TKey,TValue>>
	{
		private PairSerializer()
		{}

		/// <summary>
		/// "Instance" is the only instance of this serializer that should be create or used.
		/// </summary>
		public static readonly PairSerializer<TKey,TValue> Instance=new PairSerializer<TKey, TValue>();

		/// <summary>
		/// Serialize the given pair.
		/// </summary>
		/// <param name="serializer">The serializador being used.</param>
		/// <param name="item">The value being serialized</param>
		public override void
		Serialize(
			IBinarySerializer serializer,
			Pair<TKey, TValue> item)
		{
			serializer.Serialize(item.Key);
			serializer.Serialize(item.Value);
		}

		/// <summary>
		/// Deserialize a pair.
		/// </summary>
		/// <param name="deserializer">The serializador being used.</param>
		/// <returns>The deserialized pair.</returns>
		public override Pair<TKey, TValue>
		Deserialize(IBinarySerializer deserializer)
		{
			TKey key=(TKey)deserializer.Deserialize();
			TValue value=(TValue)deserializer.Deserialize();
			return new Pair<TKey,TValue>(key, value);
		}
	}
}
