using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace Jalmevia.ExpandableContainers.BinarySerialization
{
	/// <summary>
	/// Writes and reads items on a stream with the item serializers of a container.
	/// Each item starts with a compressed header: 0 for null, 1 for an object written before
	/// (its reference number follows), 2 for a System.Type value (its type number follows), or
	/// 3 plus the number of the item's type, followed by what its item serializer writes.
	/// A type number equal to the count of known types is a new type, and its name follows.
	/// </summary>
	internal sealed class BinarySerializer:
	IBinarySerializer
	{
		const int _nullHeader=0;
		const int _referenceHeader=1;
		const int _typeHeader=2;
		const int _firstItemHeader=3;

		static readonly Type[] _shippedTypes=
			{
				typeof(bool), typeof(byte), typeof(int), typeof(long), typeof(double),
				typeof(DateTime), typeof(string), typeof(bool[]), typeof(byte[])
			};

		readonly Dictionary<Type, int> _writtenTypes=new Dictionary<Type, int>();
		readonly List<Type> _readTypes=new List<Type>();
		readonly Dictionary<object, int> _writtenObjects=new Dictionary<object, int>(_ReferenceComparer.Instance);
		readonly List<object> _readObjects=new List<object>();

		/// <summary>
		/// The reference numbers of the objects still being read, with the actions that wait for them.
		/// </summary>
		readonly Dictionary<int, Action<object>> _unfinishedObjects=new Dictionary<int, Action<object>>();

		/// <summary>
		/// Creates a serializer that knows the shipped types and the given default data types.
		/// </summary>
		/// <param name="container">The container that gives the item serializers.</param>
		/// <param name="stream">The stream to write and read.</param>
		/// <param name="defaultDataTypes">The default data types of the container.</param>
		public BinarySerializer(
			IBinarySerializationContainer container,
			Stream stream,
			IEnumerable<Type> defaultDataTypes)
		{
			if (container==null)
				throw new ArgumentNullException(nameof(container));
			if (stream==null)
				throw new ArgumentNullException(nameof(stream));

			Container=container;
			Stream=stream;

			foreach (var type in _shippedTypes.Concat(defaultDataTypes.OrderBy(t => t.FullName, StringComparer.Ordinal)))
				_AddKnownType(type);
		}

		/// <summary>
		/// The container that gives the item serializers.
		/// </summary>
		public IBinarySerializationContainer Container {get; private set;}

		/// <summary>
		/// The stream that is written and read.
		/// </summary>
		public Stream Stream {get; private set;}

		/// <summary>
		/// Adds a type to the known types of both writing and reading.
		/// </summary>
		/// <param name="dataType">The data type.</param>
		public void RegisterDefaultDataType(Type dataType)
		{
			if (dataType==null)
				throw new ArgumentNullException(nameof(dataType));
			_AddKnownType(dataType);
		}

		void _AddKnownType(Type type)
		{
			if (!_writtenTypes.ContainsKey(type))
				_writtenTypes.Add(type, _writtenTypes.Count);
			if (!_readTypes.Contains(type))
				_readTypes.Add(type);
		}

		/// <summary>
		/// Writes an item, null and System.Type values included.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <exception cref="InvalidOperationException">The container has no item serializer for the item's type.</exception>
		public void Serialize(object item)
		{
			if (item==null)
			{
				Stream.WriteCompressedInt32(_nullHeader);
				return;
			}

			var type=item as Type;
			if (type!=null)
			{
				Stream.WriteCompressedInt32(_typeHeader);
				_WriteType(type, 0);
				return;
			}

			var itemSerializer=Container.GetItemSerializer(item.GetType());
			var asType=itemSerializer.AsType;
			if (!asType.GetTypeInfo().IsValueType)
			{
				int number;
				if (_writtenObjects.TryGetValue(item, out number))
				{
					Stream.WriteCompressedInt32(_referenceHeader);
					Stream.WriteCompressedInt32(number);
					return;
				}
				_writtenObjects.Add(item, _writtenObjects.Count);
			}

			_WriteType(asType, _firstItemHeader);
			itemSerializer.Serialize(this, item);
		}

		void _WriteType(Type type, int offset)
		{
			int number;
			if (_writtenTypes.TryGetValue(type, out number))
			{
				Stream.WriteCompressedInt32(offset+number);
				return;
			}

			Stream.WriteCompressedInt32(offset+_writtenTypes.Count);
			Stream.WriteString(type.AssemblyQualifiedName);
			_writtenTypes.Add(type, _writtenTypes.Count);
		}

		Type _ReadType(int number)
		{
			if (number!=_readTypes.Count)
				return _readTypes[number];

			var type=Type.GetType(Stream.ReadString(), true);
			_readTypes.Add(type);
			return type;
		}

		/// <summary>
		/// Reads an item.
		/// </summary>
		/// <returns>The item read.</returns>
		/// <exception cref="SerializationException">The item is an object that is still being read.</exception>
		public object Deserialize()
		{
			int unfinishedNumber;
			var result=_Read(out unfinishedNumber);
			if (unfinishedNumber!=-1)
				throw new SerializationException(
					"The item refers to an object that is still being deserialized. Use FillWhenDeserialized to read it.");
			return result;
		}

		/// <summary>
		/// Reads an item and gives it to the action: at once, or, when it is an object that is still
		/// being read, as soon as its item serializer returns.
		/// </summary>
		/// <param name="deserializedAction">The action that takes the item.</param>
		public void FillWhenDeserialized(Action<object> deserializedAction)
		{
			if (deserializedAction==null)
				throw new ArgumentNullException(nameof(deserializedAction));

			int unfinishedNumber;
			var result=_Read(out unfinishedNumber);
			if (unfinishedNumber!=-1)
				_unfinishedObjects[unfinishedNumber]+=deserializedAction;
			else
				deserializedAction(result);
		}

		object _Read(out int unfinishedNumber)
		{
			unfinishedNumber=-1;
			var header=Stream.ReadCompressedInt32();
			switch (header)
			{
				case _nullHeader:
					return null;

				case _referenceHeader:
					var reference=Stream.ReadCompressedInt32();
					if (_unfinishedObjects.ContainsKey(reference))
						unfinishedNumber=reference;
					return _readObjects[reference];

				case _typeHeader:
					return _ReadType(Stream.ReadCompressedInt32());
			}

			var type=_ReadType(header-_firstItemHeader);
			var itemSerializer=Container.GetItemSerializer(type);
			if (type.GetTypeInfo().IsValueType)
				return itemSerializer.Deserialize(this);

			var number=_readObjects.Count;
			_readObjects.Add(null);
			_unfinishedObjects.Add(number, null);

			var result=itemSerializer.Deserialize(this);

			_readObjects[number]=result;
			var waiting=_unfinishedObjects[number];
			_unfinishedObjects.Remove(number);
			if (waiting!=null)
				waiting(result);
			return result;
		}

		sealed class _ReferenceComparer:
		IEqualityComparer<object>
		{
			internal static readonly _ReferenceComparer Instance=new _ReferenceComparer();

			public new bool Equals(object x, object y)
			{
				return ReferenceEquals(x, y);
			}

			public int GetHashCode(object obj)
			{
				return RuntimeHelpers.GetHashCode(obj);
			}
		}
	}
}
