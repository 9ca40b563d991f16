using ZalriLio.SQLSourceControl.UI.Services.Models;

namespace ZalriLio.SQLSourceControl.UI.Services.Licensing
{
    /// <summary>
    /// Gives the licence state the licensing client reports.
    /// </summary>
    public interface ILicenseProvider
    {
        LicenseInfo GetLicense();
    }
}
