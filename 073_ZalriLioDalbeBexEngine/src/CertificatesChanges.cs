/*
 * Groups the certificates to create, drop and alter with a certificate-to-certificate map. The
 * constructor starts them all empty and gives the three collections the same caseSensitive flag.
 */
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Model;

namespace ZalriLio.DalbeBex.Engine
{
    public sealed class CertificatesChanges
    {
        public CertificatesChanges(bool caseSensitive)
        {
            CertificatesToCreate = new Certificates(caseSensitive);
            CertificatesToDrop = new Certificates(caseSensitive);
            CertificatesToAlter = new Certificates(caseSensitive);
            // The map uses Certificate's default equality, not the caseSensitive flag.
            CertificateTargets = new Dictionary<Certificate, Certificate>();
        }

        public Certificates CertificatesToCreate { get; }
        public Certificates CertificatesToDrop { get; }
        public Certificates CertificatesToAlter { get; }
        public Dictionary<Certificate, Certificate> CertificateTargets { get; }
    }
}
