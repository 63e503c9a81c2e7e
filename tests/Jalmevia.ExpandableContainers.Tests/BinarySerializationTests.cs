/*
 * Xunit tests of the binary serialization container and the serializers it creates. They cover
 * registration checks and searcher order by priority. They round-trip the shipped types,
 * dictionaries, pairs, arrays, matrices, enums, assemblies, events and System.Type values. They
 * also check that default data types shorten the output, and that the global container and the
 * error paths behave as expected. The Write and RoundTrip helpers use one serializer for all the
 * writes and a fresh one for all the reads, so reference and type numbers are shared within each
 * run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using Jalmevia.DataTypes;
using Jalmevia.ExpandableContainers.BinarySerialization;
using Jalmevia.ExpandableContainers.BinarySerialization.ItemSerializers;
using Jalmevia.ExpandableContainers.BinarySerialization.Searchers;
using Xunit;

namespace Jalmevia.ExpandableContainers.Tests
{
    public class BinarySerializationTests
    {
        /// <summary>
        /// Gives the event test a declared event to look up by name; its accessors do nothing.
        /// </summary>
        public event EventHandler Changed { add { } remove { } }

        /// <summary>
        /// Implements only the untyped item serializer interface, with whatever DataType it is
        /// given; it exists for the Register checks and writes and reads nothing.
        /// </summary>
        sealed class UntypedSerializer : IBinaryItemSerializer
        {
            public UntypedSerializer(Type dataType) { DataType = dataType; }
            public Type DataType { get; private set; }
            public Type AsType { get { return DataType; } }
            public void Serialize(IBinarySerializer serializer, object item) { }
            public object Deserialize(IBinarySerializer serializer) { return null; }
        }

        static ThreadSafeBinarySerializationContainer CreateContainer()
        {
            var container = new ThreadSafeBinarySerializationContainer();
            container.Register(BooleanSerializer.Instance);
            container.Register(ByteSerializer.Instance);
            container.Register(Int32Serializer.Instance);
            container.Register(Int64Serializer.Instance);
            container.Register(DoubleSerializer.Instance);
            container.Register(DateTimeSerializer.Instance);
            container.Register(StringSerializer.Instance);
            container.Register(ByteArraySerializer.Instance);
            container.Register(BooleanArraySerializer.Instance);
            return container;
        }

        /// <summary>
        /// All items go through one serializer, so a reference object written twice becomes a
        /// reference number the second time, and a new type's name is written only on its first
        /// use.
        /// </summary>
        static byte[] Write(IBinarySerializationContainer container, params object[] items)
        {
            var stream = new MemoryStream();
            var writer = container.CreateSerializer(stream);
            foreach (var item in items)
                writer.Serialize(item);
            return stream.ToArray();
        }

        /// <summary>
        /// Reads with a new serializer over the written bytes, one Deserialize per item. Its known
        /// types start from the same shipped and default types as the writer's, so the type numbers
        /// agree.
        /// </summary>
        static object[] RoundTrip(IBinarySerializationContainer container, params object[] items)
        {
            var reader = container.CreateSerializer(new MemoryStream(Write(container, items)));
            var result = new object[items.Length];
            for (int i = 0; i < items.Length; i++)
                result[i] = reader.Deserialize();
            return result;
        }

        [Fact]
        public void Register_refuses_null_a_null_data_type_and_a_serializer_that_is_not_typed()
        {
            var container = new ThreadSafeBinarySerializationContainer();
            Assert.Throws<ArgumentNullException>(() => container.Register(null));
            Assert.Throws<ArgumentException>(() => container.Register(new UntypedSerializer(null)));
            // The test expects a refusal even with a non-null data type, because this serializer
            // is not of the typed kind.
            Assert.Throws<ArgumentException>(() => container.Register(new UntypedSerializer(typeof(int))));
        }

        [Fact]
        public void Searchers_are_asked_by_priority_and_the_last_registered_first_among_equals()
        {
            var container = new ThreadSafeBinarySerializationContainer();
            var asked = new List<string>();
            BinaryItemSerializerSearcher low = args => asked.Add("low");
            BinaryItemSerializerSearcher first = args => asked.Add("first");
            BinaryItemSerializerSearcher second = args => asked.Add("second");
            // With low at 1 and first and second both at 5, the expected order is second, first,
            // low: the higher priority comes first, and among equals the one put last comes first.
            container.RegisterSearcher(low, 1);
            container.RegisterSearcher(first, 5);
            container.RegisterSearcher(second, 5);

            Assert.Null(container.TryGetItemSerializer(typeof(Uri)));
            Assert.Equal(new[] { "second", "first", "low" }, asked);

            asked.Clear();
            // Putting low again at 9 moves it ahead, and removing first leaves the order low,
            // second; a second removal finds nothing and returns false.
            container.RegisterSearcher(low, 9);
            Assert.True(container.UnregisterSearcher(first));
            Assert.False(container.UnregisterSearcher(first));
            Assert.Null(container.TryGetItemSerializer(typeof(Version)));
            Assert.Equal(new[] { "low", "second" }, asked);

            // The failed look-up is kept: no searcher is asked again.
            asked.Clear();
            Assert.Throws<InvalidOperationException>(() => container.GetItemSerializer(typeof(Version)));
            Assert.Empty(asked);
        }

        [Fact]
        public void Searcher_objects_register_with_their_default_or_a_given_priority()
        {
            var container = new ThreadSafeBinarySerializationContainer();
            BinaryItemSerializerSearcher refuse = args => args.Serializer = null;
            // The refusing searcher at 0.5 is asked before the enum searcher, and the test expects
            // no serializer, so its answer of null ends the look-up.
            container.RegisterSearcher(refuse, 0.5m);
            container.RegisterSearcher(EnumSerializerSearcher.Instance);
            // At its default priority 0 the enum searcher comes after the refusing one.
            Assert.Null(container.TryGetItemSerializer(typeof(FileMode)));

            // Putting the same searcher again at priority 1 moves it ahead of the refusing one; a
            // different enum type is asked here.
            container.RegisterSearcher(EnumSerializerSearcher.Instance, 1);
            Assert.NotNull(container.GetItemSerializer<FileAccess>());
        }

        [Fact]
        public void Unregister_removes_an_item_serializer()
        {
            var container = CreateContainer();
            Assert.Same(Int32Serializer.Instance, container.GetItemSerializer<int>());
            Assert.True(container.Unregister(typeof(int)));
            Assert.False(container.Unregister(typeof(int)));
            Assert.Null(container.TryGetItemSerializer(typeof(int)));
        }

        [Fact]
        public void Shipped_item_serializers_round_trip()
        {
            var now = new DateTime(2026, 12, 14, 8, 30, 15, 123);
            // Covers bounds and special values: int.MaxValue, long.MinValue, NaN, a non-ASCII
            // string, an empty string and null. Null is written by the serializer itself as header
            // 0, with no item serializer.
            object[] items = { true, false, (byte)200, 0, int.MaxValue, -1, long.MinValue, -5L, 1.25, double.NaN, now, "héllo", null, "", new byte[] { 0, 255, 7 }, new bool[11] };
            ((bool[])items[items.Length - 1])[0] = true;
            ((bool[])items[items.Length - 1])[9] = true;

            Assert.Equal(items, RoundTrip(CreateContainer(), items));
        }

        [Fact]
        public void Dictionaries_and_pairs_round_trip_through_their_searchers()
        {
            var container = CreateContainer();
            container.Register(KeyValuePairSerializer<string, int>.Instance);
            container.RegisterSearcher(DictionarySerializerSearcher.Instance);
            container.RegisterSearcher(PairSerializerSearcher.Instance);
            var dictionary = new Dictionary<string, int> { { "a", 1 }, { "b", -2 } };
            var pair = new Pair<string, long>("key", 42L);

            // The empty dictionary comes last and must read back with no entries.
            var result = RoundTrip(container, dictionary, pair, new Dictionary<string, int>());

            Assert.Equal(dictionary, (Dictionary<string, int>)result[0]);
            Assert.Equal(pair, result[1]);
            Assert.Empty((Dictionary<string, int>)result[2]);
        }

        [Fact]
        public void Arrays_keep_nulls_shared_objects_and_themselves()
        {
            var container = CreateContainer();
            container.Register(ValueTypeArraySerializer<int>.Instance);
            container.Register(ReferenceTypeArraySerializer<object>.Instance);
            container.Register(ReferenceTypeMatrixSerializer<string>.Instance);
            container.Register(ReferenceTypeMatrixSerializer<object>.Instance);
            var shared = "shared";
            // The string is a reference object, so its second occurrence is written as header 1
            // plus its reference number. The array's last slot holds the array itself.
            var array = new object[] { shared, null, shared, null };
            array[3] = array;
            var matrix = new string[,] { { "a", null, "b" }, { shared, "c", shared } };

            // The last item of the first row is read later, when the matrix is done.
            var selfMatrix = new object[2, 2];
            selfMatrix[1, 0] = selfMatrix;
            selfMatrix[1, 1] = "d";

            // Reading array[3] meets a reference to the array while it is still unfinished.
            // Deserialize would throw there, so the slot has to be filled through
            // FillWhenDeserialized, which runs once the array's item serializer returns.
            var result = RoundTrip(container, new[] { 1, -2, 3 }, array, matrix, selfMatrix);

            Assert.Equal(new[] { 1, -2, 3 }, result[0]);
            var arrayBack = (object[])result[1];
            Assert.Equal("shared", arrayBack[0]);
            Assert.Null(arrayBack[1]);
            Assert.Same(arrayBack[0], arrayBack[2]);
            Assert.Same(arrayBack, arrayBack[3]);
            var matrixBack = (string[,])result[2];
            Assert.Equal(matrix, matrixBack);
            // Both cells come back as one instance, because the second occurrence is read as a
            // reference.
            Assert.Same(matrixBack[1, 0], matrixBack[1, 2]);
            var selfMatrixBack = (object[,])result[3];
            Assert.Same(selfMatrixBack, selfMatrixBack[1, 0]);
            Assert.Equal("d", selfMatrixBack[1, 1]);
        }

        [Fact]
        public void An_object_that_holds_itself_needs_FillWhenDeserialized()
        {
            var container = CreateContainer();
            container.Register(KeyValuePairSerializer<string, object>.Instance);
            container.RegisterSearcher(DictionarySerializerSearcher.Instance);
            var dictionary = new Dictionary<string, object>();
            dictionary.Add("self", dictionary);

            // The entry's value is a reference back to the dictionary while it is still being
            // read, and the expected SerializationException is the one Deserialize throws for an
            // unfinished object.
            Assert.Throws<SerializationException>(() => RoundTrip(container, dictionary));
        }

        [Fact]
        public void Enums_assemblies_events_and_types_round_trip()
        {
            var container = CreateContainer();
            container.RegisterSearcher(EnumSerializerSearcher.Instance);
            container.RegisterSearcher(AssemblySerializerSearcher.Instance);
            container.RegisterSearcher(EventInfoSerializerSearcher.Instance);
            var assembly = typeof(BinarySerializationTests).GetTypeInfo().Assembly;
            var changed = typeof(BinarySerializationTests).GetRuntimeEvent("Changed");

            // The assembly is written twice, so the second time it is a reference, and Same holds.
            // typeof(int) is written as header 2 plus the number of a shipped type, with no name.
            // Pair<int, string> is unknown, so its assembly-qualified name follows its number.
            var result = RoundTrip(container, FileAccess.Write, assembly, changed, typeof(Pair<int, string>), typeof(int), assembly);

            Assert.Equal(FileAccess.Write, result[0]);
            Assert.Same(assembly, result[1]);
            Assert.Equal(changed, result[2]);
            Assert.Equal(typeof(Pair<int, string>), result[3]);
            Assert.Equal(typeof(int), result[4]);
            Assert.Same(assembly, result[5]);
        }

        [Fact]
        public void A_reader_with_the_writers_default_data_types_reads_what_it_wrote()
        {
            var writing = CreateContainer();
            writing.RegisterSearcher(EnumSerializerSearcher.Instance);
            var reading = CreateContainer();
            reading.RegisterSearcher(EnumSerializerSearcher.Instance);
            // Without default data types, each enum type's name is written on its first use.
            var without = Write(writing, FileMode.Open, FileShare.Read);

            // The two sides register in opposite orders. The serializer constructor sorts default
            // data types by full name, so both number FileMode before FileShare and the numbers
            // agree.
            writing.RegisterDefaultDataType(typeof(FileShare));
            writing.RegisterDefaultDataType(typeof(FileMode));
            reading.RegisterDefaultDataType(typeof(FileMode));
            reading.RegisterDefaultDataType(typeof(FileShare));
            var bytes = Write(writing, FileMode.Open, FileShare.Read);
            // Shorter, because both types are known and only their numbers are written.
            Assert.True(bytes.Length < without.Length);

            var reader = reading.CreateSerializer(new MemoryStream(bytes));
            Assert.Equal(FileMode.Open, reader.Deserialize());
            Assert.Equal(FileShare.Read, reader.Deserialize());

            // A serializer's own default data type, registered on both sides.
            var stream = new MemoryStream();
            var writer = CreateContainer().CreateSerializer(stream);
            writer.RegisterDefaultDataType(typeof(Pair<int, int>));
            writer.Serialize(typeof(Pair<int, int>));
            // The test expects exactly two bytes: the type header and a one-byte type number, with
            // no name after it.
            Assert.Equal(2, stream.Length);
            stream.Position = 0;
            reader = CreateContainer().CreateSerializer(stream);
            // Without this, the number read would equal the reader's count of known types, so
            // _ReadType would expect a name and run past the end of the stream.
            reader.RegisterDefaultDataType(typeof(Pair<int, int>));
            Assert.Equal(typeof(Pair<int, int>), reader.Deserialize());
            Assert.Throws<ArgumentNullException>(() => reader.RegisterDefaultDataType(null));
        }

        [Fact]
        public void GlobalBinarySerializationContainer_uses_the_set_container()
        {
            GlobalBinarySerializationContainer.Instance = null;
            Assert.Throws<InvalidOperationException>(() => GlobalBinarySerializationContainer.Get());

            var container = CreateContainer();
            GlobalBinarySerializationContainer.Instance = container;
            Assert.Same(container, GlobalBinarySerializationContainer.CreateSerializer(new MemoryStream()).Container);
            // The global instance is static state shared by all tests, so it is put back to null.
            GlobalBinarySerializationContainer.Instance = null;
        }

        [Fact]
        public void Errors_an_item_without_serializer_a_short_stream_and_a_wrongly_typed_serializer()
        {
            var container = CreateContainer();
            // Uri has no item serializer, so the Serialize call inside Write throws.
            Assert.Throws<InvalidOperationException>(() => Write(container, new Uri("http://example.org")));

            var bytes = Write(container, "a longer string", new bool[20]);
            // A length of 4 ends the stream inside the string, and one byte short ends it inside
            // the bool array; either way the stream runs out while an item is being read.
            foreach (var length in new[] { 4, bytes.Length - 1 })
            {
                var reader = container.CreateSerializer(new MemoryStream(bytes, 0, length));
                Assert.Throws<EndOfStreamException>(() => { reader.Deserialize(); reader.Deserialize(); });
            }

            // The searcher hands back the int serializer for Version. The test expects the
            // container to reject that mismatch with an exception, even from TryGetItemSerializer.
            container.RegisterSearcher(args => args.Serializer = Int32Serializer.Instance, 0);
            Assert.Throws<InvalidOperationException>(() => container.TryGetItemSerializer(typeof(Version)));
        }
    }
}
