/*
 * Holds the certificate work planned for one deployment: collections of certificates to create,
 * drop and alter, built with the same case-sensitivity flag, and a dictionary pairing each
 * certificate with its counterpart. All four start empty. The private setters mean callers add to
 * these instances rather than swapping them.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Deployment.Changes
{
    /// <summary>
    /// This class holds the planned changes required to deploy certificates.
    /// </summary>
    public sealed class CertificatesChanges
    {
        public CertificatesChanges(bool caseSensitive)
        {
            CertificatesToCreate = new Certificates(caseSensitive);
            CertificatesToDrop = new Certificates(caseSensitive);
            CertificatesToAlter = new Certificates(caseSensitive);
            CertificateTargets = new Dictionary<Certificate, Certificate>();
        }

        public Certificates CertificatesToCreate
        {
            get;
            private set;
        }

        public Certificates CertificatesToDrop
        {
            get;
            private set;
        }

        public Certificates CertificatesToAlter
        {
            get;
            private set;
        }

        public Dictionary<Certificate, Certificate> CertificateTargets
        {
            get;
            private set;
        }
    }
}
