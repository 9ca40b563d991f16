/*
 * Try-style check over a change set, its compare work and compare options. The bool reports the
 * outcome, and the out sequence carries the dependency object ids that go with it.
 */
using System.Collections.Generic;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.MigrationBlocks;

internal interface IDependencyVerificationPrompt
{
    bool TryConfirmAllDependenciesIncluded(IChangeSet changeSet, ICompareWork work, ICompareOptions options, out IEnumerable<DatabaseObjectId> dependencyObjectIds);
}
