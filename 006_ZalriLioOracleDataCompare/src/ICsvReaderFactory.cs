using System.Collections.Generic;

namespace ZalriLio.Oracle.DataCompare
{
  /// <summary>
  /// A specialiesed reader factory that allow for the old and new columns to be summarised.
  /// </summary>
  public interface ICsvReaderFactory : IScriptsDataReaderFactory
  {
    /// <summary>
    /// Both are mutable lists. The interface only withholds replacing them.
    /// </summary>
    List<KeyValuePair<string, string>> NoExistingColumns { get; }
    List<KeyValuePair<string, string>> ExtraColumns { get; }
  }
}
