/*
 * Turns queue differences into drop, create and modify actions on the shared ActionState, and
 * steps aside for queue-table rebuilds. A queue is left out if its target queue table is already
 * listed in state.QueueTablesToRebuild. That check runs both when actions are prepared and when
 * modify actions are added, because the queue-table generator adds the drop and create for such
 * queues itself. A changed queue table or queue type turns a modify into a drop followed by a
 * create; any other change becomes one modify action. Each difference handled may also add a
 * SchemaRequired warning when the target schema name is excluded.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.Actions.Actions;
using ZalriLio.Oracle.SchemaCompare.Actions.Warnings;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.Scripters;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ActionGenerators
{
    [ActionGeneratorAttribute(typeof(QueueDifference))]
    internal sealed class QueueActionGenerator : DatabaseObjectActionGenerator<IQueue, QueueDifference>
    {
        public QueueActionGenerator() : base(QueueScripter.ScriptObject, true) { }

        protected override void FindSyncIssues(IEnumerable<QueueDifference> differences, ScriptConfig.FindSyncIssuesState state)
        {
            return;
        }

        protected override void PrepareActions(IEnumerable<QueueDifference> differences, ActionState state)
        {
            // Materializes the input once unless it is already a collection. The filter below is
            // lazy, so it reads QueueTablesToRebuild only when the base enumerates its result.
            var filteredDifferences = differences as ICollection<QueueDifference> ?? differences.ToList();
            base.PrepareActions(FilterQueuesDifferencesOnRebuiltObjects(filteredDifferences, state), state);
        }

        /// <summary>
        /// Yields queue differences lazily and drops any whose target queue's table resolves to a
        /// QueueTable reference that is already in QueueTablesToRebuild. A queue missing from the
        /// target, or one with no queue table, always passes through.
        /// </summary>
        private static IEnumerable<QueueDifference> FilterQueuesDifferencesOnRebuiltObjects(IEnumerable<QueueDifference> differences, ActionState state)
        {
            foreach (var queueDifference in differences)
            {
                var queueTable = queueDifference.ObjectInTarget?.QueueTable;
                if (queueTable != null)
                {
                    var queueTableReference = new ObjectReference(queueDifference.ObjectInTarget.QueueTable);
                    if (queueTableReference.ObjectType == ObjectType.QueueTable && state.QueueTablesToRebuild.ContainsKey(queueTableReference)) 
                        continue;
                }

                yield return queueDifference;
            }
        }

        /// <summary>
        /// Same membership test as the filter, but without checking the reference's object type.
        /// Returns false when the queue has no target object or no queue table.
        /// </summary>
        private bool ParentRebuilt(QueueDifference queueDifference, ActionState state)
        {
            return queueDifference.ObjectInTarget != null && queueDifference.ObjectInTarget.QueueTable != null && state.QueueTablesToRebuild.ContainsKey(new ObjectReference(queueDifference.ObjectInTarget.QueueTable));
        }

        protected override void AddModifyActions(IEnumerable<QueueDifference> differences, ActionState state)
        {
            foreach (var queueDifference in differences)
            {
                if (ParentRebuilt(queueDifference, state)) continue;
                // For example, a queue whose queue type differs gets a drop and then a create, in
                // that order, under the same difference.
                if (RequiresRebuild(queueDifference))
                {
                    state.AddAction(queueDifference, new DropQueueAction(queueDifference, state.ScriptInfo));
                    state.AddAction(queueDifference, new CreateQueueAction(queueDifference, state.ScriptInfo));
                }
                else
                {
                    state.AddAction(queueDifference, new ModifyQueueAction(queueDifference, state.ScriptInfo));
                }

                AddWarning(state, queueDifference);
            }
        }

        /// <summary>
        /// Adds a SchemaRequired warning for the difference only when the ExcludeTargetSchemaName
        /// option is set.
        /// </summary>
        private static void AddWarning(ActionState state, QueueDifference queueTableDifference)
        {
            if (state.Options.Contains(Option.ExcludeTargetSchemaName))
            {
                state.Warnings.Add(WarningType.SchemaRequired, queueTableDifference);
            }
        }

        private bool RequiresRebuild(QueueDifference d)
        {
            return d.QueueTableDifferent || d.QueueTypeDifferent;
        }


        protected override void AddDropActions(IEnumerable<QueueDifference> differences, ActionState state)
        {
            foreach (var queueDifference in differences)
            {
                state.AddAction(queueDifference, new DropQueueAction(queueDifference, state.ScriptInfo));
                AddWarning(state, queueDifference);
            }
        }

        protected override void AddCreateActions(IEnumerable<QueueDifference> differences, ActionState state)
        {
            foreach (var queueDifference in differences)
            {
                state.AddAction(queueDifference, new CreateQueueAction(queueDifference, state.ScriptInfo));
                AddWarning(state, queueDifference);
            }
        }
    }
}
