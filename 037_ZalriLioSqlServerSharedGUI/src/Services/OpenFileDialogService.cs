using System.Collections.Generic;
using System.Windows.Forms;

namespace ZalriLio.SqlServer.SharedGUI.Services
{
    /// <summary>
    /// The open file dialog. A cancelled dialog gives null (one file) or no paths (several).
    /// </summary>
    public class OpenFileDialogService : IOpenFileDialogService
    {
        public string AskForFile(string initialDirectory, string filter, string title)
        {
            using (var dialog = MakeDialog(initialDirectory, filter, title, false))
                return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : null;
        }

        public IEnumerable<string> AskForFiles(string initialDirectory, string filter, string title)
        {
            using (var dialog = MakeDialog(initialDirectory, filter, title, true))
                return dialog.ShowDialog() == DialogResult.OK ? dialog.FileNames : new string[0];
        }

        private static OpenFileDialog MakeDialog(string initialDirectory, string filter, string title, bool multiselect)
        {
            return new OpenFileDialog { InitialDirectory = initialDirectory, Filter = filter, Title = title, Multiselect = multiselect };
        }
    }
}
