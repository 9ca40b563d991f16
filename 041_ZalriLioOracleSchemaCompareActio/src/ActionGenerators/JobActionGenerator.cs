/*
 * Turns each job difference into exactly one script action of the matching kind (create, drop or
 * modify) and registers it on the shared ActionState against the difference it came from. The base
 * generator decides which differences reach which of the three methods.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.Actions.Actions;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.Scripters;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ActionGenerators
{
	[ActionGenerator(typeof(JobDifference))]
	internal sealed class JobActionGenerator : DatabaseObjectActionGenerator<ObjectModel.Interfaces.IJob, JobDifference>
	{
		/// <summary>
		/// The base receives JobScripter.ScriptObject as its object scripter, with the flag set to
		/// true, whereas the materialized view generator passes false.
		/// </summary>
		public JobActionGenerator() : base(JobScripter.ScriptObject, true)
		{
		}

		/// <summary>
		/// Each action goes straight to state through AddAction instead of into an action group,
		/// and the difference is its key.
		/// </summary>
		protected override void AddModifyActions(IEnumerable<JobDifference> differences, ActionState state)
		{
			foreach (JobDifference diff in differences)
				state.AddAction(diff, new ModifyJobAction(diff, state.ScriptInfo));
		}

		protected override void AddDropActions(IEnumerable<JobDifference> differences, ActionState state)
		{
			foreach (JobDifference diff in differences)
				state.AddAction(diff, new DropJobAction(diff, state.ScriptInfo));
		}

		protected override void AddCreateActions(IEnumerable<JobDifference> differences, ActionState state)
		{
			foreach (JobDifference diff in differences)
				state.AddAction(diff, new CreateJobAction(diff, state.ScriptInfo));
		}
	}
}
