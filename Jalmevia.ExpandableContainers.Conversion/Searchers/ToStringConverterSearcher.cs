using System;
using System.Linq.Expressions;
using System.Reflection;
using Jalmevia.Collections;
using Jalmevia.Collections.ThreadSafe;
using Jalmevia.ExpandableContainers.Conversion.Converters;

namespace Jalmevia.ExpandableContainers.Conversion.Searchers
{
	/// <summary>A searcher for string conversion. Instances of this class are thread-safe.</summary>
	public sealed class ToStringConverterSearcher : IConverterSearcher
	{
		#region Private

		private static readonly Type[] _withIFormatProvider = new Type[]
		{
			typeof(IFormatProvider)
		};

		private static readonly ConstantExpression _invariantCulture =
			Expression.Constant(System.Globalization.CultureInfo.InvariantCulture);

		/// <summary>
		/// Keyed by input type only, because the output type is always string.
		/// </summary>
		private static readonly ThreadSafeGetOrCreateValueDictionary<Type, IConverter> _converters =
			new ThreadSafeGetOrCreateValueDictionary<Type, IConverter>(_Search);

		private static IConverter _Search(Type inputType)
		{
			// First, we try the string inputType.ToString(IFormatProvider) method.
			var methodWith = inputType.GetRuntimeMethod("ToString", _withIFormatProvider);

			// The method must be declared on inputType itself; otherwise every type would match
			// object.ToString and the searcher would never decline.
			if (methodWith != null && methodWith.DeclaringType == inputType && methodWith.IsStatic == false)
			{
				var input = Expression.Parameter(inputType, "input");
				// The culture is fixed to invariant, so 1.5 becomes "1.5" on every machine rather
				// than "1,5" under some cultures.
				var call = Expression.Call(input, methodWith, _invariantCulture);
				var funcType = typeof(Func<,>).MakeGenericType(inputType, typeof(string));
				var lambda = Expression.Lambda(funcType, call, input);
				return ConverterFromDelegate.Create(lambda.Compile());
			}

			// If we don't find the string inputType.ToString(IFormatProvider), then we try string inputType.ToString()
			var methodWithout = inputType.GetRuntimeMethod("ToString", Collections.EmptyArray<Type>.Instance);

			if (methodWithout != null && methodWithout.DeclaringType == inputType && methodWithout.IsStatic == false)
			{
				var input = Expression.Parameter(inputType, "input");
				var call = Expression.Call(input, methodWithout);
				var funcType = typeof(Func<,>).MakeGenericType(inputType, typeof(string));
				var lambda = Expression.Lambda(funcType, call, input);
				return ConverterFromDelegate.Create(lambda.Compile());
			}

			// Null is cached too, so types without their own ToString are looked up only once.
			return null;
		}

		#endregion Private

		/// <summary>Get the only instance of this class, which is thread-safe.</summary>
		public static readonly ToStringConverterSearcher Instance = new ToStringConverterSearcher();

		private ToStringConverterSearcher()
		{
		}

		/// <summary>Returns the recommended priority for this <see cref="IConverterSearcher"/>.</summary>
		public decimal DefaultPriority => -1000;

		/// <summary>Try to get the inputType.ToString() method, and create an instance of that.</summary>
		public static IConverter TryGetConverter(Type inputType)
		{
			if (inputType == null)
			{
				throw new ArgumentNullException(nameof(inputType));
			}

			return _converters.GetOrCreateValue(inputType);
		}

		/// <summary>Try to create a converter for the type.</summary>
		public void Search(ISearchConverterArgs args)
		{
			// Only conversions to string are handled; any other pair is left for other searchers.
			if (args.OutputType == typeof(string))
			{
				var converter = TryGetConverter(args.InputType);

				// A null converter must not be assigned, since any assignment ends the search.
				if (converter != null)
				{
					args.Converter = converter;
				}
			}
		}
	}
}
