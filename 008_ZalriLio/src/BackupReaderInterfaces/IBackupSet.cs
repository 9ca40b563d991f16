using System;
using ZalriLio.Legacy.Serialization;

namespace ZalriLio.BackupReaderInterfaces
{
    /// <summary>
    /// One backup set found in backup files: which database, server and time span it covers and
    /// whether it can be read.
    /// </summary>
    public interface IBackupSet : IZalriLioSerializable
    {
        int Version { get; }

        bool Encrypted { get; }

        string DatabaseName { get; }

        string ServerName { get; }

        DateTime StartDate { get; }

        DateTime EndDate { get; }

        string Name { get; }

        string FirstLsn { get; }

        string LastLsn { get; }

        BackupType BackupType { get; }

        bool CanHandle { get; }

        ulong Size { get; }

        bool IsIncomplete { get; }
    }
}
