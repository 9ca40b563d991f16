/*
 * Turns each matched pair of partition schemes into entries in a shared PartitionSchemesChanges
 * instance. The outcomes are a drop when only the target exists, a create when only the source
 * exists, and, for a matched pair, an alter, a drop-and-create rebuild or just an extended
 * property update. The pair is compared with extended properties and permissions ignored. A
 * differing pair is altered when script actions are being generated or the source reports it can
 * alter the target, and is rebuilt otherwise. Each drop adds a warning and hands the dropped
 * scheme to the index calculator.
 */
using System;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SubObjects;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;


namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators
{
    /// <summary>
    /// Logic that allows to script changes for PartitionSchemes
    /// </summary>
    internal class PartitionSchemeChangesCalculator : IChangesCalculator
    {
        /// <summary>
        /// Shared message list; each scheme queued for drop adds one warning here.
        /// </summary>
        private readonly Messages m_Warnings;
        private readonly PartitionSchemesChanges m_PartitionSchemesChanges;
        private readonly ExtendedPropertyChangesCalculator m_ExtendedPropertyChangesCalculator;
        private readonly IndexChangesCalculator m_IndexChangesCalculator;
        private readonly Options m_Options;
        /// <summary>
        /// When true, any difference is handled by an alter and the rebuild path is never taken.
        /// </summary>
        private readonly bool m_GeneratingScriptActions;

        public PartitionSchemeChangesCalculator(Messages warnings, PartitionSchemesChanges partitionSchemesChanges,
            ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator,
            IndexChangesCalculator indexChangesCalculator, Options options, bool generatingScriptActions)
        {
            m_Warnings = warnings;
            m_PartitionSchemesChanges = partitionSchemesChanges;
            m_ExtendedPropertyChangesCalculator = extendedPropertyChangesCalculator;
            m_IndexChangesCalculator = indexChangesCalculator;
            m_Options = options;
            m_GeneratingScriptActions = generatingScriptActions;
        }

        /// <summary>
        /// Logic manage change flow for partition schemas,it performs actions upon matched partition schemes from source and target databases
        /// </summary>
        public void CalculateWork(IDatabaseObject sourceObject, IDatabaseObject targetObject, bool ignored = false)
        {
            PartitionScheme sourcePartitionScheme = sourceObject as PartitionScheme;
            PartitionScheme targetPartitionScheme = targetObject as PartitionScheme;

            // Deal with partition scheme drop
            if (sourcePartitionScheme == null)
            {
                QueueObjectForDrop(targetPartitionScheme);
                return;
            }

            // Deal with partition scheme create
            if (targetPartitionScheme == null)
            {
                QueueObjectForCreate(sourcePartitionScheme);
                return;
            }

            // Extended properties and permissions are excluded here, so a pair that differs only
            // in extended properties falls through to QueueSubObjectsForRebuild rather than being
            // altered.
            var partSchemaHasDifferences = !sourcePartitionScheme.Equals(targetPartitionScheme, m_Options.Plus(
                                                                                        new[]
                                                                                            {
                                                                                                Options.IgnoreExtendedProperties,
                                                                                                Options.IgnorePermissions
                                                                                            }));

            // Deal with partition scheme difference to alter
            if (partSchemaHasDifferences)
            {
                // Example: a differing pair for which CanUseAlter returns false is rebuilt when a
                // deployment is generated, but altered when script actions are generated.
                if (m_GeneratingScriptActions || sourcePartitionScheme.CanUseAlter(targetPartitionScheme, m_Options))
                {
                    QueueObjectForAlter(sourcePartitionScheme, targetPartitionScheme);
                }
                else
                {
                    QueueObjectForRebuild(sourcePartitionScheme, targetPartitionScheme);
                }

                return;
            }

            // Deal with sub-objects of partition schemes that has no such differences
            QueueSubObjectsForRebuild(sourcePartitionScheme, targetPartitionScheme);
        }

        /// <summary>
        /// Calculate PartitionScheme's drop according to the options enabled
        /// </summary>
        internal void QueueObjectForDrop(PartitionScheme targetPartitionScheme)
        {
            // This guard comes before the warning. A scheme reached twice, for example from
            // CalculateWork and again from a rebuild, therefore produces one warning and one call
            // to the index calculator.
            if (m_PartitionSchemesChanges.PartitionSchemesToDrop.Contains(targetPartitionScheme))
                return;

            m_Warnings.Add(new Message("PartitionSchemeDrop", "Partition scheme drop", targetPartitionScheme, WarningSeverity.Warning,
                                       "Dropping a partition scheme is a potentially dangerous operation. Dependencies for the {0} partition scheme are not selected automatically. If you are sure you want to drop this partition scheme please select the objects that use this partition scheme manually.",
                                       targetPartitionScheme.FullyQualifiedName));

            m_PartitionSchemesChanges.PartitionSchemesToDrop.AddIfNotExists(targetPartitionScheme);

            // The dropped target scheme is passed to the index calculator's
            // RebuildDueToPartitionSchemeChanges; this is the only place here that hands work to
            // the index calculator.
            m_IndexChangesCalculator.RebuildDueToPartitionSchemeChanges(targetPartitionScheme);
        }

        /// <summary>
        /// Calculate partition scheme's create according to the options enabled
        /// </summary>
        internal void QueueObjectForCreate(PartitionScheme sourcePartitonScheme)
        {
            // The Contains check keeps a repeated create from adding the scheme, or processing its
            // extended properties, twice. Extended properties are processed with no target set.
            if (m_PartitionSchemesChanges.PartitionSchemesToCreate.Contains(sourcePartitonScheme))
                return;

            m_PartitionSchemesChanges.PartitionSchemesToCreate.Add(sourcePartitonScheme);
            m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(sourcePartitonScheme.ExtendedProperties, null, null);
        }

        private void QueueObjectForAlter(PartitionScheme sourcePartitonScheme, PartitionScheme targetPartitionScheme)
        {
            // Records which target scheme the source was matched against before queueing the
            // alter.
            m_PartitionSchemesChanges.PartSchemeTargets[sourcePartitonScheme] = targetPartitionScheme;

            m_PartitionSchemesChanges.PartitionSchemesToAlter.AddIfNotExists(sourcePartitonScheme);

            QueueSubObjectsForRebuild(sourcePartitonScheme, targetPartitionScheme);
        }

        /// <summary>
        /// Queues the target drop, with its warning and index work, then adds the source to both
        /// the create and rebuild lists. This path does not go through QueueObjectForCreate, so
        /// extended properties are reconciled against the target's existing ones instead of being
        /// processed with no target.
        /// </summary>
        private void QueueObjectForRebuild(PartitionScheme sourcePartitonScheme, PartitionScheme targetPartitionScheme)
        {
            QueueObjectForDrop(targetPartitionScheme);
            m_PartitionSchemesChanges.PartitionSchemesToCreate.AddIfNotExists(sourcePartitonScheme);
            m_PartitionSchemesChanges.PartitionSchemesToRebuild.AddIfNotExists(sourcePartitonScheme);

            QueueSubObjectsForRebuild(sourcePartitonScheme, targetPartitionScheme);
        }

        /// <summary>
        /// Only extended properties are reconciled for partition schemes; permissions are excluded
        /// from the comparison and no permission work is queued here.
        /// </summary>
        private void QueueSubObjectsForRebuild(PartitionScheme sourcePartitonScheme, PartitionScheme targetPartitionScheme)
        {
            m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(sourcePartitonScheme.ExtendedProperties, targetPartitionScheme.ExtendedProperties, targetPartitionScheme);
        }


    }
}
