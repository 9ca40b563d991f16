/*
 * Turns user system-privilege differences into modify actions and flags system privileges the
 * target database cannot take. Create, modify and drop all go through AddModifyActions. That
 * method skips differences whose missing target user is resolved as Exclude and otherwise appends
 * one ModifyUserSystemPrivilegesAction directly to the new group's ActionsList. FindSyncIssues
 * looks at the changed privileges of included differences. It raises an unknown-type issue where
 * the type is Error and a not-supported issue where SKE rejects the type for the target version,
 * then records only issues not already present in state.Issues.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.Common.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.Actions.Actions;
using ZalriLio.Oracle.SchemaCompare.Actions.Ordering;
using ZalriLio.Oracle.SchemaCompare.Actions.ScriptConfig;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.Scripters;
using ZalriLio.Oracle.Utils;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.Utils.ExtensionMethods;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ActionGenerators
{
    [ActionGenerator(typeof(UserSystemPrivilegesDifference))]
    internal sealed class UserSystemPrivilegesActionGenerator : DatabaseObjectActionGenerator<IPrivCollection<ISystemPrivilege>, UserSystemPrivilegesDifference>
    {
        public UserSystemPrivilegesActionGenerator() : base(UserSystemPrivilegesScripter.ScriptObject, false)
        {
        }

        protected override void AddModifyActions(IEnumerable<UserSystemPrivilegesDifference> differences, ActionState state)
        {
            foreach (UserSystemPrivilegesDifference difference in differences)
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

                // The action is placed in the group already added to state.StartActions rather
                // than passed to state.AddAction, and the Privileges collection is passed as is
                // rather than copied into a list.
                if (difference.Privileges.Count > 0)
                {
                    group.ActionsList.AddLast(new ModifyUserSystemPrivilegesAction(difference, difference.Privileges, state.ScriptInfo));
                }

                state.ObjectProcessed();
            }
        }

        protected override void AddCreateActions(IEnumerable<UserSystemPrivilegesDifference> differences, ActionState state)
        {
            AddModifyActions(differences, state);
        }

        protected override void AddDropActions(IEnumerable<UserSystemPrivilegesDifference> differences, ActionState state)
        {
            AddModifyActions(differences, state);
        }

        protected override void FindSyncIssues(IEnumerable<UserSystemPrivilegesDifference> differences, FindSyncIssuesState state)
        {
            DatabaseVersion targetVersion = ((IOracleDatabase)state.Comparison.Target).DatabaseVersion;

            // Key is the source-side privilege, or the target-side one when no source object
            // exists. Distinct then removes repeats by comparing Item and Key together, and
            // entries whose status is Equal are dropped.
            var usedSystemPrivileges = differences
                .Where(a => a.Include)
                .SelectMany(a => a.Privileges)
                .Select(a => new { Item = a, Key = a.ObjectInSource ?? a.ObjectInTarget })
                .Distinct()
                .Where(a => a.Item.ComparisonStatus != ComparisonStatus.Equal)
                .ToList();

            var unknownSystemPrivilegeTypeIssues = usedSystemPrivileges
                .Where(a => a.Key.PrivilegeType == SystemPrivilegeType.Error)
                .Select(a => new UnknownElementTypeIssue<string, SystemPrivilegeType>(a.Item, a.Key.UnknownPrivilegeType));

            // Privileges present only in the target are not checked, and Error types are left to
            // the unknown-type query above. An unknown privilege in the source therefore yields
            // exactly one issue, not two.
            var notSupportedSystemPrivilegeTypeIssues = usedSystemPrivileges
                .Where(a => a.Item.ComparisonStatus != ComparisonStatus.OnlyInTarget && a.Key.PrivilegeType != SystemPrivilegeType.Error && !SKE<SystemPrivilegeType>.IsSupported(targetVersion, a.Key.PrivilegeType))
                .Select(a => new NotSupportedInTargetVersionIssue<SystemPrivilegeType>(a.Item, targetVersion, a.Key.PrivilegeType));

            // Except removes issues equal to ones already held in state.Issues, as well as
            // duplicates within this batch. Each remaining issue is stored through
            // AddDifferenceIssue when it is a DifferenceIssue and through AddIssue otherwise.
            unknownSystemPrivilegeTypeIssues.Cast<Issue>().Concat<Issue>(notSupportedSystemPrivilegeTypeIssues)
                .Except(state.Issues)
                .ForEach(a =>
                {
                    DifferenceIssue differenceIssue = a as DifferenceIssue;
                    if (differenceIssue != null)
                    {
                        state.Issues.AddDifferenceIssue(differenceIssue);
                    }
                    else
                    {
                        state.Issues.AddIssue(a);
                    }
                });
        }
    }
}
