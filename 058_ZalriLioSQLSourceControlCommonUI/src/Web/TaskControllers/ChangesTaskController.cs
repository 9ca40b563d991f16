/*
 * Keeps the current set of selectable changes for the bound database and hands back its simple
 * view. Refresh replaces the stored model with fresh changes from the commit engine.
 * UpdateSelection edits whichever model Refresh last stored, so selections only affect real
 * changes after a successful Refresh.
 */
using System;
using System.Collections.Generic;
using ZalriLio.SQLSourceControl.Engine.Database;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Diff.ChangeSets;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.ThreeDatabase;

namespace ZalriLio.SQLSourceControl.CommonUI.Web.TaskControllers
{
    internal sealed class ChangesTaskController
    {
        private readonly IBoundDatabaseGetter m_DatabaseSelection;
        private readonly ICommitEngine m_CommitEngine;
        private IChangesModel m_SelectableChanges;

        public ChangesTaskController(ICommitEngine commitEngine, IBoundDatabaseGetter databaseSelection)
        {
            if (commitEngine == null)
                throw new ArgumentNullException(nameof(commitEngine));
            if (databaseSelection == null)
                throw new ArgumentNullException(nameof(databaseSelection));

            m_CommitEngine = commitEngine;
            m_DatabaseSelection = databaseSelection;
            // Starts with a null-object model so UpdateSelection can be called before any Refresh
            // without a null check.
            m_SelectableChanges = new NullChangesModel();
        }

        public SimpleChanges UpdateSelection(IEnumerable<SelectionStateDataModel> changedItems)
        {
            m_SelectableChanges.OnSelectionChanged(changedItems);

            return m_SelectableChanges.SimpleChanges;
        }

        public SimpleChanges Refresh()
        {
            // When no database is bound, or its connection string uses an authentication method
            // the connection factory does not support, an empty list is returned and the
            // previously stored model is kept.
            if (!m_DatabaseSelection.TryGetCurrentBoundDatabase(out IBoundDatabase databaseModel)
                || !DbConnectionFactory.IsSqlAuthenticationMethodSupported(databaseModel.DatabaseConnection.ConnectionString))
            {
                return new SimpleChanges(new SimpleChange[0]);
            }

            m_SelectableChanges = m_CommitEngine.GetChanges(databaseModel);

            return m_SelectableChanges.SimpleChanges;
        }
    }
}
