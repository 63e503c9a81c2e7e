using System;
using System.Reflection;

namespace Jalmevia.ExpandableContainers.BinarySerialization.Searchers
{
	/// <summary>
	/// This item serializer searcher provides serialization of EventInfo items.
	/// </summary>
	public sealed class EventInfoSerializerSearcher:
	IBinaryItemSerializerSearcher
	{
		static IBinaryItemSerializer
		_GetEventInfoSerializer(
			Type type)
		{
			type=
				typeof(EventInfoSerializer<>)
					.MakeGenericType(type);

			var fi=
				type
					.GetRuntimeField(
						"Instance");

			return (IBinaryItemSerializer) fi.GetValue(null);
		}

		private EventInfoSerializerSearcher()
		{}

		/// <summary>
		/// Return decimal.Zero as default priority.
		/// </summary>
		public decimal DefaultPriority {get {return 0m;}}

		/// <summary>
		/// Returns an instance of EventInfoSerializer, if the data-type is assignable from "EventInfo".
		/// </summary>
		/// <param name="args">The search arguments.</param>
		public void Search(ISearchBinaryItemSerializerArgs args)
		{
			var type=args.DataType;
			if (typeof(EventInfo).GetTypeInfo()
				.IsAssignableFrom(type.GetTypeInfo()))
				args.Serializer=_GetEventInfoSerializer(type);
		}
		
		/// <summary>
		/// Instance=new EventInfoSerializerSearcher.
		/// </summary>
		public static readonly
		EventInfoSerializerSearcher
		Instance=new EventInfoSerializerSearcher();
	}
}
