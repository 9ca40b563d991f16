using ZalriLio.LogRescue.Engine;
using ZalriLio.SQL.Shared;

namespace ZalriLio.LogRescue.Scripting
{
	/// <summary>
	/// Creates the undo or redo script for a server version (in no file: written from the undo/redo
	/// wizard). The script is RecoveryScript, which is not built: its table script (TableScript) needs
	/// the column model (ColumnBase, IColumn, IDiffable, ScriptingOptions, OptionsTracker,
	/// MigrationScriptBuilder) and SqlValueHelper.cs, in no file; so no script can be created here.
	/// </summary>
	public static class ScriptingFactory
	{
		public static ISqlScript CreateScript(SqlServerVersion version, IEngine engine, ConnectionOptions options, ScriptType type, IBlockWriter block)
		{
			throw new ScriptGenerationException("The recovery script cannot be generated: its table scripting (RecoveryScript, TableScript) is not part of this build.");
		}
	}
}
