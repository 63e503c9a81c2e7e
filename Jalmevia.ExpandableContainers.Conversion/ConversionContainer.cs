using System;
using System.Collections.Generic;
using System.Reflection;
using Jalmevia.Collections;
using Jalmevia.DataTypes;

namespace Jalmevia.ExpandableContainers.Conversion
{
	/// <summary>
	/// A <see cref="IConversionContainer" /> implementation that is not thread-safe.
	/// </summary>
	public sealed class ConversionContainer : IConversionContainer
	{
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

			var expectedType = typeof(IConverter<,>).MakeGenericType(inputType, outputType);
			if (!expectedType.GetTypeInfo().IsAssignableFrom(converter.GetType().GetTypeInfo()))
			{
				throw new ArgumentException("The converter should also implement the " + expectedType.FullName +
											" interface.");
			}

			var pair = new Pair<Type, Type>(inputType, outputType);
			// Replaces any converter already cached for the pair, including a cached null or a
			// converter found by a searcher.
			_converters[pair] = converter;
		}

		private IConverter _TryGetConverter(Type inputType, Type outputType)
		{
			var pair = new Pair<Type, Type>(inputType, outputType);
			IConverter converter;

			if (_converters.TryGetValue(pair, out converter))
			{
				return converter;
			}

			// Same search as the thread-safe container: the first searcher that sets a converter
			// wins, in priority order.
			SearchConverterArgs args = null;

			foreach (var s in _searchers)
			{
				if (args == null)
				{
					args = new SearchConverterArgs(inputType, outputType);
				}

				s(args);

				if (args.IsConverterSet)
				{
					converter = args.Converter;
					break;
				}
			}

			// The result is cached even when null, so failed lookups are remembered until that
			// pair is registered.
			_converters.Add(pair, converter);
			return converter;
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
			// A null converter casts to null.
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

		/// <summary>
		/// The converters.
		/// </summary>
		private readonly Dictionary<Pair<Type, Type>, IConverter> _converters =
			new Dictionary<Pair<Type, Type>, IConverter>();

		/// <summary>
		/// The list of <see cref="ConverterSearcher"/> funcs.
		/// </summary>
		private PriorizableCollection<ConverterSearcher> _searchers = new PriorizableCollection<ConverterSearcher>();
	}
}
