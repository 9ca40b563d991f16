/*
 * Decides how a table's change tracking setting must change between source and target. It records
 * tables to disable or alter in a shared ChangeTrackingsChanges and adds warnings to a shared
 * Messages. CalculateWork handles four cases: a table present on only one side, a changed setting,
 * and an unchanged enabled setting while primary-key indexes are being dropped. Enabling always
 * goes through AddChangeTracking, which checks target support first. The primary-key flag is
 * passed in, so it reflects whatever index drops were queued before the call.
 */
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SubObjects {
    public class TableChangeTrackingChangesCalculator {
        readonly ChangeTrackingsChanges m_ChangeTrackingsChanges;
        readonly Messages m_Warnings;
        readonly Options m_Options;
        readonly ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning.IFeatureChecker m_TargetFeatures;
        /// <summary>
        /// When false, a move between two enabled modes also disables first, and enabling adds a
        /// reminder warning.
        /// </summary>
        readonly bool m_GeneratingScriptActions;

        public TableChangeTrackingChangesCalculator(Messages warnings, ChangeTrackingsChanges changeTrackingsChanges, Options options, ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning.IFeatureChecker targetFeatures, bool generatingScriptActions) {
            m_ChangeTrackingsChanges = changeTrackingsChanges;
            m_Warnings = warnings;
            m_Options = options;
            m_TargetFeatures = targetFeatures;
            m_GeneratingScriptActions = generatingScriptActions;
        }

        public void CalculateWork(Table sourceTable, Table targetTable, bool anyIndexesBeingDroppedForPrimaryKeys)
        {
            // Ignoring indexes or performance indexes turns off all change tracking work,
            // including disables.
            if (m_Options.AreAnyEnabled(Options.IgnoreIndexes, Options.IgnorePerformanceIndexes)) {
                return;
            }
            
            // A null source means the table exists only in the target, so tracking that is on
            // there is disabled.
            if (sourceTable == null)
            {
                if (targetTable.ChangeTracking != SqlServerChangeTracking.Off)
                {
                    m_ChangeTrackingsChanges.ChangeTrackingToDisable.Add(targetTable);
                }
                return;
            }

            // A null target means the table is new, so tracking is enabled if the source has it.
            if (targetTable == null)
            {
                if (sourceTable.ChangeTracking != SqlServerChangeTracking.Off)
                {
                    AddChangeTracking(sourceTable);
                }
                return;
            }

            // Turning tracking off only disables, and turning it on only enables. Between two
            // modes that are both on, an alter is queued, and outside script generation a disable
            // is queued as well.
            if (sourceTable.ChangeTracking != targetTable.ChangeTracking)
            {
                if (sourceTable.ChangeTracking == SqlServerChangeTracking.Off)
                {
                    m_ChangeTrackingsChanges.ChangeTrackingToDisable.Add(targetTable);
                    return;
                }

                if (targetTable.ChangeTracking == SqlServerChangeTracking.Off)
                {
                    AddChangeTracking(sourceTable);
                    return;
                }

                if (!m_GeneratingScriptActions)
                {
                    m_ChangeTrackingsChanges.ChangeTrackingToDisable.Add(targetTable);
                }
                m_ChangeTrackingsChanges.ChangeTrackingToAlter.Add(sourceTable);
            }
            else if (sourceTable.ChangeTracking != SqlServerChangeTracking.Off && !m_GeneratingScriptActions)
            {
                if (anyIndexesBeingDroppedForPrimaryKeys)
                {
                    //By disabling and re-enabling the change tracking, we reset the data it is storing, requiring the data to be replicated again
                    m_ChangeTrackingsChanges.ChangeTrackingToDisable.Add(targetTable);
                    m_ChangeTrackingsChanges.ChangeTrackingToAlter.Add(sourceTable);
                }
            }
        }

        private void AddChangeTracking(Table sourceTable) {
            // An unsupported target gets a serious warning, and nothing is queued for that table.
            if (!m_TargetFeatures.SupportsChangeTracking) {
                m_Warnings.Add(new Message("TargetUnsupportedChangeTracking", "Change tracking not supported", sourceTable, WarningSeverity.Serious, "The change tracking on table {0} is not supported in the target database version.", sourceTable.FullyQualifiedName));
                return;
            }

            // Outside script generation a reminder warning is added. The alter is queued either
            // way.
            if (!m_GeneratingScriptActions)
            {
                m_Warnings.Add(new Message("ChangeTrackingMakeSureEnabled", "Need to enable database change tracking", sourceTable, WarningSeverity.Warning, "Table change tracking is being added to table {0}. Make sure database change tracking is enabled before running this script.", sourceTable.FullyQualifiedName));
            }
            m_ChangeTrackingsChanges.ChangeTrackingToAlter.Add(sourceTable);
        }
    }
}
