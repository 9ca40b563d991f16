/*
 * Drives the actions for the child differences of a schema object, such as constraints, leaving
 * the concrete Create, Modify and Drop steps and the rebuild decisions to subclasses. AddActions
 * routes each difference by its comparison status, while a dictionary remembers differences
 * already dropped for their parent's sake, with a flag telling whether they still need
 * re-creating. Handling such a difference in AddActions removes it from the dictionary, so only
 * entries still flagged true when AddMissingActions runs get their create actions there, each in a
 * new group of its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.Actions.Actions;
using ZalriLio.Oracle.SchemaCompare.Actions.Ordering;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using Action = ZalriLio.Oracle.SchemaCompare.Actions.Actions.Action;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ActionGenerators.Table
{
    internal abstract class ChildActionGenerator<T> where T : IDifference, IHasParentSchemaObjectDifference
    {
        protected abstract bool RebuildDueToDependencies(T diff, ActionGroup actionGroup, ActionState state);

        protected abstract bool NeedToRebuild(T diff, ActionGroup actionGroup, ActionState state);

        protected abstract void Create(T diff, ActionGroup actionGroup, ActionState state);

        protected abstract void Modify(T diff, ActionGroup actionGroup, ActionState state);

        protected abstract void Drop(T diff, ActionGroup actionGroup, ActionState state);

        /// <summary>
        /// Key: a difference dropped for its parent's sake; value: true if it still has to be
        /// re-created, false if it was already created elsewhere. Keys are compared with the
        /// default equality of T.
        /// </summary>
        readonly Dictionary<T, bool> m_DroppedDifferences = new Dictionary<T, bool>();

        protected bool IsDropped(T constraint)
        {
            return m_DroppedDifferences.ContainsKey(constraint);
        }

        /// <summary>
        /// Returns the flag it stores; a second call for the same difference overwrites the earlier
        /// flag instead of throwing.
        /// </summary>
        protected bool AddDroppedConstraint(T constraint, bool reCreate)
        {
            return m_DroppedDifferences[constraint] = reCreate;
        }

        public void AddActions(IEnumerable<T> differences, ActionGroup actionGroup, ActionState state)
        {
            foreach (var difference in differences)
                AddAction(difference, actionGroup, state);
        }

        /// <summary>
        /// Each create goes into a new NonDrops group with a Changes group placed before it, both
        /// keyed by the target reference of the parent object. Differences only in the target have
        /// nothing to create, and those whose parent table is queued for rebuild are left out.
        /// </summary>
        public void AddMissingActions(ActionState state)
        {
            foreach (var difference in m_DroppedDifferences)
            {
                // A false entry is skipped, and later entries in dictionary order are still
                // processed.
                if (!difference.Value)    //false means the constraint has already been created somewhere else
                    continue;

                T constraint = difference.Key;
                if(constraint.ComparisonStatus==ComparisonStatus.OnlyInTarget)
                    continue;
                var parentObjDiff = constraint.GetParent();
                var parentTableDiff = parentObjDiff as TableDifference;
                if(parentTableDiff != null && state.TablesToRebuild.ContainsValue(parentTableDiff))
                    continue;

                ObjectReference objRef = Utils.GetTargetObjectReference(parentObjDiff, state.ScriptInfo);

                var actionGroup = new ActionGroup(objRef, ActionGroupType.NonDrops);
                actionGroup.AddNodeBeforeThisOne(objRef, ActionGroupType.Changes);
                Create(constraint, actionGroup, state);
                state.AddActionGroup(actionGroup);
            }
        }

        private void AddAction(T difference, ActionGroup actionGroup, ActionState state)
        {
            bool reCreate;
            if (m_DroppedDifferences.TryGetValue(difference, out reCreate)) 
            {
                // key is an indicator of a constraint that has been once dropped - for some reason for its parent table
                // reCreate flag indicates if the constraint has to be created again for current parrent table or whether it has
                // already been created for somewhere else (when in combination of Fix column- Rebuild table actions)
                if (!reCreate)
                    return;
            }

            // The zero value of ComparisonStatus adds nothing; this case compiles only because
            // that value differs from the four named statuses, and any other value throws.
            switch (difference.ComparisonStatus)
            {
                case default(ComparisonStatus):
                    break;
                case ComparisonStatus.Equal:
                    HandleActionAdditionWhenComparisonEqual(difference, actionGroup, state);
                    break;
                case ComparisonStatus.OnlyInSource:
                    Create(difference, actionGroup, state);
                    break;
                case ComparisonStatus.Different:
                    HandleActionAdditionWhenComparisonDifferent(difference, actionGroup, state);
                    break;
                case ComparisonStatus.OnlyInTarget:
                    HandleActionAdditionWhenComparisonOnlyInTarget(difference, actionGroup, state);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void HandleActionAdditionWhenComparisonEqual(T difference, ActionGroup actionGroup, ActionState state)
        {
            // Entries reaching here are flagged true, since a false flag returns earlier in
            // AddAction; removing the entry stops AddMissingActions from creating it a second
            // time.
            if (IsDropped(difference))
            {
                Create(difference, actionGroup, state);
                m_DroppedDifferences.Remove(difference);
            }
        }

        private void HandleActionAdditionWhenComparisonDifferent(T difference, ActionGroup actionGroup, ActionState state)
        {
            //need to drop-create because of dependencies
            if (RebuildDueToDependencies(difference, actionGroup, state))
                return;

            // A difference dropped earlier only needs creating in its new form, so no extra drop
            // or modify is added.
            if (IsDropped(difference))
            {
                //previously dropped
                Create(difference, actionGroup, state);
                m_DroppedDifferences.Remove(difference);
            }
            else if (NeedToRebuild(difference, actionGroup, state)) 
            {
                // Drop is listed before Create, so the old definition is removed before the new
                // one is added.
                Drop(difference, actionGroup, state);
                Create(difference, actionGroup, state);
            }
            else
            {
                Modify(difference, actionGroup, state);
            }
        }

        private void HandleActionAdditionWhenComparisonOnlyInTarget(T difference, ActionGroup actionGroup, ActionState state)
        {
            if (!IsDropped(difference)) //could be dropped already by now - for instance from virtual col drop action
                Drop(difference, actionGroup, state);
        }

        /// <summary>
        /// Raises an event carrying the group and the action node, so handlers can place actions
        /// relative to that node; with no subscribers nothing is called.
        /// </summary>
        protected void CallEventHandler<TEv>(EventHandler<ObjectNotificationEventArgs<TEv>> handler, TEv obj, ActionGroup actionGroup, LinkedListNode<Action> node, ActionState state)
        {
            if (handler != null)
                handler(this, new ObjectNotificationEventArgs<TEv>(obj, actionGroup, node, state));
        }

        /// <summary>
        /// Same as the overload above but without a group or node, for notifications that only need
        /// the state.
        /// </summary>
        internal void CallEventHandler<TEv>(EventHandler<ObjectNotificationEventArgs<TEv>> handler, TEv obj, ActionState state)
        {
            if (handler != null)
                handler(this, new ObjectNotificationEventArgs<TEv>(obj, state));
        }
       
    }
}
