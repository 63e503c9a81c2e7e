using System.Collections;
using System.Collections.Generic;

namespace Jalmevia.Collections
{
	/// <summary>
	/// A collection of distinct items, each with a priority. It enumerates the items by priority,
	/// the highest first, and among equal priorities the one put last comes first.
	/// This class is not thread-safe.
	/// </summary>
	/// <typeparam name="T">The type of the items.</typeparam>
	public sealed class PriorizableCollection<T>:
	IEnumerable<T>
	{
		readonly List<KeyValuePair<T, decimal>> _items=new List<KeyValuePair<T, decimal>>();

		/// <summary>
		/// Adds the item with the given priority or, when it is already here, gives it the new priority.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <param name="priority">Its priority. The greater, the earlier it is enumerated.</param>
		public void Put(T item, decimal priority)
		{
			Remove(item);

			var index=0;
			while (index<_items.Count && _items[index].Value>priority)
				index++;

			_items.Insert(index, new KeyValuePair<T, decimal>(item, priority));
		}

		/// <summary>
		/// Removes the item.
		/// </summary>
		/// <param name="item">The item to remove.</param>
		/// <returns>True if the item was here and was removed, false otherwise.</returns>
		public bool Remove(T item)
		{
			var comparer=EqualityComparer<T>.Default;
			for (int i=0;i<_items.Count;i++)
			{
				if (comparer.Equals(_items[i].Key, item))
				{
					_items.RemoveAt(i);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Enumerates the items by priority, the highest first.
		/// </summary>
		public IEnumerator<T> GetEnumerator()
		{
			foreach (var pair in _items)
				yield return pair.Key;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
