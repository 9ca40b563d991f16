using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Xunit;
using ZalriLio.LogRescue.Backup;
using ZalriLio.LogRescue.Grid;
using ZalriLio.LogRescue.UI;

namespace Backend.Tests
{
    /// <summary>
    /// LogRecovery's backup file chooser (job 2), laid out by its .resx, with files made here.
    /// </summary>
    public class LogRecoveryChooserTests
    {
        /// <summary>
        /// Job 2: the files the Add button takes go to the chooser's examiner; a tape-format backup
        /// is examined and selected, a file that is not a backup is examined and named as not a
        /// supported backup.
        /// </summary>
        [Fact]
        public void ChooserExaminesAddedFilesAndSelectsOnlyBackups()
        {
            string folder = Path.Combine(Path.GetTempPath(), "logrec-" + Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            string mtf = Path.Combine(folder, "log.trn");
            File.WriteAllBytes(mtf, Encoding.ASCII.GetBytes("TAPE and the rest of the media header"));
            string script = Path.Combine(folder, "notes.sql");
            File.WriteAllText(script, "SELECT 1 -- a script, not a backup");

            using (var form = new Form())
            using (var chooser = new BackupFileChooser())
            {
                form.Controls.Add(chooser);
                form.Show();
                BackupFiles files = chooser.GetBackupFiles();
                files.Add(new BackupFile(mtf));
                files.Add(new BackupFile(script));
                // What add_Click does once its file dialog returns: the new files to the examiner.
                var examiner = (BackupFileExaminer)typeof(BackupFileChooser)
                    .GetField("m_Examiner", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(chooser);
                examiner.Examine(files);

                DateTime until = DateTime.Now.AddSeconds(10);
                while ((!files[0].IsSelected || examiner.Pending > 0) && DateTime.Now < until)
                {
                    Application.DoEvents();
                }
                Application.DoEvents();

                Assert.True(files[0].IsExamined && files[0].IsMTF);
                Assert.True(files[0].IsSelected);
                Assert.True(files[1].IsExamined);
                Assert.False(files[1].IsValidBackup);

                // The backup column's renderer names what each examined file is.
                var cell = new GetCellEventArgs(null, 1) { Value = files[1] };
                using (var bitmap = new Bitmap(300, 20))
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    new BackupFileCellRenderer().RenderCell(null, new RowInfo(1, 0, 0, false), g, new Rectangle(0, 0, 300, 20), false, cell, new GetCellInfoEventArgs(null, 1));
                }
                Assert.Equal("Not a supported backup file", cell.Value);

                // The chooser's grid shows each added file under its File and Type columns.
                var grid = (LightweightGrid)typeof(BackupFileChooser)
                    .GetField("m_Grid", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(chooser);
                var shown = new System.Collections.Generic.List<string>();
                grid.GetCell += (s, e) => shown.Add(e.Column.Text + ": " + e.Value);
                grid.Refresh();
                Assert.Contains("File: " + script, shown);
                Assert.Contains("Type: " + mtf, shown);
            }
        }

        /// <summary>
        /// Job 2, the passwords: the password panel lists the encrypted backups; Apply stays off
        /// while the password is blank, then sets it on the ticked backup.
        /// </summary>
        [Fact]
        public void PasswordPanelSetsThePasswordOfTheTickedBackup()
        {
            string folder = Path.Combine(Path.GetTempPath(), "logrec-" + Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            byte[] block = new byte[512];
            Encoding.ASCII.GetBytes("SSBE").CopyTo(block, 508);
            block[506] = 0x01;
            string sqb = Path.Combine(folder, "orders.sqb");
            File.WriteAllBytes(sqb, block);
            var backup = new BackupFile(sqb);
            backup.Examine();
            var files = new BackupFiles();
            files.Add(backup);

            using (var form = new Form())
            using (var panel = new BackupFilePasswordControl())
            {
                form.Controls.Add(panel);
                form.Show();
                panel.Files = files;
                var grid = (LightweightGrid)panel.Controls.Find("m_Grid", true)[0];
                var password = (TextBox)panel.Controls.Find("m_Password", true)[0];
                var apply = (Button)panel.Controls.Find("m_Apply", true)[0];
                Assert.Equal(1, grid.VisibleRowCount);

                // The button follows each tick (and key release in the box).
                password.Text = "   ";
                grid.SetChecked(0, true);
                Assert.False(apply.Enabled);
                Assert.False(panel.AllPasswordsSet);

                password.Text = "s3cret";
                grid.SetChecked(0, true);
                Assert.True(apply.Enabled);
                apply.PerformClick();
                Assert.Equal("s3cret", backup.Password);
                Assert.True(panel.AllPasswordsSet);
            }
        }
    }
}
