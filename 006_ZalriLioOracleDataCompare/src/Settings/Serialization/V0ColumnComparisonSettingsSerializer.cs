/*
 * Writes and reads the settings of one column mapping as a JSON entry holding the comparison-key
 * flag and the fully qualified names of the source and target columns. GetKey builds the key it
 * writes under, and Deserialize gets that key back from the caller.
 */
using System.Linq;
using System.Text.Json;
using ZalriLio.Oracle.DataCompare.Results;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.DataCompare.Settings.Serialization;

public class V0ColumnComparisonSettingsSerializer : IColumnComparisonSettingsSerializer
{
    public void Serialize(ISerializedEntryStore store, ColumnComparisonSettings settings)
    {
        var model = new ColumnComparisonSettingsModel
        {
            ComparisonKey = settings.ComparisonKey,
            SourceColumnFqn = settings.SourceColumn.FullyQualifiedName,
            TargetColumnFqn = settings.TargetColumn.FullyQualifiedName
        };

        using var toJson = store.Write(GetKey(settings));
        JsonSerializer.Serialize(toJson, model);
    }

    public string GetKey(ColumnComparisonSettings settings)
    {
        // The key carries each column's parent name as well as the column's own, so it names both
        // tables and both columns.
        return "column:settings:" + settings.SourceColumn.Parent.FullyQualifiedName + ":" + settings.SourceColumn.FullyQualifiedName + ":" + settings.TargetColumn.Parent.FullyQualifiedName + ":" + settings.TargetColumn.FullyQualifiedName;
    }

    public ColumnComparisonSettings Deserialize(ISerializedEntryStore store, string source, IHasConstraints sourceTable,
        IHasConstraints targetTable)
    {
        var model = ReadModel(store, source);

        // Columns are matched by fully qualified name against the tables passed in. First throws
        // InvalidOperationException if a name is missing.
        return new ColumnComparisonSettings(new Mapping<IColumn>(
            sourceTable.Columns.First(x => x.FullyQualifiedName == model.SourceColumnFqn),
            targetTable.Columns.First(x => x.FullyQualifiedName == model.TargetColumnFqn)))
        {
            ComparisonKey = model.ComparisonKey
        };
    }

    private static ColumnComparisonSettingsModel? ReadModel(ISerializedEntryStore store, string source)
    {
        using var toJson = store.Read(source);
        return JsonSerializer.Deserialize<ColumnComparisonSettingsModel>(toJson);
    }

    private class ColumnComparisonSettingsModel
    {
        /// <summary>
        /// Not required, so a missing ComparisonKey reads as false.
        /// </summary>
        public bool ComparisonKey { get; set; }
        public required string SourceColumnFqn { get; set; }
        public required string TargetColumnFqn { get; set; }
    }
}
