using System;

namespace Jalmevia.ExpandableContainers.Conversion.Decorators
{
	/// <summary>
	/// A decorator for the conversion container that protects the access of the inner container to the thread where it was created.
	/// </summary>
	public sealed class ThreadBoundConversionContainer : ConversionContainerDecorator
	{
		/// <summary>
		/// The id is captured when the object is created, so the creating thread is the only one
		/// allowed to use it.
		/// </summary>
		private readonly int _threadId = Environment.CurrentManagedThreadId;

		private void _CheckThread()
		{
			// Checked before each delegation, so the inner container is never touched from another
			// thread.
			if (_threadId != Environment.CurrentManagedThreadId)
			{
				throw new InvalidOperationException("This container can only be used by its creator thread.");
			}
		}

		/// <summary>Initializes a new instance of the
		/// <see cref="ThreadBoundConversionContainer" /> class.</summary>
		public ThreadBoundConversionContainer(IConversionContainer innerContainer)
			: base(innerContainer)
		{
		}

		/// <summary>Registers converter on the inner container.</summary>
		public override void Register(IConverter converter)
		{
			// The check happens before forwarding, so a call from the wrong thread leaves the
			// inner container unchanged.
			_CheckThread();
			InnerContainer.Register(converter);
		}

		/// <summary>Registers a <see cref="T:Jalmevia.ExpandableContainers.Conversion.ConverterSearcher" /> on the inner
		/// container.</summary>
		public override void RegisterSearcher(ConverterSearcher searcher, decimal priority)
		{
			_CheckThread();
			InnerContainer.RegisterSearcher(searcher, priority);
		}

		/// <summary>
		/// Returns the converter from the inner container.
		/// </summary>
		public override IConverter TryGetConverter(Type inputType, Type outputType)
		{
			_CheckThread();
			return InnerContainer.TryGetConverter(inputType, outputType);
		}

		/// <summary>
		/// Returns the converter from the inner container.
		/// </summary>
		public override IConverter<TInput, TOutput> TryGetConverter<TInput, TOutput>()
		{
			_CheckThread();
			return InnerContainer.TryGetConverter<TInput, TOutput>();
		}
	}
}
