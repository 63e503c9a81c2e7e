/*
 * Writes a Dictionary<string, int> and an int array to a memory stream with one serializer, then
 * rewinds and reads them back in the same order with a second serializer and prints them. After
 * that it converts a string and an enum value to int through a conversion container.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Jalmevia.ExpandableContainers.BinarySerialization;
using Jalmevia.ExpandableContainers.BinarySerialization.ItemSerializers;
using Jalmevia.ExpandableContainers.BinarySerialization.Searchers;
using Jalmevia.ExpandableContainers.Conversion;

// Binary serialization: a container with the item serializers that a dictionary and an array need.
var container = new ThreadSafeBinarySerializationContainer();
// Item serializers for the element types and entries the example writes; no serializer is
// registered for Dictionary<string, int> itself, so the searcher below has to supply it.
container.Register(Int32Serializer.Instance);
container.Register(StringSerializer.Instance);
container.Register(KeyValuePairSerializer<string, int>.Instance);
container.Register(ValueTypeArraySerializer<int>.Instance);
container.RegisterSearcher(DictionarySerializerSearcher.Instance);

var stream = new MemoryStream();
var writer = container.CreateSerializer(stream);
writer.Serialize(new Dictionary<string, int> { ["one"] = 1, ["two"] = 2 });
writer.Serialize(new[] { 3, 5, 8 });

// The reader starts from the first byte and is a new serializer from the same container, so its
// reference and type numbering starts fresh, like the writer's did, and the items must be read in
// the order they were written.
stream.Position = 0;
var reader = container.CreateSerializer(stream);
var dictionary = (Dictionary<string, int>)reader.Deserialize();
var array = (int[])reader.Deserialize();
foreach (var pair in dictionary)
    Console.WriteLine("dictionary: " + pair.Key + " = " + pair.Value);
Console.WriteLine("array: " + string.Join(", ", array));

// Conversion: a container holding the shipped converters and searchers.
var conversions = new ConversionContainerFactory().CreateThreadSafeContainer();
Console.WriteLine("\"42\" to int: " + conversions.TryGetConverter<string, int>().Convert("42"));
Console.WriteLine("FileAccess.Write to int: " + conversions.TryGetConverter<FileAccess, int>().Convert(FileAccess.Write));
