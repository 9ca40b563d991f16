/*
 * Result of checking a backup file: good, good but with a wrong password, or one of several
 * failure reasons.
 */
namespace ZalriLio.SQLBackup.Engine
{
    public enum BackupFileStatus
    {
        Unknown,
        Good,
        GoodButWrongPassword,
        DoesNotExist,
        CannotAccessFile,
        NotValidBackup,
        CouldNotRetrieveInformation,
        NoFileGroupInformation,
        DatabaseVersionMismatch,
        FileFormatMismatch,
        GeneralError
    }
}
