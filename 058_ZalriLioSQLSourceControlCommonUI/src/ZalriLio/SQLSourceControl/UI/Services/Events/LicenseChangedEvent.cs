using ZalriLio.SQLSourceControl.UI.Services.Models;

namespace ZalriLio.SQLSourceControl.UI.Services.Events
{
    /// <summary>
    /// Sent after the licence state is (re)read; listeners enable or disable what the licence allows.
    /// </summary>
    public class LicenseChangedEvent
    {
        public LicenseChangedEvent(LicenseInfo licenseInfo)
        {
            LicenseInfo = licenseInfo;
        }

        public LicenseInfo LicenseInfo { get; }
    }
}
