using System;
using System.Data;
using System.Collections.Generic;
using ZalriLio.BackupReader.MTFReader;

namespace ZalriLio.BackupReader
{
	/// <summary>
	/// A command object which supports creation of a BackupDataReader from a
	/// SQL Server database on the current machine, external to SQL Server via
	/// the live_mdf.dll bridging DLL.
	/// </summary>
	public sealed class LiveCommand : BackupReaderCommandBase
	{
		/// <summary>
		/// Create a LiveCommand using a specific connection.
		/// </summary>
		/// <param name="connection">The connection to use to communicate to the bridge DLL.</param>
		internal LiveCommand(LiveConnection connection)
			: base(false)
		{
			m_Connection = connection;
		}

		#region 'Provider' abstracted calls from BackupReaderCommandBase.

		/// <summary>
		/// Get the ObjectID of a table given the schema and table name.
		/// </summary>
		/// <param name="schema">The name of the schema.</param>
		/// <param name="table">The name of the table.</param>
		/// <returns>The ObjectID of the table.</returns>
		internal override uint GetObjectID(string schema, string table)
		{
			// The cast holds because CheckConnection accepts only a LiveConnection.
			return ((LiveConnection)Connection).SchemaProvider.GetObjectID(schema, table);
		}

		/// <summary>
		/// Get an index of a table given its ObjectID and the index key column names.
		/// </summary>
		/// <param name="objectID">The ObjectID of the table to lookup the index on.</param>
		/// <param name="keyColumns">The list of column names, and order.</param>
		/// <returns>An Index object allowing iteration of the index in index-order.</returns>
		internal override Index GetIndex(uint objectID, IndexKeyColumn[] keyColumns)
		{
			return ((LiveConnection)Connection).SchemaProvider.IndexProvider.GetIndex(objectID, keyColumns);
		}

		/// <summary>
		/// Create a data reader for a given index and set of columns.
		/// </summary>
		/// <param name="index">The index to read from.</param>
		/// <param name="objectID">The objectID of the table being read. Required by the live reader to lookup the IAM chain.</param>
		/// <param name="columns">The subset of columns required by the user.</param>
		/// <param name="statementColumns">The full set of columns in the order that they appear in the SELECT statement.</param>
		/// <returns>A data reader reading from the given index.</returns>
		internal override IDataReader GetDataReader(Index index, uint objectID, List<string> columns, List<string> statementColumns)
		{
			// The uniquifier is removed from the schema given to the reader. The row source gets
			// only the requested columns, while statementColumns sets the column order the reader
			// exposes.
			return new BackupDataReader(index.GetRows(columns, ((LiveConnection)Connection).PageProvider, ((LiveConnection)Connection).RowProvider), ((LiveConnection)Connection).SchemaProvider.GetTableSchema(objectID).CloneWithoutUniquifier(), statementColumns);
		}

		/// <summary>
		/// Gets a data reader for a table with no index, reading all row-data pages.
		/// </summary>
		/// <param name="objectID">The objectID of the table.</param>
		/// <param name="statementColumns">The full set of columns in the order that they appear in the SELECT statement.</param>
		/// <returns>A data reader reading all the recordys in said table.</returns>
		internal override IDataReader GetDataReaderNoIndex(uint objectID, List<string> statementColumns)
		{
			// With no index, rows come from scanning the table's IAM chain through its allocation
			// unit. The schema is fetched twice, once for decoding rows and once for the reader.
			return new BackupDataReader(((LiveConnection)Connection).RowProvider.GetTableRowsFromIAM(((LiveConnection)Connection).SchemaProvider.GetAllocUnitID(objectID), ((LiveConnection)Connection).SchemaProvider.GetTableSchema(objectID).CloneWithoutUniquifier(), null), ((LiveConnection)Connection).SchemaProvider.GetTableSchema(objectID).CloneWithoutUniquifier(), statementColumns);
		}

		/// <summary>
		/// Determine if this user has adequate rights to perform the operation.
		/// </summary>
		internal override void CheckAccessRights()
		{
		}

		/// <summary>
		/// Check that the IDbConnection assigned to this connection is of the type expected by this command.
		/// </summary>
		/// <param name="conn">The candidate IDbConnection.</param>
		/// <returns>True if type-compatible, false otherwise.</returns>
		internal override bool CheckConnection(IDbConnection conn)
		{
			return conn is LiveConnection;
		}

		#endregion
	}
}
