/*
 * Turns a selection of change models into a new migration script window, or a blank one when
 * nothing is selected, and passes delete and edit requests to the migrations view controller. For
 * a non-empty selection it fetches a fresh change set from the bound database and marks the
 * selected items on it through the mapper. It then hands the selected schema differences, together
 * with the change set itself, to the view controller. The change set is disposed as soon as that
 * window call returns.
 */
using System;
using System.Linq;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Diff.ChangeSets;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.MigrationBlocks;
using ZalriLio.SQLSourceControl.Resources.CommonUI.ErrorStrings;
using ZalriLio.SQLSourceControl.UI.Services.Migrations;

namespace ZalriLio.SQLSourceControl.CommonUI.Web.TaskControllers
{
    internal sealed class MigrationsTaskController : IMigrationsTaskController
    {
        private readonly IMigrationsViewController m_MigrationsViewController;
        private readonly IChangeSetMapper m_ChangeSetMapper;
        private readonly INotifyUserCallbacks m_UserCallbacks;

        public MigrationsTaskController(IMigrationsViewController migrationsViewController, IChangeSetMapper changeSetMapper, INotifyUserCallbacks userCallbacks)
        {
            if (migrationsViewController == null)
                throw new ArgumentNullException(nameof(migrationsViewController));
            if (changeSetMapper == null)
                throw new ArgumentNullException(nameof(changeSetMapper));
            if (userCallbacks == null)
                throw new ArgumentNullException(nameof(userCallbacks));

            m_MigrationsViewController = migrationsViewController;
            m_ChangeSetMapper = changeSetMapper;
            m_UserCallbacks = userCallbacks;
        }

        public void OpenNewQueryWindowForChanges(System.Collections.Generic.IEnumerable<VcsTaskModel> commitModels, IBoundDatabase boundDatabase)
        {
            // Materialises the sequence once, reusing it when it is already an array, so that Any
            // and the mapper do not enumerate it separately.
            var state = commitModels as VcsTaskModel[] ?? commitModels.ToArray();

            if (state.Any())
            {
                using (var changeSet = GetNewToCommitChangeSet(boundDatabase))
                {
                    try
                    {
                        // Copies the selection onto the freshly fetched changes. A selection that
                        // no longer matches them is rethrown as ChangesetOutOfDateException with
                        // the conflict message, keeping the original as the inner exception.
                        m_ChangeSetMapper.MapStateToEngineChanges(state, changeSet.Changes);
                    }
                    catch (IDifferences.InvalidChangeSelectionException ex)
                    {
                        throw new ChangesetOutOfDateException(ErrorStrings.Conflict, ex);
                    }
                    var selectedDifferences = changeSet.GetSelectedSchemaDifferences().ToList();
                    m_MigrationsViewController.ShowNewMigrationScriptWindow(selectedDifferences, changeSet);
                }
            }
            else
            {
                m_MigrationsViewController.ShowNewBlankMigrationScriptWindow();
            }
        }

        public void DeleteMigrationScript(SocMigrationScript migrationToDelete)
        {
            m_MigrationsViewController.DeleteMigrationScript(migrationToDelete);
        }

        public void OpenQueryWindowToEditMigration(SocMigrationScript migration)
        {
            // The same script object is passed as both arguments to the view controller.
            m_MigrationsViewController.EditMigrationScriptAfterCommit(migration, migration);
        }

        private IToCommitChangeSet GetNewToCommitChangeSet(IBoundDatabase boundDatabase)
        {
            // Gets a factory from the bound database, built with the user callbacks, and invokes
            // it at once to obtain the change set. The caller owns the result and disposes it.
            return boundDatabase.GetCancellableCommitableChanges(m_UserCallbacks).Invoke();
        }
    }
}
