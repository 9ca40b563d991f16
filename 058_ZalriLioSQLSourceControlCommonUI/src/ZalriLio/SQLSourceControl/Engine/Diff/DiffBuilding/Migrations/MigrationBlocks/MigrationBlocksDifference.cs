using ZalriLio.SQLSourceControl.Engine.Diff.IDifferences;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.Object;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.MigrationBlocks;

namespace ZalriLio.SQLSourceControl.Engine.Diff.DiffBuilding.Migrations.MigrationBlocks
{
    /// <summary>
    /// A change of a migration script of the working folder, listed like the other scripts
    /// (written from the callers).
    /// </summary>
    public class MigrationBlocksDifference : PrePostScriptDifference
    {
        public MigrationBlocksDifference(SocMigrationScript migration, ChangeType changeType)
            : base(PresentableObjectType.MigrationScript, migration.Name, changeType)
        {
            Migration = migration;
        }

        public SocMigrationScript Migration { get; }
    }
}
