using ZalriLio.SQLSourceControl.UI.Services.Models;

namespace ZalriLio.SQLSourceControl.CommonUI.Web.TaskControllers
{
    /// <summary>
    /// The setup tab's actions (written from SetupTaskController, which the run-time module binds
    /// to it).
    /// </summary>
    internal interface ISetupTaskController
    {
        void LaunchUnlinkDialog();
        void LaunchLinkDialog(SrcCSystem selectedVcsSystem);
        void OpenTransientLocation();
        void OpenWorkingBaseLocation();
        void LaunchFilterDialog();
        void LaunchStaticDataDialog();
        void ShowComparisonOptionsDialog();
    }
}
