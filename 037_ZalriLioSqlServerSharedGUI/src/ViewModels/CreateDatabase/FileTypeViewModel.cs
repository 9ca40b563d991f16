/*
 * Pairs a file type option with the name shown for it. The create-database view model keeps one
 * instance per option and reuses it for every file.
 */
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.CreateDatabase
{
    public class FileTypeViewModel
    {
        public FileTypeViewModel(DatabaseFile.FileTypeOption fileTypeOption, string name)
        {
            FileTypeOption = fileTypeOption;
            Name = name;
        }

        public DatabaseFile.FileTypeOption FileTypeOption { get; }
        public string Name { get; }
    }
}
