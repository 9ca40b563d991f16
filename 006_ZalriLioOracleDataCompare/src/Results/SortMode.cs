namespace ZalriLio.Oracle.DataCompare.Results
{
  /// <summary>
  /// Specifies the sort mode (or sort order) that certain data should be sorted by
  /// </summary>
  public enum SortMode
  {
    /// <summary>
    /// The default sort mode, from 0 to n
    /// </summary>
    Default,
    /// <summary>
    /// By ResultType, ascending. i.e: Undefined, Identical, SourceOnly, Different, TargetOnly ...
    /// </summary>
    ResultTypeAscending,
    /// <summary>
    /// By ResultType, descending. i.e: TargetOnly, Different, SourceOnly, Identical, Undefined ...
    /// </summary>
    ResultTypeDescending
  }
}
