using System.ComponentModel;
using ZalriLio.LogRescue.Engine;
using ZalriLio.SQL.Shared;

namespace ZalriLio.LogRescue.Scripting.Sql2000
{
	/// <summary>
	/// Provides various short cuts for producing undo/redo script
	/// (mostly of use when scripting single extracts/operations)
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class Shortcuts : IShortcuts
	{
		#region IShortcuts Members

		public ExecutionBlock GetSQL(IEngine engine, ConnectionOptions options, LogEntryExtract lex, ScriptType type)
		{
			ExecutionBlock block = new ExecutionBlock();
			RecoveryScript script = new RecoveryScript(engine, options, type, block, true);
			script.BeginTransaction();
			script.AddSQL(lex);
			script.CommitTransaction();
			script.EndScript();

			return block;
		}

		#endregion
	}
}
