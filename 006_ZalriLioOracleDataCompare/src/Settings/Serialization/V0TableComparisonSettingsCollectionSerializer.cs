/*
 * Saves and restores a collection of table comparison settings in a serialized entry store. Saving
 * writes each table pair's settings through the per-table serializer. It then writes an index
 * entry, "table:settings", listing each pair's source and target fully qualified names with the
 * key of its per-table entry. Loading reads that index, resolves the names against the two
 * databases given, reads each per-table entry and rebuilds a sorted, keyed collection.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using ZalriLio.Oracle.DataCompare.JsonData;
using ZalriLio.Oracle.DataCompare.Results;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.DataCompare.Settings.Serialization
{
    internal class V0TableComparisonSettingsCollectionSerializer : ITableComparisonSettingsCollectionSerializer
    {
        private const string STORE_ENTRY_NAME = "table:settings";

        private readonly ITableComparisonSettingsSerializer m_TableComparisonSettingsSerializer;

        public V0TableComparisonSettingsCollectionSerializer(
            ITableComparisonSettingsSerializer tableComparisonSettingsSerializer)
        {
            m_TableComparisonSettingsSerializer = tableComparisonSettingsSerializer;
        }

        public void Serialize(ISerializedEntryStore store, IComparisonSettingsCollection<IHasConstraints, TableComparisonSettings> settings)
        {
            // The Select is lazy, so the pairs and keys are read only when JsonSerializer
            // enumerates the model at the last step. System.Text.Json writes each KeyValuePair as
            // an object with Key and Value properties.
            TableComparisonSettingsCollectionModel model = new TableComparisonSettingsCollectionModel()
            {
                Dictionary = settings.Values().Select(x =>
                    new KeyValuePair<MappingModel, string>(new MappingModel() {SourceFqn = x.Key.Source.FullyQualifiedName, TargetFqn = x.Key.Target.FullyQualifiedName}, m_TableComparisonSettingsSerializer.GetKey(x.Value)))
            };
            foreach (var s in settings)
            {
                m_TableComparisonSettingsSerializer.Serialize(store, s);
            }
            using Stream stream = store.Write(STORE_ENTRY_NAME);
            JsonSerializer.Serialize(stream, model);
        }

        public IComparisonSettingsCollection<IHasConstraints, TableComparisonSettings> Deserialize(ISerializedEntryStore store, string objectTypeName, ISchemaCompareDatabase sourceDatabase, ISchemaCompareDatabase targetDatabase)
        {
            var model = ReadModel(store);
            var databaseMapping = new Mapping<ISchemaCompareDatabase>(sourceDatabase, targetDatabase);

            // First throws InvalidOperationException when a stored name matches no table in the
            // corresponding database.
            List<(Mapping<IHasConstraints> Mapping, string ModelKey)> items = model.Dictionary.Select(x => (new Mapping<IHasConstraints>(sourceDatabase.Tables.First(t => t.FullyQualifiedName == x.Key.SourceFqn), targetDatabase.Tables.First(t => t.FullyQualifiedName == x.Key.TargetFqn)), x.Value)).ToList();
            // Holds the source and then the target of each pair, in index order, two entries per
            // pair; this list feeds both the sort comparer and the collection.
            List<IHasConstraints> constraints = items.SelectMany(x => new IHasConstraints[] { x.Mapping.Source, x.Mapping.Target }).ToList();
            // Deferred: each per-table entry is read only when the Zip below enumerates this
            // sequence, once per pair and in the same order as items.
            var settings = items.Select(x => m_TableComparisonSettingsSerializer.Deserialize(store, x.ModelKey, databaseMapping, x.Mapping));
            var comparer = new ComparisonSettingsCollection<IHasConstraints, TableComparisonSettings>.MappingComparer(constraints);
            // Zip pairs each mapping with the settings read for it; ToDictionary throws
            // ArgumentException if two stored pairs yield equal mappings.
            IDictionary<Mapping<IHasConstraints>, TableComparisonSettings> dictionary = items.Select(x => x.Mapping).Zip(settings, (x, y) => (x, y)).ToDictionary(x => x.x, x => x.y);
            IDictionary<Mapping<IHasConstraints>, TableComparisonSettings> sortedDictionary = new SortedDictionary<Mapping<IHasConstraints>, TableComparisonSettings>(dictionary, comparer);
            // The factory ignores its first argument and returns the settings already read for the
            // given mapping; a mapping absent from sortedDictionary raises KeyNotFoundException.
            var collection =
                new ComparisonSettingsCollection<IHasConstraints, TableComparisonSettings>(
                    new Mapping<ISchemaCompareDatabase>(sourceDatabase, targetDatabase), constraints,
                    (_, y) => sortedDictionary[y], objectTypeName);
            foreach (var kvp in dictionary)
            {
                collection.Add(kvp.Key.Source, kvp.Key.Target);
            }

            return new TableComparisonSettingsCollection(collection);
        }

        private static TableComparisonSettingsCollectionModel ReadModel(ISerializedEntryStore store)
        {
            using Stream stream = store.Read(STORE_ENTRY_NAME);
            var model = JsonSerializer.Deserialize<TableComparisonSettingsCollectionModel>(stream);
            if (model == null)
            {
                throw new InvalidJsonDeserializationException($"Error in deserialization of {nameof(TableComparisonSettingsCollectionModel)}.");
            }
            return model;
        }

        private class TableComparisonSettingsCollectionModel
        {
            public IEnumerable<KeyValuePair<MappingModel, string>> Dictionary { get; init; }
        }

        private class MappingModel
        { 
            public string SourceFqn { get; init; }
            public string TargetFqn { get; init; }
        }
    }
}
