using ZalriLio.SQL.Shared;
using System.Collections;
using System.ComponentModel;

namespace ZalriLio.SQLDataCompare.Engine
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public interface IProvider:ICancellable
	{

		/// <summary>
		/// Gets a server connection for the specified database
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		object GetConnection(Database database);

		/// <summary>
		/// Closes the specific connection
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		void CloseConnection(object connection);

		/// <summary>
		/// Gets a server of the required type
		/// </summary>
		Database GetDatabase(IConnectionProperties connectionProperties);

		/// <summary>
		/// Gets a table reader for the specific table
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		ITableReader GetTableReader(object connection, TableComparisonSetting table, bool runOnTwo);

		/// <summary>
		/// Builds the script for the whole session; runOnTwo picks which database the script is
		/// meant to run on.
		/// </summary>
		ExecutionBlock GetMigrationSQL(ComparisonSession session, bool runOnTwo);

		ExecutionBlock GetMigrationSQL(ComparisonSession session, TableDifference tableDifference, bool runOnTwo);
		
		/// <summary>
		/// Produces a migration script based on selected rows.
		/// </summary>
		ExecutionBlock GetMigrationSQL(ComparisonSession session, SelectionDelegate select, bool runOnTwo);
		
		/// <summary>
		/// Restricts the script to one table difference and to the rows the delegate selects.
		/// </summary>
		ExecutionBlock GetMigrationSQL(ComparisonSession session, TableDifference tableDifference, SelectionDelegate select, bool runOnTwo);

		/// <summary>
		/// Hidden from editors because the connection is passed as an untyped object from
		/// GetConnection.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		long GetRecordCount(object connection, string tableName);

		/// <summary>
		/// Overload that counts over a list of table names at once.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		long GetRecordCount(object connection, ArrayList tableNames);


	} //end of interface IProvider

}
