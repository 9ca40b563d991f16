/*
 * Scripts changes to a user's system privileges. The action holds the user-level difference and
 * the list of system-privilege differences. GetSql delegates to UserSystemPrivilegesScripter with
 * the script information and gathers the statements of every region into one read-only list, in
 * the scripter's order.
 */
using ZalriLio.Oracle.SchemaCompare.Actions.Scripters;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using System.Collections.Generic;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
    internal sealed class ModifyUserSystemPrivilegesAction : ModifyAction<IPrivCollection<ISystemPrivilege>, UserSystemPrivilegesDifference>
    {
        /// <summary>
        /// The same object as the base class difference, held with its concrete type for the
        /// scripter call.
        /// </summary>
        readonly UserSystemPrivilegesDifference m_Difference;
        /// <summary>
        /// This list is not copied, so the caller must not change it before the script is
        /// generated.
        /// </summary>
        readonly List<SystemPrivilegeDifference> m_Privileges;

        #region Construction

        public ModifyUserSystemPrivilegesAction(UserSystemPrivilegesDifference difference, List<SystemPrivilegeDifference> privileges, SyncScriptInformation scriptinfo)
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
        /// False means the base class does not close this action's specification with a slash.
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
            
            // Flattens the regions: statements from the first region come first, then the next
            // region's, and so on.
            foreach (var region in UserSystemPrivilegesScripter.ScriptAlterObject(m_Difference, m_Privileges, ScriptInfo))
                batches.AddRange(region.Statements);

            // A read-only wrapper stops callers from editing the batch list.
            return batches.AsReadOnly();
        }

        #endregion
    }
}
