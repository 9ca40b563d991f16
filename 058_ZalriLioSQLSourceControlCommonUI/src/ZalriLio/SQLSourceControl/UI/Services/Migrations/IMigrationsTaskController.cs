using System.Collections.Generic;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.MigrationBlocks;

namespace ZalriLio.SQLSourceControl.UI.Services.Migrations
{
    /// <summary>
    /// The migration script tasks of the changes page (written from the implementer).
    /// </summary>
    public interface IMigrationsTaskController
    {
        void OpenNewQueryWindowForChanges(IEnumerable<VcsTaskModel> commitModels, IBoundDatabase boundDatabase);

        void DeleteMigrationScript(SocMigrationScript migrationToDelete);

        void OpenQueryWindowToEditMigration(SocMigrationScript migration);
    }
}
