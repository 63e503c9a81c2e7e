/*
 * Converts invariant-culture text to decimal through one shared Instance, which the factory's
 * assembly scan finds.
 */
using System;
using System.Globalization;

namespace Jalmevia.ExpandableContainers.Conversion.Converters
{
    public sealed class StringToDecimalConverter : ConverterBase<string, decimal>
    {
        private StringToDecimalConverter() { }
        public static readonly StringToDecimalConverter Instance = new StringToDecimalConverter();

        public override bool CanFail
        {
            get { return true; }
        }

        public override decimal Convert(string input)
        {
            // Parse uses NumberStyles.Number. "1,000.5" parses, "(5)" or "1E3" throws, and null
            // input throws.
            return decimal.Parse(input, CultureInfo.InvariantCulture);
        }

        public override decimal TryConvert(string input, out bool succeeded)
        {
            decimal value;
            // NumberStyles.Any also accepts parentheses, exponents and currency symbols, so "(5)"
            // gives -5. On failure TryParse leaves value at 0, and that 0 is returned.
            succeeded = decimal.TryParse(input, NumberStyles.Any, CultureInfo.InvariantCulture, out value);
            return value;
        }
    }
}
