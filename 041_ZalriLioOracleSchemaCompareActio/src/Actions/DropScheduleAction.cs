/*
 * Drops a scheduler schedule that exists only in the target, following the pattern of the queue
 * drops. ScheduleScripter.GetDropScheduleBody with true gives the AdvancedQueuing text, and with
 * false gives the single statement from GetSql. The schedule difference is its own top-level
 * difference, and its script ends with a slash.
 */
using System;
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.Scripters;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
	internal class DropScheduleAction : DropObjectAction<ISchedule>
	{
		internal DropScheduleAction(ScheduleDifference diff, SyncScriptInformation scriptinfo)
			: base(diff, scriptinfo)
		{
		}

		internal override Boolean EndSpecificationWithSlash => true;

		public override ActionType ActionType => ActionType.DropQueue;

		public override ISchemaObjectDifference TopLevelDifference => Difference;

		internal override String AdvancedQueuing
		{
			get
			{
				return ScheduleScripter.GetDropScheduleBody(Difference.ObjectInTarget, ScriptInfo, true);
			}
		}

		internal override IList<String> GetSql()
		{
			return new List<String>
			{
				ScheduleScripter.GetDropScheduleBody(Difference.ObjectInTarget, ScriptInfo, false)
			};
		}
	}
}
