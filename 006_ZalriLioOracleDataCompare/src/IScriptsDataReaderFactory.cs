namespace ZalriLio.Oracle.DataCompare
{
  /// <summary>
  /// A reader factory whose data comes from a scripts folder (CSV or JSON data files) rather than
  /// a live database. Such readers can return values as text, so the comparer gives them the
  /// columns' Oracle types to parse the values by.
  /// </summary>
  public interface IScriptsDataReaderFactory : IDataReaderFactory
  {
  }
}
