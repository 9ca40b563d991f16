using ZalriLio.LogRescue.Engine;
using ZalriLio.SQL.Shared;

namespace ZalriLio.LogRescue.Scripting
{
	/// <summary>
	/// Creates the undo or redo script for a server version (in no file: written from the undo/redo
	/// wizard): SQL Server 2000's is RecoveryScript; no other version's script is in the tree.
	/// </summary>
	public static class ScriptingFactory
	{
		public static ISqlScript CreateScript(SqlServerVersion version, IEngine engine, ConnectionOptions options, ScriptType type, IBlockWriter block)
		{
			if (version != SqlServerVersion.Sql2000)
				throw new UnsupportedSqlServerVersionException("No recovery script is written for " + version + ".", version);
			return new RecoveryScript(engine, options, type, block);
		}
	}
}
