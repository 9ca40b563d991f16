/*
 * Scripts the privileges a user holds on program units. The action stores the top-level difference
 * and the per-privilege differences given at construction. GetSql passes them to
 * UserProgUnitPrivilegesScripter and concatenates the statements of the regions it returns. The
 * result is a read-only list, which may be empty if the scripter yields no statements.
 */
using ZalriLio.Oracle.SchemaCompare.Actions.Scripters;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using System.Collections.Generic;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
    internal sealed class ModifyUserProgUnitPrivilegesAction : ModifyAction<IPrivCollection<IProgUnitPrivilege>, UserProgUnitPrivilegesDifference>
    {
        /// <summary>
        /// Kept with its concrete type because the scripter needs a
        /// UserProgUnitPrivilegesDifference, not the base type.
        /// </summary>
        readonly UserProgUnitPrivilegesDifference m_Difference;
        /// <summary>
        /// The caller's list is kept by reference; it is not copied.
        /// </summary>
        readonly List<ProgUnitPrivilegeDifference> m_Privileges;

        #region Construction

        public ModifyUserProgUnitPrivilegesAction(UserProgUnitPrivilegesDifference difference, List<ProgUnitPrivilegeDifference> privileges, SyncScriptInformation scriptinfo)
            : base(difference, scriptinfo)
        {
            m_Difference = difference;
            m_Privileges = privileges;
        }

        #endregion

        #region Protected

        public override ActionType ActionType
        {
            get { return ActionType.ModifyPermissions; }
        }

        /// <summary>
        /// This action's specification is not marked to end with a slash.
        /// </summary>
        internal override bool EndSpecificationWithSlash
        {
            get { return false; }
        }

        #endregion

        #region Internal

        internal override IList<string> GetSql()
        {
            var batches = new List<string>();
            
            // Every region's statements are appended in turn, so region order becomes batch order.
            foreach (var region in UserProgUnitPrivilegesScripter.ScriptAlterObject(m_Difference, m_Privileges, ScriptInfo))
                batches.AddRange(region.Statements);

            // AsReadOnly wraps the same list rather than copying it, and callers cannot modify the
            // batches.
            return batches.AsReadOnly();
        }

        #endregion
    }
}
