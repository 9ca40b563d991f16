using System.Collections.Generic;
using ZalriLio.SQLSourceControl.Engine.Model.MigrationBlocks;
using ZalriLio.Vcs.Definitions.Utils.IO;

namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase.Migrations.MigrationBlocks
{
    /// <summary>
    /// Writes, replaces and removes migration scripts in a database's live migrations folder
    /// (written from the callers).
    /// </summary>
    public interface IMigrationBlocksLocalChangesController
    {
        void CreateMigrationScript(SocMigrationScript migrationScript, IDirectoryInfoWrapper liveMigrationsFolder);

        void EditMigrationScript(SocMigrationScript editedMigrationScript, SocMigrationScript remoteMigrationScript, IDirectoryInfoWrapper liveMigrationsFolder);

        void RemoveMigrationsChangeFromFolder(IDirectoryInfoWrapper liveMigrationsFolder, IEnumerable<SocMigrationScript> migrationScripts);

        void DeleteMigrationScript(SocMigrationScript migrationScript, IDirectoryInfoWrapper liveMigrationsFolder);
    }
}
