using System.Collections.Generic;
using System.Linq;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.DatabaseCollaborators;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators
{
    /// <summary>
    /// Emits the DML trigger sections, and turns the target's enabled DDL triggers off for the
    /// deployment and back on at its end, so that they do not fire on the deployment's own DDL.
    /// </summary>
    internal class TriggerSqlGenerator
    {
        private readonly WorkFields m_WorkFields;
        private readonly Canceler m_Canceler;
        private readonly ProgressTracker m_ProgressTracker;

        public TriggerSqlGenerator(WorkFields workFields, Canceler canceler, ProgressTracker progressTracker)
        {
            m_WorkFields = workFields;
            m_Canceler = canceler;
            m_ProgressTracker = progressTracker;
        }

        /// <summary>
        /// The target's DDL triggers that are enabled and stay in the database.
        /// </summary>
        private IEnumerable<DdlTrigger> DdlTriggersToDisable(Options options, IDatabase targetDatabase)
        {
            var targetObjects = targetDatabase as IDatabaseObjects;
            if (!options.AreAllEnabled(Options.DisableAndReenableDdlTriggers) || targetObjects == null || targetObjects.DdlTriggers == null)
                return Enumerable.Empty<DdlTrigger>();
            return targetObjects.DdlTriggers.Where(t => !t.IsDisabled && !m_WorkFields.PlannedChanges.DdlTriggers.DdlTriggersToDrop.Contains(t));
        }

        public void BuildDisableDdlTriggers(ISqlSectionBuilder sqlBuilder, Options options, IDatabase targetDatabase)
        {
            foreach (DdlTrigger ddlTrigger in DdlTriggersToDisable(options, targetDatabase))
            {
                sqlBuilder.AddBatch(new ArbitrarySqlStatement("DISABLE TRIGGER " + ddlTrigger.FullyQualifiedName + " ON DATABASE", BatchType.DataDefinition, ddlTrigger.ObjectType));
                sqlBuilder.AddErrorHandling(options);
            }
        }

        /// <summary>
        /// Enables again what BuildDisableDdlTriggers disabled, unless the source has the trigger
        /// disabled.
        /// </summary>
        public void BuildReenableDdlTriggers(ISqlSectionBuilder sqlBuilder, Options options, IDatabase sourceDatabase, IDatabase targetDatabase)
        {
            var sourceObjects = sourceDatabase as IDatabaseObjects;
            foreach (DdlTrigger ddlTrigger in DdlTriggersToDisable(options, targetDatabase))
            {
                var sourceTrigger = sourceObjects?.DdlTriggers?[ddlTrigger.Name];
                if (sourceTrigger != null && sourceTrigger.IsDisabled)
                    continue;
                sqlBuilder.AddBatch(new ArbitrarySqlStatement("ENABLE TRIGGER " + ddlTrigger.FullyQualifiedName + " ON DATABASE", BatchType.DataDefinition, ddlTrigger.ObjectType));
                sqlBuilder.AddErrorHandling(options);
            }
        }

        public void BuildTriggersDrops(Options options, ISqlSectionBuilder sqlBuilder)
        {
            var triggers = m_WorkFields.PlannedChanges.DmlTriggers;
            if (triggers.TriggersToDrop.Count == 0)
                return;

            sqlBuilder.AddPrintStatement(options, "Dropping triggers");
            foreach (Trigger trigger in triggers.TriggersToDrop)
            {
                m_WorkFields.WorkResult.Messages.Add(new Message("TriggersDrop", null, trigger, WarningSeverity.Information, "Drop trigger {0}", trigger.FullyQualifiedName));
                sqlBuilder.AddBatch(new ArbitrarySqlStatement(ExistenceChecker.AddDropTestIfNeeded(trigger, "DROP TRIGGER " + trigger.FullyQualifiedName, options), BatchType.DataDefinition, trigger.ObjectType));
                sqlBuilder.AddErrorHandling(options);
                m_ProgressTracker.Increment();
            }
            m_Canceler.ThrowIfCancelled();
        }

        /// <summary>
        /// Alters changed triggers in place, creating again the ones that were dropped instead
        /// (drop and create instead of alter), then creates new ones. A trigger disabled in the
        /// source is disabled again after its definition is written.
        /// </summary>
        public void BuildTriggersAlter(Options options, ISqlSectionBuilder sqlBuilder, IFeatureChecker targetFeatures)
        {
            var triggers = m_WorkFields.PlannedChanges.DmlTriggers;
            if (triggers.TriggersToAlter.Count == 0 && triggers.TriggersToCreate.Count == 0)
                return;

            sqlBuilder.AddPrintStatement(options, "Creating triggers");
            foreach (Trigger trigger in triggers.TriggersToAlter)
            {
                Trigger target;
                triggers.TriggerTargets.TryGetValue(trigger, out target);
                bool targetIsEncrypted = target != null && target.Encrypted;
                m_WorkFields.WorkResult.Messages.Add(new Message("TriggersAlter", null, trigger, WarningSeverity.Information, "Alter trigger {0}", trigger.FullyQualifiedName));
                if (triggers.TriggerOrderDifferenceOnly.Contains(trigger) && !triggers.TriggersToDrop.Contains(trigger))
                {
                    AddOrder(trigger, target, sqlBuilder, options);
                    m_ProgressTracker.Increment();
                    continue;
                }
                if (triggers.TriggersToDrop.Contains(trigger))
                    sqlBuilder.AddBatch(new CreateTriggerStatement(trigger, targetIsEncrypted, options));
                else
                {
                    sqlBuilder.SetOption(SqlSetOption.QUOTED_IDENTIFIER, trigger.QuotedIdentifierOn);
                    sqlBuilder.SetOption(SqlSetOption.ANSI_NULLS, trigger.AnsiNullsOn);
                    sqlBuilder.AddBatch(new ArbitrarySqlStatement(SqlScriptAdjuster.ChangeCreateToAlter(trigger.GetSql(options, targetIsEncrypted)), BatchType.DataDefinition, trigger.ObjectType));
                }
                sqlBuilder.AddErrorHandling(options);
                AddDisableIfNeeded(trigger, sqlBuilder, options);
                AddOrder(trigger, null, sqlBuilder, options);
                m_ProgressTracker.Increment();
            }
            foreach (Trigger trigger in triggers.TriggersToCreate)
            {
                m_WorkFields.WorkResult.Messages.Add(new Message("TriggersCreate", null, trigger, WarningSeverity.Information, "Create trigger {0}", trigger.FullyQualifiedName));
                sqlBuilder.AddBatch(new CreateTriggerStatement(trigger, false, options));
                sqlBuilder.AddErrorHandling(options);
                AddDisableIfNeeded(trigger, sqlBuilder, options);
                AddOrder(trigger, null, sqlBuilder, options);
                m_ProgressTracker.Increment();
            }
            m_Canceler.ThrowIfCancelled();
        }

        /// <summary>
        /// The trigger's firing order (a CREATE or ALTER TRIGGER leaves it unset); given the target of an
        /// order-only change, the statement types ordered in the target alone are set to None.
        /// </summary>
        private static void AddOrder(Trigger trigger, Trigger target, ISqlSectionBuilder sqlBuilder, Options options)
        {
            foreach (var type in trigger.Order.Keys.Union(target?.Order.Keys ?? Enumerable.Empty<string>(), System.StringComparer.OrdinalIgnoreCase))
            {
                string order;
                sqlBuilder.AddBatch(new SetTriggerOrderStatement(trigger, trigger.Order.TryGetValue(type, out order) ? order : "None", type, options));
                sqlBuilder.AddErrorHandling(options);
            }
        }

        private static void AddDisableIfNeeded(Trigger trigger, ISqlSectionBuilder sqlBuilder, Options options)
        {
            if (!trigger.IsDisabled)
                return;
            sqlBuilder.AddBatch(new DisableTriggerStatement(trigger, options));
            sqlBuilder.AddErrorHandling(options);
        }
    }
}
