using System;
using System.Linq;

namespace Jalmevia.ExpandableContainers.BinarySerialization.ItemSerializers
{
	/// <summary>
	/// Serializes any reference-type matrix. It doesn't uses any item serializer
	/// for the items, but it do use the object serializer collection from the serializer
	/// for each member.
	/// Note: don't try to serialize really huge matrixes, specially because this implementation
	/// only return the value after all items was deserialized.
	/// </summary>
	public sealed class ReferenceTypeMatrixSerializer
	<T>:
	BinaryItemSerializer<T [,]>
		where
			T:class
	{
		ReferenceTypeMatrixSerializer()
		{}
		
		/// <summary>
		/// Serialize a whole matrix, not using any item serializer.
		/// </summary>
		/// <param name="serializer">The serializer doing the serialization.</param>
		/// <param name="matrix">The matrix to be serialized.</param>
		public override void
		Serialize(IBinarySerializer serializer, T[,] matrix)
		{
			var xl=matrix.GetLength(0);
			var yl=matrix.GetLength(1);
			var stream=serializer.Stream;
			
			stream.WriteCompressedInt32(xl);
			stream.WriteCompressedInt32(yl);
			var total=xl*yl;
			if (total==0)
				return;

			// This may be written column by column.
			// It speeds up the deserialization.
			for (int y=0;y<yl;y++)
				for (int x=0;x<xl;x++)
				{
					var item=matrix[x, y];
					serializer.Serialize(item);
				}
		}

		sealed class ReferenceDeserialized
		{
			internal Int32 _y;
			internal readonly T[,] _matrix;
			internal Int32 _x=-1;

			internal ReferenceDeserialized(T[,] matrix)
			{_matrix=matrix;}

			internal void
			_Execute(object result)
			{
				_matrix[_x, _y]=(T)result;
				_x=-1;
			}
		}

		/// <summary>
		/// Deserialize a whole matrix, no need for any item serializer.
		/// Deserialize the items before computing result for each delegate.
		/// May cause serialization or deserialization of any other reference item on the stream,
		/// because of the act of deserializing them.
		/// </summary>
		/// <param name="deserializer">The deserializer.</param>
		/// <returns>The matrix that was deserialized.</returns>
		public override T[,] Deserialize(IBinarySerializer deserializer)
		{
			var stream=deserializer.Stream;
			var xl=stream.ReadCompressedInt32();
			var yl=stream.ReadCompressedInt32();
			var ret=new T[xl, yl];
			var total=xl*yl;
			if (total==0)
				return ret;

			var rd=new ReferenceDeserialized(ret);
			Action<object> act=rd._Execute;
			
			for (int y=0;y<yl;y++)
			{
				if (rd._x==-1)
					rd._y=y;
				for (int x=0;x<xl;x++)
				{
					if (rd._x!=-1)
					{
						rd=new ReferenceDeserialized(ret);
						rd._y=y;
						act=rd._Execute;
					}

					rd._x=x;
					deserializer.FillWhenDeserialized(act);
				}
			}
			return ret;
		}

		/// <summary>
		/// Instance is the only instance of this deserializer that will be created and used.
		/// </summary>
		public static readonly
		ReferenceTypeMatrixSerializer<T>
		Instance=
			new ReferenceTypeMatrixSerializer<T>();
	}
}
