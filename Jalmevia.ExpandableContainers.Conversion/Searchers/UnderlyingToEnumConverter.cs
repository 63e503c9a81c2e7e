/*
 * Converts a value of an enum's underlying type to the enum through a delegate that the static
 * constructor compiles once per closed generic type. Conversion never fails, so TryConvert always
 * reports success.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace Jalmevia.ExpandableContainers.Conversion.Searchers
{
	internal sealed class UnderlyingToEnumConverter<TUnderlying, TEnum> : ConverterBase<TUnderlying, TEnum>
	{
		private static readonly Func<TUnderlying, TEnum> _delegate;

		public static readonly UnderlyingToEnumConverter<TUnderlying, TEnum> Instance;

		public override bool CanFail => false;

		public override TEnum Convert(TUnderlying input)
		{
			return _delegate(input);
		}

		public override TEnum TryConvert(TUnderlying input, out bool succeeded)
		{
			succeeded = true;
			return _delegate(input);
		}

		static UnderlyingToEnumConverter()
		{
			Instance = new UnderlyingToEnumConverter<TUnderlying, TEnum>();

			// An invalid type pairing throws here, and the runtime surfaces that as a
			// TypeInitializationException on any use of this closed type, including Instance.
			if (!typeof(TEnum).GetTypeInfo().IsEnum)
			{
				throw new InvalidOperationException("TEnum should be an enum type.");
			}

			if (Enum.GetUnderlyingType(typeof(TEnum)) != typeof(TUnderlying))
			{
				throw new InvalidOperationException("TUnderlying should be the TEnum underlying type.");
			}

			var parameter = Expression.Parameter(typeof(TUnderlying));
			// The cast is unchecked, so a value that matches no named member passes through
			// unchanged.
			var convert = Expression.Convert(parameter, typeof(TEnum));
			var lambda = Expression.Lambda<Func<TUnderlying, TEnum>>(convert, parameter);
			_delegate = lambda.Compile();
		}
	}
}
