/*
 * Turns each user program-unit privilege difference into at most one modify action, because
 * AddCreateActions and AddDropActions both forward to AddModifyActions. For each difference, an
 * ActionGroup is put on state.StartActions. The difference is skipped when its
 * TargetUserDoesNotExist issue is resolved as Exclude. Otherwise its privilege entries are copied
 * into a list and handed to a ModifyUserProgUnitPrivilegesAction through state.AddAction, keyed by
 * the difference. No sync issues are raised for this kind of difference.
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
    [ActionGenerator(typeof(UserProgUnitPrivilegesDifference))]
    internal sealed class UserProgUnitPrivilegesActionGenerator : DatabaseObjectActionGenerator<IPrivCollection<IProgUnitPrivilege>, UserProgUnitPrivilegesDifference>
    {
        public UserProgUnitPrivilegesActionGenerator() : base(UserProgUnitPrivilegesScripter.ScriptObject, false)
        {
        }

        protected override void AddModifyActions(IEnumerable<UserProgUnitPrivilegesDifference> differences, ActionState state)
        {
            foreach (UserProgUnitPrivilegesDifference difference in differences)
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

                List<ProgUnitPrivilegeDifference> privilegesToUse = new List<ProgUnitPrivilegeDifference>();
                foreach (ProgUnitPrivilegeDifference item in difference.Privileges)
                {
                    privilegesToUse.Add(item);
                }

                // A difference with no privilege entries yields no action but is still counted by
                // ObjectProcessed below.
                if (privilegesToUse.Count > 0)
                {
                    state.AddAction(difference, new ModifyUserProgUnitPrivilegesAction(difference, privilegesToUse, state.ScriptInfo));
                }

                state.ObjectProcessed();
            }
        }

        protected override void AddCreateActions(IEnumerable<UserProgUnitPrivilegesDifference> differences, ActionState state)
        {
            AddModifyActions(differences, state);
        }

        protected override void AddDropActions(IEnumerable<UserProgUnitPrivilegesDifference> differences, ActionState state)
        {
            AddModifyActions(differences, state);
        }

        /// <summary>
        /// No checks here, so this generator adds nothing to state.Issues.
        /// </summary>
        protected override void FindSyncIssues(IEnumerable<UserProgUnitPrivilegesDifference> differences, FindSyncIssuesState state)
        {
        }
    }
}
