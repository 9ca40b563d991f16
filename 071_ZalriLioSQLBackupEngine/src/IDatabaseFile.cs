using System;

namespace ZalriLio.SQLBackup.Engine
{
    /// <summary>
    /// File metadata shown when choosing files for backup or restore.
    /// </summary>
    public interface IDatabaseFileDescription
    {
        String DisplayName { get; }
        String FileName { get; }
        IFileGroupDescription FileGroupDescription { get; }
        Double Size { get; }
        double MaxSize { get; }
        Boolean IsSelected { get; set; }

        // the name backup should use when backing up files. Usually the SQLServer returned filename,
        // but may also be a virtual filename or other arbitrary name. 
        String AlternateFileName { get; set; }
    }

    /// <summary>
    /// Adds the space, growth and ownership details that a live database file provides.
    /// </summary>
    public interface IDatabaseFile : IDatabaseFileDescription
    {
        Double AvailableSpace { get; }
        Double Growth { get; }
        Int32 GrowthType { get; }
        Int32 ID { get; }
        Boolean IsPrimaryFile { get; }
        Double UsedSpace { get; }
        IFileGroup FileGroup { get; }
    }
}
