/*
 * Compares a DDL trigger across the two databases and queues drop, create, alter or
 * extended-property-only work into the shared DdlTriggersChanges. The CLR assembly calculator also
 * calls its drop and create entry points directly when rebuilding. A trigger whose content cannot
 * be recovered on either side gets a warning, and no create or alter is queued for it.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators
{
    using ZalriLio.DalbeBex.Engine.Deployment.Changes;
    using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SubObjects;
    using ZalriLio.Shared.ComparisonInterfaces.Deployment;

    internal class DdlTriggerChangesCalculator : IChangesCalculator
    {
        private readonly Messages m_Warnings;
        private readonly DdlTriggersChanges m_DDLTriggersChanges;
        private readonly ExtendedPropertyChangesCalculator m_ExtendedPropertyChangesCalculator;
        private readonly Options m_Options;
        private readonly bool m_GeneratingScriptActions;

        public DdlTriggerChangesCalculator(Messages warnings, DdlTriggersChanges ddlTriggersChanges, ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator, Options options, bool generatingScriptActions)
        {
            m_Warnings = warnings;
            m_DDLTriggersChanges = ddlTriggersChanges;
            m_ExtendedPropertyChangesCalculator = extendedPropertyChangesCalculator;
            m_Options = options;
            m_GeneratingScriptActions = generatingScriptActions;
        }

        /// <summary>
        /// Source only leads to create and target only to drop. When both are present, a differing
        /// trigger is dropped and re-created or altered, and an equal one only has its extended
        /// properties compared.
        /// </summary>
        public void CalculateWork(IDatabaseObject sourceObject, IDatabaseObject targetObject, bool ignored = false)
        {
            var sourceDdlTrigger = sourceObject as DdlTrigger;
            var targetDdlTrigger = targetObject as DdlTrigger;

            if (sourceDdlTrigger == null)
            {
                QueueObjectForDrop(targetDdlTrigger);
                return;
            }

            if (targetDdlTrigger == null)
            {
                QueueObjectForCreate(sourceDdlTrigger);
                return;
            }

            // Extended properties are ignored in this comparison and handled by
            // QueueSubObjectsForAlter. Non-recoverable content on either side forces entry into
            // this branch so the warning is raised.
            if (!sourceDdlTrigger.Equals(targetDdlTrigger, m_Options.Plus(Options.IgnoreExtendedProperties)) || targetDdlTrigger.HasNonRecoverableContent || sourceDdlTrigger.HasNonRecoverableContent)
            {
                if (sourceDdlTrigger.HasNonRecoverableContent || targetDdlTrigger.HasNonRecoverableContent)
                {
                    m_Warnings.Add(new Message("NondecryptableDdlTrigger", "DDL trigger can not be decrypted", sourceDdlTrigger, WarningSeverity.SeverityWarning, "The DDL trigger {0} cannot be decrypted in one or more of the datasources. Its contents cannot be compared and it cannot be synchronized.", sourceDdlTrigger.FullyQualifiedName));
                    return;
                }
                // && binds tighter than ||. Drop-and-create is chosen when the CLR flags differ
                // outside script generation, or whenever DropAndCreateInsteadOfAlter is on;
                // otherwise the trigger is altered.
                if (!m_GeneratingScriptActions && sourceDdlTrigger.CLRObject != targetDdlTrigger.CLRObject || m_Options.AreAnyEnabled(Options.DropAndCreateInsteadOfAlter))
                {
                    QueueObjectForDrop(targetDdlTrigger);
                    QueueObjectForCreate(sourceDdlTrigger);
                }
                else
                {
                    QueueObjectForAlter(sourceDdlTrigger, targetDdlTrigger);
                }
            }
            else
            {
                QueueSubObjectsForAlter(sourceDdlTrigger, targetDdlTrigger);
            }
        }

        /// <summary>
        /// Deduplicated by AddIfNotExists, so the assembly calculator and CalculateWork can both
        /// queue the same trigger.
        /// </summary>
        internal void QueueObjectForDrop(DdlTrigger targetDdlTrigger)
        {
            m_DDLTriggersChanges.DdlTriggersToDrop.AddIfNotExists(targetDdlTrigger);
        }

        internal void QueueObjectForCreate(DdlTrigger sourceDdlTrigger)
        {
            // The duplicate check comes first, so a repeated create neither warns again nor
            // reprocesses extended properties.
            if (m_DDLTriggersChanges.DdlTriggersToCreate.Contains(sourceDdlTrigger)) return;

            if (sourceDdlTrigger.HasNonRecoverableContent)
            {
                m_Warnings.Add(new Message("NondecryptableDdlTrigger", "DDL trigger can not be decrypted", sourceDdlTrigger, WarningSeverity.SeverityWarning, "The DDL trigger {0} cannot be decrypted in one or more of the datasources. Its contents cannot be compared and it cannot be synchronized.", sourceDdlTrigger.FullyQualifiedName));
                return;
            }

            // When the option is on outside script generation, the source trigger itself also goes
            // on the drop list, giving drop-then-create.
            if (m_Options.AreAnyEnabled(Options.DropAndCreateInsteadOfAlter) && !m_GeneratingScriptActions)
                m_DDLTriggersChanges.DdlTriggersToDrop.AddIfNotExists(sourceDdlTrigger);

            m_DDLTriggersChanges.DdlTriggersToCreate.AddIfNotExists(sourceDdlTrigger);
            // A null target list makes every source extended property count as new.
            m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(sourceDdlTrigger.ExtendedProperties, null, null);
        }

        private void QueueObjectForAlter(DdlTrigger sourceDdlTrigger, DdlTrigger targetDdlTrigger)
        {
            // The pairing is overwritten on every call, even when the trigger is already queued
            // for alter.
            m_DDLTriggersChanges.DdlTriggerTargets[sourceDdlTrigger] = targetDdlTrigger;

            if (m_DDLTriggersChanges.DdlTriggersToAlter.Contains(sourceDdlTrigger)) return;

            m_DDLTriggersChanges.DdlTriggersToAlter.Add(sourceDdlTrigger);

            QueueSubObjectsForAlter(sourceDdlTrigger, targetDdlTrigger);
        }

        private void QueueSubObjectsForAlter(DdlTrigger sourceDdlTrigger, DdlTrigger targetDdlTrigger)
        {
            m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(sourceDdlTrigger.ExtendedProperties, targetDdlTrigger.ExtendedProperties, targetDdlTrigger);
        }
    }
}
