using System;
using System.Collections.Generic;

namespace Jalmevia.DataTypes
{
	/// <summary>
	/// An immutable couple of a key and a value, equal to another pair when both keys and both
	/// values are equal.
	/// </summary>
	/// <typeparam name="TKey">The type of the key.</typeparam>
	/// <typeparam name="TValue">The type of the value.</typeparam>
	public struct Pair<TKey, TValue>:
	IEquatable<Pair<TKey, TValue>>
	{
		/// <summary>
		/// Creates a new pair.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="value">The value.</param>
		public Pair(TKey key, TValue value)
		{
			Key=key;
			Value=value;
		}

		/// <summary>
		/// The key.
		/// </summary>
		public TKey Key {get;}

		/// <summary>
		/// The value.
		/// </summary>
		public TValue Value {get;}

		/// <summary>
		/// Tells if both keys and both values are equal.
		/// </summary>
		/// <param name="other">The other pair.</param>
		public bool Equals(Pair<TKey, TValue> other)
		{
			return
				EqualityComparer<TKey>.Default.Equals(Key, other.Key) &&
				EqualityComparer<TValue>.Default.Equals(Value, other.Value);
		}

		/// <summary>
		/// Tells if the object is a pair with equal key and value.
		/// </summary>
		/// <param name="obj">The object.</param>
		public override bool Equals(object obj)
		{
			return obj is Pair<TKey, TValue> && Equals((Pair<TKey, TValue>)obj);
		}

		/// <summary>
		/// Combines the hash codes of the key and the value.
		/// </summary>
		public override int GetHashCode()
		{
			var keyHash=EqualityComparer<TKey>.Default.GetHashCode(Key);
			var valueHash=EqualityComparer<TValue>.Default.GetHashCode(Value);
			return (keyHash*397)^valueHash;
		}
	}
}
