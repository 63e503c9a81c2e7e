using System;
using System.Reflection;
using Jalmevia.DataTypes;
using Jalmevia.ExpandableContainers.BinarySerialization.ItemSerializers;

namespace Jalmevia.ExpandableContainers.BinarySerialization.Searchers
{
	/// <summary>
	/// This item-serializer-searcher returns the properly specialized
	/// object as "PairsSerializer{TKey,TValue}" when asked for serializers
	/// for instances of Pair{TKey,TValue}.
	/// </summary>
	public sealed class
	PairSerializerSearcher:
	IBinaryItemSerializerSearcher
	{
		/// <summary>
		/// Gets the serializer specific for the given data type.
		/// </summary>
		/// <param name="keyType">Type of the key.</param>
		/// <param name="valueType">Type of the value.</param>
		/// <returns>IBinaryItemSerializer.</returns>
		/// <exception cref="System.ArgumentNullException">
		/// keyType
		/// or
		/// valueType
		/// </exception>
		public static IBinaryItemSerializer
		Get(
			Type keyType,
			Type valueType)
		{
			if (keyType==null)
				throw new ArgumentNullException(nameof(keyType));
			if (valueType==null)
				throw new ArgumentNullException(nameof(valueType));

			var arguments=new Type[]
				{
					keyType,
					valueType
				};

			return _Get(
				arguments);
		}

		static
		IBinaryItemSerializer
		_Get(
			Type[] arguments)
		{
			var sertype=
				typeof(PairSerializer<,>)
					.MakeGenericType(arguments);

			var fInstance=
				sertype
					.GetRuntimeField(
						"Instance");
			
			return (IBinaryItemSerializer) fInstance.GetValue(
				null);
		}

		PairSerializerSearcher()
		{}

		/// <summary>
		/// Return decimal.Zero as default priority.
		/// </summary>
		public decimal DefaultPriority {get {return 0m;}}

		/// <summary>
		/// Searches for an specialized instance of the "PairSerializer" to
		/// serialize pairs of any combinations of types, including recursive
		/// ones like "Pair{Pair{String,String},Pair{String,String}}".
		/// </summary>
		/// <param name="args">The search arguments.</param>
		public void Search(ISearchBinaryItemSerializerArgs args)
		{
			var dt=
				args.DataType.GetTypeInfo();

			// Should be a Pair
			if (!dt.IsGenericType)
				return;

			// Should be our generic Pair
			if (dt.GetGenericTypeDefinition()!=typeof(Pair<,>))
				return;

			// Get item keys types
			var types=
				dt.GenericTypeArguments;

			// Set the serializer
			args.Serializer=
				_Get(
					types);
		}

		/// <summary>
		/// Instance=new PairSerializerSearcher.
		/// </summary>
		public static readonly PairSerializerSearcher Instance=new PairSerializerSearcher();
	}
}
