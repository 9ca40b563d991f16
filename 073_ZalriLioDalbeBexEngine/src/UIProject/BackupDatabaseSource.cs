using System.Collections.Generic;
using System.Linq;
using ZalriLio.BackupReaderInterfaces;
using ZalriLio.Legacy.Serialization;
using ZalriLio.Shared.SQL;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// A backup set read from one or more backup files. Files and Passwords pair by position; an
    /// empty password is a file that needs none. It can't be deployed to.
    /// </summary>
    public partial class BackupDatabaseSource : IDataSource
    {
        public BackupDatabaseSource()
        {
        }

        public BackupDatabaseSource(IList<string> files, IList<string> passwords, IBackupSet backupSet)
        {
            Files = files;
            Passwords = passwords;
            BackupSet = backupSet;
        }

        public IList<string> Files { get; set; } = new List<string>();

        public IList<string> Passwords { get; set; } = new List<string>();

        public IBackupSet BackupSet { get; set; }

        public string ServerName
        {
            get => BackupSet?.ServerName;
            set { }
        }

        public string DatabaseName
        {
            get => BackupSet?.DatabaseName;
            set { }
        }

        public bool IsWriteable => false;

        public bool IsValid => Files.Count > 0 && BackupSet != null;

        public bool IsDifferentSource(IDataSource newDataSource) =>
            !(newDataSource is BackupDatabaseSource other)
            || !Files.SequenceEqual(other.Files)
            || !Equals(BackupSet?.Name, other.BackupSet?.Name)
            || !Equals(BackupSet?.StartDate, other.BackupSet?.StartDate);

        public IDataSource Clone() => new BackupDatabaseSource(Files.ToList(), Passwords.ToList(), BackupSet);

        /// <summary>The engine's connection that reads the backup files.</summary>
        public ConnectionProperties ToConnectionProperties() => ConnectionProperties.ForBackup(Files, Passwords, BackupSet, false);

        public int Version => 1;

        public void Serialize(ISerializeFormatter formatter)
        {
            formatter.Write<string>("Files", Files);
            formatter.Write<string>("Passwords", Passwords.Select(p => Encryption.EncryptString(p ?? "")).ToList());
            if (BackupSet != null)
                formatter.Write("BackupSet", BackupSet.GetType(), BackupSet, BackupSet.Version);
        }

        public bool Deserialize(int versionId, ISerializeFormatter formatter)
        {
            Files = formatter.ReadList<string>("Files").ToList();
            Passwords = formatter.ReadList<string>("Passwords").Select(Encryption.DecryptString).ToList();
            BackupSet = formatter.ReadObject("BackupSet", true) as IBackupSet;
            return true;
        }
    }
}
