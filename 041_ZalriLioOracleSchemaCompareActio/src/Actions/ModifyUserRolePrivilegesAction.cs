/*
 * Scripts changes to the roles granted to a user. The constructor keeps the user's role-privilege
 * difference and the individual role differences. GetSql sends both to UserRolePrivilegesScripter
 * and collects the statements of every returned region into one read-only batch list, keeping
 * their order.
 */
using ZalriLio.Oracle.SchemaCompare.Actions.Scripters;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using System.Collections.Generic;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
    internal sealed class ModifyUserRolePrivilegesAction : ModifyAction<IPrivCollection<IRolePrivilege>, UserRolePrivilegesDifference>
    {
        /// <summary>
        /// A typed copy of the reference handed to the base constructor, needed for the scripter's
        /// parameter type.
        /// </summary>
        readonly UserRolePrivilegesDifference m_Difference;
        /// <summary>
        /// The caller's list is held by reference, so the differences scripted are whatever it
        /// contains when GetSql runs.
        /// </summary>
        readonly List<RolePrivilegeDifference> m_Privileges;

        #region Construction

        public ModifyUserRolePrivilegesAction(UserRolePrivilegesDifference difference, List<RolePrivilegeDifference> privileges, SyncScriptInformation scriptinfo)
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
        /// Reports to the base class that the specification does not end with a slash.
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
            
            // The statements of each region are appended one region after another.
            foreach (var region in UserRolePrivilegesScripter.ScriptAlterObject(m_Difference, m_Privileges, ScriptInfo))
                batches.AddRange(region.Statements);

            // Returned as a read-only view over the collected batches.
            return batches.AsReadOnly();
        }

        #endregion
    }
}
