using System;

namespace Jalmevia.ExpandableContainers.Conversion.Decorators
{
	/// <summary>
	/// A decorator for the conversion container.
	/// </summary>
	public abstract class ConversionContainerDecorator : IConversionContainer
	{
		/// <summary>
		/// Gets the inner container.
		/// </summary>
		/// <value>The inner container.</value>
		public IConversionContainer InnerContainer { get; private set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="ConversionContainerDecorator"/> class.
		/// </summary>
		/// <exception cref="ArgumentNullException">If container is null.</exception>
		protected ConversionContainerDecorator(IConversionContainer innerContainer)
		{
			// The inner container is required; derived decorators call it without null checks.
			if (innerContainer == null)
			{
				throw new ArgumentNullException(nameof(innerContainer));
			}

			InnerContainer = innerContainer;
		}

		/// <summary>Registers a new converter in this container.</summary>
		public abstract void Register(IConverter converter);

		/// <summary>Register a <see cref="ConverterSearcher"/> on this container.</summary>
		public abstract void RegisterSearcher(ConverterSearcher searcher, decimal priority);

		/// <summary>
		/// Returns the converter from a pair of input-output types.
		/// If there isn't any previously registered converter, returns a null instead.
		/// </summary>
		public abstract IConverter TryGetConverter(Type inputType, Type outputType);

		/// <summary>
		/// Returns the converter from a pair of input-output types.
		/// If there isn't any previously registered converter, returns a null instead.
		/// </summary>
		public abstract IConverter<TInput, TOutput> TryGetConverter<TInput, TOutput>();
	}
}
