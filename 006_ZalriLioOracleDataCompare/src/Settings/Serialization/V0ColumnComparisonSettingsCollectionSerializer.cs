/*
 * Saves and restores the column-mapping settings of one source/target table pair. Serialize writes
 * each column's settings through the injected column serializer, then writes one index entry. The
 * index pairs every column mapping, stored as fully qualified names, with the store key of that
 * column's entry. Deserialize reads the index, matches the names to columns of the given tables,
 * loads each column entry by its key and builds an ordered settings collection from them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using ZalriLio.Oracle.DataCompare.Results;
using ZalriLio.Oracle.DataCompare.JsonData;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.DataCompare.Settings.Serialization;

public class V0ColumnComparisonSettingsCollectionSerializer(
    IColumnComparisonSettingsSerializer columnComparisonSettingsSerializer) : IColumnComparisonSettingsCollectionSerializer
{
    private readonly IColumnComparisonSettingsSerializer m_ColumnComparisonSettingsSerializer = columnComparisonSettingsSerializer;
    
    public void Serialize(ISerializedEntryStore store, IComparisonSettingsCollection<IColumn, ColumnComparisonSettings> settings, IHasConstraints sourceTable,
        IHasConstraints targetTable)
    {
        // The index holds only keys, and the settings live in separate entries. So the column
        // serializer's GetKey must return the same key its Serialize writes to.
        var model = new ColumnComparisonSettingsCollectionModel
        {
            Dictionary = settings.Values().Select(x =>
                new KeyValuePair<MappingModel, string>(
                    new MappingModel
                    {
                        SourceFqn = x.Key.Source.FullyQualifiedName,
                        TargetFqn = x.Key.Target.FullyQualifiedName
                    }, m_ColumnComparisonSettingsSerializer.GetKey(x.Value)))
        };

        foreach (var s in settings)
        {
            m_ColumnComparisonSettingsSerializer.Serialize(store, s);
        }

        using var write = store.Write(GetKey(sourceTable, targetTable));
        JsonSerializer.Serialize(write, model);
    }
    
    /// <summary>
    /// Example: tables whose fully qualified names are S and T give "column:settings:S:T".
    /// </summary>
    private static string GetKey(IHasConstraints sourceTable, IHasConstraints targetTable)
    {
        return "column:settings:" + sourceTable.FullyQualifiedName + ":" + targetTable.FullyQualifiedName;
    }
    
    public ColumnComparisonSettingsCollection Deserialize(ISerializedEntryStore store, string objectTypeName, ISchemaCompareDatabase sourceDatabase,
        ISchemaCompareDatabase targetDatabase,
        IHasConstraints sourceTable,
        IHasConstraints targetTable)
    {
        var model = ReadModel(store, sourceTable, targetTable);

        // First throws InvalidOperationException when a stored name matches no column of the
        // table, so one unmatched name fails the whole load.
        var mappings = model.Dictionary.Select(x => new Mapping<IColumn>(
            sourceTable.Columns.First(c => c.FullyQualifiedName == x.Key.SourceFqn),
            targetTable.Columns.First(c => c.FullyQualifiedName == x.Key.TargetFqn)
        )).ToList();

        // Flattened as source, target, source, target, and so on, in index order. The same list
        // goes to both the comparer and the collection.
        var order = mappings.SelectMany<Mapping<IColumn>, IColumn>(x => [x.Source, x.Target]).ToList();

        // Lazy: the entries are read only when Zip enumerates them below. Each is paired by
        // position with the mapping built from the same index element.
        var settings = model.Dictionary.Select(x => m_ColumnComparisonSettingsSerializer.Deserialize(store, x.Value, sourceTable, targetTable));

        var comparer = new ComparisonSettingsCollection<IColumn, ColumnComparisonSettings>.MappingComparer(order);

        // ToDictionary throws if two index elements yield equal mappings.
        var dictionary = mappings.Zip(settings, (x, y) => (x, y)).ToDictionary(x => x.x, x => x.y);
        
        var sortedDictionary = new SortedDictionary<Mapping<IColumn>, ColumnComparisonSettings>(dictionary, comparer);

        // The factory returns the already deserialized settings for a mapping. The
        // SortedDictionary indexer throws KeyNotFoundException for a mapping it does not hold.
        var newCollection = new ComparisonSettingsCollection<IColumn, ColumnComparisonSettings>(new Mapping<ISchemaCompareDatabase>(sourceDatabase, targetDatabase), order, (_, y) => sortedDictionary[y], objectTypeName);

        foreach (var pair in dictionary)
        {
            newCollection.Add(pair.Key.Source, pair.Key.Target);
        }

        return new ColumnComparisonSettingsCollection(newCollection);
    }

    private static ColumnComparisonSettingsCollectionModel ReadModel(ISerializedEntryStore store, IHasConstraints sourceTable, IHasConstraints targetTable)
    {
        using var reader = store.Read(GetKey(sourceTable, targetTable));
        // A JSON literal null deserializes to null and is turned into an exception here.
        return JsonSerializer.Deserialize<ColumnComparisonSettingsCollectionModel>(reader)
               ?? throw new InvalidJsonDeserializationException("Error in deserialization of ColumnComparisonSettingsCollectionModel.");
    }

    private class MappingModel
    {
        public required string SourceFqn { get; init; }
        public required string TargetFqn { get; init; }
    }
    
    private class ColumnComparisonSettingsCollectionModel
    {
        /// <summary>
        /// Declared as a sequence of pairs rather than a dictionary, so System.Text.Json writes an
        /// array of Key/Value objects. That lets an object act as the key.
        /// </summary>
        public required IEnumerable<KeyValuePair<MappingModel, string>> Dictionary { get; init; }
    }
}
