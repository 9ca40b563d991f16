/*
 * Shows the check-for-updates popup for an update facade and its update info model.
 */
using ZalriLio.SQLPrompt.CommonUI.CheckForUpdates.Models;
using ZalriLio.Update.Client;

namespace ZalriLio.SQLPrompt.CommonUI.TaskExecuter
{
	public interface IUpdaterPositioner
	{
		void ShowCheckForUpdatePopup(UpdateFacade updateFacade, UpdateInfo model);
	}
}
