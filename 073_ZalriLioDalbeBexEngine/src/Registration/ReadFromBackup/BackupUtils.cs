using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ZalriLio.BackupReaderInterfaces;
using ZalriLio.DalbeBex.Engine.SmartAssembly;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromBackup
{
    /// <summary>
    /// Helpers for reading backup files through an ADO.NET style connection string.
    /// </summary>
    public static class BackupUtils
    {
        /// <summary>
        /// Make an ADO.NET compatible connection string for the given backup set and file
        /// </summary>
        /// <param name="filePaths">Backup file path to use in connection string (must not be null)</param>
        /// <param name="passwords">List of passwords</param>
        /// <param name="backupSet">Backup set to use (or null to use first set in file)</param>
        /// <param name="ignoreWrongPasswords">If there is a collection of files, should we ignore wrong passwords</param>
        /// <returns>Connection string</returns>
        [DoNotCaptureVariables]
        internal static string MakeConnectionString(ICollection<string> filePaths, ICollection<string> passwords, IBackupSet backupSet, bool ignoreWrongPasswords)
        {
            if (filePaths == null || filePaths.Count == 0)
            {
                throw new InvalidOperationException("No backup file path given");
            }

            var sb = new StringBuilder();
            bool first = true;
            // All files share one quoted AttachFilename value separated by semicolons, for example
            // AttachFilename="a.bak;b.bak".
            sb.Append("AttachFilename=\"");
            foreach (string filePath in filePaths)
            {
                // Every file is checked before use, so one missing file fails the whole call.
                if (!File.Exists(filePath))
                {
                    throw new FileNotFoundException(String.Format("Backup file '{0}' not found", filePath), filePath);
                }

                if (!first)
                {
                    sb.Append(";");
                }
                sb.Append(filePath);
                first = false;


            }
            // If the backup set is null, it will default to the first backup set in the file
            if (backupSet != null)
            {
                // The chosen set is picked by its LSN range, appended after the last path as
                // [first+last].
                sb.Append("[");
                sb.Append(backupSet.FirstLsn);
                sb.Append("+");
                sb.Append(backupSet.LastLsn);
                sb.Append("]");
            }
            sb.Append("\"");

            if (passwords != null && passwords.Count > 0)
            {
                // Passwords are matched to files by position, so the counts must be equal.
                if (filePaths.Count != passwords.Count)
                {
                    throw new ArgumentException("Number of files and number of passwords do not match");
                }
                first = true;
                sb.Append(";Password=\"");
                foreach (string password in passwords)
                {
                    if (!first)
                    {
                        sb.Append(";");
                    }

                    // An empty password leaves an empty slot, for example "p1;;p3", keeping later
                    // positions aligned.
                    if (password.Length > 0)
                    {
                        sb.Append((EscapePassword(password)));
                    }

                    first = false;
                }
                sb.Append("\"");
            }

            if (ignoreWrongPasswords)
            {
                sb.Append(";IgnoreWrongPasswords=\"1\"");
            }

            return sb.ToString();
        }

        [DoNotCaptureVariables]
        private static string EscapePassword(string password)
        {
            // Backslash is escaped first so the backslashes added for ';' and '"' are not doubled
            // again; "a;b" becomes "a\;b".
            return password.Replace("\\", "\\\\").Replace(";", "\\;").Replace("\"", "\\\"");
        }
    }
}
