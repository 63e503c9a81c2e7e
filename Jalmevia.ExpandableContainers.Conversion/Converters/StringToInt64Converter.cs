/*
 * Converts invariant-culture text to long through one shared Instance, which the factory's
 * assembly scan finds.
 */
using System;
using System.Globalization;

namespace Jalmevia.ExpandableContainers.Conversion.Converters
{
    public sealed class StringToInt64Converter : ConverterBase<string, long>
    {
        private StringToInt64Converter() { }
        public static readonly StringToInt64Converter Instance = new StringToInt64Converter();

        public override bool CanFail
        {
            get { return true; }
        }

        public override long Convert(string input)
        {
            // Parse uses NumberStyles.Integer, which allows only a sign and surrounding
            // whitespace. "1,000" throws, and a value beyond the long range throws an overflow
            // exception.
            return long.Parse(input, CultureInfo.InvariantCulture);
        }

        public override long TryConvert(string input, out bool succeeded)
        {
            long value;
            // With NumberStyles.Any, "1,000" yields 1000 and "(5)" yields -5. Null, malformed or
            // out-of-range input gives succeeded false and 0.
            succeeded = long.TryParse(input, NumberStyles.Any, CultureInfo.InvariantCulture, out value);
            return value;
        }
    }
}
