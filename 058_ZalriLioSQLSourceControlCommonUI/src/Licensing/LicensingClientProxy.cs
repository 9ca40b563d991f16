/*
 * Wraps the licensing client GUI, translating its licence into the application's LicenseInfo and
 * relaying two of its notifications. The constructor subscribes to LicenceUpdated, which forwards
 * to LicenseUpdatedExternallyHandler. It also registers a license-state callback that passes both
 * information dictionaries to the usage reporter. GetLicense reads a fresh licence from the client
 * on each call, and ShowManagementUi opens the client's management UI.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using ZalriLio.Client.ActivationPluginShim;
using ZalriLio.SQLSourceControl.Analytics;
using ZalriLio.SQLSourceControl.UI.Services.Licensing;
using ZalriLio.SQLSourceControl.UI.Services.Models;

namespace ZalriLio.SQLSourceControl.CommonUI.Licensing
{
    /// <summary>
    /// A proxy allowing us to abstract the licencing client gui from the rest of the application.
    /// </summary>
    internal sealed class LicensingClientProxy : ILicensingClientProxy
    {
        private readonly IUsageReporter m_UsageReporter;
        private readonly ILicensingClientGui m_LicensingClientGui;

        public LicensingClientProxy(IUsageReporter usageReporter, ILicensingClientGui licensingClientGui, LicenseUpdatedExternallyHandler licenseUpdatedExternallyHandler)
        {
            if (usageReporter == null)
                throw new ArgumentNullException("usageReporter");
            if (licensingClientGui == null)
                throw new ArgumentNullException("licensingClientGui");
            if (licenseUpdatedExternallyHandler == null)
                throw new ArgumentNullException("licenseUpdatedExternallyHandler");

            m_UsageReporter = usageReporter;
            m_LicensingClientGui = licensingClientGui;
            // The licence passed with the event is ignored; the handler triggers its own forced
            // check instead.
            m_LicensingClientGui.LicenceUpdated += licence => licenseUpdatedExternallyHandler.HandleLicenseUpdated();
            m_LicensingClientGui.AddLicenseStateCheckedCallback(ReportLicenseInformation);
        }

        private void ReportLicenseInformation(IDictionary<string, object> identifiableInformation, IDictionary<string, object> nonIdentifiableInformation)
        {
            m_UsageReporter.SendLicenseInformation(identifiableInformation, nonIdentifiableInformation);
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "We don't want to show an exception every time we fail to connect to the licensing server.")]
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "Zalrilio.Client.ActivationPluginShim.LicensingClientGui.GetLicence", Justification = "The object is returned, and we use that. We may want to use additional data in the future...")]
        public LicenseInfo GetLicense()
        {
            var license = m_LicensingClientGui.GetLicence();            
            // A licence carrying the LoginRequired feature counts as not logged in, so such a
            // licence yields isLoggedIn false even when IsLicensed is true.
            bool isLoggedIn = !license.HasFeature("LoginRequired");

            // The legacy serial string is what is passed as the trial message argument.
            string trialMessage = license.LegacySerial;
            // Arguments go in the order logged-in, licensed, trial, state description, trial
            // message.
            return new LicenseInfo(isLoggedIn, license.IsLicensed, license.IsTrial, license.LicenceStateDescription, trialMessage);
        }

        public void ShowManagementUi()
        {
            m_LicensingClientGui.ShowManagementUi(true);
        }
    }
}
