/*
 * Drops a target-only materialized view log by writing DROP MATERIALIZED VIEW LOG ON followed by
 * the log's fully qualified name as its only statement. The other members come from
 * DropObjectAction.
 */
using System;
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
	internal class DropMaterializedViewLogAction : DropObjectAction<IMaterializedViewLog>
	{
		internal DropMaterializedViewLogAction(MaterializedViewLogDifference diff, SyncScriptInformation scriptinfo) : base(diff, scriptinfo)
		{
		}

		internal override IList<String> GetSql()
		{
			return new List<String>
			{
				String.Format("DROP MATERIALIZED VIEW LOG ON {0}", Difference.ObjectInTarget.FullyQualifiedName)
			};
		}
	}
}
