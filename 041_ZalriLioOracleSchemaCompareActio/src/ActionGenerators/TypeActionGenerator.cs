/*
 * Turns type differences between source and target into ordered drop, rebuild and create actions.
 * AddModifyActions runs AddModifyAction once per difference, which reads the difference's flags to
 * pick a body drop, type drop, modify or create. Before a type is rebuilt, dependent types found
 * through the target dependency graph are dropped, and they are created again after it. Work
 * already planned is found through the ActionState's groups, matched by target object reference
 * and group type, so a type reached several times gets its drop and create only once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ZalriLio.Oracle.SchemaCompare.Actions.Actions;
using ZalriLio.Oracle.SchemaCompare.Actions.Ordering;
using ZalriLio.Oracle.SchemaCompare.Actions.Warnings;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using Action = ZalriLio.Oracle.SchemaCompare.Actions.Actions.Action;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ActionGenerators
{
    [ActionGenerator(typeof (TypeDifference))]
    internal sealed class TypeActionGenerator : DatabaseObjectActionGenerator<IType, TypeDifference>
    {
        /// <summary>
        /// Matches a header such as "as table of" or "is varray(5) of"; the size pattern allows
        /// one or more digits.
        /// </summary>
        private static readonly Regex s_TableOrVarray = new Regex(@"(is|as)\s(table|varray\(\d+\)|varying\sarray\(\d+\))\sof", RegexOptions.IgnoreCase);

        public TypeActionGenerator()
            : base(SchemaCompare.Scripters.PLSQLScripter.ScriptObject, true)
        {
        }

        protected override void AddModifyActions(IEnumerable<TypeDifference> differences, ActionState state)
        {
            foreach (TypeDifference diff in differences)
                AddModifyAction(state, diff);
        }

        /// <summary>
        /// Raised with the modify or create action's list node and its group, for a type rebuild or
        /// a dependent's re-creation.
        /// </summary>
        public event EventHandler<ObjectNotificationEventArgs<TypeDifference>> TypeRebuild;

        private void AddModifyAction(ActionState state, TypeDifference diff)
        {
            List<TypeDifference> dependentsToDropAndCreate = GetDependents(state, diff);
            // True when the source has no body but the target has one; it then drops the body
            // rather than modifying it.
            var bodyChanged = String.IsNullOrEmpty(diff.ObjectInSource.PLSQLBody) && !String.IsNullOrEmpty(diff.ObjectInTarget.PLSQLBody);
            // A target that is a collection (table or varray) but whose source is not is dropped
            // first.
            var dropCreateType = IsTableOrVarrayType(diff.ObjectInSource) && !IsTableOrVarrayType(diff.ObjectInTarget);
            // A body difference alone counts as a modify only when the body is not simply being
            // removed.
            var modifyType = diff.TextDifferent || ((diff.PLSQLBodyDifferent && !bodyChanged) || diff.CCFlagsDifferent);
            var warning = diff.TextDifferent;
            var ecm = false;
            // An editionable mismatch forces a drop followed by a fresh create, which is the only
            // path that sets createType.
            if (diff.EditionableDifferent)
            {
                dropCreateType = true;
                ecm = true;
            }
            AddActions(state, diff, dependentsToDropAndCreate, bodyChanged, dropCreateType, ecm, warning, modifyType);
        }

        private static List<TypeDifference> GetDependents(ActionState state, TypeDifference diff)
        {
            return GetDependents(state, diff, new List<TypeDifference>(), true);
        }

        /// <summary>
        /// The visited list stops cycles, but each recursive call gets its own copy, so it guards
        /// only the current path and a type reachable by two routes is walked twice.
        /// </summary>
        private static List<TypeDifference> GetDependents(ActionState state, TypeDifference diff, List<TypeDifference> visited, bool distinct)
        {
            if (visited.Contains(diff))
                return new List<TypeDifference>();

            visited.Add(diff);

            // Dependents that are excluded or that differ are kept; included types that compare
            // equal are left alone.
            var peers = (from x in state.GetTargetDependents<IType>(diff).Select(x => x as TypeDifference)
                        where x != null
                        where !x.Include || x.ComparisonStatus != ComparisonStatus.Equal
                        select x).ToList();

            // Each peer's own dependents come before the peers. For A with dependent B, the result
            // is B then A.
            var dependents = from x in peers.SelectMany(x => GetDependents(state, x, visited.ToList(), false)).ToList().Union(peers)
                             select x;

            // Duplicates are removed once, on the outermost call only.
            if (distinct)
                dependents = dependents.Distinct();

            return dependents.ToList();
        }

        private void AddActions(ActionState state, TypeDifference diff, List<TypeDifference> dependentsToDropAndCreate, bool dropBody, bool dropType, bool createType, bool includeWarning, bool modifyType)
        {
            // A Create group for this type means it is already being rebuilt as another type's
            // dependent, so nothing is added.
            if (ActionGroupExists(state, diff, ActionGroupType.Create))
                return;

            // Dependents are dropped before the Rebuild group is added and created again after it.
            foreach (TypeDifference dependent in dependentsToDropAndCreate)
            {
                AddDropActionIfNotAlreadyPresent(state, dependent);
            }

            ActionGroup actionGroup = state.AddActionGroup(diff, ActionGroupType.Rebuild);

            // Steps run in a fixed order: body drop, type drop, modify, create.
            if (dropBody)
            {
                actionGroup.ActionsList.AddLast(new DropPLSQLObjectAction<IType>(diff, state.ScriptInfo));
            }

            if (dropType)
            {
                actionGroup.ActionsList.AddLast(new DropObjectAction<IType>(diff, state.ScriptInfo));
            }

            if (modifyType)
            {
                // The modify action gets the dependent list, so it knows which types are being
                // dropped and re-created around it.
                var modifyActionLinkedListNode = actionGroup.ActionsList.AddLast(new ModifyPLSQLObjectAction<IType>(diff, state.ScriptInfo, dependentsToDropAndCreate, ActionType.DropObject, ObjectType.Type));
                CallEventHandler(TypeRebuild, diff, actionGroup, modifyActionLinkedListNode, state);
            }

            if (createType)
            {
                var action = Create(diff, state);
                actionGroup.ActionsList.AddLast(action);
            }

            foreach (TypeDifference dependent in dependentsToDropAndCreate)
            {
                AddCreateActionIfNotAlreadyPresent(state, dependent);
            }

            // Any text change adds an AlterType warning, even when the type is dropped and
            // created.
            if (includeWarning)
            {
                state.Warnings.Add(WarningType.AlterType, diff);
            }
        }

        private static bool IsTableOrVarrayType(IPLSQLObject obj)
        {
            // A null object counts as not a collection. Matching is on text, so "is varray(10) of"
            // matches.
            return (obj != null) &&
                   (s_TableOrVarray.IsMatch(obj.Text));
        }

        private void AddCreateActionIfNotAlreadyPresent(ActionState state, TypeDifference dependent)
        {
            // An existing Create or Alter group for the dependent means it is handled elsewhere.
            if (ActionGroupExists(state, dependent, ActionGroupType.Create, ActionGroupType.Alter))
                return;

            ActionGroup actionGroup = state.AddActionGroup(dependent, ActionGroupType.Create);

            var createActionLinkedListNode = actionGroup.ActionsList.AddLast(new CreateObjectAction<IType>(dependent, SchemaCompare.Scripters.PLSQLScripter.ScriptObject, true, state.ScriptInfo));
            CallEventHandler(TypeRebuild, dependent, actionGroup, createActionLinkedListNode, state);
        }

        private static void AddDropActionIfNotAlreadyPresent(ActionState state, TypeDifference dependent)
        {
            // Drop is added once per dependent, even when several changed types share it.
            if (ActionGroupExists(state, dependent, ActionGroupType.Drop))
                return;

            ActionGroup dropActionGroup = state.AddActionGroup(dependent, ActionGroupType.Drop);
            dropActionGroup.ActionsList.AddLast(new DropObjectAction<IType>(dependent, state.ScriptInfo));
        }

        private static bool ActionGroupExists(ActionState state, TypeDifference dependent, params ActionGroupType[] actionGroupType)
        {
            return state.Any(action => ActionOperationsContainActionGroup(state, dependent, action, actionGroupType));
        }

        private static bool ActionOperationsContainActionGroup(ActionState state, TypeDifference dependent, ActionGroup action, params ActionGroupType[] actionGroupType)
        {
            // Each group's Operations pairs a target object reference with a group type, and a
            // match needs both to agree.
            return action.Operations.Any(x => ((x.Key == Utils.GetTargetObjectReference(dependent, state.ScriptInfo)) && actionGroupType.Contains(x.Value)));
        }
    }
}
