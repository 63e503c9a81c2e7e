using System;
using System.Reflection;

namespace Jalmevia.ExpandableContainers.Conversion
{
	/// <summary>
	/// Passed to each searcher in turn; once any searcher assigns Converter, the container stops
	/// searching.
	/// </summary>
	public sealed class SearchConverterArgs : ISearchConverterArgs
	{
		private IConverter _converter;

		/// <summary>
		/// Initializes a new instance of the <see cref="SearchConverterArgs"/> class.
		/// </summary>
		public SearchConverterArgs(Type inputType, Type outputType)
		{
			if (inputType == null)
			{
				throw new ArgumentNullException(nameof(inputType));
			}

			if (outputType == null)
			{
				throw new ArgumentNullException(nameof(outputType));
			}

			InputType = inputType;
			OutputType = outputType;
			// The expected converter interface is computed once and used to check every assigned
			// converter.
			ConverterType = typeof(IConverter<,>).MakeGenericType(inputType, outputType);
		}

		/// <summary>
		/// Gets the input type.
		/// </summary>
		public Type InputType { get; private set; }

		/// <summary>
		/// Gets the output type.
		/// </summary>
		public Type OutputType { get; private set; }

		/// <summary>
		/// Gets the converter type.
		/// </summary>
		public Type ConverterType { get; private set; }

		/// <summary>
		/// Gets a value indicating whether the converter has been set.
		/// </summary>
		public bool IsConverterSet { get; private set; }

		/// <summary>
		/// Gets or sets the converter.
		/// </summary>
		public IConverter Converter
		{
			get { return _converter; }
			set
			{
				// Null is accepted and still marks the search as finished, so the container
				// returns null without asking the remaining searchers.
				if (value != null && !ConverterType.GetTypeInfo().IsAssignableFrom(value.GetType().GetTypeInfo()))
				{
					throw new InvalidOperationException("The converter must implement the " + ConverterType.FullName + " interface.");
				}

				_converter = value;
				// Set only after the type check passes, so a rejected converter leaves the args
				// unchanged.
				IsConverterSet = true;
			}
		}
	}
}
