/*
 * Holds one process-wide conversion container; Instance may be set or cleared at any time, and Get
 * throws if none is set.
 */
using System;

namespace Jalmevia.ExpandableContainers.Conversion
{
    public static class GlobalConversionContainer
    {
        public static IConversionContainer Instance { get; set; }

        public static IConversionContainer Get()
        {
            // Copying to a local makes the null check and the return use the same value even if
            // Instance is changed meanwhile.
            var instance = Instance;
            if (instance == null)
                throw new InvalidOperationException(
                    "There's not a global conversion container registered.");
            return instance;
        }
    }
}
