/*
 * Wraps another license provider so that any exception from it is logged and replaced by a license
 * built from three false flags and an empty string, instead of reaching the caller.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using ZalriLio.SQLSourceControl.Logging;
using ZalriLio.SQLSourceControl.UI.Services.Licensing;
using ZalriLio.SQLSourceControl.UI.Services.Models;

namespace ZalriLio.SQLSourceControl.CommonUI.Licensing
{
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Thread Handler")]
    internal sealed class ErrorHandlingLicenseProvider : ILicenseProvider
    {
        /// <summary>
        /// One logger is shared by all instances.
        /// </summary>
        private static readonly ILogger s_Logger = LogManager.GetLogger<ErrorHandlingLicenseProvider>();
        private readonly ILicenseProvider m_LicenseProvider;

        public ErrorHandlingLicenseProvider(ILicenseProvider licenseProvider)
        {
            if (licenseProvider == null)
                throw new ArgumentNullException("licenseProvider");

            m_LicenseProvider = licenseProvider;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "We don't want to show an exception every time we fail to connect to the licensing server.")]
        public LicenseInfo GetLicense()
        {
            LicenseInfo licenseInfo;
            try
            {
                licenseInfo = m_LicenseProvider.GetLicense();
            }
            catch (Exception ex)
            {
                s_Logger.Error(ex, "Error contacting licensing server. Defaulting to not licensed.");
                // A fresh fallback object is built on each failure and nothing is cached here, so
                // the next GetLicense call tries the inner provider again.
                licenseInfo = new LicenseInfo(false, false, false, string.Empty);
            }
            return licenseInfo;
        }
    }
}
