using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;

namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase
{
    /// <summary>
    /// Asks the user about the dependencies a commit, retrieve or migration script would take along.
    /// </summary>
    public interface IDependencyCallBacks
    {
        bool ConfirmRetrievingDependenciesAndConflicts(IDependencies dependencies);

        void ConfirmNoDependenciesDueToConflicts(IDependencies dependencies);

        bool ConfirmCommittingDependencies(IDependencies dependencies);

        bool ConfirmMigrationDependencies(IDependencies dependencies);

        void DependenciesFailure();
    }
}
