using ZalriLio.SQLSourceControl.UI.Services.Models;

namespace ZalriLio.SQLSourceControl.UI.Services.Licensing
{
    /// <summary>
    /// A licence provider that keeps the last licence state; a forced check reads it again.
    /// </summary>
    public interface ICachingLicenseProvider : ILicenseProvider
    {
        LicenseInfo GetLicense(bool forceCheck);
    }
}
