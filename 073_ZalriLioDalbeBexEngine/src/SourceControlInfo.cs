using ZalriLio.DalbeBex.Engine.Migrations;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Where a database registered from source control came from: its version (revision) and the
    /// scripts and migrations folders of that repository. All three are null for a database that
    /// did not come from source control.
    /// </summary>
    public sealed class SourceControlInfo
    {
        public SourceControlInfo(string version, ScriptsFolderLocation scriptFolderLocation, MigrationsV1FolderLocation migrationsV1FolderLocation)
        {
            Version = version;
            ScriptFolderLocation = scriptFolderLocation;
            MigrationsV1FolderLocation = migrationsV1FolderLocation;
        }

        public string Version { get; }

        public ScriptsFolderLocation ScriptFolderLocation { get; }

        public MigrationsV1FolderLocation MigrationsV1FolderLocation { get; }
    }
}
