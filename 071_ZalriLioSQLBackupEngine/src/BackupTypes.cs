/*
 * Kinds of backup or restore operation, with Unknown fixed at zero so a default value means unset.
 */
using System;

namespace ZalriLio.SQLBackup.Engine
{
    public enum BackupTypes
    {
        Unknown = 0,
        Full,
        Differential,
        TransactionLog,
        FileGroup,
        FileGroupDifferential,
        Partial,
        PartialDifferential,
        RestoreFileList,
        RestoreHeader,
        Verify,
        Convert,
        All,
        Test
    }
}
