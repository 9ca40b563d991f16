namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
    using System.Collections.Generic;
    using System.Linq;
    using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
    using ZalriLio.Oracle.SchemaCompare.ObjectModel;

    /// <summary>
    /// Renames a column in a table to the specified value
    /// </summary>
    internal sealed class RenameColumnAction : ColumnAction
    {
        public override ActionType ActionType => ActionType.RenameColumn;

        /// <summary>
        /// Returning null means no combined ALTER TABLE clause is built; each rename is emitted as
        /// its own statement by GetExtraCommands.
        /// </summary>
        protected override string? TableAction => null;

        /// <summary>
        /// Construct RenameColumnAction to rename columns.
        /// </summary>
        /// <param name="columns">columndifference objects to be renamed. target columns with _table_ names should be renamed to _column_ names</param>
        /// <param name="scriptinfo">how to script the column names</param>
        internal RenameColumnAction(IList<ColumnDifference> columns, SyncScriptInformation scriptinfo) :
            base(columns, d => d.ObjectInTarget, c => c.FullyQualifiedName, scriptinfo)
        { }

        protected override IList<string> GetExtraCommands()
        {
            // One statement per difference, renaming the target's column name to the source's
            // name; an empty Differences list yields no statements.
            return Differences.Select(d => $"ALTER TABLE {ScriptInfo.GetMappedFQN(Parent)} RENAME COLUMN {d.ObjectInTarget.FullyQualifiedName} to {d.ObjectInSource.FullyQualifiedName}").ToList();
        }
    }
}
