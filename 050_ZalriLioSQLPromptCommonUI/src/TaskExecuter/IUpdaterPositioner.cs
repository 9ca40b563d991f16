/*
 * Shows the check-for-update popup from an update facade and update info.
 */
using ZalriLio.SQLPrompt.CommonUI.CheckForUpdates.Models;
using ZalriLio.Update.Client;

namespace ZalriLio.SQLPrompt.CommonUI.TaskExecuter {
    public interface IUpdaterPositioner {
        void ShowCheckForUpdatePopup(UpdateFacade updateFacade, UpdateInfo model);
    }
}
