/*
 * Throttles update checks: automatic requests run only when no check has happened in this instance
 * or the last one was long enough ago, while user-initiated requests always run. The lock
 * serializes callers, so two concurrent automatic requests cannot both pass the time test. Each
 * run reads the license, sets the channel display name on the update control, then starts the
 * check with the matching check type.
 */
using System;
using ZalriLio.SQLSourceControl.CommonUI.Forms;
using ZalriLio.SQLSourceControl.UI.Services.Licensing;
using ZalriLio.Update.Client.WinForms;

namespace ZalriLio.SQLSourceControl.CommonUI
{
    internal class UpdatesChecker : IUpdatesChecker
    {
        private readonly UpdatesControl m_UpdatesControl;
        private readonly ICachingLicenseProvider m_LicenseProvider;
        /// <summary>
        /// Null until the first check in this instance, so the first automatic request always runs.
        /// </summary>
        private DateTime? m_LastCheckDateTime;
        private readonly object m_PerformedOnUseCheckLock = new object();

        public UpdatesChecker(UpdatesControl updatesControl, ICachingLicenseProvider licenseProvider)
        {
            if (updatesControl == null) throw new ArgumentNullException(nameof(updatesControl));
            if (licenseProvider == null) throw new ArgumentNullException(nameof(licenseProvider));
            m_UpdatesControl = updatesControl;
            m_LicenseProvider = licenseProvider;
        }

        public void CheckForUpdates(bool userInitiatedCheck = false)
        {
            lock (m_PerformedOnUseCheckLock)
            {
                if (userInitiatedCheck || ShouldCheck())
                {
                    // Stamped before the check starts, so a check that throws still counts toward
                    // the throttle; user-initiated checks reset the clock too.
                    m_LastCheckDateTime = DateTime.UtcNow;
                    var license = m_LicenseProvider.GetLicense(false);
                    m_UpdatesControl.ChannelName = Updates.Channels.GetChannelDisplayName();
                    m_UpdatesControl.CheckForUpdates(license.SerialNumber, userInitiatedCheck ? CheckType.UserInitiated : CheckType.Automatic);
                }
            }
        }

        private bool ShouldCheck()
        {
            if (!m_LastCheckDateTime.HasValue) return true;
            // TimeSpan.Days counts whole days only, so at least two full days must pass: 1 day 23
            // hours gives 1 and the check is skipped.
            return (DateTime.UtcNow - m_LastCheckDateTime.Value).Days > 1;
        }
    }
}
