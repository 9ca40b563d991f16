using System;
using System.Collections.Generic;
using ZalriLio.SQLSourceControl.UI.Services.Models;

namespace ZalriLio.SQLSourceControl.UI.Services.Licensing
{
    /// <summary>
    /// Asks the licence provider for the licence and tells LicenseUpdated when it differs from
    /// the one last told (written from the callers: the main pane checks at start without
    /// changing state, a tab click checks from the cache, an outside licence update forces a
    /// fresh check).
    /// </summary>
    public sealed class LicenseChecker
    {
        readonly ICachingLicenseProvider m_LicenseProvider;
        readonly IEqualityComparer<LicenseInfo> m_LicenseComparer;
        LicenseInfo m_LastToldLicense;

        public event Action<LicenseInfo> LicenseUpdated;

        public LicenseChecker(ICachingLicenseProvider licenseProvider, IEqualityComparer<LicenseInfo> licenseComparer)
        {
            if (licenseProvider == null)
                throw new ArgumentNullException("licenseProvider");
            if (licenseComparer == null)
                throw new ArgumentNullException("licenseComparer");

            m_LicenseProvider = licenseProvider;
            m_LicenseComparer = licenseComparer;
        }

        /// <summary>
        /// forceCheck bypasses the provider's cache. With canChangeState false the licence is
        /// only fetched (the cache is filled) and nobody is told.
        /// </summary>
        public void CheckLicense(bool forceCheck = false, bool canChangeState = true)
        {
            var license = m_LicenseProvider.GetLicense(forceCheck);
            if (!canChangeState || m_LicenseComparer.Equals(m_LastToldLicense, license))
                return;

            m_LastToldLicense = license;
            LicenseUpdated?.Invoke(license);
        }
    }
}
