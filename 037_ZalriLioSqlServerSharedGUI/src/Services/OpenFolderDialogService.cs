using System.Windows.Forms;

namespace ZalriLio.SqlServer.SharedGUI.Services
{
    /// <summary>
    /// The folder browser, opened at initialLocation with the title as its description.
    /// </summary>
    public class OpenFolderDialogService : IOpenFolderDialogService
    {
        public string AskForFolder(string initialLocation, string title)
        {
            using (var dialog = new FolderBrowserDialog { SelectedPath = initialLocation, Description = title })
                return dialog.ShowDialog() == DialogResult.OK ? dialog.SelectedPath : null;
        }
    }
}
