using System;
using System.Reflection;

namespace Jalmevia.ExpandableContainers.Conversion.Searchers
{
	/// <summary>A searcher for conversions from an enum's underlying type to the enum. Instances of this class are thread-safe.</summary>
	public sealed class UnderlyingToEnumConverterSearcher : IConverterSearcher
	{
		/// <summary>The instance of this class. An instance of this class is thread-safe.</summary>
		public static readonly UnderlyingToEnumConverterSearcher Instance = new UnderlyingToEnumConverterSearcher();

		private UnderlyingToEnumConverterSearcher()
		{
		}

		/// <summary>The recommended priority for this converter.</summary>
		public decimal DefaultPriority => 0;

		/// <summary>Try to create a converter for the type.</summary>
		public void Search(ISearchConverterArgs args)
		{
			var input = args.InputType;
			var output = args.OutputType;

			// The input must be exactly the underlying type; for example int to an int-based enum
			// matches, but long to that enum does not.
			if (output.GetTypeInfo().IsEnum && input == Enum.GetUnderlyingType(output))
			{
				// The generic converter is made through reflection because both types are only
				// known at run time; its Instance field carries the cached delegate.
				var converterGenericType = typeof(UnderlyingToEnumConverter<,>).MakeGenericType(input, output);
				var instanceField = converterGenericType.GetRuntimeField("Instance");
				args.Converter = (IConverter)instanceField.GetValue(null);
			}
		}
	}

}
