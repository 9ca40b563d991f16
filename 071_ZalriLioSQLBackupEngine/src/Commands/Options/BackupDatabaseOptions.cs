using System;
using ZalriLio.SQLBackup.Engine.Commands;

namespace ZalriLio.SQLBackup.Engine.Commands.Options
{
    /// <summary>
    /// Specifies how existing files should be erased or overwritten.
    /// </summary>
    [Flags]
    public enum FileOptionFlags
    {
        /// <summary>
        /// Do not change anything about the files.
        /// </summary>
        None = 0,
        /// <summary>
        /// Each option is its own bit, so options combine with bitwise OR and All is their union.
        /// </summary>
        EraseFilesInSecondary = (1 << 0),
        DoNotEraseArchiveFiles = (1 << 1),
        OverwriteExistingInSecondary = (1 << 2),
        /// <summary>
        /// All of the above options.
        /// </summary>
        All = (EraseFilesInSecondary | DoNotEraseArchiveFiles | OverwriteExistingInSecondary)
    }

    /// <summary>
    /// This defines whether the database is checked after the backup.
    /// </summary>
    public enum DBCCCheckOption
    {
        /// <summary>
        /// No check will be performed.
        /// </summary>
        None,
        /// <summary>
        /// A DBCC CHECKDB command is executed.
        /// </summary>
        DBCCCheckDB,
    }

    /// <summary>
    /// This defines the suboptions for the DBCC checkdb call. These options are more fully described in
    /// SQL Server books online.
    /// </summary>
    [Flags]
    public enum DBCCCheckSubOptions
    {
        /// <summary>
        /// No sub options will be used in the DBCC commands.
        /// </summary>
        None = 0,
        /// <summary>
        /// Each sub-option is a separate bit; None leaves every DBCC sub-option off.
        /// </summary>
        NO_INFOMSGS = (1 << 0),
        ALL_ERRORMSGS = (1 << 1),
        TABLOCK = (1 << 2),
        DATA_PURITY = (1 << 3),
        PHYSICAL_ONLY = (1 << 4),
        EXTENDED_LOGICAL_CHECKS = (1 << 5)
    }

    /// <summary>
    /// Chooses when the drop runs: never, only after success, or every time.
    /// </summary>
    public enum DropOption
    {
        Never = 0,
        OnSuccess,
        Always
    }

    /// <summary>
    /// None is zero, so an unset value means no latest selection.
    /// </summary>
    public enum Latest
    {
        None = 0,
        Full,
        All
    }


    public enum WriteMode
    {
        /// <summary>
        /// Explicit values, so the stored numbers stay stable if members are reordered.
        /// </summary>
        Write=0,
        NoWrite=1,
        NoCompressWrite=2
    }
    /// <summary>
    /// The KeySize, is the key length used in the encryption call.
    /// </summary>
    public enum KeySize
    {
        /// <summary>
        /// Use 128-bit keys.
        /// </summary>
        KeySize128=128,
        /// <summary>
        /// Use 256-bit keys.
        /// </summary>
        KeySize256=256
    }

}
