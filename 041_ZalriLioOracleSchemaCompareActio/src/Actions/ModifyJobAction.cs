/*
 * Scripts a change to a scheduled job as a single statement, produced by
 * JobScripter.GetAlterJobBody from the job difference.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.Scripters;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Job", Justification = "'job' is the term Oracle uses to refer to scheduled jobs.")]
    internal class ModifyJobAction : ModifyAction<IJob, JobDifference>
    {
        public ModifyJobAction(JobDifference difference, SyncScriptInformation scriptinfo)
            : base(difference, scriptinfo) {}

        public override ActionType ActionType
        {
            get { return ActionType.ModifyQueue; }
        }

        /// <summary>
        /// Always true, so every script from this action is flagged to end with a slash.
        /// </summary>
        internal override bool EndSpecificationWithSlash
        {
            get { return true; }
        }

        internal override string AdvancedQueuing
        {
            // Same call as in GetSql except for the last argument, which is true here and false
            // there.
            get { return JobScripter.GetAlterJobBody(ScriptInfo, Difference, true); }
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "No parameters")]
        internal override IList<string> GetSql()
        {
            // The whole change is one body string, so the list always holds exactly one element.
            return new List<string> { JobScripter.GetAlterJobBody(ScriptInfo, Difference, false) };
        }
    }
}
