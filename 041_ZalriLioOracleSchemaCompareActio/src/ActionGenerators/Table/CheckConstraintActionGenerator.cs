/*
 * Generates the check-constraint actions for a table difference, building on the shared constraint
 * flow of its base class. When a column is dropped or a virtual column is modified, it finds the
 * target check constraints that reference that column, inserts drop actions in front of the given
 * action node and hands the affected differences back. Otherwise it turns a constraint difference
 * into create, modify or drop actions appended to the group's list.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.Actions.Actions;
using ZalriLio.Oracle.SchemaCompare.Actions.Ordering;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ActionGenerators.Table
{
    internal sealed class CheckConstraintActionGenerator : ConstraintActionGenerator<CheckConstraintDifference>
    {
        public CheckConstraintActionGenerator(ColumnActionGenerator columnActionGenerator)
            : base(columnActionGenerator)
        {
        }

        protected override IEnumerable<CheckConstraintDifference> ColumnDropped(ColumnDifference droppedColumn, ActionGroup actionGroup, LinkedListNode<Action> node, ActionState state)
        {
            // Passing false means a constraint on this column alone gets no drop action here,
            // though it is still yielded to the caller.
            return DropDependentConstraints(droppedColumn, false, actionGroup, node, state);
        }

        protected override IEnumerable<CheckConstraintDifference> VirtualColumnModified(ColumnDifference modifiedColumn, ActionGroup actionGroup, LinkedListNode<Action> node, ActionState state)
        {
            return DropDependentConstraints(modifiedColumn, true, actionGroup, node, state);
        }

        /// <summary>
        /// An iterator: the drop actions are inserted only while the caller enumerates the result,
        /// so a result that is never enumerated adds nothing. For a constraint on columns (A, B)
        /// with A affected, Count is 2, so a drop goes before the node; a constraint on (A) alone
        /// is dropped only when dropSingleColConstraints is true.
        /// </summary>
        private IEnumerable<CheckConstraintDifference> DropDependentConstraints(ColumnDifference columnDifference, bool dropSingleColConstraints, ActionGroup actionGroup, LinkedListNode<Action> node, ActionState state)
        {
            var tableDiff = columnDifference.GetParent() as TableDifference;
            if (tableDiff != null)
            {
                var locDropped = columnDifference;
                // Only constraints that exist in the target are considered, and they are matched
                // on the target column's name.
                foreach (var difference in tableDiff.CheckConstraints.Where(
                    cc => !(IsDropped(cc)) && cc.ObjectInTarget != null) // (IsDropped) check avoids dropping the same thing twice
                    .Where(cc => cc.ObjectInTarget.Columns.Contains(locDropped.ObjectInTarget.Name)))
                {
                    if (dropSingleColConstraints || difference.ObjectInTarget.Columns.Count > 1) 
                    {
                        actionGroup.ActionsList.AddBefore(node, new DropCheckConstraintAction(difference, state.ScriptInfo));
                    }
                    yield return difference;
                }
            }
        }

        protected override bool RebuildDueToDependencies(CheckConstraintDifference diff, ActionGroup actionGroup, ActionState state)
        {
            //nothing for oracle
            return false;
        }

        protected override bool NeedToRebuild(CheckConstraintDifference diff, ActionGroup actionGroup, ActionState state)
        {
            // A changed expression or deferrable setting forces a drop and re-create; any other
            // difference is sent to Modify.
            return diff.ExpressionDifferent || diff.DeferrableDifferent;
        }

        protected override void Create(CheckConstraintDifference diff, ActionGroup actionGroup, ActionState state)
        {
            actionGroup.ActionsList.AddLast(new CreateCheckConstraintAction(diff, state.ScriptInfo));
        }

        protected override void Modify(CheckConstraintDifference diff, ActionGroup actionGroup, ActionState state)
        {
            actionGroup.ActionsList.AddLast(new ModifyConstraintAction(diff, state.ScriptInfo));
        }

        protected override void Drop(CheckConstraintDifference diff, ActionGroup actionGroup, ActionState state)
        {
            actionGroup.ActionsList.AddLast(new DropCheckConstraintAction(diff, state.ScriptInfo));
        }
    }
}
