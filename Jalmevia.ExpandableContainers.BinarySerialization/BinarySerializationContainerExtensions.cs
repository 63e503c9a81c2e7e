using System;

namespace Jalmevia.ExpandableContainers.BinarySerialization
{
    /// <summary>
    /// Extension methods for <see cref="IBinarySerializationContainer"/> interface.
    /// </summary>
    public static class BinarySerializationContainerExtensions
    {
        /// <summary>
        /// Gets the binary serializer for a specified data type.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">If the parameter is null.</exception>
        /// <exception cref="System.InvalidOperationException">If there's no <see cref="IBinaryItemSerializer"/> registered for such data type.</exception>
        /// <param name="container">Binary serialization container.</param>
        /// <param name="dataType">Data type for which the <see cref="IBinaryItemSerializer"/> will be searched for.</param>
        /// <returns>A binary item serializer instance that is able to handle such data type. Never returns null.</returns>
        public static IBinaryItemSerializer GetItemSerializer(this IBinarySerializationContainer container, Type dataType)
        {
            // Checked explicitly because calling an extension method on a null container does not
            // throw on its own.
            if (container == null)
                throw new ArgumentNullException("container");

            // A null dataType is passed through to the container. If no serializer is found,
            // building the message below then fails with a NullReferenceException instead of
            // InvalidOperationException.
            var result = container.TryGetItemSerializer(dataType);
            // Turns the container's null "not supported" result into an exception, so callers of
            // this method never receive null.
            if (result == null)
                throw new InvalidOperationException("There's no item serializer for data-type: " + dataType.FullName);

            return result;
        }

        /// <summary>
        /// Gets the binary serializer for a specified data type.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">If the parameter is null.</exception>
        /// <exception cref="System.InvalidOperationException">If there's no <see cref="IBinaryItemSerializer"/> registered for such data type.</exception>
        /// <param name="container">Binary serialization container.</param>
        /// <returns>A binary item serializer instance that is able to handle such data type. Never returns null.</returns>
        public static IBinaryItemSerializer<T> GetItemSerializer<T>(this IBinarySerializationContainer container)
        {
            if (container == null)
                throw new ArgumentNullException("container");

            // Uses the typed lookup, so the result is already IBinaryItemSerializer<T> and needs
            // no cast from the non-generic interface.
            var result = container.TryGetItemSerializer<T>();
            if (result == null)
                throw new InvalidOperationException("There's no item serializer for data-type: " + typeof(T).FullName);

            return result;
        }

        /// <summary>
        /// Registers a <see cref="IBinaryItemSerializerSearcher"/> instance <see cref="IBinaryItemSerializerSearcher.DefaultPriority">default priority</see>.
        /// </summary>
        /// <param name="container">Binary serialization container.</param>
        /// <param name="searcher">Binary item serializer searcher to be added with its default priority.</param>
        public static void RegisterSearcher(this IBinarySerializationContainer container, IBinaryItemSerializerSearcher searcher)
        {
            if (container == null)
                throw new ArgumentNullException("container");
            if (searcher == null)
                throw new ArgumentNullException("searcher");

            // The searcher's Search method is passed as a BinaryItemSerializerSearcher delegate,
            // so the container keeps a reference to this searcher instance. DefaultPriority is
            // read once here, and later changes to it do not affect the registration.
            container.RegisterSearcher(searcher.Search, searcher.DefaultPriority);
        }

        /// <summary>
        /// Registers a <see cref="IBinaryItemSerializerSearcher"/> instance with a custom priority.
        /// </summary>
        /// <param name="container">Binary serialization container.</param>
        /// <param name="searcher">Binary item serializer searcher to be added.</param>
        /// <param name="defaultPriority">Priority to be used for this searcher. The higher the better.</param>
        public static void RegisterSearcher(this IBinarySerializationContainer container, IBinaryItemSerializerSearcher searcher, decimal defaultPriority)
        {
            if (container == null)
                throw new ArgumentNullException("container");
            if (searcher == null)
                throw new ArgumentNullException("searcher");

            // The given priority replaces the searcher's DefaultPriority. A higher value means the
            // searcher is called earlier.
            container.RegisterSearcher(searcher.Search, defaultPriority);
        }
    }
}
