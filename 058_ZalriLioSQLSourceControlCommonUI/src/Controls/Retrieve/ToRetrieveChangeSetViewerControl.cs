/*
 * Retrieve-tab change set viewer. The constructor sets up the inherited changes list: its column
 * header, per-type images, hidden user and warning columns, hierarchical display and retrieve
 * context menu. It also builds a handler that adds user error notification to pull operations.
 * GetOperation supplies the base class with the bound database's retrievable changes, typed as
 * IChangeSetWithWorkspace. PullAndRefreshChangeSetView runs a pull and a refresh as one aggregate
 * operation on the list.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.CommonUI.Controls.DifferencesGrid.RightClickContextMenu;
using ZalriLio.SQLSourceControl.Engine;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Vcs;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.Object;
using ZalriLio.SQLSourceControl.Engine.Utils;
using ZalriLio.SQLSourceControl.Engine.Utils.Task;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;
using ZalriLio.SQLSourceControl.UI.Services;
using ZalriLio.SQLSourceControl.UI.Services.Tabs;
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.Retrieve
{
    internal class ToRetrieveChangeSetViewerControl : ChangeSetViewerControl
    {
        /// <summary>
        /// Wraps every pull made by GetPullOperation. It is built once in the constructor from
        /// services taken from the locator.
        /// </summary>
        private readonly PullOperationUserErrorHandler m_PullOperationUserErrorHandler;

        protected override Tab TabType => Tab.Retrieve;

        internal ToRetrieveChangeSetViewerControl()
        {
            m_ChangesListControl.DifferencesListObjectNameColumnHeader =
                UiStrings.ToRetrieveListObjectNameColumnHeader;
            m_ChangesListControl.GetBlobImageForObjectType =
                new Func<PresentableObjectType, Image>(UiUtils.GetImageForPresentableObjectType);
            m_ChangesListControl.AssociatedUserColumnVisible = false;
            m_ChangesListControl.WarningColumnVisible = false;
            m_ChangesListControl.DisplayType = 
                ObjectDifferencePane.DisplayType.Hierarchical;
            m_ChangesListControl.ContextMenuItemStateGetter = new ToRetrieveContextMenu();
            m_PullOperationUserErrorHandler = new PullOperationUserErrorHandler(
                NinjectExtensions.ServiceLocator.Get<IStatusHandlerFactory>(), NinjectExtensions.ServiceLocator.Get<IDelayedInvoker>());
        }

        /// <summary>
        /// Converts the database's typed ToRetrieveChangeSet operation so it matches the base
        /// class's IChangeSetWithWorkspace signature.
        /// </summary>
        protected override ICancellableOperation<IChangeSetWithWorkspace> GetOperation(
            Engine.Interfaces.Comparison.ThreeDatabase.Workspace.INotifyUserCallbacks callBacks,
            IBoundDatabase database) =>
            new CancellableOperationTypeConverter<ToRetrieveChangeSet, IChangeSetWithWorkspace>(
                database.GetCancellableRetrievableChanges());

        /// <summary>
        /// A null list value casts to null. Any value that is not a ToRetrieveChangeSet throws
        /// InvalidCastException.
        /// </summary>
        internal ToRetrieveChangeSet CurrentChangeSet => (ToRetrieveChangeSet) m_ChangesListControl.Value;

        protected override string GetEmptyChangeSetCoverMessage()
        {
            // The shared-model message is used only when a database is bound and uses
            // DevelopmentModel.Shared. If nothing is bound, the generic message is returned.
            if (TryGetCurrentBoundDatabase(out var database) && database.DevModel == DevelopmentModel.Shared)
                return UiStrings.ToRetrieveListNoChangesBecauseSharedMessage;
            return UiStrings.ToRetrieveListNoChangesMessage;
        }

        internal void PullAndRefreshChangeSetView()
        {
            var pullOperation = GetPullOperation();
            var changeSetRefreshOperation = GetRefreshOperation();

            // The pull is listed first and the refresh second. The combiner returns its second
            // argument, so the aggregate's result comes from the refresh, not the pull.
            var operation = new AggregateCancellableOperation<IChangeSetWithWorkspace, IChangeSetWithWorkspace>(
                new[] {pullOperation, changeSetRefreshOperation},
                null,
                (cs1, cs2) => cs2);
            
            m_ChangesListControl.StartOperation(operation);
        }

        private ICancellableOperation<IChangeSetWithWorkspace> GetPullOperation()
        {
            // Returns null when no database is currently bound.
            if (TryGetCurrentBoundDatabase(out var database))
                return m_PullOperationUserErrorHandler.AddUserErrorNotification(database.GetCancellablePull());
            return null;
        }
    }
}
