/*
 * Drops a queue table that exists only in the target. QueueTableScripter.GetDropQueueTableBody is
 * called with true for the AdvancedQueuing text and with false for the single GetSql statement.
 * Both calls describe the same target object, and the script ends with a slash. The queue table
 * difference is its own top-level difference.
 */
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.Scripters;
using System;
using System.Collections.Generic;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
	internal class DropQueueTableAction : DropObjectAction<IQueueTable>
	{
		internal DropQueueTableAction(QueueTableDifference diff, SyncScriptInformation scriptinfo)
			: base(diff, scriptinfo)
		{
		}

		internal override Boolean EndSpecificationWithSlash => true;

		internal override String AdvancedQueuing
		{
			get
			{
				return QueueTableScripter.GetDropQueueTableBody(Difference.ObjectInTarget, ScriptInfo, true);
			}
		}

		public override ActionType ActionType => ActionType.DropQueueTable;

		public override ISchemaObjectDifference TopLevelDifference => Difference;

		internal override IList<String> GetSql()
		{
			return new List<String>
			{
				QueueTableScripter.GetDropQueueTableBody(Difference.ObjectInTarget, ScriptInfo, false)
			};
		}
	}
}
