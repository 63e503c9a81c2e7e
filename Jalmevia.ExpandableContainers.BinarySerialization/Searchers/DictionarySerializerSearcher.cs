using System;
using System.Collections.Generic;
using System.Reflection;
using Jalmevia.ExpandableContainers.BinarySerialization.ItemSerializers;

namespace Jalmevia.ExpandableContainers.BinarySerialization.Searchers
{
	/// <summary>
	/// This item-serializer-searcher returns the properly specialized
	/// object as "DictionarySerializer{TKey,TValue}" when asked for serializers
	/// for instances of Dictionary{TKey,TValue}.
	/// </summary>
	public sealed class
	DictionarySerializerSearcher:
	IBinaryItemSerializerSearcher
	{
		/// <summary>
		/// Gets the serializer specific for the given data-type.
		/// </summary>
		/// <param name="keyType">The key-type</param>
		/// <param name="valueType">The value-type</param>
		/// <returns>The specific item-serializer.</returns>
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
			Type [] arguments
			)
		{
			var sertype=
				typeof(DictionarySerializer<,>)
					.MakeGenericType(arguments);

			var fInstance=
				sertype
					.GetRuntimeField(
						"Instance");
			
			return (IBinaryItemSerializer) fInstance.GetValue(
				null);
		}

		DictionarySerializerSearcher()
		{}

		/// <summary>
		/// Return decimal.Zero as default priority.
		/// </summary>
		public decimal DefaultPriority {get {return 0m;}}

		/// <summary>
		/// Searches for an specialized instance of the "DictionarySerializer" to
		/// serialize dictionaries of any combinations of types, including recursive
		/// ones like "Dictionary{Dictionary{String,String},Dictionary{String,String}}".
		/// </summary>
		/// <param name="args">The search arguments.</param>
		public void Search(ISearchBinaryItemSerializerArgs args)
		{
			var dt=
				args.DataType.GetTypeInfo();

			// Should be a simple dictionary
			if (!dt.IsGenericType)
				return;

			// Should be our dictionary
			if (dt.GetGenericTypeDefinition()!=typeof(Dictionary<,>))
				return;

			// Get key and value types
			var types=
				dt.GenericTypeArguments;

			// Set serializer
			args.Serializer=
				_Get(
					types);
		}

		/// <summary>
		/// Instance=new DictionarySerializerSearcher.
		/// </summary>
		public static readonly DictionarySerializerSearcher Instance=new DictionarySerializerSearcher();
	}
}
