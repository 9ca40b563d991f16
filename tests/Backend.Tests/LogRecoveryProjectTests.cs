using System.IO;
using System.Text;
using Xunit;
using ZalriLio.LogRescue.Backup;
using ZalriLio.LogRescue.Engine;
using ZalriLio.LogRescue.Project;

namespace Backend.Tests
{
    /// <summary>
    /// LogRecovery's backup files and recovery projects, on files made here.
    /// </summary>
    public class LogRecoveryProjectTests
    {
        private static string Folder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "logrec-" + Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// An encrypted compressed backup: the SQB signature at byte 508, a known format at 506,
        /// and no plain signature at byte 1.
        /// </summary>
        private static string EncryptedSqb(string folder)
        {
            byte[] block = new byte[512];
            Encoding.ASCII.GetBytes("SSBE").CopyTo(block, 508);
            block[506] = 0x01;
            string file = Path.Combine(folder, "orders.sqb");
            File.WriteAllBytes(file, block);
            return file;
        }

        /// <summary>
        /// A tape-format log backup and an encrypted compressed one are valid backups, only
        /// the encrypted one takes a password, and a file that is not a backup is refused.
        /// </summary>
        [Fact]
        public void BackupFilesAreExaminedAndOnlyEncryptedOnesTakeAPassword()
        {
            string folder = Folder();
            string mtf = Path.Combine(folder, "log.trn");
            File.WriteAllBytes(mtf, Encoding.ASCII.GetBytes("TAPE and the rest of the media header"));
            string script = Path.Combine(folder, "notes.sql");
            File.WriteAllText(script, "SELECT 1 -- a script, not a backup");

            BackupFile sqbFile = new BackupFile(EncryptedSqb(folder));
            BackupFile mtfFile = new BackupFile(mtf);
            BackupFile scriptFile = new BackupFile(script);
            sqbFile.Examine();
            mtfFile.Examine();
            scriptFile.Examine();

            Assert.True(sqbFile.IsSQB && sqbFile.IsEncrypted);
            sqbFile.Password = "s3cret";
            Assert.True(sqbFile.IsPasswordSet);
            Assert.True(mtfFile.IsMTF);
            Assert.Throws<BackupFileFormatException>(() => mtfFile.Password = "x");
            Assert.False(scriptFile.IsValidBackup);
            Assert.Throws<InvalidBackupFileException>(() => scriptFile.IsEncrypted);
        }

        /// <summary>
        /// As the main window's Save and Open run it (ProjectFileService): a project saved
        /// under its file name loads back with its connection and backup files, and the backup
        /// password only when the project keeps backup passwords.
        /// </summary>
        [Fact]
        public void ProjectSavedToDiskLoadsBackWithItsBackupFilesAndPasswords()
        {
            string folder = Folder();
            BackupFile backup = new BackupFile(EncryptedSqb(folder));
            backup.Examine();
            backup.Password = "s3cret";
            RecoveryProject project = new RecoveryProject();
            project.ConnectionProperties = new ConnectionProperties("dbhost", "shop");
            project.BackupFiles.Add(backup);
            project.SaveBackupPasswords = true;
            string file = Path.Combine(folder, "shop.slr");
            project.Filename = file;
            Assert.True(ProjectFileService.SaveProject(null, project, "Save", false));

            RecoveryProject loaded = ProjectFileService.LoadProject(null, file);
            Assert.Equal(file, loaded.Filename);
            Assert.Equal("shop", loaded.ConnectionProperties.DatabaseName);
            Assert.Equal(1, loaded.BackupFiles.Count);
            loaded.BackupFiles[0].Examine();
            Assert.Equal("s3cret", loaded.BackupFiles[0].Password);
            Assert.DoesNotContain("s3cret", File.ReadAllText(file));

            loaded.SaveBackupPasswords = false;
            Assert.True(ProjectFileService.SaveProject(null, loaded, "Save", false));
            RecoveryProject reopened = ProjectFileService.LoadProject(null, file);
            reopened.BackupFiles[0].Examine();
            Assert.False(reopened.BackupFiles[0].IsPasswordSet);
        }
    }
}
