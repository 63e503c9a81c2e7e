using System;
using System.Reflection;
using System.Linq.Expressions;

namespace Jalmevia.ExpandableContainers.BinarySerialization.Searchers
{
	/// <summary>
	/// This item serializer searcher provides serialization of any enumeration instance.
	/// It uses no .Net addition to the portable class library.
	/// </summary>
	public sealed class EnumSerializerSearcher:
	IBinaryItemSerializerSearcher
	{
		static IBinaryItemSerializer
		_GetEnumSerializer(
			Type type)
		{
			var ut=
				Enum.GetUnderlyingType(type);

			type=
				typeof(EnumSerializer<,>)
					.MakeGenericType(type, ut);

			var fi=
				type
					.GetRuntimeField("Instance");

			return (IBinaryItemSerializer) fi.GetValue(null);
		}

		private EnumSerializerSearcher()
		{}

		/// <summary>
		/// Return decimal.Zero as default priority.
		/// </summary>
		public decimal DefaultPriority {get {return 0m;}}

		/// <summary>
		/// Return a suitable item-serializer for any enumeration.
		/// </summary>
		/// <param name="args">The item-search arguments.</param>
		public void Search(ISearchBinaryItemSerializerArgs args)
		{
			var type=args.DataType;
			if (type.GetTypeInfo().IsEnum)
				args.Serializer=_GetEnumSerializer(type);
		}
		
		/// <summary>
		/// "Instance" is the only instance of this searcher that should be create or used.
		/// </summary>
		public static readonly
		EnumSerializerSearcher
		Instance=new EnumSerializerSearcher();
	}

	/// <summary>
	/// This items serializer provides serialization of any enumeration
	/// HOW IT WORKS:
	/// Uses an item-serializer for the underlying type, but applying the required
	/// conversions to create and return the enumeration."
	/// Doesn't provides serialization for nullable, as they are nullable value-types.
	/// </summary>
	/// <typeparam name="TEnum">This type is the enum-type being serialized. (For example, FileMode).</typeparam>
	/// <typeparam name="TUnderlying">The "underlying type" for the enum being serialized. (For example, Int32).</typeparam>
	internal sealed class EnumSerializer<TEnum,TUnderlying>:
	BinaryItemSerializer<TEnum>
	{
		static readonly
		Func<TEnum, TUnderlying>
		_converterTo;

		static readonly
		Func<TUnderlying, TEnum>
		_converterFrom;

		static Func<TInput, TOutput>
		_CreateDelegate<TInput,TOutput>()
		{
			// Prepare the delegate
			var pe=Expression.Parameter(typeof (TInput), "input");
			var ue=Expression.Convert(pe, typeof(TOutput));
			var delegateExpr=Expression.Lambda<Func<TInput,TOutput>>(ue, pe);
			
			// Compile
			return delegateExpr.Compile();
		}

		/// <summary>
		/// "Instance" is the only instance of this serializer that should be create or used.
		/// </summary>
		public static readonly
		EnumSerializer<TEnum,TUnderlying>
		Instance=
			new EnumSerializer<TEnum,TUnderlying>();
	
		static
		EnumSerializer()
		{
			// Fill the "explicit conversors". Only used if the type-info "IsEnum" return true.
			_converterTo=_CreateDelegate<TEnum,TUnderlying>();
			_converterFrom=_CreateDelegate<TUnderlying,TEnum>();
		}
		
		private EnumSerializer()
		{}

		/// <summary>
		/// Evaluates its underlying-type item-serializer and converts the item.
		/// </summary>
		/// <param name="serializer">The serializer used in the process.</param>
		/// <param name="item">The item to be serialized.</param>
		public override void
		Serialize(
			IBinarySerializer serializer,
			TEnum item)
		{
			var underlying=
				_converterTo(item);

			var iser=
				serializer
					.Container
					.GetItemSerializer<TUnderlying>();

			iser.Serialize(serializer, underlying);
		}

		/// <summary>
		/// Evaluates its underlying-type item-serializer and converts the
		/// result to its enum-type.
		/// </summary>
		/// <param name="deserializer">The deserializer used in the process.</param>
		/// <returns>The deserialized enum value.</returns>
		public override TEnum
		Deserialize(
			IBinarySerializer deserializer)
		{
			// Read the item-serializer for the underlying type.
			var iser=
				deserializer
					.Container
					.GetItemSerializer<TUnderlying>();

			// Read the stream.
			var underlying=
				iser
					.Deserialize(deserializer);

			// Convert it
			return _converterFrom(underlying);
		}
	}
}
