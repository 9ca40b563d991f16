using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;

namespace ZalriLio.DalbeBex.Engine
{
    // How the Sequence ChangesCalculator deals with the comparison of
    // CycleSet, Step LastValue, MinValue, MaxValue in the target and source
    //
    // In DROP situation: ignore because we're dropping it anyway
    //
    // In CREATE situation:
    //   1. If MinValue, MaxValue, CycleSet, Step differ, 
    //       that means: drop the sequence if it exists in target and create a new one
    //       User gets a message: your current sequence values will be lost. 
    //       use the following statement to make the values the same:
    //          alter sequence mysequencename restart with sourceLastValue
    //   2. If MinMax, CycleSet LastValue or step are same, we don't care
    //       if that means the LastValue of the target sequence differs, we REALLY don't care.
    //
    // In ALTER situation:
    //   Concentrate only on Cycle, step, min,max.  Comparisons themselves deal with "don't compares"
    //
    ///<summary>
    /// SequenceChangesCalculator calculates what needs to be done to make
    /// two sequences match.
    ///</summary>
    internal class SequenceChangesCalculator
    {
        private readonly AlterAuthorizationChangesCalculator m_AlterAuthorizationChangesCalculator;
        private readonly ExtendedPropertyChangesCalculator m_ExtendedPropertyChangesCalculator;
        private readonly PermissionChangesCalculator m_PermissionChangesCalculator;
        private readonly Messages m_Warnings;
        private readonly SequencesChanges m_SequencesChanges;

        public SequenceChangesCalculator(SequencesChanges sequencesChanges, PermissionChangesCalculator permissionChangesCalculator, ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator, AlterAuthorizationChangesCalculator alterAuthorizationChangesCalculator, Messages warnings)
        {
            m_AlterAuthorizationChangesCalculator = alterAuthorizationChangesCalculator;
            m_ExtendedPropertyChangesCalculator = extendedPropertyChangesCalculator;
            m_PermissionChangesCalculator = permissionChangesCalculator;
            m_SequencesChanges = sequencesChanges;
            m_Warnings = warnings;
        }
        
        // Operations:
        // 1. Drop sequence from target, create new sequence in target if it exists in source and the setup doesn't match
        // 2. Alter a sequence
        // 3. Alter permissions
        // 4. Alter extended properties
        public void CalculateWork(Sequence sequence, Sequence targetSequence, Options options, IFeatureChecker targetFeatures)
        {
            // Sequence differences are sorted three ways: only in the target means drop; missing,
            // or changed in cycle, step, minimum, maximum or type, means create (after a drop);
            // anything else is altered in place.
            Sequences sequencesToDrop = m_SequencesChanges.SequencesToDrop;

            if (sequence == null)
            {
                sequencesToDrop.AddIfNotExists(targetSequence);
                return;
            }
            
            var needsRecreate = targetSequence != null && sequence.NeedsRecreate(targetSequence, options);
            Dictionary<Sequence, Sequence> sequenceTargets = m_SequencesChanges.SequenceTargets;

            // if target sequence is null, or if we need to recreate it (significant changes in cycle, step, max, min, type)
            if ((targetSequence == null) || (needsRecreate))
            {
                // On a recreate the sequence restarts at its source start value, so a warning is
                // added. The target mapping stays so that later steps can still find the old
                // sequence.
                if (needsRecreate == true)
                {
                    sequenceTargets[sequence] = targetSequence;
                    sequencesToDrop.AddIfNotExists(targetSequence);

                    m_Warnings.Add(new Message("SequenceValueWillBeRestarted", sequence, WarningSeverity.Normal,
                                        "The deployment will restart the sequence {0} in the target database with the starting value of the sequence in the source database.\r\n" +
                                        "\r\n" + 
                                        "\r\n" +
                                        "If you want to preserve the value of the sequence in the target database, you'll need to modify the script to run the following:\r\n" +
                                        "\r\n" +
                                        "ALTER SEQUENCE {0} RESTART WITH &lt;value from the source database&gt;",
                                        sequence.FullyQualifiedName));
                }
                // The recreated sequence loses its grants, properties and owner, so all of them
                // are applied from scratch, with null as the target.
                m_SequencesChanges.SequencesToCreate.AddIfNotExists(sequence);
                m_PermissionChangesCalculator.AlterPermissionsAfterCreate(sequence, options);
                m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(sequence.ExtendedProperties, null, options,
                                                                              null, targetFeatures);
                m_AlterAuthorizationChangesCalculator.CompareAlterAuthorization(sequence, null, options);
                return;
            }

            sequenceTargets[sequence] = targetSequence;

            // Equals uses the full options, so a permission change alone also queues an alter
            // here.
            if (!sequence.Equals(targetSequence, options))
            {
                m_SequencesChanges.SequencesToAlter.AddIfNotExists(sequence);
            }

            // Do Permissions
            m_PermissionChangesCalculator.AlterPermissions(sequence, targetSequence, options);

            m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(sequence.ExtendedProperties,
                                                                          targetSequence.ExtendedProperties, options,
                                                                          targetSequence, targetFeatures);

            m_AlterAuthorizationChangesCalculator.CompareAlterAuthorization(sequence, targetSequence, options);
        }
    }
}
