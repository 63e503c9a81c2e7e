using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Jalmevia.Collections.ThreadSafe;

namespace Jalmevia.ExpandableContainers.BinarySerialization
{
	/// <summary>
	/// This is the implementation of the IBinarySerializationContainer, using the ThreadSafeExpandableContainer
	/// object as it's core.
	/// </summary>
	public sealed class ThreadSafeBinarySerializationContainer:
	IBinarySerializationContainer
	{
		readonly ThreadSafeGetOrCreateValueDictionary<Type, IBinaryItemSerializer> _serializers;
		readonly ThreadSafePriorizableCollection<BinaryItemSerializerSearcher> _searchers=new ThreadSafePriorizableCollection<BinaryItemSerializerSearcher>();
		readonly ThreadSafeHashSet<Type> _defaultDataTypes=new ThreadSafeHashSet<Type>();

		/// <summary>
		/// Creates a new instance of the IBinarySerializationContainer using ThreadSafeExpandableContainer as core.
		/// </summary>
		public ThreadSafeBinarySerializationContainer()
		{
			_serializers=new ThreadSafeGetOrCreateValueDictionary<Type, IBinaryItemSerializer>(_Search);
		}

		/// <summary>
		/// register an item-serializer for a given data type.
		/// Note that for items that are enumerables, the data-type of that item is the ENUMERABLE, not the item type.
		/// OBS: the item serializer must also implement the IBinaryItemSerializer(T) interface. (T is the same data-type
		/// from IBinaryItemSerializer).
		/// </summary>
		/// <param name="itemSerializer">The item-serializer.</param>
		/// <exception cref="ArgumentException">The item-serializer returns a null data-type or doesn't implement IBinaryItemSerializer(T).</exception>
		public void Register(
			IBinaryItemSerializer itemSerializer)
		{
			if (itemSerializer==null)
				throw new ArgumentNullException(
					nameof(itemSerializer));

			var dataType=itemSerializer.DataType;
			if (dataType==null)
				throw new ArgumentException(
					"The given item serializer is returning a null data type.",
					nameof(itemSerializer));

			var expectedType=typeof (IBinaryItemSerializer<>).MakeGenericType(dataType);
			if (!expectedType.GetTypeInfo().IsAssignableFrom(itemSerializer.GetType().GetTypeInfo()))
				throw new ArgumentException(
					"The given item serializer must also implement the generic IBinaryItemSerializer for type: "+dataType.FullName,
					nameof(itemSerializer));

			_serializers.Set(dataType, itemSerializer);
		}

		/// <summary>
		/// Unregister an item-serializer for the given data type.
		/// If this data-type has no item-serializer registered, this method return false, otherwise, return
		/// true after removing the serializer.
		/// </summary>
		/// <param name="dataType">The data type used to find the item-serializer being unregistered.</param>
		/// <returns>True if an item-serializer for the given data-type was found and removed, false otherwise.</returns>
		public bool Unregister(Type dataType)
		{
			if (dataType==null)
				throw new ArgumentNullException(nameof(dataType));
			return _serializers.Remove(dataType);
		}

		/// <summary>
		/// Register an item-serializer searcher. They are ordered by priority on execution, and
		/// given priority can be changed along the way.
		/// </summary>
		/// <param name="searcher">The item-serializer searcher method.</param>
		/// <param name="priority">Priority of the item-serializer.</param>
		public void RegisterSearcher(
			BinaryItemSerializerSearcher searcher,
			decimal priority)
		{
			if (searcher==null)
				throw new ArgumentNullException(nameof(searcher));
			
			_searchers.Put(searcher, priority);
		}

		/// <summary>
		/// Unregister an item-serializer by reference.
		/// </summary>
		/// <param name="searcher">The item-serializer reference.</param>
		/// <returns>True if it was already registered and unregistered, false otherwise.</returns>
		public bool UnregisterSearcher(
			BinaryItemSerializerSearcher searcher)
		{
			if (searcher==null)
				throw new ArgumentNullException(
					nameof(searcher));
			return _searchers.Remove(searcher);
		}

		/// <summary>
		/// Register a default data type, to serialize objects as "items" without any item-serializer.
		/// These are the types known to be serializable by first type, then member-by-member without
		/// a custom implementation.
		/// Some types are already contained by default (as integers, string, etc).
		/// If you use your own serializers, not using the base methods contained on the BinarySerializer,
		/// inform your new type here.
		/// </summary>
		/// <param name="dataType">The data-type to include in the list.</param>
		public void RegisterDefaultDataType(Type dataType)
		{
			if (dataType==null)
				throw new ArgumentNullException(
					nameof(dataType));
			_defaultDataTypes.Add(dataType);
		}

		/// <summary>
		/// Try to get an item serializer capable to serialize the given data-type.
		/// This method uses the sequence of registered item-serializer searchers, started by
		/// the last one, until one of them return success including a serializer.
		/// Note that for items of an enumerable type, what is asked is an item serializer for the enumerable, not
		/// for the item itself. The call to GetEnumerator is serialized too, then the forward calls to MoveNext
		/// are specific for the current item-serializer for the current item data-type.
		/// </summary>
		/// <param name="dataType">The data type being searched</param>
		/// <returns>The item serializador if found, null otherwise.</returns>
		public IBinaryItemSerializer TryGetItemSerializer(
			Type dataType)
		{
			if (dataType==null)
				throw new ArgumentNullException(
					nameof(dataType));

			// Look for it. If it do not exists, it adds the return of the function "Search"
			return _serializers.GetOrCreateValue(dataType);
		}

		/// <summary>
		/// Try to get an item-serializer capable to serialize the given data type, allowing the type to be casted
		/// from the specified type IBinaryItemSerializer(T).
		/// </summary>
		/// <typeparam name="T">The strong type that must be accepted.</typeparam>
		/// <returns>The item serializador if found, null otherwise.</returns>
		public IBinaryItemSerializer<T> TryGetItemSerializer<T>()
		{
			return (IBinaryItemSerializer<T>) _serializers.GetOrCreateValue(typeof (T));
		}

		IBinaryItemSerializer
		_Search(
			Type dataType)
		{
			SearchBinaryItemSerializerArgs args=null;
			foreach (var searcher in _searchers)
			{
				if (args==null)
					args=new SearchBinaryItemSerializerArgs(
						dataType);
				searcher(args);
				if (args.IsSerializerSet)
					return args.Serializer;
			}
			return null;
		}
		
		/// <summary>
		/// Creates a new binary serializer capable to write the given stream.
		/// </summary>
		/// <param name="stream">The stream to be written</param>
		/// <returns>The IBinarySerializer that will write to the steram.</returns>
		public IBinarySerializer
		CreateSerializer(
			System.IO.Stream stream)
		{
			return new BinarySerializer(
				this,
				stream,
				_defaultDataTypes);
		}
	}
}
