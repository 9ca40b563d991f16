#region Using Directives
#pragma warning disable 1591

using System;
using System.ComponentModel;

#endregion

namespace ZalriLio.LogRescue.Scripting
{
	/// <summary>
	/// The flags that determine how to script data (and prepare to restore that data).
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[Flags]
	public enum ScriptingOptionsFlags
	{
		/// <summary>
		/// No options
		/// </summary>
		None = 0,

		/// <summary>
		/// If set, then triggers for the target database will be disabled for the duration of
		/// the restore script.
		/// </summary>
		DisableTriggers = 1 << 0,

		/// <summary>
		/// If set, then foreign key constraints for the target database will be disabled
		/// for the duration of the restore script.
		/// </summary>
		DisableForeignKeys = 1 << 1,

		/// <summary>
		/// If set, then the restore script will wrap cascade delete statements in the
		/// minimum number of transactions to work around internal ON DELETE CASCADE
		/// limitations of SQL Server 2000 (KBAs 308737/820663). Note that in addition to
		/// this option being set, <see cref="LogRescue.RestoreOptions.CascadeDeletesWhenDroppingTables"/>
		/// must also be enabled.
		/// <note>
		/// 	It is highly recommended that <see cref="LogRescue.RestoreOptions.CascadeDeletesWhenDroppingTables"/>
		/// 	be enabled to avoid any extra steps being required after script deployment.
		/// </note>
		/// </summary>
		DisableCascadeDeletes = 1 << 2,

		/// <summary>
		/// If set, then a condition will be added to LOB UPDATE statements that will cause them
		/// to check that they have only affected at most one row.
		/// </summary>
		CheckLobInsertUpdateAffectsSingleRow = 1 << 3
	}
}
