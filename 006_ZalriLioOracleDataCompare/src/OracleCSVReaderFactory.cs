/*
 * Builds readers over CSV files in a directory for Oracle tables. It passes the table's Name to
 * the base CSV factory's CreateCSVReader and wraps the result in OracleCsvReaderWrapper.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.DataCompare.Settings;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.DataCompare
{
	public class OracleCSVReaderFactory : CsvDataReaderFactory
	{
		public OracleCSVReaderFactory(DirectoryInfo dir) : base(dir)
		{
		}

		public override DbDataReader CreateDataReader(IHasConstraints table, IList<string> columns, out DataReaderType dataReaderType, IComparisonOptions settings, IList<string> indexColumns = null, IList<string> extraColumns = null, string whereClause = null)
		{
			try
			{
				return new OracleCsvReaderWrapper( CreateCSVReader(table, table.Name, columns, out dataReaderType, indexColumns, extraColumns, whereClause) );
			}
			catch (Exception ex)
			{
				// An Oracle provider error inside the thrown exception is rethrown on its own,
				// dropping the outer wrapper; other failures propagate unchanged.
				if (ex.InnerException is Devart.Data.Oracle.OracleException)
				{
					throw ex.InnerException;
				}
				throw;
			}
		}
	}
}
