/*
 * Turns queue-table differences into drop, create and modify actions, and coordinates with queue
 * actions when a table must be rebuilt. If a modification touches any rebuild-only property, the
 * table's target reference is recorded in state.QueueTablesToRebuild. Each dependent queue then
 * gets a drop and a create group, and the table itself is dropped and recreated; other
 * modifications become one modify action. The queue generator checks those recorded entries to
 * skip the affected queues. Drop and create differences map to one action each, and each may add a
 * SchemaRequired warning when the target schema name is excluded.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.Actions.Actions;
using ZalriLio.Oracle.SchemaCompare.Actions.Ordering;
using ZalriLio.Oracle.SchemaCompare.Actions.Warnings;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.Scripters;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ActionGenerators
{
    [ActionGeneratorAttribute(typeof(QueueTableDifference))]
    internal sealed class QueueTableActionGenerator : DatabaseObjectActionGenerator<IQueueTable, QueueTableDifference>
    {
        public QueueTableActionGenerator() : base(QueueTableScripter.ScriptObject, true) { }

        protected override void PrepareActions(IEnumerable<QueueTableDifference> differences, ActionState state)
        {
            // Materializes a lazy sequence into a list before handing it to the base; an existing
            // collection is passed on as it is.
            var filteredDifferences = differences as ICollection<QueueTableDifference> ?? differences.ToList();
            base.PrepareActions(filteredDifferences, state);
        }

        protected override void AddModifyActions(IEnumerable<QueueTableDifference> differences, ActionState state)
        {
            foreach (var queueTableDifference in differences)
            {
                if (RequiresRebuild(queueTableDifference))
                {
                    var targetReference = Utils.GetTargetObjectReference(queueTableDifference, state.ScriptInfo);
                    // Recorded before any action is added, so the queue generator can recognise
                    // queues on this table and leave them to this path.
                    state.QueueTablesToRebuild.Add(targetReference, queueTableDifference);
                    // Drop and create groups for dependent queues are added before the table's own
                    // drop and create actions.
                    AddDependentAction(state, queueTableDifference);
                    state.AddAction(queueTableDifference, new DropQueueTableAction(queueTableDifference, state.ScriptInfo));
                    state.AddAction(queueTableDifference, new CreateQueueTableAction(queueTableDifference, state.ScriptInfo));
                }
                else
                {
                    state.AddAction(queueTableDifference, new ModifyQueueTableAction(queueTableDifference, state.ScriptInfo));
                }

                AddWarning(state, queueTableDifference);
            }
        }

        private static void AddWarning(ActionState state, QueueTableDifference queueTableDifference)
        {
            if (state.Options.Contains(Option.ExcludeTargetSchemaName))
            {
                state.Warnings.Add(WarningType.SchemaRequired, queueTableDifference);
            }
        }

        /// <summary>
        /// Only dependents that are QueueDifference instances get actions. Each gets a drop group
        /// and, unless skipped, a create group.
        /// </summary>
        private void AddDependentAction(ActionState state, QueueTableDifference diff)
        {
            var targetDependenciesToRebuild = GetDependents(state, diff);

            foreach (var dependent in targetDependenciesToRebuild)
            {
                if (dependent is QueueDifference queueDifference)
                {
                    AddDropActionIfNotAlreadyPresent(state, queueDifference);
                    AddCreateActionIfNotAlreadyPresent(state, queueDifference);
                }
            }
        }

        /// <summary>
        /// Skips dependents that exist only in the source, and any target reference that already
        /// has a Create or Alter group, so a queue already being created or altered is not created
        /// a second time.
        /// </summary>
        private static void AddCreateActionIfNotAlreadyPresent(ActionState state, QueueDifference dependent)
        {
            if (dependent.ComparisonStatus == ComparisonStatus.OnlyInSource)
            {
                return;
            }
            if (ActionGroupExists(state, dependent, ActionGroupType.Create, ActionGroupType.Alter))
            {
               return;
            }
            var actionGroup = state.AddActionGroup(dependent, ActionGroupType.Create);
            actionGroup.ActionsList.AddLast(new CreateQueueAction(dependent, state.ScriptInfo));
        }

        /// <summary>
        /// Adds a Drop group holding one DropQueueAction, unless a Drop group already exists for
        /// the queue's target reference.
        /// </summary>
        private static void AddDropActionIfNotAlreadyPresent(ActionState state, QueueDifference dependent)
        {
            if (ActionGroupExists(state, dependent, ActionGroupType.Drop))
            {
                return;
            }
            var actionGroup = state.AddActionGroup(dependent, ActionGroupType.Drop);
            actionGroup.ActionsList.AddLast(new DropQueueAction(dependent, state.ScriptInfo));
        }


        /// <summary>
        /// Scans every action group in the state for an operation keyed by the dependent's target
        /// reference whose group type is one of those given.
        /// </summary>
        private static bool ActionGroupExists(ActionState state, QueueDifference dependent, params ActionGroupType[] actionGroupType)
        {
            return state.Any(action => ActionOperationsContainActionGroup(state, dependent, action, actionGroupType));
        }

        private static bool ActionOperationsContainActionGroup(ActionState state, QueueDifference dependent, ActionGroup action, params ActionGroupType[] actionGroupType)
        {
            // The dependent's target reference is recomputed for each operation checked.
            return action.Operations.Any(x => x.Key == Utils.GetTargetObjectReference(dependent, state.ScriptInfo) && actionGroupType.Contains(x.Value));
        }

        /// <summary>
        /// Keeps non-null target dependents except those that are both included and only in the
        /// source. For example, an excluded OnlyInSource queue is kept, while an included
        /// OnlyInSource queue is removed.
        /// </summary>
        private static List<SchemaObjectDifference<IQueue>> GetDependents(ActionState state, QueueTableDifference diff)
        {
            var targetDependenciesForThisDifference = state.GetTargetDependents<IQueue>(diff);

            return targetDependenciesForThisDifference
                .Where(x => x != null)
                .Where(x => !x.Include || x.ComparisonStatus != ComparisonStatus.OnlyInSource)
                .ToList();
        }

        private bool RequiresRebuild(QueueTableDifference d)
        {
            // Any one of these properties changing, or storage reported as Different, means the
            // table is dropped and recreated instead of altered.
            return d.CompatibleStringDifferent || d.MultipleConsumersDifferent || d.PayloadTypeNameDifferent || d.SecureDifferent || d.SortKey1Different || d.SortKey2Different || d.TransactionalGroupingDifferent || d.Storage.ComparisonStatus == ComparisonStatus.Different;
        }

        protected override void AddDropActions(IEnumerable<QueueTableDifference> differences, ActionState state)
        {
            foreach (var queueTableDifference in differences)
            {
                state.AddAction(queueTableDifference, new DropQueueTableAction(queueTableDifference, state.ScriptInfo));
                AddWarning(state, queueTableDifference);
            }
        }

        protected override void AddCreateActions(IEnumerable<QueueTableDifference> differences, ActionState state)
        {
            foreach (var queueTableDifference in differences)
            {
                state.AddAction(queueTableDifference, new CreateQueueTableAction(queueTableDifference, state.ScriptInfo));
                AddWarning(state, queueTableDifference);
            }
        }
    }
}
