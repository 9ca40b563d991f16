/*
 * Builds the create step for a schedule that exists only in the source schema. The public
 * constructor binds ScheduleScripter.ScriptObject as the scripter given to the base create action.
 * GetSql returns just the schedule body from GetScheduleBody as its single statement.
 */
using System;
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.Scripters;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
	internal sealed class CreateScheduleAction : CreateObjectAction<ISchedule>
	{
		public CreateScheduleAction(SchemaObjectDifference<ISchedule> d, SyncScriptInformation syncScriptInformation)
			: this(d, ScheduleScripter.ScriptObject, syncScriptInformation)
		{
		}

		/// <summary>
		/// Private so that only the public overload picks the scripter; the false flag goes to the
		/// base constructor unchanged.
		/// </summary>
		private CreateScheduleAction(SchemaObjectDifference<ISchedule> d, Func<ISchedule, ScriptInformation, RegionCollection> scripter, SyncScriptInformation syncScriptInformation)
			: base(d, scripter, false, syncScriptInformation)
		{
		}

		internal override bool EndSpecificationWithSlash => true;

		public override ActionType ActionType => ActionType.CreateObject;

		internal override IList<string> GetSql()
		{
			return new List<string>()
			{
				ScheduleScripter.GetScheduleBody(Difference.ObjectInSource, ScriptInfo, false, false)
			};
		}
	}
}
