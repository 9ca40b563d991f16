namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
    using System;
    using System.Collections.Generic;
    using ZalriLio.Oracle.SchemaCompare.Comparison;
    using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
    using ZalriLio.Oracle.SchemaCompare.Scripters;

    /// <summary>
    /// Add a Job to the target database from the source
    /// </summary>
    internal sealed class CreateJobAction : CreateObjectAction<IJob>
    {
        /// <summary>
        /// Job scripts are PL/SQL blocks, so the specification is terminated with a slash
        /// regardless of the false passed to the base.
        /// </summary>
        internal override bool EndSpecificationWithSlash { get; } = true;

        public override ActionType ActionType => ActionType.CreateObject;

        /// <summary>
        /// Same job body as GetSql but with the last flag set to true, exposed separately as the
        /// advanced queuing text.
        /// </summary>
        internal override string AdvancedQueuing => JobScripter.GetJobBody(Difference.ObjectInSource, ScriptInfo, false, true);

        /// <summary>
        /// Construct CreateJobAction to add a new job objects.
        /// </summary>
        /// <param name="d">difference corresponding to job.</param>
        /// <param name="syncScriptInformation">object name mapping</param>
        public CreateJobAction(SchemaObjectDifference<IJob> d, SyncScriptInformation syncScriptInformation)
            : this(d, JobScripter.ScriptObject, syncScriptInformation)
        {
        }

        private CreateJobAction(SchemaObjectDifference<IJob> d, Func<IJob, ScriptInformation, RegionCollection> scripter, SyncScriptInformation syncScriptInformation)
            : base(d, scripter, false, syncScriptInformation)
        {
        }

        internal override IList<string> GetSql()
        {
            // The scripter passed to the base is not used here; the job body is produced directly
            // as one statement.
            return new[] { JobScripter.GetJobBody(Difference.ObjectInSource, ScriptInfo, false, false) };
        }
    }
}
