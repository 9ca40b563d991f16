namespace ZalriLio.Oracle.DataCompare
{
  /// <summary>
  /// Determines which application is being created
  /// </summary>
  public enum ApplicationName
  {
    /// <summary>
    /// Create Data Compare
    /// </summary>
    DataCompare,
    /// <summary>
    /// Used in the context of the source control solution
    /// </summary>
    SourceControl
  }
}
