/*
 * Maps each schedule difference to exactly one action, a modify, drop or create, and adds it to
 * the shared ActionState under that difference. Unlike the queue generators, it never rebuilds,
 * never touches dependents and adds no warnings.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.Actions.Actions;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.Scripters;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ActionGenerators
{
    [ActionGeneratorAttribute(typeof(ScheduleDifference))]
    internal sealed class ScheduleActionGenerator : DatabaseObjectActionGenerator<ISchedule, ScheduleDifference>
    {
        public ScheduleActionGenerator() : base(ScheduleScripter.ScriptObject, true) { }

        /// <summary>
        /// Every modified schedule is altered in place; no property change forces a drop and create
        /// here.
        /// </summary>
        protected override void AddModifyActions(IEnumerable<ScheduleDifference> differences, ActionState state)
        {
            foreach (var d in differences)
            {
                state.AddAction(d, new ModifyScheduleAction(d, state.ScriptInfo));
            }
        }

        protected override void AddDropActions(IEnumerable<ScheduleDifference> differences, ActionState state)
        {
            foreach (var d in differences)
            {
                state.AddAction(d, new DropScheduleAction(d, state.ScriptInfo));
            }
        }

        protected override void AddCreateActions(IEnumerable<ScheduleDifference> differences, ActionState state)
        {
            foreach (var d in differences)
            {
                state.AddAction(d, new CreateScheduleAction(d, state.ScriptInfo));
            }
        }
    }
}
