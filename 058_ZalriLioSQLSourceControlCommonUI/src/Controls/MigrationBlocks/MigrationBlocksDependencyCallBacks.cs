/*
 * Decorates another set of dependency callbacks. Four of the five callbacks pass straight through
 * to the wrapped instance. Migration dependency confirmation instead shows its own migration
 * dialog and records the user's answer as a usage event.
 */
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.Analytics;
using ZalriLio.SQLSourceControl.CommonUI.Forms.Dependencies;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.MigrationBlocks
{
    internal class MigrationBlocksDependencyCallBacks : IDependencyCallBacks
    {
        private readonly IDependencyCallBacks m_DependencyCallBacks;
        private readonly IUsageReporter m_UsageReporter;

        public MigrationBlocksDependencyCallBacks(IDependencyCallBacks dependencyCallBacks, IUsageReporter usageReporter)
        {
            m_DependencyCallBacks = dependencyCallBacks;
            m_UsageReporter = usageReporter;
        }

        public bool ConfirmRetrievingDependenciesAndConflicts(IDependencies dependencies)
        {
            return m_DependencyCallBacks.ConfirmRetrievingDependenciesAndConflicts(dependencies);
        }

        public void ConfirmNoDependenciesDueToConflicts(IDependencies dependencies)
        {
            m_DependencyCallBacks.ConfirmNoDependenciesDueToConflicts(dependencies);
        }

        public bool ConfirmCommittingDependencies(IDependencies dependencies)
        {
            return m_DependencyCallBacks.ConfirmCommittingDependencies(dependencies);
        }

        /// <summary>
        /// The wrapped callbacks are not consulted here; only the migration dialog's answer decides
        /// the result.
        /// </summary>
        public bool ConfirmMigrationDependencies(IDependencies dependencies)
        {
            var result = DependenciesConfirmations.ShowForMigrationsWhenAllDependenciesWillBeIncluded(dependencies);
            // The event is sent before returning, so both answers are recorded. The response is
            // "Include dependencies" for true and "Cancel" for false.
            m_UsageReporter.Send(AnEventFor.Migrations("Dependencies prompt").WithProperty("response", result ? "Include dependencies" : "Cancel"));

            return result;
        }

        public void DependenciesFailure()
        {
            m_DependencyCallBacks.DependenciesFailure();
        }
    }
}
