/*
 * Replaces a materialized view wholesale. It drops the target view, then appends every statement
 * from every region that the full object scripter produces for the source definition, in region
 * order.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.Actions.Actions;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.Scripters;
using ZalriLio.Oracle.SchemaCompare.Scripters.MViews;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ActionGenerators
{
	internal class RebuildMViewAction : ModifyAction<IMaterializedView, MaterializedViewDifference>
	{
		public RebuildMViewAction(MaterializedViewDifference materializedViewDifference, SyncScriptInformation scriptInfo) : base(materializedViewDifference, scriptInfo)
		{
		}

		public override ActionType ActionType => ActionType.RebuildMView;

		internal override IList<string> GetSql()
		{
			// The drop comes first so the re-created view does not clash with the existing one. It
			// names the target object, while the create script is built from the source object
			// with ScriptInfo.
			var sql = new List<string>
			{
				"DROP MATERIALIZED VIEW " + Difference.ObjectInTarget.FullyQualifiedName + ";"
			};
			foreach (var region in MaterializedViewScripter.ScriptObject(Difference.ObjectInSource, ScriptInfo))
				sql.AddRange(region.Statements);
			return sql;
		}
	}
}
