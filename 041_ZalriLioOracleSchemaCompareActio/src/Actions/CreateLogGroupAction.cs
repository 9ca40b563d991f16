namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
    using System.Collections.Generic;
    using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
    using ZalriLio.Oracle.SchemaCompare.ObjectModel;
    using ZalriLio.Oracle.SchemaCompare.Scripters;

    /// <summary>
    /// Add a LogGroup to the target database from the source
    /// </summary>
    public sealed class CreateLogGroupAction : SingleDifferenceAction<LogGroupDifference>
    {
        /// <summary>
        /// Mirrors Difference with the concrete LogGroupDifference type for callers outside this
        /// class.
        /// </summary>
        public LogGroupDifference LogGroupDifference { get; private set; }

        /// <summary>
        /// Construct CreateLogGroupAction to add new LogGroup objects.
        /// </summary>
        /// <param name="difference">difference corresponding to add LogGroup.</param>
        /// <param name="scriptinfo">object name mapping</param>
        internal CreateLogGroupAction(LogGroupDifference difference, SyncScriptInformation scriptinfo)
            : base(difference, scriptinfo)
        {
            LogGroupDifference = difference;
        }

        public override ActionType ActionType => ActionType.CreateLogGroup;

        /// <remarks>
        /// The level of object for which the MDiff will be created.
        /// </remarks>
        public override Comparison.ISchemaObjectDifference TopLevelDifference => this.Difference.GetParent()!;

        /// <remarks>
        /// Should be unique within an MDiff of the TopLevelDifference.
        /// </remarks>
        internal override string ActionIdentifier => $"{TopLevelDifference.ObjectInSource.FullyQualifiedName} {Difference.ObjectInSource.Name}";

        internal override IList<string> GetSql()
        {
            // One ALTER TABLE statement adding the source log group.
            var sql = LogGroupScripter.GetAlterTableAddLogGroupSql(Difference.ObjectInSource, ScriptInfo);
            return new[] { sql };
        }
    }
}
