/*
 * Change set viewer for the to-commit tab. The constructor sets up the shared changes list for
 * commit display, with warning and user columns and the to-commit context menu. It also re-raises
 * the list's BoundValueChanged from this control. Changes are loaded through the bound database's
 * cancellable commitable-changes operation. The list sort order is reset whenever the database
 * context or the link state changes.
 */
using System;
using ZalriLio.SQLSourceControl.CommonUI.Controls.DifferencesGrid.RightClickContextMenu;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;
using ZalriLio.SQLSourceControl.Engine.Utils.Task;
using ZalriLio.SQLSourceControl.ObjectDifferencePane;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;
using ZalriLio.SQLSourceControl.UI.Services.Events;
using ZalriLio.SQLSourceControl.UI.Services.Tabs;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.Commit
{
    internal class ToCommitChangeSetViewerControl : ChangeSetViewerControl
    {
        public event EventHandler<EventArgs> BoundValueChanged;

        protected override Tab TabType
        {
            get { return Tab.ToCommit; }
        }

        internal ToCommitChangeSetViewerControl()
        {
            m_ChangesListControl.DifferencesListObjectNameColumnHeader = UiStrings.ToCommitListObjectNameColumnHeader;
            m_ChangesListControl.GetBlobImageForObjectType = UiUtils.GetImageForPresentableObjectType;
            m_ChangesListControl.WarningColumnVisible = true;
            m_ChangesListControl.AssociatedUserColumnVisible = true;
            m_ChangesListControl.DisplayType = DisplayType.ToCommit;
            m_ChangesListControl.ContextMenuItemStateGetter = new ToCommitContextMenu();
            // The sender is passed through unchanged, so subscribers see the list, not this
            // control, as sender.
            m_ChangesListControl.BoundValueChanged += (sender, e) => { var eventHandler = BoundValueChanged; if (eventHandler != null) eventHandler(sender, e); };
        }

        protected override ICancellableOperation<IChangeSetWithWorkspace> GetOperation(INotifyUserCallbacks callBacks, IBoundDatabase database)
        {
            // Wraps the to-commit operation so that its result is exposed as the change set type
            // the base viewer works with.
            return new CancellableOperationTypeConverter<IToCommitChangeSet, IChangeSetWithWorkspace>(database.GetCancellableCommitableChanges(callBacks));
        }

        internal ToCommitChangeSet RelinquishChangeSet()
        {
            // The cast throws if the list holds a value of any other type.
            return (ToCommitChangeSet)m_ChangesListControl.RelinquishValue();
        }

        internal IChangeSet GetChangeSet()
        {
            return m_ChangesListControl.Value;
        }

        protected override string GetEmptyChangeSetCoverMessage()
        {
            return UiStrings.ToCommitListNoChangesMessage;
        }

        public override void OnNext(DatabaseContextChangedEvent message)
        {
            // The sort order follows the development model of whichever database is bound at the
            // time of the event.
            SetColumnSorting();
            base.OnNext(message);
        }

        public override void OnNext(Engine.Model.Ssms.DatabaseLinkStateChangedEvent message)
        {
            SetColumnSorting();
            base.OnNext(message);
        }

        private void SetColumnSorting()
        {
            IBoundDatabase bd;

            // Type-first ordering applies only when a database is bound and uses the state model;
            // with none bound, or any other model, false is passed.
            bool orderByTypeFirst = TryGetCurrentBoundDatabase(out bd)
                                    && bd.DevModel == Engine.Model.Comparison.DevelopmentModel.State;
            m_ChangesListControl.SetSortOrder(orderByTypeFirst);
        }
    }
}
