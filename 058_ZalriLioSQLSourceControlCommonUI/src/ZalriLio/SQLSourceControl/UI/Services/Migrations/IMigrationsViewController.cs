using System.Collections.Generic;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.MigrationBlocks;

namespace ZalriLio.SQLSourceControl.UI.Services.Migrations
{
    /// <summary>
    /// Opens and removes migration scripts (written from the callers).
    /// </summary>
    public interface IMigrationsViewController
    {
        void ShowNewBlankMigrationScriptWindow();

        void ShowNewMigrationScriptWindow(List<IDatabaseObjectIdDifference> chosenDifferences, IChangeSet changeSet);

        void EditMigrationScriptAfterCommit(SocMigrationScript migrationToEdit, SocMigrationScript remoteMigrationScript);

        void DeleteMigrationScript(SocMigrationScript migrationToDelete);
    }
}
