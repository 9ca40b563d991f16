namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
    using System.Collections.Generic;
    using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
    using ZalriLio.Oracle.SchemaCompare.ObjectModel;
    using ZalriLio.Oracle.SchemaCompare.Scripters;

    /// <summary>
    /// Adds a check constraint to a specified table
    /// </summary>
    internal sealed class CreateCheckConstraintAction : ConstraintAction<ICheckConstraint>
    {
        public override ActionType ActionType => ActionType.CreateCheckConstraint;

        /// <summary>
        /// Construct CreateCheckConstraintAction to add check constraints.
        /// </summary>
        /// <param name="difference">difference corresponding to the constraint.</param>
        /// <param name="scriptinfo">object name mapping</param>
        internal CreateCheckConstraintAction(CheckConstraintDifference difference, SyncScriptInformation scriptinfo) :
            base(difference, difference.ObjectInSource, scriptinfo)
        { }

        /// <summary>
        /// Always produces exactly one ALTER TABLE ADD CONSTRAINT statement for the source-side
        /// check constraint.
        /// </summary>
        internal override IList<string> GetSql()
        {
            // ConstraintScriptOptions(false) is passed the same way by every constraint action in
            // this set.
            string sql = CheckConstraintScripter.GetAlterTableAddConstraintSql(Constraint, new ConstraintScriptOptions(false), ScriptInfo);
            return new[] { sql };
        }
    }
}
