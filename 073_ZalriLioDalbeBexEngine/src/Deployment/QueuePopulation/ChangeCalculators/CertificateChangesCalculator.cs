/*
 * Sorts one source/target pair of certificates into the CertificatesChanges queues, passing
 * permission differences to the PermissionChangesCalculator. CalculateWork takes at most one path.
 * If only the target exists, the certificate is dropped. If only the source exists, it is created.
 * If the two match apart from permissions and owners, it is altered. Otherwise it is rebuilt. Each
 * create, whether direct or part of a rebuild, adds a high-severity warning to the Messages list
 * handed in by the caller.
 */
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SubObjects;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators
{
    /// <summary>
    /// Queues the certificates chosen to be created, dropped, altered.
    /// </summary>
    internal class CertificateChangesCalculator : IChangesCalculator
    {
        private readonly Messages m_Warnings;
        private readonly CertificatesChanges m_CertificatesChanges;
        private readonly PermissionChangesCalculator m_PermissionChangesCalculator;
        private readonly Options m_Options;

        public CertificateChangesCalculator(Messages warnings, CertificatesChanges certificatesChanges, PermissionChangesCalculator permissionChangesCalculator, Options options)
        {
            m_Warnings = warnings;
            m_CertificatesChanges = certificatesChanges;
            m_PermissionChangesCalculator = permissionChangesCalculator;
            m_Options = options;
        }

        public void CalculateWork(IDatabaseObject sourceObject, IDatabaseObject targetObject, bool ignored = false)
        {
            // A null argument and one that is not a Certificate both become null here and are
            // treated as that side being absent.
            var sourceCertificate = sourceObject as Certificate;
            var targetCertificate = targetObject as Certificate;

            // The IgnoreCertificatesAndCryptoKeys option short-circuits the whole comparison: no
            // queue, warning or permission work happens.
            if (m_Options.AreAnyEnabled(Options.IgnoreCertificatesAndCryptoKeys))
            {
                return;
            }

            // Checked before the target, so a missing source always means drop, even when the
            // target is missing too.
            if (sourceCertificate == null)
            {
                QueueObjectForDrop(targetCertificate);
            }
            else if (targetCertificate == null)
            {
                QueueObjectForCreate(sourceCertificate);
            }
            else if (sourceCertificate.Equals(targetCertificate, m_Options.Plus(Options.IgnorePermissions, Options.IgnoreOwners)))
            {
                // The certificates are equal once permissions and owners are ignored, so only
                // those two aspects may differ.
                QueueObjectForAlter(sourceCertificate, targetCertificate);
            }
            else
            {
                // Certificates that differ in anything else are rebuilt.
                QueueObjectForRebuild(sourceCertificate, targetCertificate);
            }
        }

        private void QueueObjectForDrop(Certificate targetCertificate)
        {
            m_CertificatesChanges.CertificatesToDrop.AddIfNotExists(targetCertificate);
        }

        private void QueueObjectForCreate(Certificate sourceCertificate)
        {
            m_CertificatesChanges.CertificatesToCreate.AddIfNotExists(sourceCertificate);
            // Raised on every create, including those from a rebuild; {0} is filled with the
            // certificate's Name.
            m_Warnings.Add(new Message("CertificateCannotBeRecreated", "Certificate cannot be recreated", sourceCertificate, WarningSeverity.High,
                                       "The certificate [{0}] cannot be recreated. The script may fail.", sourceCertificate.Name));
        }

        private void QueueObjectForAlter(Certificate sourceCertificate, Certificate targetCertificate)
        {
            // Pairs the source certificate with its target before it joins the alter queue.
            m_CertificatesChanges.CertificateTargets[sourceCertificate] = targetCertificate;
            m_CertificatesChanges.CertificatesToAlter.AddIfNotExists(sourceCertificate);
            m_PermissionChangesCalculator.ProcessPermissions(sourceCertificate, targetCertificate, null);
        }

        private void QueueObjectForRebuild(Certificate sourceCertificate, Certificate targetCertificate)
        {
            // Queues only the source certificate for creation, which also adds the recreate
            // warning, followed by the same permission comparison as the alter path.
            QueueObjectForCreate(sourceCertificate);
            m_PermissionChangesCalculator.ProcessPermissions(sourceCertificate, targetCertificate, null);
        }
    }
}
