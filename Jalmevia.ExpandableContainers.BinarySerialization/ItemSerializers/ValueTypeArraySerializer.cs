using System;

namespace Jalmevia.ExpandableContainers.BinarySerialization.ItemSerializers
{
	/// <summary>
	/// Serializes any value type array.
	/// </summary>
	/// <remarks>Don't use huge arrays and rembember that references to the same item or
	/// any circular reference within arrays are not supported.</remarks>
	/// <typeparam name="T"></typeparam>
	public sealed class ValueTypeArraySerializer<T>:
	BinaryItemSerializer<T[]>
	where
		T:struct
	{
		ValueTypeArraySerializer()
		{}

		/// <summary>
		/// Serialize a whole array, using the item-serializer of T for each item.
		/// </summary>
		/// <param name="serializer">The serializer doing the serialization.</param>
		/// <param name="array">The array to be serialized.</param>
		public override void Serialize(IBinarySerializer serializer, T[] array)
		{
			var stream=serializer.Stream;
			
			stream.WriteCompressedInt32(array.Length);

			var total=array.Length;
			if (total==0)
				return;

			var iser=
				serializer.Container.GetItemSerializer<T>();

			foreach (var item in array)
				iser.Serialize(serializer, item);
		}

		/// <summary>
		/// Deserialize a whole array.
		/// </summary>
		/// <param name="deserializer">The deserializer doing the deserialization.</param>
		/// <returns>The value type array that was deserialized.</returns>
		public override T[]
		Deserialize(IBinarySerializer deserializer)
		{
			var stream=deserializer.Stream;
			var total=stream.ReadCompressedInt32();
			var ret=new T[total];

			if (total==0)
				return ret;

			var iser=
				deserializer.Container.GetItemSerializer<T>();

			for (int i=0;i<total;i++)
			{
				var item=iser.Deserialize(
					deserializer);
				
				ret[i]=item;
			}

			return ret;
		}

		/// <summary>
		/// Instance is the only instance of this deserializer that will be created and used.
		/// </summary>
		public static readonly ValueTypeArraySerializer<T> Instance=new ValueTypeArraySerializer<T>();
	}
}
