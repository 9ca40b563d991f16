/*
 * Produces the SQL that alters a materialized view in place. It adds the alter text from
 * AlterMaterializedViewScripter when that text is not blank, then a view comment and any column
 * comments that differ. The generator picks this action only when no rebuild is required.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.Actions.Actions;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.Scripters;
using ZalriLio.Oracle.SchemaCompare.Scripters.MViews;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ActionGenerators
{
	internal class ModifyMViewAction : ModifyAction<IMaterializedView, MaterializedViewDifference>
	{
		public ModifyMViewAction(MaterializedViewDifference materializedViewDifference, SyncScriptInformation scriptInfo) : base(materializedViewDifference, scriptInfo)
		{
		}

		public override ActionType ActionType => ActionType.ModifyMView;

		internal override IList<string> GetSql()
		{
			var sql = new List<string>();

			var statements = AlterMaterializedViewScripter.GetSql(Difference, ScriptInfo);
			if (!string.IsNullOrWhiteSpace(statements))
				sql.Add(statements);

			// Single quotes are doubled so the text stays a valid literal: it's becomes it''s. A
			// null source comment produces the empty literal ''.
			if (Difference.CommentDifferent)
				sql.Add($"COMMENT ON MATERIALIZED VIEW {Difference.ObjectInTarget.FullyQualifiedName} IS '{Difference.ObjectInSource.Comment?.Replace("'", "''")}'");

			// Column names are mapped from the source column through ScriptInfo, while the view
			// comment uses the target's fully qualified name.
			foreach (var c in Difference.Columns.Where(c => c.CommentDifferent))
				sql.Add(string.Format("COMMENT ON COLUMN {0} is '{1}'", ScriptInfo.GetMappedFQN(c.ObjectInSource), c.ObjectInSource.Comment?.Replace("'", "''")));

			return sql;
		}
	}
}
