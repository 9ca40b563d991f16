using System.Collections.Generic;
using ZalriLio.BackupReaderInterfaces;
using ZalriLio.Shared.SQL.BackupReaderInterfaces;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.Utils.SmartAssembly;
using ZalriLio.DalbeBex.Engine.DatabaseCollaborators;

namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
	/// <summary>
	/// A database representation build from a backup file.
	/// </summary>
	public interface IBackupSetDatabase: IDatabase
	{
		/// <summary>
		/// Reads information from the backup files given to work out which backup files are mine for a particular database.
		/// </summary>
		/// <param name="filePaths">List of backup files, potentially including backup files for other databases, including backup files for multiple (potentially conflicting) master keys.</param>
		/// <returns>List of backup files that I can open </returns>
		IList<IBackupSet> GetBackupSets(IList<string> filePaths);

        /// <summary>
        /// Overload taking passwords; the attribute keeps variable values, including passwords, out
        /// of captured error reports.
        /// </summary>
        [DoNotCaptureVariables]
        IList<IBackupSet> GetBackupSets(IList<string> filePaths, IList<string> passwords);

	    /// <summary>
        /// A Read-only connection to the backup files.
	    /// </summary>
        IBackupConnection BackupConnection { get; }

	    /// <summary>
	    /// If true, going from wrong password to empty password across backup sets
        /// or files will be treated as if that backup set has no password.
	    /// </summary>
        /// <remarks>
        /// For compatibility with Compatibility V1 API which will always guess.
        /// </remarks>
        bool IgnoreWrongPasswords { get; set; }

		/// <summary>
		/// Releases the backup connection; call when done reading backup sets.
		/// </summary>
		void Close();
	}
}
