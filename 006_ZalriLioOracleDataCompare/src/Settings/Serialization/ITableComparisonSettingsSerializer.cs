/*
 * Writes and reads single TableComparisonSettings. Reading takes a string, the database mapping
 * and the table mapping, while GetKey accepts the ITableComparisonSettings interface.
 */
using ZalriLio.Oracle.DataCompare.Results;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.DataCompare.Settings.Serialization
{
  public interface ITableComparisonSettingsSerializer
  {
    void Serialize(ISerializedEntryStore store, TableComparisonSettings settings);
    TableComparisonSettings Deserialize(ISerializedEntryStore store, string source, Mapping<ISchemaCompareDatabase> databaseMapping, Mapping<IHasConstraints> tableMapping);
    string GetKey(ITableComparisonSettings settings);
  }
}
