/*
 * User interaction contract: a yes/no confirmation, an error message, and open and save file
 * pickers limited to one extension, each returning a path string.
 */
namespace ZalriLio.SQLPrompt.CommonUI.Utils {
    public interface IInteractionService {
        bool Confirm(string title, string message);
        void ShowError(string title, string message);
        string SelectFileToLoad(string initialDirectory, string extension, string extensionDescription);
        string SelectFileToSave(string initialDirectory, string extension, string extensionDescription);
    }
}
