namespace ZalriLio.Oracle.DataCompare.Results
{
  /// <summary>
  /// The sort direction.
  /// </summary>
  public enum SortDirection
  {
    /// <summary>
    /// Sort in ascending order
    /// </summary>
    Ascending,
    /// <summary>
    /// Sort in descending order
    /// </summary>
    Descending
  }
}
