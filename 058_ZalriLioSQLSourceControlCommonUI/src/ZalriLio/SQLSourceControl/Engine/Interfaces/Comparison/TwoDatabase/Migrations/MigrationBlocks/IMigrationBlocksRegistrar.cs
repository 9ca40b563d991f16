using System.Collections.Generic;
using ZalriLio.SQLSourceControl.Engine.Model.MigrationBlocks;
using ZalriLio.Vcs.Definitions.Utils.IO;

namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase.Migrations.MigrationBlocks
{
    /// <summary>
    /// Reads the migration scripts a scripts folder holds (written from the callers).
    /// </summary>
    public interface IMigrationBlocksRegistrar
    {
        IEnumerable<SocMigrationScript> GetMigrationsFromScriptsFolder(IDirectoryInfoWrapper scriptsFolder);
    }
}
