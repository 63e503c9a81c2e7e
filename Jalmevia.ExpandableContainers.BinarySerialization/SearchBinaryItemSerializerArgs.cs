using System;

namespace Jalmevia.ExpandableContainers.BinarySerialization
{
	/// <summary>
	/// Arguments used when searching for item-serializers.
	/// </summary>
	public sealed class
	SearchBinaryItemSerializerArgs:
	ISearchBinaryItemSerializerArgs
	{
		/// <summary>
		/// Creates a new instance of the searcher args.
		/// </summary>
		/// <param name="dataType">The data-type being searched after.</param>
		public SearchBinaryItemSerializerArgs(
			Type dataType)
		{
			// DataType is fixed here. The Serializer setter checks every non-null value against
			// it.
			DataType=dataType;
		}

		/// <summary>
		/// If a serializer is specified in this property, it's taken as found and no more searches continues.
		/// As there is no registered item serializers for nullable data-types, be sure to return
		/// a nullable item serializer.
		/// </summary>
		/// <exception cref="InvalidOperationException">Specified item serializer is not dedicated to the data-type being watched.</exception>
		public IBinaryItemSerializer Serializer
		{
			get
			{
				return _serializer;
			}
			set
			{
				// Null passes without a check and still sets IsSerializerSet, so a search can end
				// with no serializer. A non-null serializer must match DataType exactly; one for a
				// base or derived type is rejected.
				if (value!=null && value.DataType!=DataType)
					throw new InvalidOperationException(
						"The expected item serializer must be dedicated to the data-type: "+
						DataType.FullName);
				_serializer=value;
				// This is set only after the check passes, so a rejected value leaves the flag
				// unchanged.
				IsSerializerSet=true;
			}
		}
		IBinaryItemSerializer _serializer;

		/// <summary>
		/// This flag is set to true when the serializer was successfully set in the "Serializer" property.
		/// </summary>
		public Boolean IsSerializerSet {get; private set;}

		/// <summary>
		/// This is the data-type being used to find a suitable item serializer.
		/// </summary>
		public Type DataType {get; private set;}
	}
}
