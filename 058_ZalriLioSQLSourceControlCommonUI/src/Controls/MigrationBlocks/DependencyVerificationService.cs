/*
 * Checks that a change set's dependencies are included before a migration is written. It builds
 * compare options from the bound database and fills a fresh compare work with the change set's
 * schema differences. It marks all of those differences as implicitly selected and hands the work
 * to the prompt. Only when the prompt confirms are the differences that contain the returned
 * dependency objects added to the selection.
 */
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.MigrationBlocks
{
    internal class DependencyVerificationService : IDependencyVerificationService
    {
        private readonly ICompareWorkFactory m_CompareWorkFactory;
        private readonly ICompareOptionsFactory m_CompareOptionsFactory;
        private readonly IDependencyVerificationPrompt m_DependencyVerificationPrompt;
        private readonly ICompareDifferenceSelector m_CompareDifferenceSelector;

        public DependencyVerificationService(ICompareWorkFactory compareWorkFactory, ICompareOptionsFactory compareOptionsFactory, IDependencyVerificationPrompt dependencyVerificationPrompt,
                                             ICompareDifferenceSelector compareDifferenceSelector)
        {
            m_CompareWorkFactory = compareWorkFactory;
            m_CompareOptionsFactory = compareOptionsFactory;
            m_DependencyVerificationPrompt = dependencyVerificationPrompt;
            m_CompareDifferenceSelector = compareDifferenceSelector;
        }

        public bool ConfirmAllDependenciesIncluded(IChangeSet changeSet, IBoundDatabase database)
        {
            var options = CreateCompareOptions(database);
            // The work is disposed when the method returns, including the early false return.
            using (var work = m_CompareWorkFactory.GetWork())
            {
                var schemaDifferences = changeSet.SchemaDifferences;

                // The same differences collection is used to build the work, to set the implicit
                // selection and, later, to select the dependencies.
                work.BuildFromDifferencesForScriptGeneration(schemaDifferences, options);
                work.SetImplicitlySelectedDifferences(schemaDifferences);

                // A decline or a cancellation returns false and leaves the differences' selection
                // unchanged.
                if (!m_DependencyVerificationPrompt.TryConfirmAllDependenciesIncluded(changeSet, work, options, out var dependencyObjectIds))
                    return false;
                
                // This changes the selection on the change set's own differences, so the caller
                // sees the dependencies included after a true result.
                m_CompareDifferenceSelector.SelectDifferencesContainingObjects(schemaDifferences, dependencyObjectIds);

                return true;
            }
        }

        /// <summary>
        /// Options are keyed to the working base's root path and to whether the live database
        /// compares case-sensitively.
        /// </summary>
        private ICompareOptions CreateCompareOptions(IBoundDatabase database) =>
            m_CompareOptionsFactory.CreateMigrationsScriptOptions(database.LinkedDatabaseDetails.WorkingBaseId.RootPath, database.IsLiveDatabaseCaseSensitive);
    }
}
