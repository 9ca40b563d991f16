/*
 * Opens the license management UI or resets the license status.
 */
namespace ZalriLio.SQLPrompt.CommonUI.Options
{
	public interface ILicensingUiController
	{
		void ShowManagementUi();
		void ResetLicenseStatus();
	}
}
