using System;
using System.Reflection;

namespace Jalmevia.ExpandableContainers.BinarySerialization.Searchers
{
	/// <summary>
	/// This item serializer searcher provides serialization of Assembly items.
	/// It uses Assembly.Load.
	/// </summary>
	public sealed class AssemblySerializerSearcher:
	IBinaryItemSerializerSearcher
	{
		private AssemblySerializerSearcher()
		{}

		static IBinaryItemSerializer
		_GetAssemblySerializer(
			Type type)
		{
			type=
				typeof(AssemblySerializer<>)
					.MakeGenericType(type);

			FieldInfo fi=
				type
					.GetRuntimeField(
						"Instance");

			return (IBinaryItemSerializer) fi.GetValue(null);
		}
		
		/// <summary>
		/// Return decimal.Zero as default priority.
		/// </summary>
		public decimal DefaultPriority {get {return 0m;}}

		/// <summary>
		/// Returns an instance of AssemblySerializer if the data-type is assignable from System.Reflection.Assembly.
		/// </summary>
		/// <param name="args">The search arguments.</param>
		public void Search(ISearchBinaryItemSerializerArgs args)
		{
			var type=args.DataType;
			if (typeof(Assembly).GetTypeInfo().IsAssignableFrom(type.GetTypeInfo()))
				args.Serializer=_GetAssemblySerializer(type);
		}

		/// <summary>
		/// Instance=new AssemblySerializerSearcher.
		/// </summary>
		public static readonly AssemblySerializerSearcher Instance=new AssemblySerializerSearcher();
	}
}
