/*
 * Builds converters from string by reflection. For a requested output type, _Search looks for a
 * static Parse method declared on that type, compiles a delegate that calls it, and wraps the
 * delegate with ConverterFromDelegate.Create. Results are looked up per output type through a
 * shared static get-or-create dictionary. Search hands a found converter to the container's search
 * args only when the input type is string.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;
using Jalmevia.Collections;
using Jalmevia.Collections.ThreadSafe;
using Jalmevia.ExpandableContainers.Conversion.Converters;

namespace Jalmevia.ExpandableContainers.Conversion.Searchers
{
	/// <summary>A searcher for string conversion. Instances of this class are thread-safe.</summary>
	public sealed class FromStringConverterSearcher : IConverterSearcher
	{
		#region Private

		private static readonly Type[] _withoutIFormatProvider = new Type[]
		{
			typeof(string)
		};

		private static readonly Type[] _withIFormatProvider = new Type[]
		{
			typeof(string),
			typeof(IFormatProvider)
		};

		private static readonly ConstantExpression _invariantCulture =
			Expression.Constant(System.Globalization.CultureInfo.InvariantCulture);

		private static IConverter _Search(Type outputType)
		{
			var methodWith = outputType.GetRuntimeMethod("Parse", _withIFormatProvider);

			// The overload that takes an IFormatProvider is tried first and is called with
			// InvariantCulture, so parsing does not depend on the current thread's culture. The
			// DeclaringType check rejects a Parse inherited from a base type, whose return type
			// may not be outputType.
			if (methodWith != null && methodWith.DeclaringType == outputType &&
				methodWith.IsStatic)
			{
				var input = Expression.Parameter(typeof(string), "input");
				var call = Expression.Call(methodWith, input, _invariantCulture);
				var funcType = typeof(Func<,>).MakeGenericType(typeof(string), outputType);
				var lambda = Expression.Lambda(funcType, call, input);
				return ConverterFromDelegate.Create(lambda.Compile());
			}

			// As a fallback, Parse(string) alone is tried, with the same declaring-type and static
			// checks.
			var methodWithout = outputType.GetRuntimeMethod("Parse", _withoutIFormatProvider);

			if (methodWithout != null && methodWithout.DeclaringType == outputType &&
				methodWithout.IsStatic)
			{
				var input = Expression.Parameter(typeof(string), "input");
				var call = Expression.Call(methodWithout, input);
				var funcType = typeof(Func<,>).MakeGenericType(typeof(string), outputType);
				var lambda = Expression.Lambda(funcType, call, input);
				return ConverterFromDelegate.Create(lambda.Compile());
			}

			return null;
		}

		#endregion Private

		/// <summary>The instance of this class. An instance of this class is thread-safe.</summary>
		public static readonly FromStringConverterSearcher Instance = new FromStringConverterSearcher();

		private FromStringConverterSearcher()
		{
		}

		/// <summary>Thre recommended priority.</summary>
		public decimal DefaultPriority => -1000;

		private static readonly ThreadSafeGetOrCreateValueDictionary<Type, IConverter> _converters =
			new ThreadSafeGetOrCreateValueDictionary<Type, IConverter>(_Search);

		/// <summary>Try to get the outputType.Parse(string) method, and create an instance of that.</summary>
		public static IConverter TryGetConverter(Type outputType)
		{
			if (outputType == null)
			{
				throw new ArgumentNullException(nameof(outputType));
			}

			return _converters.GetOrCreateValue(outputType);
		}

		/// <summary>Try to create a converter for the type.</summary>
		public void Search(ISearchConverterArgs args)
		{
			if (args.InputType == typeof(string))
			{
				var converter = TryGetConverter(args.OutputType);

				// When no converter is found, the args stay unset, so IsConverterSet remains false
				// and the container moves on to its next searcher.
				if (converter != null)
				{
					args.Converter = converter;
				}
			}
		}
	}
}
