using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.Migrations;

namespace ZalriLio.Compare.CommonUI.Shared.Services.SOC
{
    /// <summary>A source-control repository: its scripts location, and its migrations location if it has one.</summary>
    public class SOCRepo
    {
        public SOCRepo(ScriptsFolderLocation scripts, MigrationsV1FolderLocation migrations)
        {
            Scripts = scripts;
            Migrations = migrations;
        }

        public ScriptsFolderLocation Scripts { get; }

        public MigrationsV1FolderLocation Migrations { get; }

        /// <summary>The repository a source-control data source reads; null for none or one without a scripts location.</summary>
        public static SOCRepo CreateFrom(SourceControlDataSource dataSource)
        {
            if (dataSource?.ScriptFolderLocation == null)
                return null;
            return new SOCRepo(dataSource.ScriptFolderLocation, dataSource.MigrationsFolderLocation);
        }
    }
}
