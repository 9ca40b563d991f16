/*
 * Opens one stream per named entry, either for writing or for reading.
 */
using System.IO;

namespace ZalriLio.Oracle.DataCompare.Results
{
  public interface ISerializedEntryStore
  {
    Stream Write(string entryName);
    Stream Read(string entryName);
  }
}
