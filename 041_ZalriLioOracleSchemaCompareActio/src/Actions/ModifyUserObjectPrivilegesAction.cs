/*
 * Turns a user's object-privilege difference into SQL batches. The constructor keeps the
 * difference and the list of individual privilege differences. GetSql hands both, with the shared
 * script information, to UserObjectPrivilegesScripter and flattens the statements of every
 * returned region into one read-only list.
 */
using System.Collections.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.Actions.Scripters;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using System.Collections.Generic;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
    internal sealed class ModifyUserObjectPrivilegesAction : ModifyAction<IUserObjectPrivileges, UserObjectPrivilegesDifference>
    {
        /// <summary>
        /// The same difference the base constructor receives, kept with its concrete type for the
        /// scripter call.
        /// </summary>
        readonly UserObjectPrivilegesDifference m_Difference;
        /// <summary>
        /// Stored as passed, not copied, so later changes to the caller's list show up when GetSql
        /// runs.
        /// </summary>
        readonly List<PrivilegeDifference> m_Privileges;

        public ModifyUserObjectPrivilegesAction(UserObjectPrivilegesDifference difference, List<PrivilegeDifference> privileges, SyncScriptInformation scriptinfo) : base(difference, scriptinfo)
        {
            m_Difference = difference;
            m_Privileges = privileges;
        }

        #region Protected

        public override ActionType ActionType
        {
            get { return Actions.ActionType.ModifyObjectPermissions; }
        }

        /// <summary>
        /// False tells the base class not to end this action's specification with a slash.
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
            
            // Regions are read in the order the scripter yields them, and each region's statements
            // keep their order.
            foreach (var region in UserObjectPrivilegesScripter.ScriptAlterObject(m_Difference, m_Privileges, ScriptInfo))
                batches.AddRange(region.Statements);

            // The list is wrapped read-only, so callers cannot add or remove batches through the
            // result.
            return new ReadOnlyCollection<string>(batches);
        }

        #endregion
    }
}
