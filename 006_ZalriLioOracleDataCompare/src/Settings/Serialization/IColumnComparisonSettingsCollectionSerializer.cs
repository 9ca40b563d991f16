/*
 * Stores the column settings for one source and target table pair in an ISerializedEntryStore and
 * rebuilds them. Reading them back also needs an object type name and both databases.
 */
using ZalriLio.Oracle.DataCompare.Results;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.DataCompare.Settings.Serialization
{
  public interface IColumnComparisonSettingsCollectionSerializer
  {
    void Serialize(ISerializedEntryStore store, IComparisonSettingsCollection<IColumn, ColumnComparisonSettings> settings,
                   IHasConstraints sourceTable, IHasConstraints targetTable);

    /// <summary>
    /// Returns the concrete ColumnComparisonSettingsCollection, while Serialize accepts any column
    /// settings collection.
    /// </summary>
    ColumnComparisonSettingsCollection Deserialize(ISerializedEntryStore store, string objectTypeName, ISchemaCompareDatabase sourceDatabase,
                                                   ISchemaCompareDatabase targetDatabase, IHasConstraints sourceTable, IHasConstraints targetTable);
  }
}
