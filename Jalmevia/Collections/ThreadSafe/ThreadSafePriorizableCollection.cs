using System.Collections;
using System.Collections.Generic;

namespace Jalmevia.Collections.ThreadSafe
{
	/// <summary>
	/// Thread-safe version of <see cref="PriorizableCollection{T}"/>. It enumerates a copy of the
	/// items taken under a lock, so the collection may change while it is enumerated.
	/// </summary>
	/// <typeparam name="T">The type of the items.</typeparam>
	public sealed class ThreadSafePriorizableCollection<T>:
	IEnumerable<T>
	{
		readonly PriorizableCollection<T> _items=new PriorizableCollection<T>();

		/// <summary>
		/// Adds the item with the given priority or, when it is already here, gives it the new priority.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <param name="priority">Its priority. The greater, the earlier it is enumerated.</param>
		public void Put(T item, decimal priority)
		{
			lock (_items)
				_items.Put(item, priority);
		}

		/// <summary>
		/// Removes the item.
		/// </summary>
		/// <param name="item">The item to remove.</param>
		/// <returns>True if the item was here and was removed, false otherwise.</returns>
		public bool Remove(T item)
		{
			lock (_items)
				return _items.Remove(item);
		}

		/// <summary>
		/// Enumerates a copy of the items by priority, the highest first.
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
