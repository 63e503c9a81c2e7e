/*
 * Converts invariant-culture text to int through one shared Instance, which the factory's assembly
 * scan finds.
 */
using System;
using System.Globalization;

namespace Jalmevia.ExpandableContainers.Conversion.Converters
{
    public sealed class StringToInt32Converter : ConverterBase<string, int>
    {
        private StringToInt32Converter() { }
        public static readonly StringToInt32Converter Instance = new StringToInt32Converter();

        public override bool CanFail
        {
            get { return true; }
        }

        public override int Convert(string input)
        {
            // Parse uses NumberStyles.Integer, which allows only a sign and surrounding
            // whitespace. "1,000" throws, and a value beyond the int range throws an overflow
            // exception.
            return int.Parse(input, CultureInfo.InvariantCulture);
        }

        public override int TryConvert(string input, out bool succeeded)
        {
            int value;
            // With NumberStyles.Any, "1,000" yields 1000 and "(5)" yields -5. Null, malformed or
            // out-of-range input gives succeeded false and 0.
            succeeded = int.TryParse(input, NumberStyles.Any, CultureInfo.InvariantCulture, out value);
            return value;
        }
    }
}
