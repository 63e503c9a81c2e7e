using System;
using System.Collections.Generic;
using System.IO;

namespace Jalmevia.ExpandableContainers.BinarySerialization.ItemSerializers
{
	/// <summary>
	/// Provides a serializer for dictionaries.
	/// </summary>
	/// <typeparam name="TKey">The type of the key inside the dictionary.</typeparam>
	/// <typeparam name="TValue">The type of the value for that key.</typeparam>
	public sealed class DictionarySerializer<TKey,TValue>:
	BinaryItemSerializer<Dictionary<TKey,TValue>>
	{
		private DictionarySerializer()
		{}

		/// <summary>
		/// Use "Instance", it will be the only instance of this serializer.
		/// </summary>
		public static readonly DictionarySerializer<TKey, TValue> Instance=new DictionarySerializer<TKey, TValue>();

		/// <summary>
		/// Serialize a dictionary of keys to values.
		/// This item-serializer will assume that the serializer already have an serializer for
		/// <see cref="KeyValuePair{TKey,TValue}"/> of <typeparamref name="TKey"/> and <typeparamref name="TValue"/>.
		/// </summary>
		/// <param name="serializer">The serializer.</param>
		/// <param name="dictionary">The dictionary to be serialized.</param>
		public override void
		Serialize(
			IBinarySerializer serializer,
			Dictionary<TKey, TValue> dictionary)
		{
			var count=dictionary.Count;
			serializer.Stream.WriteCompressedInt32(count);
			if (count>0)
			{
				var iser=
					serializer.Container.GetItemSerializer<KeyValuePair<TKey,TValue>>();

				foreach (var pair in dictionary)
					iser.Serialize(serializer, pair);
			}
		}
		
		/// <summary>
		/// Deserialize a dictionary of keys to values.
		/// 
		/// This deserializer uses <see cref="KeyValuePairSerializer{TKey,TValue}"/>,
		/// assuming that the deserializer already contains a capable serializer.
		/// </summary>
		/// <param name="deserializer">The deserializer.</param>
		/// <returns>The dictionary that was deserialized.</returns>
		public override Dictionary<TKey, TValue>
		Deserialize(
			IBinarySerializer deserializer)
		{
			var ret=
				new Dictionary<TKey, TValue>();

			var count=
				deserializer.Stream.ReadCompressedInt32();

			if (count>0)
			{
				var iser=
					deserializer.Container.GetItemSerializer<KeyValuePair<TKey,TValue>>();

				for (int i=0;i<count;i++)
				{
					var v=iser.Deserialize(deserializer);
					ret.Add(v.Key, v.Value);
				}
			}

			return ret;
		}
	}
}
