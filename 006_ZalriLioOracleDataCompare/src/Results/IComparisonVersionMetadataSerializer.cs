/*
 * Internal reader and writer of ComparisonVersionMetadata through an ISerializedEntryStore.
 */
namespace ZalriLio.Oracle.DataCompare.Results
{
  internal interface IComparisonVersionMetadataSerializer
  {
    ComparisonVersionMetadata Deserialize(ISerializedEntryStore store);
    void Serialize(ComparisonVersionMetadata metadata, ISerializedEntryStore store);
  }
}
