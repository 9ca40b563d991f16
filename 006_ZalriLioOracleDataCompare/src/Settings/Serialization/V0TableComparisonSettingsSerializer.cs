/*
 * Saves and restores one table pair's comparison settings. Column settings go through the column
 * collection serializer. The table names and where clauses are written as JSON to an entry named
 * by GetKey, and the collection serializer stores that key and passes it back to Deserialize as
 * the entry to read.
 */
using System.IO;
using System.Text.Json;
using ZalriLio.Oracle.DataCompare.Results;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.DataCompare.Settings.Serialization
{
    public class V0TableComparisonSettingsSerializer : ITableComparisonSettingsSerializer
    {
        private readonly IColumnComparisonSettingsCollectionSerializer m_ColumnComparisonSettingsCollectionSerializer;

        public V0TableComparisonSettingsSerializer(IColumnComparisonSettingsCollectionSerializer columnComparisonSettingsCollectionSerializer)
        {
            m_ColumnComparisonSettingsCollectionSerializer = columnComparisonSettingsCollectionSerializer;
        }

        public void Serialize(ISerializedEntryStore store, TableComparisonSettings settings)
        {
            var model = new TableComparisonSettingsModel()
            {
                SourceTableFqn = settings.SourceTable.FullyQualifiedName,
                TargetTableFqn = settings.TargetTable.FullyQualifiedName,
                SourceWhereClause = settings.SourceWhereClause,
                TargetWhereClause = settings.TargetWhereClause
            };
            // Column settings are written to the same store before this table's own entry.
            m_ColumnComparisonSettingsCollectionSerializer.Serialize(store, settings.ColumnComparisonSettings, settings.SourceTable, settings.TargetTable);
            using Stream stream = store.Write(GetKey(settings));
            JsonSerializer.Serialize(stream, model);
        }

        public TableComparisonSettings Deserialize(ISerializedEntryStore store, string source, Mapping<ISchemaCompareDatabase> databaseMapping, Mapping<IHasConstraints> tableMapping)
        {
            var model = ReadModel(store, source);
            // The column settings are read with an empty name and with the tables from
            // tableMapping, not with the names stored in the model.
            var tableComparisonSettings = m_ColumnComparisonSettingsCollectionSerializer.Deserialize(store, "", databaseMapping.Source, databaseMapping.Target, tableMapping.Source, tableMapping.Target);
            // Only the where clauses come from the stored model. The table names it holds are
            // written but not read back, because tableMapping already supplies the tables.
            return new TableComparisonSettings(tableMapping, tableComparisonSettings)
            {
                SourceWhereClause = model.SourceWhereClause,
                TargetWhereClause = model.TargetWhereClause
                
            };
        }

        private static TableComparisonSettingsModel ReadModel(ISerializedEntryStore store, string source)
        {
            using Stream stream = store.Read(source);
            return JsonSerializer.Deserialize<TableComparisonSettingsModel>(stream);
        }

        public string GetKey(ITableComparisonSettings settings)
        {
            // For source HR.EMP and target HR.EMP_COPY this gives
            // table:settings:HR.EMP:HR.EMP_COPY, which differs from the collection's own
            // table:settings entry.
            return $"table:settings:{settings.SourceTable.FullyQualifiedName}:{settings.TargetTable.FullyQualifiedName}";
        }

        private class TableComparisonSettingsModel
        {
            public string SourceTableFqn { get; init; }
            public string TargetTableFqn { get; init; }
            public string SourceWhereClause { get; init; }
            public string TargetWhereClause { get; init; }
        }
    }
}
