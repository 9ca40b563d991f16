extern alias LogRecoveryProgram;
using System;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Xunit;
using ZalriLio.LogRescue.Backup;
using ZalriLio.LogRescue.Grid;
using ZalriLio.LogRescue.UI;
using ZalriLio.BackupReader.SqbReader;
using BackupFilesDialog = LogRecoveryProgram::LogRecovery.BackupFilesDialog;

namespace Backend.Tests
{
    /// <summary>
    /// LogRecovery's backup file chooser, laid out by its .resx, with files made here.
    /// </summary>
    public class LogRecoveryChooserTests
    {
        /// <summary>
        /// The files the Add button takes go to the chooser's examiner; a tape-format backup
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
        /// The passwords, in the program's Backup Files dialog: an encrypted SQB backup made here
        /// is examined by the chooser and listed in the password panel; Apply stays off while the
        /// password is blank; a wrong password is set, the converter refuses it and the panel's row
        /// holds why; the right one converts the backup to its native stream.
        /// </summary>
        [Fact]
        public void WrongPasswordIsReportedAndTheRightOneConvertsTheBackup()
        {
            string folder = Path.Combine(Path.GetTempPath(), "logrec-" + Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            string sqb = Path.Combine(folder, "orders.sqb");
            byte[] payload = Encoding.ASCII.GetBytes("TAPE log backup of Sales " + new string('x', 3000));
            WriteEncryptedSqb(sqb, payload, "s3cret");

            using (var dialog = new BackupFilesDialog())
            {
                dialog.Show();
                var backup = new BackupFile(sqb);
                dialog.Chooser.GetBackupFiles().Add(backup);
                var examiner = (BackupFileExaminer)typeof(BackupFileChooser)
                    .GetField("m_Examiner", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog.Chooser);
                examiner.Examine(backup);
                DateTime until = DateTime.Now.AddSeconds(10);
                while (dialog.Passwords.Files.Count == 0 && DateTime.Now < until)
                {
                    Application.DoEvents();
                }
                Assert.True(backup.IsEncrypted);
                Assert.Same(backup, dialog.Passwords.Files[0]);

                var grid = (LightweightGrid)dialog.Passwords.Controls.Find("m_Grid", true)[0];
                var password = (TextBox)dialog.Passwords.Controls.Find("m_Password", true)[0];
                var apply = (Button)dialog.Passwords.Controls.Find("m_Apply", true)[0];
                password.Text = "   ";
                grid.SetChecked(0, true);
                Assert.False(apply.Enabled);

                password.Text = "wrong";
                grid.SetChecked(0, true);
                apply.PerformClick();
                Assert.Contains("Incorrect SQB password", backup.LastError.Message);
                Assert.False(backup.IsExtracted);
                Assert.False(dialog.Passwords.AllPasswordsSet);

                password.Text = "s3cret";
                apply.PerformClick();
                Assert.Null(backup.LastError);
                Assert.Equal(payload, File.ReadAllBytes(backup.ExtractedFilename));
                Assert.True(dialog.Passwords.AllPasswordsSet);
            }
        }

        /// <summary>
        /// An SQB file in the 512-byte header layout, its header and one zlib extent encrypted in
        /// Enc256v3 mode (020's reader, which the converter stand-in reads it with).
        /// </summary>
        private static void WriteEncryptedSqb(string path, byte[] payload, string password)
        {
            byte[] header = new byte[512];
            header[0] = 4;
            Encoding.ASCII.GetBytes("SSBE").CopyTo(header, 1);
            header[5] = 2;                                            // major version
            BitConverter.GetBytes((long)payload.Length).CopyTo(header, 9);
            header[505] = 2;                                          // zlib
            header[506] = 2;                                          // log backup
            header[507] = 4;
            Encoding.ASCII.GetBytes("SSBE").CopyTo(header, 508);
            byte[] key, counter;
            AES.GetKeys(password, null, out key, out counter, TVDIEncryptionMode.Enc256v3);
            AES.DecryptBlock(header, 0, 506, key, new byte[AES.AESBlockSizeInBytes]);

            var zlib = new MemoryStream();
            zlib.WriteByte(0x78); zlib.WriteByte(0x9C);
            using (var deflate = new DeflateStream(zlib, CompressionMode.Compress, true)) deflate.Write(payload, 0, payload.Length);
            zlib.Write(new byte[4], 0, 4);                            // adler32, not checked by the reader
            byte[] extent = zlib.ToArray();
            AES.DecryptBlock(extent, 0, extent.Length, key, counter);
            using (FileStream fs = File.Create(path))
            {
                fs.Write(header, 0, header.Length);
                fs.Write(BitConverter.GetBytes(extent.Length), 0, 4);
                fs.Write(extent, 0, extent.Length);
                fs.Write(BitConverter.GetBytes(0), 0, 4);
            }
        }
    }
}
