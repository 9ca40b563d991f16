/*
 * Decides whether a partition scheme pair is dropped, created, altered or rebuilt, and writes the
 * result into PartitionSchemesChanges. Extended properties go to
 * ExtendedPropertyChangesCalculator. A target-only scheme is dropped with an Info warning, and its
 * dependents are not selected. A differing pair becomes an alter on a script folder target. On any
 * other target it is rebuilt when CanUseAlter fails, and nothing is recorded when it succeeds.
 */
using System;
using System.Linq;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;

namespace ZalriLio.DalbeBex.Engine {
    internal class PartitionSchemeChangesCalculator {
        private readonly ExtendedPropertyChangesCalculator m_ExtendedPropertyChangesCalculator;
        private readonly Messages m_Warnings;
        private readonly PartitionSchemesChanges m_PartitionSchemesChanges;

        public PartitionSchemeChangesCalculator(Messages warnings, ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator,
            PartitionSchemesChanges partitionSchemesChanges) {
            m_ExtendedPropertyChangesCalculator = extendedPropertyChangesCalculator;
            m_PartitionSchemesChanges = partitionSchemesChanges;
            m_Warnings = warnings;
        }

        public void CalculateWork(PartitionScheme partitionScheme, PartitionScheme targetPartitionScheme, Options options, IFeatureChecker targetFeatures) {
            if (partitionScheme == null) {
                //drop
                m_Warnings.Add(new Message("PartitionSchemeDrop", targetPartitionScheme, WarningSeverity.Info,
                    "Dropping a partition scheme is a potentially dangerous operation. Dependencies for the {0} partition scheme" +
                    " are not selected automatically. If you are sure you want to drop this partition scheme please select the objects that use this partition scheme manually.",
                    targetPartitionScheme.FullyQualifiedName));
                m_PartitionSchemesChanges.PartitionSchemesToDrop.AddIfNotExists(targetPartitionScheme);
            } else {
                if (targetPartitionScheme == null) {
                    // The create is skipped when the scheme is already queued, for instance by a
                    // partition function rebuild, so its extended properties are not compared
                    // twice.
                    if (!m_PartitionSchemesChanges.PartitionSchemesToCreate.Contains(partitionScheme)) {
                        //create
                        m_PartitionSchemesChanges.PartitionSchemesToCreate.Add(partitionScheme);
                        m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(partitionScheme.ExtendedProperties, null, options, null, targetFeatures);
                    }
                } else {
                    //maybe alter
                    if (!partitionScheme.Equals(targetPartitionScheme, options.Plus(Options.IgnoreExtendedProperties, Options.IgnorePermissions))) {
                        if (targetPartitionScheme.Database.DatabaseSource == DatabaseSource.ScriptFolder) {
                            m_PartitionSchemesChanges.PartSchemeTargets[partitionScheme] = targetPartitionScheme;
                            m_PartitionSchemesChanges.PartitionSchemesToAlter.AddIfNotExists(partitionScheme);
                        } else {
                            if (!partitionScheme.CanUseAlter(targetPartitionScheme, options)) {
                                // A rebuild puts the scheme in three lists: the target in the drop
                                // list, and the source in both the create and rebuild lists.
                                m_PartitionSchemesChanges.PartitionSchemesToDrop.AddIfNotExists(targetPartitionScheme);
                                m_PartitionSchemesChanges.PartitionSchemesToCreate.AddIfNotExists(partitionScheme);
                                m_PartitionSchemesChanges.PartitionSchemesToRebuild.AddIfNotExists(partitionScheme);
                            } // else partition schemes with supported changes are a no-op  
                        }
                    }
                    // This runs for every matched pair, whether or not the schemes differ.
                    m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(partitionScheme.ExtendedProperties, targetPartitionScheme.ExtendedProperties,
                        options, targetPartitionScheme, targetPartitionScheme.Database.GetSupportedFeatures());
                }
            }
        }
    }
}
