/*
 * Builds a display name for a data source. Versioned sources get a suffix by version type: "
 * (Head)" for Latest and " (Rev. x)" for Specific. Any other type, and any non-versioned source,
 * gives the plain database name.
 */
using ZalriLio.DalbeBex.Engine.Migrations;
using ZalriLio.Shared.SQL;

namespace ZalriLio.DalbeBex.Engine
{
  /// <summary>
  /// API class for producing db name strings for use in the tools
  /// </summary>
  public static class VersionedDatabaseNameFormatter
  {
    public static string GetName(IDataSource dataSource)
    {
      var versionedSource = dataSource as IVersionedDatasource;
      if (versionedSource != null)
        return GetName(dataSource.DatabaseName, versionedSource.VersionType, versionedSource.SpecificVersion);
      return dataSource.DatabaseName;
    }

    private static string GetName(string databaseName, VersionType versionType, string specificVersion)
    {
      switch (versionType)
      {
        case VersionType.Latest:
          return databaseName + " (Head)";
        case VersionType.Specific:
          // Database "Sales" with specific version "42" gives "Sales (Rev. 42)".
          return databaseName + " (Rev. " + specificVersion + ")";
        default:
          return databaseName;
      }
    }
  }
}
