using System;
using System.Reflection;
using Jalmevia.Collections.ThreadSafe;
using Jalmevia.DataTypes;

namespace Jalmevia.ExpandableContainers.Conversion
{
	/// <summary>
	/// A thread-safe <see cref="IConversionContainer" /> implementation.
	/// </summary>
	public sealed class ThreadSafeConversionContainer : IConversionContainer
	{
		#region Private

		/// <summary>
		/// Caches one converter per input-output pair, including null for pairs no searcher could
		/// handle.
		/// </summary>
		private readonly ThreadSafeGetOrCreateValueDictionary<Pair<Type, Type>, IConverter> _converters;

		/// <summary>
		/// The list of <see cref="ConverterSearcher"/> funcs.
		/// </summary>
		private ThreadSafePriorizableCollection<ConverterSearcher> _searchers =
			new ThreadSafePriorizableCollection<ConverterSearcher>();

		/// <summary>
		/// Runs inside GetOrCreateValue on a cache miss; searchers are tried in the collection's
		/// priority order, and the first one that sets a converter wins.
		/// </summary>
		private IConverter _Search(Pair<Type, Type> pair)
		{
			SearchConverterArgs args = null;

			foreach (var s in _searchers)
			{
				// Args are created lazily, so nothing is allocated when no searcher is registered.
				if (args == null)
				{
					args = new SearchConverterArgs(pair.Key, pair.Value);
				}

				s(args);

				if (args.IsConverterSet)
				{
					return args.Converter;
				}
			}

			// Null is cached, so a searcher registered later is not consulted for pairs already
			// looked up.
			return null;
		}

		#endregion Private

		/// <summary>
		/// Initializes a new instance of the <see cref="ThreadSafeConversionContainer" /> class.
		/// </summary>
		public ThreadSafeConversionContainer()
		{
			_converters = new ThreadSafeGetOrCreateValueDictionary<Pair<Type, Type>, IConverter>(_Search);
		}

		/// <summary>Registers a new converter in this container.</summary>
		public void Register(IConverter converter)
		{
			if (converter == null)
			{
				throw new ArgumentNullException(nameof(converter));
			}

			var inputType = converter.InputType;
			if (inputType == null)
			{
				throw new ArgumentException("The converter.InputType can't be null.", nameof(inputType));
			}

			var outputType = converter.OutputType;
			if (outputType == null)
			{
				throw new ArgumentException("The converter.OutputType can't be null.", nameof(outputType));
			}

			// Checks that the converter implements IConverter<InputType, OutputType>, so the cast
			// in the generic TryGetConverter cannot fail for a registered converter.
			var expectedType = typeof(IConverter<,>).MakeGenericType(inputType, outputType);
			if (!expectedType.GetTypeInfo().IsAssignableFrom(converter.GetType().GetTypeInfo()))
			{
				throw new ArgumentException("The converter should also implement the " + expectedType.FullName +
											" interface.");
			}

			var pair = new Pair<Type, Type>(inputType, outputType);
			// Set replaces any converter already cached for the pair, including a cached null or a
			// converter found by a searcher.
			_converters.Set(pair, converter);
		}

		private IConverter _TryGetConverter(Type inputType, Type outputType)
		{
			var pair = new Pair<Type, Type>(inputType, outputType);
			return _converters.GetOrCreateValue(pair);
		}

		/// <summary>
		/// Returns the converter from a pair of input-output types.
		/// If there isn't any previously registered converter, returns a null instead.
		/// </summary>
		public IConverter TryGetConverter(Type inputType, Type outputType)
		{
			if (inputType == null)
			{
				throw new ArgumentNullException(nameof(inputType));
			}

			if (outputType == null)
			{
				throw new ArgumentNullException(nameof(outputType));
			}

			return _TryGetConverter(inputType, outputType);
		}

		/// <summary>
		/// Returns the converter from a pair of input-output types.
		/// If there isn't any previously registered converter, returns a null instead.
		/// </summary>
		public IConverter<TInput, TOutput> TryGetConverter<TInput, TOutput>()
		{
			var converter = _TryGetConverter(typeof(TInput), typeof(TOutput));
			// Throws InvalidCastException if a searcher stored a converter of another type; null
			// passes through.
			return (IConverter<TInput, TOutput>)converter;
		}

		/// <summary>Register a <see cref="ConverterSearcher"/> on this container.</summary>
		public void RegisterSearcher(ConverterSearcher searcher, decimal priority)
		{
			if (searcher == null)
			{
				throw new ArgumentNullException(nameof(searcher));
			}

			_searchers.Put(searcher, priority);
		}
	}
}
