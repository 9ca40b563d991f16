/*
 * Drops a scheduler job that exists only in the target. JobScripter.GetDropJobBody is called twice
 * with the same job: with true for the AdvancedQueuing text and with false for the single
 * statement from GetSql. The job difference is its own top-level difference, and its script ends
 * with a slash.
 */
using System;
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.Scripters;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
	internal class DropJobAction : DropObjectAction<IJob>
	{
		internal DropJobAction(JobDifference diff, SyncScriptInformation scriptinfo)
			: base(diff, scriptinfo)
		{
		}

		internal override Boolean EndSpecificationWithSlash => true;

		public override ActionType ActionType => ActionType.DropQueue;

		public override ISchemaObjectDifference TopLevelDifference => Difference;

		internal override String AdvancedQueuing => JobScripter.GetDropJobBody(Difference.ObjectInTarget, ScriptInfo, true);

		internal override IList<String> GetSql()
		{
			return new List<String>()
			{
				JobScripter.GetDropJobBody(Difference.ObjectInTarget, ScriptInfo, false)
			};
		}
	}
}
