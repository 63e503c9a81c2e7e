using System;
using System.IO;
using Jalmevia.Extensions;

namespace Jalmevia.ExpandableContainers.BinarySerialization.ItemSerializers
{
	/// <summary>
	/// This item-serializer, the only instance is "Instance", knows how to serialize double-precision floating points
	/// as 8 bytes.
	/// </summary>
	public sealed class DoubleSerializer:
	BinaryItemSerializer<double>
	{
		DoubleSerializer()
		{}

		/// <summary>
		/// This is the only instance of this item-serializer that will be created or used. 
		/// </summary>
		public static readonly DoubleSerializer Instance=new DoubleSerializer();

		/// <summary>
		/// Serialize a double.
		/// </summary>
		/// <param name="serializer">The binary serializer where this item will be serialized to.</param>
		/// <param name="value">The item value to be serialized.</param>
		public override void Serialize(IBinarySerializer serializer, double value)
		{
			var asBytes=BitConverter.GetBytes(value);
			serializer.Stream.Write(asBytes, 0, 8);
		}

		/// <summary>
		/// Desarialize a double.
		/// </summary>
		/// <param name="deserializer">The serializer used to do the deserialization.</param>
		/// <returns>The item that was deserialized.</returns>
		public override double Deserialize(IBinarySerializer deserializer)
		{
			var asBytes=new Byte[8];
			deserializer.Stream.FullRead(asBytes);
			return BitConverter.ToDouble(asBytes, 0);
		}
	}
}
