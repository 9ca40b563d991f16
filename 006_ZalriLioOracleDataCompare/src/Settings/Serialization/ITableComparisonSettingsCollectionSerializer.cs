/*
 * Internal serializer for the whole table settings collection. It writes the collection to an
 * ISerializedEntryStore and reads it back given an object type name and both databases.
 */
using ZalriLio.Oracle.DataCompare.Results;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.DataCompare.Settings.Serialization
{
  internal interface ITableComparisonSettingsCollectionSerializer
  {
    void Serialize(ISerializedEntryStore store, IComparisonSettingsCollection<IHasConstraints, TableComparisonSettings> settings);

    IComparisonSettingsCollection<IHasConstraints, TableComparisonSettings> Deserialize(ISerializedEntryStore store, string objectTypeName,
                                                                                        ISchemaCompareDatabase sourceDatabase, ISchemaCompareDatabase targetDatabase);
  }
}
