/*
 * Responds to an externally signalled license update by resolving LicenseChecker from the service
 * locator at call time and asking it to check with forceCheck set.
 */
using ZalriLio.SQLSourceControl.Engine.Utils;
using ZalriLio.SQLSourceControl.UI.Services.Licensing;
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;

namespace ZalriLio.SQLSourceControl.CommonUI.Licensing
{
    internal sealed class LicenseUpdatedExternallyHandler
    {
        public void HandleLicenseUpdated()
        {
            NinjectExtensions.ServiceLocator.Get<LicenseChecker>().CheckLicense(forceCheck: true);
        }
    }
}
