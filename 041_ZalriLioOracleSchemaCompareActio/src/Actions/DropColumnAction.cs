/*
 * Scripts removing target-only columns in one ALTER TABLE statement, listing each column by its
 * fully qualified name, and it either drops them or marks them unused depending on a constructor
 * flag.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
    internal sealed class DropColumnAction : ColumnAction
    {
        private readonly bool m_SetUnused;

        internal DropColumnAction(ICollection<ColumnDifference> columns, SyncScriptInformation scriptinfo, bool setUnused)
            : base(columns, d => d.ObjectInTarget, c => c.FullyQualifiedName, scriptinfo)
        {
            m_SetUnused = setUnused;
        }

        public override ActionType ActionType
        {
            get { return ActionType.DropColumn; }
        }

        protected override string TableAction
        {
            get
            {
                // SET UNUSED marks the columns unused instead of dropping them; DROP removes them.
                return m_SetUnused ? "SET UNUSED" : "DROP";
            }
        }
    }
}
