/*
 * Sorts one source/target symmetric key pair, and skips all work when
 * IgnoreCertificatesAndCryptoKeys is enabled. Key contents are not compared. Only the owner and,
 * unless permissions are ignored, the permission sets are checked. An owner change queues an
 * alter, while a permissions-only difference just records the target mapping. Warnings go to the
 * injected Messages list for creates and for every matched pair.
 */
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;

namespace ZalriLio.DalbeBex.Engine
{
    ///<summary>
    /// SymmetricKeyChangesCalculator calculates what needs to be done to make
    /// two symmetric keys match.
    ///</summary>
    internal class SymmetricKeyChangesCalculator
    {
        private readonly Messages m_Warnings;
        private readonly PermissionChangesCalculator m_PermissionChangesCalculator;
        private readonly SymmetricKeysChanges m_SymmetricKeysChanges;

        public SymmetricKeyChangesCalculator(Messages warnings, PermissionChangesCalculator permissionChangesCalculator, SymmetricKeysChanges symmetricKeysChanges)
        {
            m_PermissionChangesCalculator = permissionChangesCalculator;
            m_SymmetricKeysChanges = symmetricKeysChanges;
            m_Warnings = warnings;
        }


        /* Operations
         * Drop symmetric key
         * Create symmetric key
         * Alter symmetric key
         * Alter permissions
         */
        public void CalculateWork(SymmetricKey symmetricKey, SymmetricKey targetSymmetricKey, Options options)
        {
            // if certificates are ignored, probably cannot read the symm key changes anyway
            if (options.AreAnyEnabled(Options.IgnoreCertificatesAndCryptoKeys))
            {
                // Returning before the null checks means that no drop, create or permission work
                // is queued for any key, whether matched or not.
                return;
            }

            if (symmetricKey == null)
            {
                m_SymmetricKeysChanges.SymmetricKeysToDrop.AddIfNotExists(targetSymmetricKey);
                return;
            }
            if (targetSymmetricKey == null)
            {
                m_SymmetricKeysChanges.SymmetricKeysToCreate.AddIfNotExists(symmetricKey);

                // The key is still queued for create, and this Unsupported warning accompanies it.
                m_Warnings.Add(new Message("SymmetricKeyCannotBeRecreated", symmetricKey, WarningSeverity.Unsupported,
                                               @"The symmetric key [{0}] cannot be recreated. The script may fail.", symmetricKey.Name));
                return;
            }

            // This is added for every pair where both keys exist, whether or not anything differs.
            m_Warnings.Add(
                new Message("SymmetricKeyCannotBeCompared", symmetricKey, WarningSeverity.Info,
                            @"The contents of symmetric keys cannot be compared. SQL Compare will only compare the owner and the permissions if required for [{0}].", symmetricKey.Name));

            // Example: with the same owner, differing permissions and IgnorePermissions off, the
            // target is mapped, no alter is queued, and the permission difference is left to
            // AlterPermissions below. With differing owners, both the mapping and an alter are
            // recorded.
            if (symmetricKey.Owner != targetSymmetricKey.Owner || (!options.AreAllEnabled(Options.IgnorePermissions) && !symmetricKey.Permissions.Equals(targetSymmetricKey.Permissions)))
            {
                m_SymmetricKeysChanges.SymmKeyTargets[symmetricKey] = targetSymmetricKey;
                if (symmetricKey.Owner != targetSymmetricKey.Owner)
                {
                    m_SymmetricKeysChanges.SymmetricKeysToAlter.AddIfNotExists(symmetricKey);
                }
            }
            else
            {
                m_Warnings.Add(new Message("SymmetricKeyCannotBeRecreated", symmetricKey, WarningSeverity.Unsupported,
                                               @"The symmetric key [{0}] cannot be recreated. The script may fail.", symmetricKey.Name));
            }
            
            // Do Permissions
            m_PermissionChangesCalculator.AlterPermissions(symmetricKey, targetSymmetricKey, options);
        }
    }
}
