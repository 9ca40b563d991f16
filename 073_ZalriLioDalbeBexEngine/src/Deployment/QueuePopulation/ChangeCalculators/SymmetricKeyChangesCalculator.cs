using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SubObjects;
using ZalriLio.DalbeBex.Engine.QueuePopulation;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators
{
    /// <summary>
    /// Queues symmetric key changes. Key contents cannot be compared, so only owner and permissions
    /// drive the alter decision.
    /// </summary>
    internal class SymmetricKeyChangesCalculator : IChangesCalculator
    {
        private readonly Messages m_Warnings;
        private readonly SymmetricKeysChanges m_SymmetricKeysChanges;
        private readonly PermissionChangesCalculator m_PermissionChangesCalculator;
        private readonly Options m_Options;

        public SymmetricKeyChangesCalculator(Messages warnings, SymmetricKeysChanges symmetricKeysChanges, PermissionChangesCalculator permissionChangesCalculator, Options options)
        {
            m_Warnings = warnings;
            m_SymmetricKeysChanges = symmetricKeysChanges;
            m_PermissionChangesCalculator = permissionChangesCalculator;
            m_Options = options;
        }

        public void CalculateWork(IDatabaseObject sourceObject, IDatabaseObject targetObject, bool ignored = false)
        {
            var sourceSymmetricKey = sourceObject as SymmetricKey;
            var targetSymmetricKey = targetObject as SymmetricKey;

            // When certificates and crypto keys are ignored, neither side is processed, including
            // drops.
            if (m_Options.AreAnyEnabled(Options.IgnoreCertificatesAndCryptoKeys))
            {
                return;
            }

            if (sourceSymmetricKey == null)
            {
                QueueObjectForDrop(targetSymmetricKey);
                return;
            }

            if (targetSymmetricKey == null)
            {
                QueueObjectForCreate(sourceSymmetricKey);  // target null, so create in target
                return;
            }

            // There are lots of circumstances where the symmetric key cannot be ALTERed but we don't actually have to recreate it.
            // An example would be adding a new password (while still keeping older passwords). At the end of the day, we don't know 
            // what the permutations are around how the key was created so in each case we need to alter it and then check whether
            // the script compiles. In either case we output a warning.
            m_Warnings.Add(new Message("SymmetricKeyCannotBeCompared", "Symmetric key cannot be compared", sourceSymmetricKey, WarningSeverity.Warning, "The contents of symmetric keys cannot be compared. SQL Compare will only compare the owner and the permissions if required for [{0}].", sourceSymmetricKey.Name));
            // Any owner difference, or a permission difference while permissions are not ignored,
            // selects alter; otherwise the key goes to the rebuild path.
            if (sourceSymmetricKey.Owner != targetSymmetricKey.Owner ||
                !m_Options.AreAllEnabled(Options.IgnorePermissions) && !sourceSymmetricKey.Permissions.Equals(targetSymmetricKey.Permissions))
            {
                QueueObjectForAlter(sourceSymmetricKey, targetSymmetricKey);
            }
            else
            {
                QueueObjectForRebuild(sourceSymmetricKey, targetSymmetricKey);
            }
        }

        private void QueueObjectForDrop(SymmetricKey targetSymmetricKey)
        {
            m_SymmetricKeysChanges.SymmetricKeysToDrop.AddIfNotExists(targetSymmetricKey);
        }

        private void QueueObjectForCreate(SymmetricKey sourceSymmetricKey)
        {
            m_SymmetricKeysChanges.SymmetricKeysToCreate.AddIfNotExists(sourceSymmetricKey);
            // Every queued create raises a blocking warning, because the key's contents cannot be
            // reproduced and the script may fail.
            m_Warnings.Add(new Message("SymmetricKeyCannotBeRecreated", "Symmetric key cannot be recreated", sourceSymmetricKey, WarningSeverity.Blocking, "The symmetric key [{0}] cannot be recreated. The script may fail.", sourceSymmetricKey.Name));
        }

        private void QueueObjectForAlter(SymmetricKey sourceSymmetricKey, SymmetricKey targetSymmetricKey)
        {
            m_SymmetricKeysChanges.SymmKeyTargets[sourceSymmetricKey] = targetSymmetricKey;
            // Cannot alter key contents, so we assume, hope to be able to handle
            if (sourceSymmetricKey.Owner != targetSymmetricKey.Owner)
            {
                // Only an owner change is queued as an alter; permissions are handled separately
                // below.
                m_SymmetricKeysChanges.SymmetricKeysToAlter.AddIfNotExists(sourceSymmetricKey);
            }

            m_PermissionChangesCalculator.ProcessPermissions(sourceSymmetricKey, targetSymmetricKey, m_Options);
        }

        private void QueueObjectForRebuild(SymmetricKey sourceSymmetricKey, SymmetricKey targetSymmetricKey)
        {
            // The rebuild path queues a create without a drop, so it also raises the blocking
            // warning from QueueObjectForCreate.
            QueueObjectForCreate(sourceSymmetricKey);  // don't drop, but do create in new containing database
            m_PermissionChangesCalculator.ProcessPermissions(sourceSymmetricKey, targetSymmetricKey, m_Options);
        }
    }
}
