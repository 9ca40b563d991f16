using System.IO;
using ZalriLio.DalbeBex.Engine.Migrations;
using ZalriLio.SQLSourceControl.Engine.CompareEngineImpl.MigrationBlocks;
using ZalriLio.SQLSourceControl.Engine.Interfaces.CrossCutting.Task;

namespace ZalriLio.SQLSourceControl.Engine.Diff
{
    /// <summary>
    /// Written from the callers: a linked database's live migrations folder is in its working
    /// folder's scripts folder, where the pre- and post-deployment scripts are too.
    /// </summary>
    public static class BoundDatabaseMigrationsExtensions
    {
        public static IMigrationsFolder GetMigrationsLiveFolder(this IBoundDatabase database, ICancellableOperationStatus status)
        {
            var folderPath = MigrationBlocksRegistrar.GetMigrationsFolderPath(database.LinkedDatabase.ScriptFolderWorkspaceRootPath);
            Directory.CreateDirectory(folderPath);
            return MigrationBlocksRegistrar.Load(folderPath);
        }
    }
}
