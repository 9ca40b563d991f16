using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators
{
    /// <summary>
    /// Writes the create, drop and alter script sections for service broker queues. An alter
    /// names only the options whose values differ from the target's.
    /// </summary>
    internal class QueueSqlGenerator
    {
        private readonly DeploymentScriptSectionsBuilder m_DeploymentScriptSectionsBuilder;

        public QueueSqlGenerator(DeploymentScriptSectionsBuilder deploymentScriptSectionsBuilder)
        {
            m_DeploymentScriptSectionsBuilder = deploymentScriptSectionsBuilder;
        }

        private WorkFields WorkFields
        {
            get { return m_DeploymentScriptSectionsBuilder.WorkFields; }
        }

        public void BuildQueuesCreate(ISqlSectionBuilder sqlBuilder, Options options)
        {
            if (WorkFields.PlannedChanges.Queues.QueuesToCreate.Count == 0)
                return;

            sqlBuilder.AddPrintStatement(options, "Creating queues");

            foreach (var queue in WorkFields.PlannedChanges.Queues.QueuesToCreate)
            {
                WorkFields.WorkResult.Messages.Add(new Message("QueueCreate", null, queue, WarningSeverity.Info, "Create queue {0}", queue.FullyQualifiedName));
                queue.GetSql(sqlBuilder, options);
                m_DeploymentScriptSectionsBuilder.ProgressTracker.Increment();
            }

            m_DeploymentScriptSectionsBuilder.Canceler.ThrowIfCancelled();
        }

        public void BuildQueuesDrop(ISqlSectionBuilder sqlBuilder, Options options)
        {
            if (WorkFields.PlannedChanges.Queues.QueuesToDrop.Count == 0)
                return;

            sqlBuilder.AddPrintStatement(options, "Dropping queues");

            foreach (var queue in WorkFields.PlannedChanges.Queues.QueuesToDrop)
            {
                WorkFields.WorkResult.Messages.Add(new Message("QueueDrop", null, queue, WarningSeverity.Info, "Drop queue {0}", queue.FullyQualifiedName));
                sqlBuilder.AddBatch(new DropQueueStatement(queue, options));
                sqlBuilder.AddErrorHandling(options);
                m_DeploymentScriptSectionsBuilder.ProgressTracker.Increment();
            }

            m_DeploymentScriptSectionsBuilder.Canceler.ThrowIfCancelled();
        }

        public void BuildQueuesAlter(ISqlSectionBuilder sqlBuilder, Options options)
        {
            if (WorkFields.PlannedChanges.Queues.QueuesToAlter.Count == 0)
                return;

            sqlBuilder.AddPrintStatement(options, "Altering queues");

            foreach (var queue in WorkFields.PlannedChanges.Queues.QueuesToAlter)
            {
                WorkFields.WorkResult.Messages.Add(new Message("QueueAlter", null, queue, WarningSeverity.Info, "Alter queue {0}", queue.FullyQualifiedName));

                Queue target;
                if (WorkFields.PlannedChanges.Queues.QueueTargets.TryGetValue(queue, out target))
                {
                    var alterQueueOptions = GetAlterQueueOptions(queue, target);
                    if (alterQueueOptions != null)
                    {
                        sqlBuilder.AddBatch(new AlterQueueStatement(queue.FullyQualifiedName, alterQueueOptions, options));
                        sqlBuilder.AddErrorHandling(options);
                    }
                }
                m_DeploymentScriptSectionsBuilder.ProgressTracker.Increment();
            }

            m_DeploymentScriptSectionsBuilder.Canceler.ThrowIfCancelled();
        }

        /// <summary>
        /// Null when nothing ALTER QUEUE can set differs.
        /// </summary>
        private static AlterQueueOptions GetAlterQueueOptions(Queue queue, Queue target)
        {
            var alter = new AlterQueueOptions();
            bool changed = false;

            if (queue.EnqueueEnabled != target.EnqueueEnabled)
            {
                alter.Status = OnOff(queue.EnqueueEnabled);
                changed = true;
            }
            if (queue.RetentionEnabled != target.RetentionEnabled)
            {
                alter.Retention = OnOff(queue.RetentionEnabled);
                changed = true;
            }
            if (queue.PoisonMessageHandling != target.PoisonMessageHandling)
            {
                alter.PoisonMessageHandlingStatus = OnOff(queue.PoisonMessageHandling);
                changed = true;
            }

            if (queue.ActivationProcedure == null)
            {
                if (target.ActivationProcedure != null)
                {
                    alter.DropActivationProcedure = true;
                    changed = true;
                }
            }
            else
            {
                if (queue.ActivationEnabled != target.ActivationEnabled)
                {
                    alter.ActivationStatus = OnOff(queue.ActivationEnabled);
                    changed = true;
                }
                if (queue.ActivationProcedure != target.ActivationProcedure)
                {
                    alter.ActivationProcedure = queue.ActivationProcedure;
                    changed = true;
                }
                if (queue.MaxReaders != target.MaxReaders)
                {
                    alter.MaxQueueReaders = queue.MaxReaders;
                    changed = true;
                }
            }

            return changed ? alter : null;
        }

        private static string OnOff(bool value)
        {
            return value ? "ON" : "OFF";
        }
    }
}
