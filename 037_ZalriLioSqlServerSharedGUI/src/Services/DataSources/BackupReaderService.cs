/*
 * Reads backup files into BackupSet results and works out which files need a password.
 * ReadBackupSets sorts the input into three groups: files that fail a header check, files already
 * marked NeedsPassword, and the rest, which go to the engine on a Task.Factory.StartNew task.
 * Every file yields some result. GetFilesThatNeedPassword resolves only MightNeedPassword entries.
 * It treats a file as needing a password when it is an SQB file that rejects an empty password.
 */
using ZalriLio.BackupReader.SqbReader;
using ZalriLio.BackupReaderInterfaces;
using ZalriLio.DalbeBex.ASTParser;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.ReadFromBackup;
using ZalriLio.SqlServer.ConnectionControl.SmartAssembly;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;

namespace ZalriLio.SqlServer.SharedGUI.Services.DataSources
{
    public class BackupReaderService : IBackupReaderService
    {
        public async Task<IEnumerable<BackupSet>> ReadBackupSets(IEnumerable<FileWithPassword> filePaths)
        {
            var newFilePathsList = filePaths.ToList();

            // Both lists are taken from the full input, before anything is removed from it.
            var invalidBackupFiles = newFilePathsList.Where(nfp => !IsNativeOrSqbBackup(nfp.FilePath)).ToList();
            var backupFilesWhichNeedPassword = newFilePathsList.Where(nfp => nfp.State == FileWithPassword.PasswordState.NeedsPassword).ToList();

            newFilePathsList.RemoveAll(invalidBackupFiles.Contains);
            newFilePathsList.RemoveAll(backupFilesWhichNeedPassword.Contains);

            var invalidResults = invalidBackupFiles.Select(x => BackupSet.NotABackup(x.FilePath)).ToList();
            var passwordlessResults = backupFilesWhichNeedPassword.Select(x => BackupSet.Passwordless(x.FilePath)).ToList();

            IList<IBackupSet> backupSets = new List<IBackupSet>();
            if (newFilePathsList.Any())
            {
                try
                {
                    backupSets = await Task.Factory.StartNew(() => BackupSets(newFilePathsList));
                }
                catch (Exception e)
                {
                    // The engine reads all remaining files in one call, so one exception marks
                    // every one of them as an Error with the same message.
                    invalidResults.AddRange(newFilePathsList.Select(f => BackupSet.Error(f.FilePath, e.Message)).ToList());
                }
            }
            else
            {
                backupSets = new List<IBackupSet>();
            }

            // Result order: engine sets first, then NotABackup and Error entries, then
            // Passwordless placeholders for files still needing a password.
            return backupSets.Select(BackupSet.FromEngine).Concat(invalidResults).Concat(passwordlessResults).ToList();
        }

        public async Task<IEnumerable<FileWithPassword>> GetFilesThatNeedPassword(IEnumerable<FileWithPassword> filePaths)
        {
            // Task.WhenAll keeps the input order, so the n-th result belongs to the n-th file.
            return await Task.WhenAll(filePaths.Select(CheckPassword));
        }

        public async Task<bool> PasswordIsValidFor(string filePath, RedactedString password)
        {
            return await Task.Factory.StartNew(() => CheckPasswordInner(filePath, password));
        }

        [DoNotCaptureVariables]
        static IList<IBackupSet> BackupSets(List<FileWithPassword> newFilePathsList)
        {
            var filenameList = newFilePathsList.Select(x => x.FilePath).ToList();
            // A null password becomes an empty string, so the two lists stay the same length and
            // pair up by index.
            var passwords = newFilePathsList.Select(x => x.Password ?? "").ToList();
            return new BackupSetDatabase().GetBackupSets(filenameList, passwords);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DoNotCaptureVariables]
        static bool CheckPasswordInner(string filePath, RedactedString password)
        {
            // The password is unwrapped only here, at the call into SqbFile.
            return SqbFile.CheckPassword(filePath, password.UnredactedString());
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        static bool IsSqbFileInner(string file)
        {
            return File.Exists(file) && SqbFile.IsSqbFile(file);
        }

        static bool IsNativeOrSqbBackup(string file)
        {
            try
            {
                if (!File.Exists(file))
                {
                    return false;
                }

                if (IsSqbFileInner(file))
                {
                    return true;
                }

                // A file under 1024 bytes that is not SQB is rejected before any header is read.
                if (new FileInfo(file).Length < 1024)
                {
                    return false;
                }

                using (var fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    var header = new byte[8];

                    fs.Seek(0, SeekOrigin.Begin);
                    fs.Read(header, 0, 8);

                    // Only the first 4 header bytes are compared with TAPE, while MSSQLBAK needs
                    // all 8 bytes to match.
                    return Encoding.ASCII.GetString(header, 0, 4) == "TAPE" || Encoding.ASCII.GetString(header) == "MSSQLBAK";
                }
            }
            catch
            {
                // Any exception, such as a locked or unreadable file, counts as not a backup.
                return false;
            }
        }

        async Task<FileWithPassword> CheckPassword(FileWithPassword file)
        {
            switch (file.State)
            {
                case FileWithPassword.PasswordState.MightNeedPassword:
                    return (await NeedsPassword(file.FilePath)) ? FileWithPassword.NeedsPassword(file.FilePath) : FileWithPassword.DoesntNeedPassword(file.FilePath);
                default:
                    // Entries in any other state are returned as they are.
                    return file;
            }
        }

        private async Task<bool> NeedsPassword(string file)
        {
            var isSqbFile = await IsSqbFile(file);
            if (isSqbFile)
            {
                // Example: an SQB file that accepts the empty password does not need one, and one
                // that rejects it does. A non-SQB file never needs one.
                isSqbFile = !(await PasswordIsValidFor(file, new RedactedString("")));
            }            
            return isSqbFile;
        }

        private async Task<bool> IsSqbFile(string file)
        {
            return await Task.Factory.StartNew(() => IsSqbFileInner(file));
        }
    }
}
