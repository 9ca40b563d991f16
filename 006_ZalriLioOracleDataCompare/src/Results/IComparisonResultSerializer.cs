/*
 * Writes a ComparisonResult into an ISerializedEntryStore and reads one back, which also needs the
 * comparison options.
 */
using ZalriLio.Oracle.DataCompare.Settings;

namespace ZalriLio.Oracle.DataCompare.Results
{
  public interface IComparisonResultSerializer
  {
    void SerializeComparisonResult(ComparisonResult result, ISerializedEntryStore store);
    ComparisonResult DeserializeComparisonResult(IComparisonOptions settings, ISerializedEntryStore store);
  }
}
