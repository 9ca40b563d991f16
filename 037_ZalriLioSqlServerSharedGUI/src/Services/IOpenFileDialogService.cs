using System.Collections.Generic;

namespace ZalriLio.SqlServer.SharedGUI.Services
{
    /// <summary>
    /// Interface for providing an open file dialog.
    /// </summary>
    public interface IOpenFileDialogService
    {
        /// <summary>
        /// filter uses the file dialog format, for example "SQL files|*.sql".
        /// </summary>
        string AskForFile(string initialDirectory, string filter, string title);

        /// <summary>
        /// Multi-select form. It returns every chosen path.
        /// </summary>
        IEnumerable<string> AskForFiles(string initialDirectory, string filter, string title);
    }
}
