/*
 * Writes or reads one ColumnComparisonSettings. GetKey gives a string for each setting, and
 * Deserialize takes a string plus both tables.
 */
using ZalriLio.Oracle.DataCompare.Results;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.DataCompare.Settings.Serialization
{
  public interface IColumnComparisonSettingsSerializer
  {
    void Serialize(ISerializedEntryStore store, ColumnComparisonSettings settings);
    string GetKey(ColumnComparisonSettings settings);
    ColumnComparisonSettings Deserialize(ISerializedEntryStore store, string source, IHasConstraints sourceTable, IHasConstraints targetTable);
  }
}
