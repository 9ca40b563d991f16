using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ZalriLio.LogRescue.Backup;

namespace LogRecovery
{
    /// <summary>
    /// File > Backup Files (in no file: written from its parts' callers): 067's backup file chooser and,
    /// below it, the password panel listing the chosen encrypted SQB backups
    /// (BackupFiles.GetPasswordProtectedFiles). Apply sets the typed password on the ticked backups; once each
    /// chosen encrypted backup has one (BackupFiles.AreAllPasswordsSet), they are converted with their passwords (066's SqbFileExtractor, which runs
    /// sqb2mtf), and one its password does not open shows the converter's error in the panel.
    /// </summary>
    internal class BackupFilesDialog : Form
    {
        internal readonly BackupFileChooser Chooser = new BackupFileChooser();
        internal readonly BackupFilePasswordControl Passwords = new BackupFilePasswordControl();

        public BackupFilesDialog()
        {
            Text = "Backup Files";
            ClientSize = new Size(560, 460);
            Chooser.Dock = DockStyle.Fill;
            Passwords.Dock = DockStyle.Bottom;
            Passwords.Height = 170;
            Controls.Add(Chooser);
            Controls.Add(Passwords);
            EventHandler listEncrypted = delegate { Passwords.Files = Chooser.GetBackupFiles().GetPasswordProtectedFiles(); };
            Chooser.AddSelectionChanged(listEncrypted);
            Chooser.AddFilesChanged(listEncrypted);
            Passwords.StateChanged += delegate { if (Passwords.Files.AreAllPasswordsSet) ExtractPasswordProtected(); };
        }

        /// <summary>
        /// Converts the encrypted backups not yet converted; the converter is looked for beside the
        /// program first, as Windows does when it starts a program by name.
        /// </summary>
        private void ExtractPasswordProtected()
        {
            string path = Environment.GetEnvironmentVariable("PATH") ?? "";
            if (!path.StartsWith(AppDomain.CurrentDomain.BaseDirectory))
            {
                Environment.SetEnvironmentVariable("PATH", AppDomain.CurrentDomain.BaseDirectory + Path.PathSeparator + path);
            }
            Cursor = Cursors.WaitCursor;
            try
            {
                new SqbFileExtractor(Passwords.Files).ExtractAll();
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }
    }
}
