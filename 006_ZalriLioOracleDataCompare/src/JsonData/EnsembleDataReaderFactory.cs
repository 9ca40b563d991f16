/*
 * Chooses a data reader for each table from one scripts folder. It uses the JSON reader when that
 * table's JSON file exists, and otherwise an OracleCSVReaderFactory built over the same folder. It
 * has no statement text and nothing to release.
 */
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using ZalriLio.Oracle.DataCompare.Settings;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.DataCompare.JsonData
{
  public class EnsembleDataReaderFactory : IScriptsDataReaderFactory
  {
    private readonly DirectoryInfo m_Path;

    public EnsembleDataReaderFactory(DirectoryInfo path)
    {
      m_Path = path;
    }

    public string LastStatement
    {
      get { return null; }
    }

    public DbDataReader CreateDataReader(IHasConstraints table, IList<string> columns, out DataReaderType dataReaderType, IComparisonOptions settings, IList<string> indexColumns = null, IList<string> extraColumns = null, string whereClause = null)
    {
      // see which readers have the data available
      IDataReaderFactory foundFactory = new OracleCSVReaderFactory(m_Path);
      var jsonFactory = new JsonDataReaderFactory(m_Path);
      // JsonPath comes from the JSON factory itself, so this check looks at the same file that
      // factory would open. For example, table HR.EMP is found at folder/HR/Data/EMP.json.
      if (File.Exists(jsonFactory.JsonPath(table)))
        foundFactory = jsonFactory;

      // use the first reader which has the data available
      return foundFactory.CreateDataReader(
        table,
        columns,
        out dataReaderType,
        settings,
        indexColumns,
        extraColumns,
        whereClause
        );
    }

    public void Dispose()
    {
    }
  }
}
