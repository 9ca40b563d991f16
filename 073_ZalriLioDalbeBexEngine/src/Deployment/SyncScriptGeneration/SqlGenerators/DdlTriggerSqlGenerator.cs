using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators
{
    /// <summary>
    /// Writes the create, drop and alter script sections for database DDL triggers, logging one
    /// message and one progress step per trigger in each list.
    /// </summary>
    internal class DdlTriggerSqlGenerator
    {
        private readonly Canceler m_Canceler;
        private readonly ProgressTracker m_ProgressTracker;
        private readonly DdlTriggersChanges m_DdlTriggersChanges;
        private readonly Messages m_Messages;

        public DdlTriggerSqlGenerator(Canceler canceler, ProgressTracker progressTracker, DdlTriggersChanges ddlTriggersChanges, Messages messages)
        {
            m_Canceler = canceler;
            m_ProgressTracker = progressTracker;
            m_DdlTriggersChanges = ddlTriggersChanges;
            m_Messages = messages;
        }

        public void BuildCreates(ISqlSectionBuilder sqlBuilder, Options options)
        {
            if (m_DdlTriggersChanges.DdlTriggersToCreate.Count == 0)
                return;

            sqlBuilder.AddPrintStatement(options, "Creating DDL triggers");

            foreach (var ddlTrigger in m_DdlTriggersChanges.DdlTriggersToCreate)
            {
                m_Messages.Add(new Message("DdlTriggerCreate", null, ddlTrigger, WarningSeverity.Info, "Create DDL trigger {0}",
                    ddlTrigger.FullyQualifiedName));

                sqlBuilder.AddBatch(new CreateDdlTriggerStatement(ddlTrigger, false, options));
                sqlBuilder.AddErrorHandling(options);
                m_ProgressTracker.Increment();
            }

            m_Canceler.ThrowIfCancelled();
        }

        public void BuildDrops(ISqlSectionBuilder sqlBuilder, Options options)
        {
            if (m_DdlTriggersChanges.DdlTriggersToDrop.Count == 0)
                return;

            sqlBuilder.AddPrintStatement(options, "Dropping DDL triggers");

            foreach (var ddlTrigger in m_DdlTriggersChanges.DdlTriggersToDrop)
            {
                m_Messages.Add(new Message("DdlTriggerDrop", null, ddlTrigger, WarningSeverity.Info, "Drop DDL trigger {0}",
                    ddlTrigger.FullyQualifiedName));

                sqlBuilder.AddBatch(new DropDdlTriggerStatement(ddlTrigger, options));
                sqlBuilder.AddErrorHandling(options);
                m_ProgressTracker.Increment();
            }

            m_Canceler.ThrowIfCancelled();
        }

        /// <summary>
        /// The trigger is altered in place; it stays encrypted when the target copy was.
        /// </summary>
        public void BuildAlters(ISqlSectionBuilder sqlBuilder, Options options)
        {
            if (m_DdlTriggersChanges.DdlTriggersToAlter.Count == 0)
                return;

            sqlBuilder.AddPrintStatement(options, "Altering DDL triggers");

            foreach (var ddlTrigger in m_DdlTriggersChanges.DdlTriggersToAlter)
            {
                m_Messages.Add(new Message("DdlTriggerAlter", null, ddlTrigger, WarningSeverity.Info, "Alter DDL trigger {0}",
                    ddlTrigger.FullyQualifiedName));

                DdlTrigger target;
                m_DdlTriggersChanges.DdlTriggerTargets.TryGetValue(ddlTrigger, out target);
                sqlBuilder.AddBatch(new AlterDdlTriggerStatement(ddlTrigger, target != null && target.Encrypted, options));
                sqlBuilder.AddErrorHandling(options);
                m_ProgressTracker.Increment();
            }

            m_Canceler.ThrowIfCancelled();
        }
    }
}
