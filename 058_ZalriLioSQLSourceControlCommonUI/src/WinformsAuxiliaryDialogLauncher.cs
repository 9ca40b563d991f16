/*
 * Opens the auxiliary WinForms dialogs for revert, data configuration, filtering and history. Each
 * form is created in a using block and shown modally through m_UIFactory.WindowStackShowDialog, so
 * it is disposed once the dialog closes. Most dependencies come from the constructor, but the
 * configuration forms fetch theirs from NinjectExtensions.ServiceLocator each time they are shown.
 * Both ShowHistory overloads first find a bound database and then call ShowHistoryInner. That
 * method builds a cancellable history operation from the bound database and hands back a chosen
 * revision only when the form allows selection.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZalriLio.Shared.Controls.Help;
using ZalriLio.Shared.SQL;
using ObjectType = ZalriLio.DalbeBex.Engine.ObjectType;
using ZalriLio.SQLSourceControl.Analytics;
using ZalriLio.SQLSourceControl.CommonUI.Events;
using ZalriLio.SQLSourceControl.CommonUI.Forms;
using ZalriLio.SQLSourceControl.CommonUI.Initialization;
using ZalriLio.SQLSourceControl.CommonUI.Ssms;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase.Filters;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Ssms.ObjectExplorer;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Model.Vcs;
using ZalriLio.SQLSourceControl.Engine.Utils.Task;
using ZalriLio.Vcs.Definitions.Interfaces;
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;

namespace ZalriLio.SQLSourceControl.CommonUI
{
    class WinformsAuxiliaryDialogLauncher : IWinformsAuxiliaryDialogLauncher
    {
        readonly IVcsOptions m_EngineOptions;
        readonly IUIFactory m_UIFactory;
        readonly IController m_Controller;
        readonly IObjectExplorerStateService m_ObjectExplorerStateService;
        readonly IEventAggregator m_EventAggregator;
        readonly IBoundDatabaseGetter m_BoundDatabaseGetter;
        readonly IWinformsRevertController m_RevertController;
        readonly HelpSystem m_HelpSystem;

        /// <summary>
        /// Every argument is checked for null except helpSystem, which is stored and passed on to
        /// ShowHistoryForm as given.
        /// </summary>
        public WinformsAuxiliaryDialogLauncher(
            IVcsOptions engineOptions, IUIFactory uiFactory, IController controller,
            IObjectExplorerStateService objectExplorerStateService, IEventAggregator eventAggregator,
            IBoundDatabaseGetter boundDatabaseGetter, IWinformsRevertController revertController, HelpSystem helpSystem)
        {
            if (engineOptions == null) throw new ArgumentNullException("engineOptions");
            if (uiFactory == null) throw new ArgumentNullException("uiFactory");
            if (controller == null) throw new ArgumentNullException("controller");
            if (objectExplorerStateService == null) throw new ArgumentNullException("objectExplorerStateService");
            if (eventAggregator == null) throw new ArgumentNullException("eventAggregator");
            if (boundDatabaseGetter == null) throw new ArgumentNullException("boundDatabaseGetter");
            if (revertController == null) throw new ArgumentNullException("revertController");
            m_EngineOptions = engineOptions;
            m_UIFactory = uiFactory;
            m_Controller = controller;
            m_ObjectExplorerStateService = objectExplorerStateService;
            m_EventAggregator = eventAggregator;
            m_BoundDatabaseGetter = boundDatabaseGetter;
            m_RevertController = revertController;
            m_HelpSystem = helpSystem;
        }

        public void ShowRevertWindow(IDatabaseObjectCollection objectCollection)
        {
            IBoundDatabase database;
            // The lookup's result is not checked, so the form is initialized with whatever value
            // the out parameter holds.
            m_BoundDatabaseGetter.TryGetCurrentBoundDatabase(out database);
            using (var form = new RevertChangesForm())
            {
                form.Initialize(m_RevertController, database);
                // The initial selection is set after Initialize has given the form its controller
                // and database.
                form.InitiallySelectedObjects = objectCollection;

                m_UIFactory.WindowStackShowDialog(form);
            }
        }

        public void ShowConfigureDataWindow(IEnumerable<DatabaseObjectId> selectedDatabaseObjectIdSet)
        {
            ShowConfigureDataForm(selectedDatabaseObjectIdSet);
        }

        public void ShowConfigureFilteringWindow(IEnumerable<ObjectType> containedObjectTypes)
        {
            ShowConfigureFilteringForm(containedObjectTypes);
        }

        /// <summary>
        /// This overload only views history: it throws InvalidOperationException when nothing is
        /// bound, and it passes selectable as false. ShowHistoryInner therefore returns false, and
        /// the discarded out values are never used.
        /// </summary>
        public void ShowHistory(IDatabaseObjectCollection objectCollection, IEnumerable<string> customScriptPaths, HistoryType historyType)
        {
            IBoundDatabase boundDatabase;
            if (!m_BoundDatabaseGetter.TryGetCurrentBoundDatabase(out boundDatabase))
                throw new InvalidOperationException("Must be bound to database to show history");

            SourceControlRevision discard1;
            string discard2;
            ShowHistoryInner(objectCollection, customScriptPaths, boundDatabase, out discard1, out discard2, false, historyType);
        }

        /// <summary>
        /// This overload lets the user pick a revision. When the connection has no bound database,
        /// it returns false with revision 0 and an empty comment and shows nothing.
        /// </summary>
        public bool ShowHistory(IDatabaseConnection dbConnection, out SourceControlRevision revision, out string comment)
        {
            IBoundDatabase boundDatabase;
            if (!m_Controller.TryGetBoundDatabase(dbConnection, out boundDatabase))
            {
                revision = new SourceControlRevision(0);
                comment = "";
                return false;
            }
            // The controller is notified before any dialog appears, so the interaction is recorded
            // even if the user cancels.
            m_Controller.NotifyInteractedWith(dbConnection);
            var databaseObjectCollection = m_ObjectExplorerStateService.GetDatabase(dbConnection.DatabaseId);
            // The whole database is shown, with no custom script paths and HistoryType.Database;
            // true means the user confirmed a valid selection.
            return ShowHistoryInner(databaseObjectCollection, new List<string>(), boundDatabase, out revision, out comment, true, HistoryType.Database);
        }

        void ShowConfigureDataForm(IEnumerable<DatabaseObjectId> selectedDatabaseObjectIdSet)
        {
            // These services are resolved on every call rather than held in fields; only the event
            // aggregator comes from this instance. The selected object ids go to the form as
            // given.
            var viewController = NinjectExtensions.ServiceLocator.Get<IViewController>();
            var boundDatabaseGetter = NinjectExtensions.ServiceLocator.Get<IBoundDatabaseGetter>();
            var uiOptions = NinjectExtensions.ServiceLocator.Get<UIOptions>();
            var usageReporter = NinjectExtensions.ServiceLocator.Get<IUsageReporter>();
            using (var form = new ConfigureDataForm(
                viewController,
                boundDatabaseGetter,
                uiOptions,
                m_EventAggregator,
                selectedDatabaseObjectIdSet,
                usageReporter))
            {
                m_UIFactory.WindowStackShowDialog(form);
            }
        }

        void ShowConfigureFilteringForm(IEnumerable<ObjectType> containedObjectTypes)
        {
            // The filtering form also needs an IFilterTypeFactory, resolved here in the same way,
            // and it receives the object types that the caller found in the collection.
            var viewController = NinjectExtensions.ServiceLocator.Get<IViewController>();
            var boundDatabaseGetter = NinjectExtensions.ServiceLocator.Get<IBoundDatabaseGetter>();
            var filterTypeFactory = NinjectExtensions.ServiceLocator.Get<IFilterTypeFactory>();
            var uiOptions = NinjectExtensions.ServiceLocator.Get<UIOptions>();
            using (var form = new ConfigureFilteringForm(
                viewController,
                boundDatabaseGetter,
                filterTypeFactory,
                uiOptions,
                m_EventAggregator,
                containedObjectTypes
                ))
            {
                m_UIFactory.WindowStackShowDialog(form);
            }
        }

        /// <summary>
        /// Both public overloads end up here; selectable decides whether the form's choice can be
        /// returned.
        /// </summary>
        bool ShowHistoryInner(IDatabaseObjectCollection objectCollection, IEnumerable<string> customScriptPaths, IBoundDatabase boundDatabase, out SourceControlRevision revision, out string comment, bool selectable, HistoryType historyType)
        {
            // A missing collection or database is rejected before any history operation is
            // created.
            if (objectCollection == null) throw new ArgumentNullException("objectCollection");
            if (boundDatabase == null) throw new ArgumentNullException("boundDatabase");

            // The history query covers the collection's object types and ids, plus any custom
            // script paths, for the given history type.
            var cancellableHistory = GetCancellableHistory(objectCollection.ContainedObjectTypes, objectCollection.ObjectIds, customScriptPaths, boundDatabase, historyType);
            // The breadcrumbs are built from the bound database's name, and the cancellable
            // operation is handed to the form.
            using (var form = new ShowHistoryForm(boundDatabase, objectCollection.GetBreadCrumbs(boundDatabase.DatabaseId.DatabaseName), cancellableHistory, selectable, m_EngineOptions, m_HelpSystem))
            {
                var result = m_UIFactory.WindowStackShowDialog(form);
                // All three conditions must hold. For example, OK on a non-selectable form still
                // falls through and returns false.
                if (result == DialogResult.OK && selectable && form.ValidSelection)
                {
                    revision = form.Revision;
                    comment = form.Comment;
                    return true;
                }
                // Any other outcome, such as a cancel or an invalid selection, yields revision 0
                // and an empty comment.
                revision = new SourceControlRevision(0);
                comment = "";
                return false;
            }
        }

        /// <summary>
        /// A thin wrapper that forwards every argument to the bound database's
        /// GetCancellableHistory.
        /// </summary>
        ICancellableOperation<IHistoryEntries> GetCancellableHistory(IEnumerable<ObjectType> containedObjectTypes, IEnumerable<DatabaseObjectId> databaseObjectIds, IEnumerable<string> customScriptPaths, IBoundDatabase boundDatabase, HistoryType historyType)
        {
            return boundDatabase.GetCancellableHistory(containedObjectTypes, databaseObjectIds, customScriptPaths, historyType);
        }
    }
}
