// Stands in for Ookii.Dialogs' VistaFolderBrowserDialog (Windows Forms, not served here): the plain
// FolderBrowserDialog, its description shown as given.
using System;
using System.Windows.Forms;

namespace Ookii.Dialogs
{
    public sealed class VistaFolderBrowserDialog : IDisposable
    {
        private readonly FolderBrowserDialog _dialog = new FolderBrowserDialog();

        public bool UseDescriptionForTitle { get; set; }

        public string Description
        {
            get => _dialog.Description;
            set => _dialog.Description = value;
        }

        public bool ShowNewFolderButton
        {
            get => _dialog.ShowNewFolderButton;
            set => _dialog.ShowNewFolderButton = value;
        }

        public string SelectedPath
        {
            get => _dialog.SelectedPath;
            set => _dialog.SelectedPath = value;
        }

        public DialogResult ShowDialog() => _dialog.ShowDialog();

        public DialogResult ShowDialog(IWin32Window owner) => _dialog.ShowDialog(owner);

        public void Dispose() => _dialog.Dispose();
    }
}
