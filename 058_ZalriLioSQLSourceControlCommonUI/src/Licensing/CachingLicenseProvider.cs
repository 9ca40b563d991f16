/*
 * Caches the license from an inner provider. It fetches again when nothing is cached, when the
 * time-based interval says a check is due, or when a caller forces a check.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using ZalriLio.SQLSourceControl.UI.Services.Licensing;
using ZalriLio.SQLSourceControl.UI.Services.Models;

namespace ZalriLio.SQLSourceControl.CommonUI.Licensing
{
    internal sealed class CachingLicenseProvider : ICachingLicenseProvider
    {
        private readonly ITimeBasedInterval m_TimeBasedInterval;
        private readonly ILicenseProvider m_LicenseProvider;

        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "CachedValue")]
        private LicenseInfo m_CachedLicense;

        public CachingLicenseProvider(ILicenseProvider licenseProvider, ITimeBasedInterval timeBasedInterval)
        {
            if (licenseProvider == null)
                throw new ArgumentNullException("licenseProvider");
            if (timeBasedInterval == null)
                throw new ArgumentNullException("timeBasedInterval");

            m_LicenseProvider = licenseProvider;
            m_TimeBasedInterval = timeBasedInterval;
        }

        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "CachedValue")]
        public LicenseInfo GetLicense(bool forceCheck)
        {
            // Clearing the cache makes the following GetLicense call fetch regardless of the
            // interval.
            if (forceCheck)
                m_CachedLicense = null;
            return GetLicense();
        }

        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "CachedValue")]
        public LicenseInfo GetLicense()
        {           
            if (m_CachedLicense == null || m_TimeBasedInterval.ShouldPerformAction)
            {
                // The interval is marked before the fetch. If the inner provider throws, the
                // previous cached license stays in place, and the next fetch waits for another
                // full interval unless nothing is cached yet.
                m_TimeBasedInterval.ActionPerformed();
                m_CachedLicense = m_LicenseProvider.GetLicense();
            }
            return m_CachedLicense;
        }
    }
}
