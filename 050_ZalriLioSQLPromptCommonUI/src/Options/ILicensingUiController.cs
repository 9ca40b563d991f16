/*
 * Contract with one method that shows the licensing management UI.
 */
namespace ZalriLio.SQLPrompt.CommonUI.Options {
    public interface ILicensingUiController {
        void ShowManagementUi();
    }
}
