/*
 * Asks the user whether to bring the dependencies of a migration's changes into the change set. It
 * wraps the shared dependency callbacks so the prompt shown is the migration one and the answer is
 * reported. A cancelled operation is turned into a plain false result instead of an exception.
 */
using System;
using System.Collections.Generic;
using ZalriLio.SQLSourceControl.Analytics;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Diff.ChangeSets;
using ZalriLio.SQLSourceControl.Engine.Diff.DiffBuilding.Migrations.MigrationBlocks;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.MigrationBlocks
{
    internal class DependencyVerificationPrompt : IDependencyVerificationPrompt
    {
        private readonly IDependencyCallBacks m_DependencyCallBacks;
        private readonly IUsageReporter m_UsageReporter;

        public DependencyVerificationPrompt(IDependencyCallBacks dependencyCallBacks, IUsageReporter usageReporter)
        {
            m_DependencyCallBacks = dependencyCallBacks;
            m_UsageReporter = usageReporter;
        }

        public bool TryConfirmAllDependenciesIncluded(IChangeSet changeSet, ICompareWork work, ICompareOptions options, out IEnumerable<DatabaseObjectId> dependencyObjectIds)
        {
            try
            {
                // A new includer and callback wrapper are built on each call, so no state carries
                // over from one confirmation to the next.
                DependenciesIncluder dependenciesIncluder = new MigrationBlocksDependenciesIncluder(new MigrationBlocksDependencyCallBacks(m_DependencyCallBacks, m_UsageReporter));
                
                // Case sensitivity comes from the compare options, which the caller built from the
                // live database.
                return dependenciesIncluder.ConfirmDependenciesIfAny(work, changeSet.RawChanges, options.DoCaseSensitiveComparison, out dependencyObjectIds);
            }
            catch (OperationCanceledException)
            {
                // On cancellation the out value is null, so callers must check the return value
                // before they use the ids.
                dependencyObjectIds = null;
                return false;
            }
        }
    }
}
