/*
 * Saves comparison options to an ISerializedEntryStore and restores them. Restoring also takes the
 * source and target databases.
 */
using ZalriLio.Oracle.DataCompare.Results;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.DataCompare.Settings.Serialization
{
  public interface IComparisonSettingsSerializer
  {
    void SerializeComparisonSettings(IComparisonOptions settings, ISerializedEntryStore store);
    IComparisonOptions DeserializeComparisonSettings(ISerializedEntryStore store, ISchemaCompareDatabase source, ISchemaCompareDatabase target);
  }
}
