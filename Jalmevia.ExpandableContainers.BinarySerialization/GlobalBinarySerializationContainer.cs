using System;
using System.IO;

namespace Jalmevia.ExpandableContainers.BinarySerialization
{
    /// <summary>
    /// Holds one process-wide container. Nothing sets it by default, so callers must assign
    /// Instance before using Get or CreateSerializer.
    /// </summary>
    public static class GlobalBinarySerializationContainer
    {
        static IBinarySerializationContainer _instance;

        /// <summary>
        /// Gets or sets the global binary serialization container instance.
        /// </summary>
        public static IBinarySerializationContainer Instance
        {
            get
            {
                return _instance;
            }
            set
            {
                _instance = value;
            }
        }

        /// <summary>
        /// Gets the global binary serialization container instance. If it wasn't configured then an exception is thrown.
        /// </summary>
        /// <returns>A not-null instance.</returns>
        public static IBinarySerializationContainer Get()
        {
            // Reads the field once so the null check and the return see the same value even if
            // Instance is reassigned meanwhile.
            var instance = _instance;
            if (instance == null)
                throw new InvalidOperationException("There's no global binary serialization container configured.");

            return instance;
        }

        /// <summary>
        /// Creates a serializer with the default global container.
        /// </summary>
        /// <param name="stream">Stream where the serializer gets to read/write data.</param>
        /// <returns>A newly created binary serializer.</returns>
        public static IBinarySerializer CreateSerializer(Stream stream)
        {
            // Throws InvalidOperationException when no container is configured, rather than a
            // NullReferenceException.
            var container = Get();

            return container.CreateSerializer(stream);
        }
    }
}
