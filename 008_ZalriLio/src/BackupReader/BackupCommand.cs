/*
 * Adapts the shared command base to backup sessions: each override casts Connection to
 * BackupConnection and asks its Session's schema, index and row providers for object IDs, indexes
 * and rows. Reads take one of two paths, rows from an index's GetRows or rows walked from the
 * table's allocation unit via GetTableRowsFromIAM, each wrapped in a BackupDataReader with a
 * schema copy lacking the uniquifier.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace ZalriLio.BackupReader;

/// <summary>
/// Pretends to be a SqlCommand, but is really an implementation for BackupReader.
/// This class can only be instantiated from within a BackupConnection.
/// </summary>
public sealed class BackupCommand : BackupReaderCommandBase
{
	/// <summary>
	/// The connection's AllowNoIndex setting goes to the base.
	/// </summary>
	internal BackupCommand(BackupConnection connection)
		: base(connection.AllowNoIndex)
	{
		m_Connection = connection;
	}

	internal override uint GetObjectID(string schema, string table)
	{
#pragma warning disable 0618
		return ((BackupConnection)Connection).Session.SchemaProvider.GetObjectID(schema, table);
#pragma warning restore 0618
	}

	internal override MTFReader.Index GetIndex(uint objectID, IndexKeyColumn[] keyColumns)
	{
#pragma warning disable 0618
		return ((BackupConnection)Connection).Session.SchemaProvider.IndexProvider.GetIndex(objectID, keyColumns);
#pragma warning restore 0618
	}

	internal override IDataReader GetDataReader(MTFReader.Index index, uint objectID, List<string> columns, List<string> statementColumns)
	{
#pragma warning disable 0618
		return new BackupDataReader(index.GetRows(columns,
			((BackupConnection)Connection).Session.FDBI,
			((BackupConnection)Connection).Session.RowProvider),
			((BackupConnection)Connection).Session.SchemaProvider.GetTableSchema(objectID).CloneWithoutUniquifier(),
			statementColumns);
#pragma warning restore 0618
	}

	internal override IDataReader GetDataReaderNoIndex(uint objectID, List<string> statementColumns)
	{
		var session = ((BackupConnection)Connection).Session;
		// GetTableSchema is called twice here, so the row source and the reader each get their own
		// clone.
		return new BackupDataReader(session.RowProvider.GetTableRowsFromIAM(
			session.SchemaProvider.GetAllocUnitID(objectID),
			session.SchemaProvider.GetTableSchema(objectID).CloneWithoutUniquifier(),
			null),
			session.SchemaProvider.GetTableSchema(objectID).CloneWithoutUniquifier(),
			statementColumns);
	}

	/// <summary>
	/// Does no check, so every call returns at once.
	/// </summary>
	internal override void CheckAccessRights()
	{
	}

	internal override bool CheckConnection(IDbConnection conn)
	{
		// Any other connection type, and null, gives false.
		return conn is BackupConnection;
	}
}
