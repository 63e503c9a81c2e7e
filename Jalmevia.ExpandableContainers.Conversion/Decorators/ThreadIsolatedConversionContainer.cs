using System;
using System.Threading;

namespace Jalmevia.ExpandableContainers.Conversion.Decorators
{
	/// <summary>
	/// A decorator for Conversion container that will create and use a container for one threadId.
	/// </summary>
	public sealed class ThreadIsolatedConversionContainer : IConversionContainer
	{
		private readonly ThreadLocal<IConversionContainer> _threadLocal;

		/// <summary>
		/// Initializes a new instance of the <see cref="ThreadIsolatedConversionContainer"/> class.
		/// </summary>
		/// <param name="threadContainerCreator">The thread container creator.</param>
		public ThreadIsolatedConversionContainer(Func<IConversionContainer> threadContainerCreator)
		{
			// Wraps the creator so that a null result fails clearly instead of causing a
			// NullReferenceException later.
			Func<IConversionContainer> checkedCreator = delegate ()
			{
				var outputContainer = threadContainerCreator();
				if (outputContainer == null)
				{
					throw new InvalidOperationException("Unfortunately, it was not possible to create a conversion container for the current thread.");
				}
				return outputContainer;
			};

			// Checked after the lambda is built; that is harmless because the lambda only runs on
			// first use from each thread.
			if (threadContainerCreator == null)
			{
				throw new ArgumentNullException(nameof(threadContainerCreator));
			}
			_threadLocal = new ThreadLocal<IConversionContainer>(checkedCreator);
		}

		/// <summary>
		/// Registers a new converter in this container.
		/// </summary>
		public void Register(IConverter converter)
		{
			// Registrations go only to the current thread's container; other threads never see
			// them.
			_threadLocal.Value.Register(converter);
		}

		/// <summary>
		/// Register a <see cref="ConverterSearcher"/> on this container.
		/// </summary>
		/// <param name="searcher">The converter searcher.</param>
		/// <param name="priority">The priority.</param>
		public void RegisterSearcher(ConverterSearcher searcher, decimal priority)
		{
			// Searchers registered here also apply only to the calling thread's container.
			_threadLocal.Value.RegisterSearcher(searcher, priority);
		}

		/// <summary>
		/// Returns the converter from a pair of input-output types.
		/// If there isn't any previously registered converter, returns a null instead.
		/// </summary>
		public IConverter TryGetConverter(Type inputType, Type outputType)
		{
			return _threadLocal.Value.TryGetConverter(inputType, outputType);
		}

		/// <summary>
		/// Returns the converter from a pair of input-output types.
		/// If there isn't any previously registered converter, returns a null instead.
		/// </summary>
		public IConverter<TInput, TOutput> TryGetConverter<TInput, TOutput>()
		{
			return _threadLocal.Value.TryGetConverter<TInput, TOutput>();
		}
	}
}
