/*
 * Plans the script actions for differing views. PrepareActions records, keyed by target object
 * reference, each view whose definition change needs a full rebuild, and AddModifyActions uses
 * that record to choose between a Rebuild group that re-creates the view and an Alter group that
 * only adjusts its index and foreign-key constraints and comments. Rebuilds also raise ViewRebuild
 * with the view's action node so subscribers can add related actions around it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.Actions.Actions;
using ZalriLio.Oracle.SchemaCompare.Actions.Ordering;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.Scripters;
using Action = ZalriLio.Oracle.SchemaCompare.Actions.Actions.Action;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ActionGenerators
{
    [ActionGenerator(typeof (ViewDifference))]
    internal sealed class ViewActionGenerator : DatabaseObjectActionGenerator<IView, ViewDifference>
    {
        public ViewActionGenerator()
            : base(ViewScripter.ScriptObject, false)
        {
        }

        /// <summary>
        /// Raised once per rebuilt view, after its ModifyViewAction is already in the group's list.
        /// </summary>
        public event EventHandler<ObjectNotificationEventArgs<ViewDifference>> ViewRebuild;

        protected override void PrepareActions(IEnumerable<ViewDifference> differences, ActionState state)
        {
            // Materializes the sequence once so the loop and the base call see the same items
            // without enumerating the source twice.
            ICollection<ViewDifference> viewDifferences = differences as ICollection<ViewDifference> ?? differences.ToList();

            foreach (ViewDifference viewDifference in viewDifferences)
            {
                if (NeedToRebuildView(viewDifference))
                {
                    ObjectReference objRef = Utils.GetTargetObjectReference(viewDifference, state.ScriptInfo);
                    // Registered here so AddModifyActions can find the view by the same target
                    // reference.
                    state.ViewsToRebuild.Add(objRef, viewDifference);
                }
                AddWarningAboutRequiredReferencedSchema(viewDifference, state, viewDifference.ForeignKeyConstraints);
            }

            base.PrepareActions(viewDifferences, state);
        }

        protected override void AddModifyActions(IEnumerable<ViewDifference> differences, ActionState state)
        {
            foreach (ViewDifference vd in differences)
            {
                ObjectReference objRef = Utils.GetTargetObjectReference(vd, state.ScriptInfo);
                // Views marked for rebuild take this branch, and their constraint and comment
                // differences get no separate actions here.
                if (state.ViewsToRebuild.ContainsKey(objRef))
                {
                    // The group is registered with the state before any action is added to it.
                    ActionGroup actionGroup = state.AddActionGroup(vd, ActionGroupType.Rebuild);

                    //drop original view first
                    if (vd.EditionableDifferent || vd.EditioningDifferent)
                        actionGroup.ActionsList.AddLast(new DropObjectAction<IView>(vd, state.ScriptInfo));

                    // The node is kept so ViewRebuild handlers can insert actions before or after
                    // the view change.
                    LinkedListNode<Action> viewNode = actionGroup.ActionsList.AddLast(new ModifyViewAction(vd, state.ScriptInfo));

                    CallEventHandler(ViewRebuild, vd, actionGroup, viewNode, state);
                }
                else
                {
                    ActionGroup actionGroup = state.AddActionGroup(vd, ActionGroupType.Alter);

                    // Index constraint actions are listed before foreign-key ones.
                    AddConstraintActions(vd.IndexConstraints, Create, Drop, actionGroup, state);
                    AddConstraintActions(vd.ForeignKeyConstraints, Create, Drop, actionGroup, state);

                    // With no comment change on the view or on any column, the group keeps only
                    // the constraint actions.
                    if (!vd.CommentDifferent
                        &&
                        !vd.Columns.Any(c => c.CommentDifferent)
                        )
                        continue;

                    actionGroup.ActionsList.AddLast(new ModifyCommentsAction(vd, state.ScriptInfo));
                }
            }
        }

        private static bool NeedToRebuildView(ViewDifference d)
        {
            // Any one flag is enough; the subquery restriction counts as changed for every status
            // other than Equal, such as OnlyInSource.
            return d.QueryDifferent || d.ObjectIdentifierDifferent || d.ColumnAliasesDifferent || d.BequeathDifferent
                   || d.EditionableDifferent || d.EditioningDifferent || d.SubQueryRestriction.ComparisonStatus!=ComparisonStatus.Equal;
        }

        private static void Create(ForeignKeyConstraintDifference diff, ActionGroup actionGroup, ActionState state)
        {
            actionGroup.ActionsList.AddLast(new CreateForeignKeyConstraintAction(diff, false, state.ScriptInfo));
        }

        private static void Drop(ForeignKeyConstraintDifference diff, ActionGroup actionGroup, ActionState state)
        {
            actionGroup.ActionsList.AddLast(new DropForeignKeyConstraintAction(diff, state.ScriptInfo));
        }        
        
        private static void Create(IndexConstraintDifference diff, ActionGroup actionGroup, ActionState state)
        {
            actionGroup.ActionsList.AddLast(new CreateIndexConstraintAction(diff, state.ScriptInfo));
        }

        private static void Drop(IndexConstraintDifference diff, ActionGroup actionGroup, ActionState state)
        {
            actionGroup.ActionsList.AddLast(new DropIndexConstraintAction(diff, state.ScriptInfo));
        }        
        
        /// <summary>
        /// The create and drop overloads are picked by the constraint type at each call site.
        /// Different yields drop then create; statuses with no case, such as Equal, add nothing.
        /// </summary>
        private static void AddConstraintActions<T>(IEnumerable<T> differences, Action<T,ActionGroup,ActionState> create, Action<T,ActionGroup,ActionState> drop, ActionGroup actionGroup, ActionState state) 
            where T : IConstraintDifference
        {
            foreach (T diff in differences)
            {
                switch (diff.ComparisonStatus)
                {
                    case ComparisonStatus.OnlyInSource:
                        create(diff, actionGroup, state);
                        break;

                    case ComparisonStatus.Different:
                        drop(diff, actionGroup, state);
                        create(diff, actionGroup, state);
                        break;

                    case ComparisonStatus.OnlyInTarget:
                        drop(diff, actionGroup, state);
                        break;
                }
            }
        }
    }
}
