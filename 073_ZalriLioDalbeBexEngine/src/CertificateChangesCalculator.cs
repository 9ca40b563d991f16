/*
 * Turns a source/target certificate pair into drop, create or alter entries in the shared
 * CertificatesChanges, doing nothing when certificates and crypto keys are ignored. A certificate
 * missing from the source is dropped, and one missing from the target is queued for creation with
 * a severe warning. When both exist, the certificates are compared and the permission differences
 * are then handed on.
 */
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;

namespace ZalriLio.DalbeBex.Engine {
	internal class CertificateChangesCalculator
	{
		private readonly Messages m_Warnings;
		private readonly PermissionChangesCalculator m_PermissionChangesCalculator;
		private readonly CertificatesChanges m_CertificatesChanges;

		public CertificateChangesCalculator(Messages warnings, PermissionChangesCalculator permissionChangesCalculator, CertificatesChanges certificatesChanges)
		{
			m_CertificatesChanges = certificatesChanges;
			m_PermissionChangesCalculator = permissionChangesCalculator;
			m_Warnings = warnings;
		}

		public void CalculateWork(Certificate certificate, Certificate targetCertificate, Options options)
		{
			if (options.AreAnyEnabled(Options.IgnoreCertificatesAndCryptoKeys))
				return;
			if (certificate == null)
			{
						m_CertificatesChanges.CertificatesToDrop.AddIfNotExists(targetCertificate);
			}
			else if (targetCertificate == null)
			{
				m_CertificatesChanges.CertificatesToCreate.AddIfNotExists(certificate);

				const WarningSeverity newBadness = WarningSeverity.Severe;
				m_Warnings.Add(new Message("CertificateCannotBeRecreated", certificate, newBadness,
				                           "The certificate [{0}] cannot be recreated. The script may fail.",
				                           certificate.Name));
			}
			else
			{
				// The comparison ignores permissions and owners. Equal certificates get a target
				// mapping and an alter entry, while any remaining difference produces only the
				// severe warning.
				if (certificate.Equals(targetCertificate, options.Plus(Options.IgnorePermissions, Options.IgnoreOwners)))
				{
				    m_CertificatesChanges.CertificateTargets[certificate] = targetCertificate;
				    m_CertificatesChanges.CertificatesToAlter.AddIfNotExists(certificate);
					
				}
			    else
				{
					const WarningSeverity newBadness = WarningSeverity.Severe;
					m_Warnings.Add(new Message("CertificateCannotBeRecreated", certificate, newBadness,
							   "The certificate [{0}] cannot be recreated. The script may fail.",
							   certificate.Name));
				}
				
				// Permissions are compared for every existing pair, matched or not.
				m_PermissionChangesCalculator.AlterPermissions(certificate, targetCertificate, options);
			}
		}
	}
}
