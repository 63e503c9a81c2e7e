using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;

namespace Jalmevia.ExpandableContainers.BinarySerialization.Searchers
{
	/// <summary>
	/// This item serializer provides serialization of EventInfo items.
	/// It is used by the EventInfoSerializerSearcher to create definitive classes.
	/// </summary>
	internal sealed class
	EventInfoSerializer<T>:
	BinaryItemSerializer<T>
	where
		T:EventInfo
	{
		private EventInfoSerializer()
		{}

		/// <summary>
		/// Serialize the given EventInfo as its declaring type and its name.
		/// </summary>
		/// <param name="serializer">The serializador being used.</param>
		/// <param name="item">The value being serialized</param>
		public override void Serialize(IBinarySerializer serializer, T item)
		{
			serializer.Serialize(item.DeclaringType);
			serializer.Stream.WriteString(item.Name);
		}

		/// <summary>
		/// Deserialize an EventInfo instance.
		/// </summary>
		/// <param name="deserializer">The serializador being used.</param>
		/// <returns>The deserialized EventInfo.</returns>
		public override T Deserialize(IBinarySerializer deserializer)
		{
			var declaringType=(Type)deserializer.Deserialize();
			var eventName=deserializer.Stream.ReadString();
			var ei=
				declaringType
					.GetRuntimeEvent(
						eventName);

			if (ei==null)
				throw new SerializationException(
					"Can't find event "+eventName+" on type "+declaringType.FullName);

			return (T) ei;
		}
		
		/// <summary>
		/// This type is asignable from System.Reflection.EventInfo.
		/// </summary>
		public override Type AsType {get {return typeof (EventInfo);}}

		/// <summary>
		/// "Instance" is the only instance of this serializer that should be create or used.
		/// </summary>
		public static readonly EventInfoSerializer<T> Instance=new EventInfoSerializer<T>();
	}
}
