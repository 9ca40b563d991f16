/*
 * Describes a backup or restore operation and groups BackupTypes values into families whose first
 * member is the primary type. The static helpers search g_PrimaryBackupTypes group by group. A
 * value maps to the first group that contains it, and any value found in no group throws
 * InvalidOperationException.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.SQLBackup.Engine
{
    public class BackupType
    {
        /// <summary>
        /// Each inner array is one family, and element 0 is what GetPrimaryBackupType returns. For
        /// example, Partial maps to Full, PartialDifferential maps to Differential, and
        /// TransactionLog maps to itself.
        /// </summary>
        private static readonly BackupTypes[][] g_PrimaryBackupTypes = {
            new [] { BackupTypes.Full, BackupTypes.Partial },
            new [] { BackupTypes.Differential, BackupTypes.PartialDifferential },
            new [] { BackupTypes.TransactionLog },
            new [] { BackupTypes.FileGroup },
            new [] { BackupTypes.FileGroupDifferential },
            new [] { BackupTypes.RestoreFileList },
            new [] { BackupTypes.RestoreHeader },
            new [] { BackupTypes.Verify },
            new [] { BackupTypes.Test },
            new [] { BackupTypes.Convert },
            new [] { BackupTypes.All }, //All always need to be last
        };

        private readonly bool m_isBackup;

        private readonly BackupTypes m_type;

        public BackupType(bool isBackup, BackupTypes type)
        {
            m_isBackup = isBackup;
            m_type = type;
        }

        public bool IsBackup => m_isBackup;

        /// <summary>
        /// This is only the negation of IsBackup, so an instance is always exactly one of the two.
        /// </summary>
        public bool IsRestore => !m_isBackup;

        public BackupTypes Type => m_type;

        public static BackupTypes GetPrimaryBackupType(BackupTypes backupType)
        {
            foreach (var types in g_PrimaryBackupTypes)
            {
                foreach (var type in types)
                {
                    if (backupType == type)
                    {
                        return types[0];
                    }
                }
            }
            throw new InvalidOperationException($"Backup type {backupType.ToString()} not recognised");
        }

        /// <summary>
        /// Returns the table's own array, not a copy, so changing the result changes later lookups.
        /// Asking for Differential gives {Differential, PartialDifferential}.
        /// </summary>
        public static BackupTypes[] GetRelatedBackupTypes(BackupTypes backupType)
        {
            foreach (var types in g_PrimaryBackupTypes)
            {
                foreach (var type in types)
                {
                    if (backupType == type)
                    {
                        return types;
                    }
                }
            }
            throw new InvalidOperationException($"Backup type {backupType.ToString()} not recognised");
        }

        /// <summary>
        /// Compares families, not exact types. Asking for Partial is true if any file is Full or
        /// Partial. An empty list gives false, and a file with an unlisted type throws if it is
        /// reached before a match.
        /// </summary>
        public static bool ListContainsPrimaryBackupType(BackupTypes backupType, IEnumerable<BackupFile> backupFiles)
        {
            backupType = GetPrimaryBackupType(backupType);
            foreach (var backupFile in backupFiles)
            {
                if (GetPrimaryBackupType(backupFile.BackupType) == backupType)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
