namespace ZalriLio.SqlServer.SharedGUI.Services
{
    /// <summary>
    /// Used to prompt the user to select a folder for something.
    /// </summary>
    public interface IOpenFolderDialogService
    {
        /// <summary>
        /// Ask the user for a folder.
        /// </summary>
        /// <returns>Path to the folder or null if the user cancels</returns>
        string AskForFolder(string initialLocation, string title);
    }
}
