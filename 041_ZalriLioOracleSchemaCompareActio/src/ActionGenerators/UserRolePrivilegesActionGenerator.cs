/*
 * Builds role-privilege modify actions for users, producing at most one
 * ModifyUserRolePrivilegesAction per difference because create and drop both forward to
 * AddModifyActions. Each difference first gets a fresh ActionGroup on state.StartActions. Next,
 * state.ScriptInfo.Issues is checked for an excluded missing-target-user issue. Finally, the
 * RolePrivilegeDifference entries are copied into a list that the action receives through
 * state.AddAction. FindSyncIssues contributes no issues.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.Actions.Actions;
using ZalriLio.Oracle.SchemaCompare.Actions.Ordering;
using ZalriLio.Oracle.SchemaCompare.Actions.ScriptConfig;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.Scripters;
using ZalriLio.Shared.Utils;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ActionGenerators
{
    [ActionGenerator(typeof(UserRolePrivilegesDifference))]
    internal sealed class UserRolePrivilegesActionGenerator : DatabaseObjectActionGenerator<IPrivCollection<IRolePrivilege>, UserRolePrivilegesDifference>
    {
        public UserRolePrivilegesActionGenerator() : base(UserRolePrivilegesScripter.ScriptObject, false)
        {
        }

        protected override void AddModifyActions(IEnumerable<UserRolePrivilegesDifference> differences, ActionState state)
        {
            foreach (UserRolePrivilegesDifference difference in differences)
            {
                var group = new ActionGroup();
                state.StartActions.Add(group);

                // does not add modify action for users that don't exist in the target DB, 
                // as it will result in a failed modify action
                if (state.ScriptInfo.Issues.TryGetValue(difference, out DifferenceIssues issues))
                {
                    Issue issue = issues[IssueType.TargetUserDoesNotExist];
                    if (issue != null && issue.ResolutionType == ResolutionType.Exclude)
                    {
                        continue;
                    }
                }

                List<RolePrivilegeDifference> privilegesToUse = new List<RolePrivilegeDifference>();
                foreach (RolePrivilegeDifference item in difference.Privileges)
                {
                    privilegesToUse.Add(item);
                }

                // Empty privilege lists produce no action, yet ObjectProcessed below still runs
                // for them.
                if (privilegesToUse.Count > 0)
                {
                    state.AddAction(difference, new ModifyUserRolePrivilegesAction(difference, privilegesToUse, state.ScriptInfo));
                }

                state.ObjectProcessed();
            }
        }

        protected override void AddCreateActions(IEnumerable<UserRolePrivilegesDifference> differences, ActionState state)
        {
            AddModifyActions(differences, state);
        }

        protected override void AddDropActions(IEnumerable<UserRolePrivilegesDifference> differences, ActionState state)
        {
            AddModifyActions(differences, state);
        }

        /// <summary>
        /// Role privileges raise no sync issues of their own, since nothing is checked here.
        /// </summary>
        protected override void FindSyncIssues(IEnumerable<UserRolePrivilegesDifference> differences, FindSyncIssuesState state)
        {
        }
    }
}
