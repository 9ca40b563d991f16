/*
 * Checks a change set against a bound database and answers with one bool; no dependency ids come
 * back.
 */
using ZalriLio.SQLSourceControl.Engine.Diff;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.MigrationBlocks;

internal interface IDependencyVerificationService
{
    bool ConfirmAllDependenciesIncluded(IChangeSet changeSet, IBoundDatabase database);
}
