using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;

namespace ZalriLio.SQLSourceControl.Engine.Diff.DiffBuilding.Migrations.MigrationBlocks
{
    /// <summary>
    /// Offers the left-out dependencies of a migration script through the migration confirmation
    /// (written from the callers).
    /// </summary>
    public class MigrationBlocksDependenciesIncluder : DependenciesIncluder
    {
        private readonly IDependencyCallBacks m_CallBacks;

        public MigrationBlocksDependenciesIncluder(IDependencyCallBacks callBacks)
        {
            m_CallBacks = callBacks;
        }

        protected override bool Confirm(IDependencies dependencies) => m_CallBacks.ConfirmMigrationDependencies(dependencies);
    }
}
