/*
 * Turns a source/target sequence pair into queued drop, create, alter or rebuild work in
 * SequencesChanges, along with the permission, extended property and authorization work that goes
 * with it. NeedsRecreate chooses between a rebuild, which drops the target and recreates it from
 * the source, and an in-place alter. Create and alter both call the permission, extended-property
 * and authorization calculators; create passes null for the target side. The unsupported-feature
 * warning is added, but it does not stop the work from being queued.
 */
using System.Linq;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.Shared.SQL;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SubObjects;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.QueuePopulation;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators
{
    internal class SequenceChangesCalculator : IChangesCalculator
    {
        private readonly Messages m_Warnings;
        private readonly SequencesChanges m_SequencesChanges;
        private readonly PermissionChangesCalculator m_PermissionChangesCalculator;
        private readonly ExtendedPropertyChangesCalculator m_ExtendedPropertyChangesCalculator;
        private readonly AlterAuthorizationChangesCalculator m_AlterAuthorizationChangesCalculator;
        private readonly Options m_Options;
        private readonly IFeatureChecker m_TargetFeatures;

        public SequenceChangesCalculator(Messages warnings, SequencesChanges sequencesChanges, PermissionChangesCalculator permissionChangesCalculator, ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator, AlterAuthorizationChangesCalculator alterAuthorizationChangesCalculator, Options options, IFeatureChecker targetFeatures)
        {
            m_Warnings = warnings;
            m_SequencesChanges = sequencesChanges;
            m_PermissionChangesCalculator = permissionChangesCalculator;
            m_ExtendedPropertyChangesCalculator = extendedPropertyChangesCalculator;
            m_AlterAuthorizationChangesCalculator = alterAuthorizationChangesCalculator;
            m_Options = options;
            m_TargetFeatures = targetFeatures;
        }

        public void CalculateWork(IDatabaseObject sourceObject, IDatabaseObject targetObject, bool ignored = false)
        {
            var sourceSequence = sourceObject as Sequence;
            var targetSequence = targetObject as Sequence;

            // Blocking warning only, with no return, so the pair is still processed below.
            if (!m_TargetFeatures.SupportsSequences)
            {
                m_Warnings.Add(new Message("TargetUnsupportedSequence", "Sequence not supported", (sourceSequence ?? targetSequence), WarningSeverity.Blocking, "The sequence object {0} is not supported in the target database version.", sourceSequence?.FullyQualifiedName ?? targetSequence.FullyQualifiedName));
            }

            if (sourceSequence == null)
            {
                QueueObjectForDrop(targetSequence);  // source null, so drop from target
                return;
            }

            if (targetSequence == null)
            {
                QueueObjectForCreate(sourceSequence);  // target null, so create in target
                return;
            }

            // A rebuild drops and recreates the sequence, so the target's current value is lost.
            // That is why the rebuild path adds an informational warning.
            if (sourceSequence.NeedsRecreate(targetSequence, m_Options))
            {
                QueueObjectForRebuild(sourceSequence, targetSequence);
            }
            else
            {
                QueueObjectForAlter(sourceSequence, targetSequence);
            }
        }

        private void QueueObjectForDrop(Sequence targetSequence)
        {
            m_SequencesChanges.SequencesToDrop.AddIfNotExists(targetSequence);
        }

        private void QueueObjectForCreate(Sequence sourceSequence)
        {
            m_SequencesChanges.SequencesToCreate.AddIfNotExists(sourceSequence);
            // With no target sequence, permissions go through the after-create call, and extended
            // properties and authorization are processed against null.
            m_PermissionChangesCalculator.AlterPermissionsAfterCreate(sourceSequence);
            m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(sourceSequence.ExtendedProperties, null, null);
            m_AlterAuthorizationChangesCalculator.ProcessAuthorization(sourceSequence, null);
        }

        private void QueueObjectForAlter(Sequence sourceSequence, Sequence targetSequence)
        {
            // The mapping is recorded for every matched pair before the equality test, whether or
            // not the sequence is altered.
            m_SequencesChanges.SequenceTargets[sourceSequence] = targetSequence;
            if (!sourceSequence.Equals(targetSequence, m_Options))
            {
                m_SequencesChanges.SequencesToAlter.AddIfNotExists(sourceSequence);
            }
            
            // These three calls run even when the sequence equals its target, so permission,
            // extended property and authorization differences are still queued.
            m_PermissionChangesCalculator.ProcessPermissions(sourceSequence, targetSequence, m_Options);
            m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(sourceSequence.ExtendedProperties, targetSequence.ExtendedProperties, targetSequence);
            m_AlterAuthorizationChangesCalculator.ProcessAuthorization(sourceSequence, targetSequence);
        }
        
        private void QueueObjectForRebuild(Sequence sourceSequence, Sequence targetSequence)
        {
            // The mapping is kept even though the sequence goes through drop and create, so the
            // rebuilt pair still has a target entry.
            m_SequencesChanges.SequenceTargets[sourceSequence] = targetSequence;
            QueueObjectForDrop(targetSequence);
            // The warning is informational only. It tells the user how to keep the target's old
            // value by editing the script to restart the sequence.
            m_Warnings.Add(new Message("SequenceValueWillBeRestarted", "Sequence value will be restarted", sourceSequence, WarningSeverity.Informational, "The deployment will restart the sequence {0} in the target database with the starting value of the sequence in the source database.\r\n\r\n\r\nIf you want to preserve the value of the sequence in the target database, you'll need to modify the script to run the following:\r\n\r\nALTER SEQUENCE {0} RESTART WITH &lt;value from the source database&gt;", sourceSequence.FullyQualifiedName));
            // The create is queued after the drop. It also queues the new sequence's permissions,
            // extended properties and authorization.
            QueueObjectForCreate(sourceSequence);
        }
    }
}
