using System;
using ZalriLio.SQLSourceControl.UI.Services.Licensing;

namespace ZalriLio.SQLSourceControl.CommonUI.Licensing
{
    /// <summary>
    /// Opens the licensing client's management window. A licence changed there comes back through
    /// the client's LicenceUpdated event, which LicensingClientProxy hands to
    /// LicenseUpdatedExternallyHandler.
    /// </summary>
    internal sealed class LicenseManager : ILicenseManager
    {
        private readonly ILicensingClientProxy m_LicensingClientProxy;

        public LicenseManager(ILicensingClientProxy licensingClientProxy)
        {
            if (licensingClientProxy == null)
                throw new ArgumentNullException("licensingClientProxy");

            m_LicensingClientProxy = licensingClientProxy;
        }

        public void ShowUi()
        {
            m_LicensingClientProxy.ShowManagementUi();
        }
    }
}
