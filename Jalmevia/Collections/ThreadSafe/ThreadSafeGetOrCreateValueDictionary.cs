using System;
using System.Collections.Concurrent;

namespace Jalmevia.Collections.ThreadSafe
{
	/// <summary>
	/// A thread-safe dictionary that creates the value of a missing key with a creator, and keeps
	/// whatever the creator returns, null included.
	/// </summary>
	/// <typeparam name="TKey">The type of the keys.</typeparam>
	/// <typeparam name="TValue">The type of the values.</typeparam>
	public sealed class ThreadSafeGetOrCreateValueDictionary<TKey, TValue>
	{
		readonly ConcurrentDictionary<TKey, TValue> _dictionary=new ConcurrentDictionary<TKey, TValue>();
		readonly Func<TKey, TValue> _creator;

		/// <summary>
		/// Creates a new dictionary.
		/// </summary>
		/// <param name="creator">Creates the value of a key that is not here yet.</param>
		public ThreadSafeGetOrCreateValueDictionary(Func<TKey, TValue> creator)
		{
			if (creator==null)
				throw new ArgumentNullException(nameof(creator));
			_creator=creator;
		}

		/// <summary>
		/// Gets the value stored for the key or, when there is none, creates and stores it.
		/// The creator runs outside any lock, so it may use this dictionary too. When two threads
		/// create the value of one key at once, both get the value that was stored first.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns>The stored value.</returns>
		public TValue GetOrCreateValue(TKey key)
		{
			return _dictionary.GetOrAdd(key, _creator);
		}

		/// <summary>
		/// Stores the value for the key, replacing any value stored before.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="value">The value.</param>
		public void Set(TKey key, TValue value)
		{
			_dictionary[key]=value;
		}

		/// <summary>
		/// Removes the key and its value.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns>True if the key was here and was removed, false otherwise.</returns>
		public bool Remove(TKey key)
		{
			TValue value;
			return _dictionary.TryRemove(key, out value);
		}
	}
}
