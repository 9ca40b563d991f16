using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Text;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.DataCompare.Settings;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using static ZalriLio.Shared.Utils.Utils;

namespace ZalriLio.Oracle.DataCompare
{
	/// <summary>
	/// This class is usesed to get a DbDataReader for a table from the database.
	/// </summary>
	public class DbDataReaderFactory : IDataReaderFactory
	{
		/// <summary>
		/// DatabaseConnection
		/// </summary>
		protected readonly IDatabaseAdapter DbConnection;

		/// <param name="dbConnection">Db connection adapter.</param>
		public DbDataReaderFactory( IDatabaseAdapter dbConnection )
		{
			DbConnection = dbConnection;
		}

		public string LastStatement { get; private set; }

		/// <summary>
		/// Creates a data reader by selecting all the columns in the specified list.
		/// </summary>
		/// <example>
		/// <code>
		///		OracleDataReader odr = dbConn.Execute(String.Format("SELECT {0} FROM {1}", String.Join(",", columns.ToArray()).Trim(','), tblName));
		/// </code>
		/// <para> Suppose we have a table TestTable with id and data columns,</para>
		/// <para> then the above code snippet will give a reader with corresponding SELECT statement SELECT id, data FROM TESTTABLE </para>
		/// </example>
		public virtual DbDataReader CreateDataReader( IHasConstraints table,
		                                              IList<string> columns,
		                                              out DataReaderType dataReaderType,
		                                              IComparisonOptions comparisonSettings = null,
		                                              IList<string> indexColumns = null,
		                                              IList<string> extraColumns = null,
		                                              string whereClause = null )
		{
			if ( table == null )
				throw new ArgumentNullException("table");
			if ( columns == null )
				throw new ArgumentNullException("columns");

			// Session settings are applied before the query runs so that sorting and time values
			// come back in a fixed form.
			AlterSessionSettings();

			dataReaderType = DataReaderType.Live;
			// Columns are joined as "name, " and the last two characters are cut afterwards, so
			// the list must hold at least one column between columns and extraColumns; with none,
			// the cut removes "CT" from "SELECT".
			var statement = new StringBuilder("SELECT ");
			foreach ( var column in columns )
				statement.AppendFormat("{0}, ", column);

			if ( extraColumns != null )
			{
				foreach ( var column in extraColumns )
					statement.AppendFormat("{0}, ", column);
			}

			// For columns id and data this turns "SELECT id, data, " into "SELECT id, data" before
			// FROM is added.
			statement.Length = statement.Length - 2; // Remove the trailing white space and comma.
			statement.AppendFormat(" FROM {0}", table.FullyQualifiedName);

			if ( !String.IsNullOrEmpty(whereClause) )
			{
				// A clause that already starts with "where" in any case is appended as given;
				// otherwise " WHERE" is put in front, so "id > 5" becomes " WHERE id > 5".
				statement.AppendFormat("{0} {1}",
				                       whereClause.Trim().ToLower().StartsWith("where") ? String.Empty : " WHERE",
				                       whereClause);
			}

			// Rows are ordered by the index columns so both readers can be walked side by side;
			// the last column is written without a trailing comma.
			if ( indexColumns != null && indexColumns.Count > 0 )
			{
				statement.Append(" ORDER BY");
				int lastColumn = indexColumns.Count - 1;
				for ( int i = 0; i < lastColumn; i++ )
					statement.AppendFormat(" {0},", indexColumns[i]);
				statement.AppendFormat(" {0}", indexColumns[lastColumn]);
			}

			// Kept so callers can show the exact text that ran, including after a failure.
			LastStatement = statement.ToString();

			Log.Trace("Getting data by executing query: " + Environment.NewLine + LastStatement);

			try
			{
				return DbConnection.Execute(LastStatement);
			}
			catch ( Exception e )
			{
				// The provider error travels as the inner exception; derived factories read it
				// from there to map error codes.
				throw new Exception("Couldn't execute statement:  " + Environment.NewLine + LastStatement, e);
			}
		}

		/// <summary>
		/// Alter the session.
		/// </summary>
		protected virtual void AlterSessionSettings()
		{
		}

		public void Dispose()
		{
			DbConnection.Dispose();
		}
	}
}
