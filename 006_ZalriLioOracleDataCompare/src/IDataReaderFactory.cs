using System;
using System.Collections.Generic;
using System.Data.Common;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.DataCompare.Settings;

namespace ZalriLio.Oracle.DataCompare
{
  /// <summary>
  /// Create a <see cref="DbDataReader" /> to obtain the data for the comparison.
  /// </summary>
  public interface IDataReaderFactory : IReaderFactory, IDisposable
  {
    /// <summary>
    /// Create a new data reader
    /// </summary>
    /// <param name="table"><see cref="IHasConstraints"/> the data should be taken from</param>
    /// <param name="columns">Columns to return</param>
    /// <param name="dataReaderType">The type of the reader that was created</param>
    /// <param name="settings">Comparison options</param>
    /// <param name="indexColumns">Extra indexing columns</param>
    /// <param name="extraColumns">Extra extra columns</param>
    /// <param name="whereClause">The where clause to use, <b>null</b> for no where clause (i.e. all rows).  The caller is responsible for providing a valid input.  All inputs to the where clause should have been sanitised (i.e. prefix all input with '@' to avoid SQL injection attacks).</param>
    /// <returns>The <see cref="DbDataReader"/> suited for a particular data source</returns>
    DbDataReader CreateDataReader(IHasConstraints table, IList<string> columns, out DataReaderType dataReaderType,
                                  IComparisonOptions settings, IList<string> indexColumns = null, IList<string> extraColumns = null, string whereClause = null);
  }
}
