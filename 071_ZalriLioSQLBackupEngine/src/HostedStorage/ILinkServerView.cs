/*
 * Lets linking logic drive a view through message text, status icons, error boxes, enabling of
 * user input and the link button, and a changes-ready signal.
 */
namespace ZalriLio.SQLBackup.Engine.HostedStorage
{
    public interface ILinkServerView
    {
        void SetMessage(string message);
        void ShowErrorIcon();
        void ShowSuccessIcon();
        void ShowBusyIcon();
        void ShowNotLinkedIcon();
        void MessageBoxError(string message, string title);
        void EnableHostedStorageFeature(bool enabled, string reason);
        void EnableUserTextBoxInput(bool enabled);
        void EnableLinkButton(bool enabled);
        void ChangesReady();
    }
}
