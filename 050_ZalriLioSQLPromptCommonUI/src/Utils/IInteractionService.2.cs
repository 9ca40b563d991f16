/*
 * Asks the user to confirm, shows errors, and picks a file to load or save from an initial
 * directory and a single extension.
 */
namespace ZalriLio.SQLPrompt.CommonUI.Utils
{
    public interface IInteractionService
    {
        bool Confirm(string title, string message);

        void ShowError(string title, string message);

        string SelectFileToLoad(string initialDirectory, string extension, string extensionDescription);

        string SelectFileToSave(string initialDirectory, string extension, string extensionDescription);
    }
}
