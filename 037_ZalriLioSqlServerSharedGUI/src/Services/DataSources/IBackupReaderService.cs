/*
 * Reads backup sets from files, finds which files need a password, and checks a password against
 * one file, all asynchronously.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using ZalriLio.SqlServer.ConnectionControl.SmartAssembly;

namespace ZalriLio.SqlServer.SharedGUI.Services.DataSources
{
    /// <summary>
    /// Classifies a file as a full, differential or partial backup, a backup of the wrong type, not
    /// a backup, or an error.
    /// </summary>
    public enum BackupSetType
    {
        FullBackup,
        DiffBackup,
        NotABackup,
        PartialBackup,
        WrongTypeOfBackup,
        Error
    }

    public interface IBackupReaderService
    {
        Task<IEnumerable<BackupSet>> ReadBackupSets(IEnumerable<FileWithPassword> filePaths);

        Task<IEnumerable<FileWithPassword>> GetFilesThatNeedPassword(IEnumerable<FileWithPassword> filePaths);

        /// <summary>
        /// The password is passed as a RedactedString rather than a plain string.
        /// </summary>
        Task<bool> PasswordIsValidFor(string filePath, RedactedString password);

    }
}
