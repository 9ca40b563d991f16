// Stands in for Ookii.Dialogs.Wpf's VistaOpenFileDialog and VistaSaveFileDialog (not served here):
// the plain Windows Forms file dialogs; ShowDialog gives true for OK, false otherwise, and FileOk
// can cancel the choice to keep the dialog open.
using System.ComponentModel;
using System.Windows.Forms;

namespace Ookii.Dialogs.Wpf
{
    public abstract class VistaFileDialog
    {
        private readonly FileDialog _dialog;

        protected VistaFileDialog(FileDialog dialog)
        {
            _dialog = dialog;
            _dialog.FileOk += (s, e) => FileOk?.Invoke(this, e);
        }

        public event CancelEventHandler FileOk;

        public string DefaultExt { get => _dialog.DefaultExt; set => _dialog.DefaultExt = value; }

        public string Filter { get => _dialog.Filter; set => _dialog.Filter = value; }

        public string InitialDirectory { get => _dialog.InitialDirectory; set => _dialog.InitialDirectory = value; }

        public bool CheckFileExists { get => _dialog.CheckFileExists; set => _dialog.CheckFileExists = value; }

        public bool AddExtension { get => _dialog.AddExtension; set => _dialog.AddExtension = value; }

        public string FileName { get => _dialog.FileName; set => _dialog.FileName = value; }

        public bool? ShowDialog() => _dialog.ShowDialog() == DialogResult.OK;
    }

    public sealed class VistaOpenFileDialog : VistaFileDialog
    {
        private readonly OpenFileDialog _open;

        public VistaOpenFileDialog() : this(new OpenFileDialog()) { }

        private VistaOpenFileDialog(OpenFileDialog dialog) : base(dialog) { _open = dialog; }

        public bool Multiselect { get => _open.Multiselect; set => _open.Multiselect = value; }
    }

    public sealed class VistaSaveFileDialog : VistaFileDialog
    {
        private readonly SaveFileDialog _save;

        public VistaSaveFileDialog() : this(new SaveFileDialog()) { }

        private VistaSaveFileDialog(SaveFileDialog dialog) : base(dialog) { _save = dialog; }

        public bool OverwritePrompt { get => _save.OverwritePrompt; set => _save.OverwritePrompt = value; }
    }
}
