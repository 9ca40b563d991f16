namespace ZalriLio.Oracle.DataCompare
{
  /// <summary>
  /// The source of the data, this is used for viewing the data for instance in the Grid
  /// </summary>
  public enum DataReaderType
  {
    /// <summary>
    /// No source is specified
    /// </summary>
    None, 
    /// <summary>
    /// Read from a file
    /// </summary>
    Csv,
    /// <summary>
    /// Embedded with the scripts
    /// </summary>
    Json,
    /// <summary>
    /// Live target database
    /// </summary>
    Live,
    /// <summary>
    /// Salvaged from snapshot
    /// </summary>
    Snapshot,
    /// <summary>
    /// Nothing will be returned, empty columns
    /// </summary>
    Mock
  }
}
