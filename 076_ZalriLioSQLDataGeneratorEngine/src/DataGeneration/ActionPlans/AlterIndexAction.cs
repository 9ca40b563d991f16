/*
 * Builds an ALTER INDEX statement that either disables or rebuilds one index on a table, along
 * with a title that is also used as the message. The disable flag picks both the statement keyword
 * and the title's verb.
 */
using ZalriLio.SQLDataGenerator.Engine.Project;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SQLDataGenerator.Engine.DataGeneration.ActionPlans
{
	internal class AlterIndexAction : RunAction
	{
		public AlterIndexAction(Index index, SDGTable table, bool disable) : base(disable, GetScriptTitle(index, disable), 0)
		{
			// The index name is bracketed, with any ']' in it doubled so the
			// identifier stays intact.
			Script = $"ALTER INDEX [{index.Name.Replace("]", "]]")}] ON {table.FullyQualifiedName} {(disable ? "DISABLE" : "REBUILD")}";

			m_Message = GetScriptTitle(index, disable);
		}

		public string Script { get; }

		private static string GetScriptTitle(Index index, bool disable)
		{
			// A columnstore index gives e.g. "Disable columnstore index IX1"; for any other index,
			// or one that isn't a RelationalIndex, the middle part is empty.
			return (disable ? "Disable" : "Re-enable") + " " + ((index as RelationalIndex)?.Columnstore == true ? "columnstore" : "") + " index " + index.Name;
		}
	}
}
