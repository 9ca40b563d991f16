using System;
using ZalriLio.DalbeBex.Engine.Migrations;
using ZalriLio.Legacy.Serialization;
using ZalriLio.Shared.SQL;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// A database kept in source control: the repository's scripts (and migrations) location, at
    /// the latest revision or a specific one. It can't be deployed to.
    /// </summary>
    public class SourceControlDataSource : IDataSource, IVersionedDatasource
    {
        public string ServerName { get; set; }

        public string DatabaseName { get; set; }

        public ScriptsFolderLocation ScriptFolderLocation { get; set; }

        public MigrationsV1FolderLocation MigrationsFolderLocation { get; set; }

        public VersionType VersionType { get; set; } = VersionType.Latest;

        public string SpecificVersion { get; set; }

        /// <summary>
        /// The older version's names (087's source control page): the newest revision is the latest
        /// version, and the revision is the specific version chosen.
        /// </summary>
        public bool UseNewestRevision => VersionType == VersionType.Latest;

        public string Revision => SpecificVersion;

        /// <summary>
        /// The local folder the chosen revision's scripts were exported to, and that revision's
        /// commit comment (087's source control page).
        /// </summary>
        public string ExportFolder { get; set; }

        public string Comment { get; set; }

        public bool IsWriteable => false;

        public bool IsValid => ScriptFolderLocation != null && (VersionType != VersionType.Specific || !string.IsNullOrEmpty(SpecificVersion));

        public bool IsDifferentSource(IDataSource newDataSource) =>
            !(newDataSource is SourceControlDataSource other) || !Equals(ScriptFolderLocation, other.ScriptFolderLocation)
            || VersionType != other.VersionType || SpecificVersion != other.SpecificVersion;

        public IDataSource Clone() => (SourceControlDataSource) MemberwiseClone();

        public int Version => 1;

        public void Serialize(ISerializeFormatter formatter)
        {
            formatter.Write("ScriptsXml", ScriptFolderLocation?.Xml);
            formatter.Write("ScriptsDescription", ScriptFolderLocation?.Description);
            formatter.Write("MigrationsXml", MigrationsFolderLocation?.Xml);
            formatter.Write("DatabaseName", DatabaseName);
            formatter.Write("ServerName", ServerName);
            formatter.Write("VersionType", VersionType);
            formatter.Write("SpecificVersion", SpecificVersion);
        }

        public bool Deserialize(int versionId, ISerializeFormatter formatter)
        {
            if (versionId != 1)
                return false;
            var scriptsXml = formatter.ReadString("ScriptsXml");
            ScriptFolderLocation = scriptsXml == null ? null : new ScriptsFolderLocation(scriptsXml, formatter.ReadString("ScriptsDescription"));
            var migrationsXml = formatter.ReadString("MigrationsXml");
            MigrationsFolderLocation = migrationsXml == null ? null : new MigrationsV1FolderLocation(migrationsXml);
            DatabaseName = formatter.ReadString("DatabaseName");
            ServerName = formatter.ReadString("ServerName");
            VersionType = (VersionType)formatter.ReadEnum<VersionType>("VersionType");
            SpecificVersion = formatter.ReadString("SpecificVersion");
            return true;
        }
    }
}
