using System.Collections;
using System.Collections.Generic;

namespace Jalmevia.Collections.ThreadSafe
{
	/// <summary>
	/// A thread-safe set. It enumerates a copy of the items taken under a lock.
	/// </summary>
	/// <typeparam name="T">The type of the items.</typeparam>
	public sealed class ThreadSafeHashSet<T>:
	IEnumerable<T>
	{
		readonly HashSet<T> _items=new HashSet<T>();

		/// <summary>
		/// Adds the item.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <returns>True if the item was added, false if it was already here.</returns>
		public bool Add(T item)
		{
			lock (_items)
				return _items.Add(item);
		}

		/// <summary>
		/// Tells whether the item is here.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <returns>True if the item is here.</returns>
		public bool Contains(T item)
		{
			lock (_items)
				return _items.Contains(item);
		}

		/// <summary>
		/// Enumerates a copy of the items.
		/// </summary>
		public IEnumerator<T> GetEnumerator()
		{
			lock (_items)
				return new List<T>(_items).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
