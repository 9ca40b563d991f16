using System;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.Legacy.Serialization;
using ZalriLio.Shared.SQL;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>A scripts folder: one database's objects written as script files under Path.</summary>
    public partial class FolderDataSource : IDataSource
    {
        public FolderDataSource()
        {
        }

        public FolderDataSource(string path)
        {
            Path = path;
        }

        public string Path { get; set; }

        public string ServerName { get; set; }

        public string DatabaseName { get; set; }

        /// <summary>The folder's database settings (version, collation, script encoding); HasChanged once edited.</summary>
        public ScriptDatabaseInformation DatabaseInformation { get; set; } = new ScriptDatabaseInformation();

        /// <summary>Whether the folder is brought to the latest version from source control before it is registered; off until set.</summary>
        public bool GetLatestVersion { get; set; }

        public bool IsWriteable => true;

        public bool IsValid => !string.IsNullOrEmpty(Path) && System.IO.Directory.Exists(Path);

        public bool IsDifferentSource(IDataSource newDataSource) =>
            !(newDataSource is FolderDataSource other) || !string.Equals(Path, other.Path, StringComparison.OrdinalIgnoreCase);

        public IDataSource Clone() => (FolderDataSource) MemberwiseClone();

        public int Version => 1;

        public void Serialize(ISerializeFormatter formatter)
        {
            formatter.Write("Path", Path);
        }

        public bool Deserialize(int versionId, ISerializeFormatter formatter)
        {
            Path = formatter.ReadString("Path");
            return true;
        }
    }
}
