/*
 * Public enum naming each kind of sync action, from whole-object create and drop through table,
 * column, constraint, permission, queue and compile changes, numbered from 0 in declaration order.
 */
using System.ComponentModel;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
	/// <summary>
	/// Editor completion lists hide this public enum, but callers can still reference it.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public enum ActionType
	{
		CreateObject,
		DropObject,
		ModifyTable,
		ModifyTableProperties,
		ModifyView,
		ModifyIndex,
		ModifyPLSQLObject,
		ModifyTrigger,
		ModifyJavaObject,
		ModifySequence,
		ModifySynonym,
		ModifyPermissions,
		ModifyObjectPermissions,
		RebuildTable,
		CreateLogGroup,
		DropLogGroup,
		CreateColumn,
		ModifyColumn,
		DropColumn,
		RenameColumn,
		CreateForeignKeyConstraint,
		DropForeignKeyConstraint,
		CreateIndexConstraint,
		DropIndexConstraint,
		CreateCheckConstraint,
		DropCheckConstraint,
		ModifyConstraint,
		AddPermissions,
		ModifyMViewLog,
		ModifyComments,
		RebuildMView,
		ModifyMView,
		Compile,
		DropPublicSynonym,
		DropQueueTable,
		ModifyQueueTable,
		DropQueue,
		ModifyQueue
	}
}
