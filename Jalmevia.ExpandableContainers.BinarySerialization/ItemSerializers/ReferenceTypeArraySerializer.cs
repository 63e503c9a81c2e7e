using System;
using System.Linq;

namespace Jalmevia.ExpandableContainers.BinarySerialization.ItemSerializers
{
	/// <summary>
	/// Serializes any reference-type array. It doesn't uses any item serializer
	/// for the items, but it do use the object serializer collection from the serializer
	/// for each member.
	/// Note: don't try to serialize really huge arrays, specially because this implementation
	/// only return the value after all items was deserialized.
	/// </summary>
	public sealed class ReferenceTypeArraySerializer<T>:
	BinaryItemSerializer<T[]>
	where
		T:class
	{
		ReferenceTypeArraySerializer()
		{}

		/// <summary>
		/// Serialize an array. No specific item serializer needed.
		/// </summary>
		/// <param name="serializer">The serializer doing the serialization.</param>
		/// <param name="array">The array to be serialized.</param>
		public override void
		Serialize(IBinarySerializer serializer, T[] array)
		{
			var stream=serializer.Stream;
			stream.WriteCompressedInt32(array.Length);
			if (array.Length==0)
				return;

			foreach (var item in array)
				serializer.Serialize(item);
		}

		sealed class ReferenceDeserialized
		{
			internal readonly T[] _array;
			internal Int32 _index=-1;
			
			internal ReferenceDeserialized(T[] array)
			{_array=array;}

			internal void
			_Execute(object result)
			{
				_array[_index]=(T)result;
				_index=-1;
			}
		}

		/// <summary>
		/// Deserialize an array. Deserialize the items before computing the return.
		/// May cause serialization or deserialization of any other reference item on the stream,
		/// because of the act of deserializing them.
		/// </summary>
		/// <param name="deserializer">The deserializer doing the deserialization.</param>
		/// <returns>The array that was deserialized.</returns>
		public override T[]
		Deserialize(IBinarySerializer deserializer)
		{
			var stream=deserializer.Stream;
			var count=stream.ReadCompressedInt32();
			var ret=new T[count];

			if (count==0)
				return ret;

			var rd=new ReferenceDeserialized(ret);
			Action<object> act=rd._Execute;
			
			for (int i=0;i<count;i++)
			{
				if (rd._index!=-1)
				{
					rd=new ReferenceDeserialized(ret);
					act=rd._Execute;
				}
				rd._index=i;
				deserializer.FillWhenDeserialized(act);
			}
			return ret;
		}

		/// <summary>
		/// Instance is the only instance of this deserializer that will be created and used.
		/// </summary>
		public static readonly
		ReferenceTypeArraySerializer<T>
		Instance=
			new ReferenceTypeArraySerializer<T>();
	}
}
