/*
 * Sorts one source/target pair of asymmetric keys into the AsymmetricKeysChanges queues, passing
 * permission differences to the PermissionChangesCalculator. CalculateWork takes at most one path.
 * If only the target exists, the key is dropped. If only the source exists, it is created. If the
 * keys match apart from permissions and owners, it is altered. Otherwise it is rebuilt. Every
 * create, including the one inside a rebuild, also adds a high-severity warning to the Messages
 * list supplied by the caller.
 */
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SubObjects;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators
{
    /// <summary>
    /// Queues the asymmetric keys chosen to be created, dropped, altered.
    /// </summary>
    internal class AsymmetricKeyChangesCalculator : IChangesCalculator
    {
        private readonly Messages m_Warnings;
        private readonly AsymmetricKeysChanges m_AsymmetricKeysChanges;
        private readonly PermissionChangesCalculator m_PermissionChangesCalculator;
        private readonly Options m_Options;

        public AsymmetricKeyChangesCalculator(Messages warnings, AsymmetricKeysChanges asymmetricKeysChanges, PermissionChangesCalculator permissionChangesCalculator, Options options)
        {
            m_Warnings = warnings;
            m_AsymmetricKeysChanges = asymmetricKeysChanges;
            m_PermissionChangesCalculator = permissionChangesCalculator;
            m_Options = options;
        }

        public void CalculateWork(IDatabaseObject sourceObject, IDatabaseObject targetObject, bool ignored = false)
        {
            // The as-casts yield null both for a null argument and for an object of another type,
            // so either case is read below as the key being absent on that side.
            var sourceAsymKey = sourceObject as AsymmetricKey;
            var targetAsymKey = targetObject as AsymmetricKey;

            // With IgnoreCertificatesAndCryptoKeys enabled the pair is skipped entirely: nothing
            // is queued, no warning is added and no permissions are compared.
            if (m_Options.AreAnyEnabled(Options.IgnoreCertificatesAndCryptoKeys))
            {
                return;
            }

            // The source-null test runs first, so any pair without a source goes to the drop
            // queue, whatever the target holds.
            if (sourceAsymKey == null)
            {
                QueueObjectForDrop(targetAsymKey);
            }
            else if (targetAsymKey == null)
            {
                QueueObjectForCreate(sourceAsymKey);
            }
            else if (sourceAsymKey.Equals(targetAsymKey, m_Options.Plus(Options.IgnorePermissions, Options.IgnoreOwners)))
            {
                // Reached when the keys compare equal once permissions and owners are ignored, so
                // only those can differ between them.
                QueueObjectForAlter(sourceAsymKey, targetAsymKey);
            }
            else
            {
                // Any difference beyond permissions and owners lands here.
                QueueObjectForRebuild(sourceAsymKey, targetAsymKey);
            }
        }

        private void QueueObjectForDrop(AsymmetricKey targetAsymmetricKey)
        {
            m_AsymmetricKeysChanges.AsymmetricKeysToDrop.AddIfNotExists(targetAsymmetricKey);
        }

        private void QueueObjectForCreate(AsymmetricKey sourceAsymmetricKey)
        {
            m_AsymmetricKeysChanges.AsymmetricKeysToCreate.AddIfNotExists(sourceAsymmetricKey);
            // Added on every create call, rebuilds included; the key's Name fills the {0}
            // placeholder of the message text.
            m_Warnings.Add(new Message("AsymmetricKeyCannotBeRecreated", "Asymmetric key cannot be recreated", sourceAsymmetricKey, WarningSeverity.High,
                                       "The asymmetric key [{0}] cannot be recreated. The script may fail.", sourceAsymmetricKey.Name));
        }

        private void QueueObjectForAlter(AsymmetricKey sourceAsymmetricKey, AsymmetricKey targetAsymmetricKey)
        {
            // Records the target against the source key before it joins the alter queue, pairing
            // each altered key with its target.
            m_AsymmetricKeysChanges.AsymmKeyTargets[sourceAsymmetricKey] = targetAsymmetricKey;
            m_AsymmetricKeysChanges.AsymmetricKeysToAlter.AddIfNotExists(sourceAsymmetricKey);
            m_PermissionChangesCalculator.ProcessPermissions(sourceAsymmetricKey, targetAsymmetricKey, null);
        }

        private void QueueObjectForRebuild(AsymmetricKey sourceAsymmetricKey, AsymmetricKey targetAsymmetricKey)
        {
            // A rebuild queues only the source key for creation, which also raises the recreate
            // warning, then compares permissions just as the alter path does.
            QueueObjectForCreate(sourceAsymmetricKey);
            m_PermissionChangesCalculator.ProcessPermissions(sourceAsymmetricKey, targetAsymmetricKey, null);
        }
    }
}
