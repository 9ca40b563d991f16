using ZalriLio.SQLSourceControl.UI.Services.Models;

namespace ZalriLio.SQLSourceControl.UI.Services.Licensing
{
    /// <summary>
    /// The licensing client as the add-in uses it: the licence state, and the licence management window.
    /// </summary>
    public interface ILicensingClientProxy
    {
        LicenseInfo GetLicense();

        void ShowManagementUi();
    }
}
