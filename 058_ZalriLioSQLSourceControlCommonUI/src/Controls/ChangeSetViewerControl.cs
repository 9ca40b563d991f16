/*
 * Shows a database's change set in a cancellable changes list and keeps it current, while
 * subclasses supply the tab, the load operation and the empty-set message. Refreshes come from
 * subscribed events and from visibility changes on the control and its ancestors, which are
 * re-subscribed whenever the hierarchy moves. Each refresh first saves or clears the selection
 * held in the DifferencesSelector. It then builds an operation only while the control is visible
 * and a database is bound, starts it on the list and raises OperationChanged. When a result binds,
 * OnBoundValueChanging either sets a cover message or reapplies the saved selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using ZalriLio.SQLSourceControl.CommonUI.Controls.DifferencesGrid;
using ZalriLio.SQLSourceControl.CommonUI.Events;
using ZalriLio.SQLSourceControl.CommonUI.Selection;
using ZalriLio.SQLSourceControl.CommonUI.Tabs;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Diff.Interfaces;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Ssms;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Model.Ssms;
using ZalriLio.SQLSourceControl.Engine.Utils;
using ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
using ZalriLio.SQLSourceControl.Engine.Utils.Task;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;
using ZalriLio.SQLSourceControl.UI.Services.Events;
using ZalriLio.SQLSourceControl.UI.Services.Models;
using ZalriLio.SQLSourceControl.UI.Services.Tabs;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls
{
    abstract class ChangeSetViewerControl : UserControl,
        IListener<DatabaseLinkStateChangedEvent>,
        IListener<MigrationScriptsAddedOrRemoved>,
        IListener<DatabaseContextChangedEvent>,
        IListener<RefreshChangeSetEvent>,
        IListener<ShowChangeSetEvent>,
        IListener<PrePostScriptChangedEvent>,
        IRequireInitialization
    {
        /// <summary>
        /// Matched against ShowChangeSetEvent.TabType, so only events for this tab select it and
        /// reload.
        /// </summary>
        protected abstract Tab TabType { get; }

        /// <summary>
        /// Called only from GetRefreshOperation, and only while the control is visible and a
        /// database is bound.
        /// </summary>
        protected abstract ICancellableOperation<IChangeSetWithWorkspace> GetOperation(INotifyUserCallbacks callBacks, IBoundDatabase database);
        /// <summary>
        /// Cover text used when a bound change set has neither changes nor filtered objects.
        /// </summary>
        protected abstract string GetEmptyChangeSetCoverMessage();

        /// <summary>
        /// Raised after every refresh starts, including when no operation could be built.
        /// </summary>
        public event EventHandler OperationChanged;

        /// <summary>
        /// Resolves collaborators from ServiceLocator, and each instance gets its own
        /// DifferencesSelector, so saved selections are not shared between viewers.
        /// </summary>
        protected ChangeSetViewerControl()
        : this(
            ServiceLocator.Get<IViewController>(), ServiceLocator.Get<INotifyUserCallbacks>(),
            ServiceLocator.Get<ITabSelector>(),
            new DifferencesSelector(),
            ServiceLocator.Get<IUIOptions>()
            ){}

        /// <summary>
        /// Ancestors that currently carry this control's ParentChanged and VisibleChanged handlers,
        /// kept so they can be unsubscribed when the hierarchy changes.
        /// </summary>
        readonly HashSet<Control> m_PreviousParents = new HashSet<Control>();

        readonly IViewController m_ViewController;
        readonly INotifyUserCallbacks m_Callbacks;
        readonly ITabSelector m_TabSelector;
        readonly DifferencesSelector m_DifferencesSelector;
        readonly IUIOptions m_UIOptions;

        System.ComponentModel.IContainer components;
        protected CancellableChangeSetViewerControl m_ChangesListControl;

        ChangeSetViewerControl(IViewController viewController, INotifyUserCallbacks callbacks, ITabSelector tabSelector, DifferencesSelector differencesSelector, IUIOptions uiOptions)
        {
            m_ViewController = viewController;
            m_Callbacks = callbacks;
            m_TabSelector = tabSelector;
            m_DifferencesSelector = differencesSelector;
            m_UIOptions = uiOptions;

            InitializeComponent();

            m_ChangesListControl.BindableControl.ResizeObjectDifferencesPaneToDefault();

            // The list's link always opens the user changes tab, whatever TabType the subclass
            // reports.
            m_ChangesListControl.SetLinkClickedAction((sender, e) => ActivateTab(Tab.UserChanges));
            m_ChangesListControl.BoundValueChanging += OnBoundValueChanging;
        }

        /// <summary>
        /// Forwards subscriptions straight to the inner differences control, so the handlers live
        /// on that control rather than on this one.
        /// </summary>
        internal event EventHandler<SelectedDifferenceChangedEventArgs> SelectedDifferenceChanged
        {
            add { m_ChangesListControl.BindableControl.SelectedDifferenceChanged += value; }
            remove { m_ChangesListControl.BindableControl.SelectedDifferenceChanged -= value; }
        }

        internal event EventHandler<DataSourceInitializedEventArgs> DataSourceInitialized
        {
            add { m_ChangesListControl.BindableControl.DataSourceInitialized += value; }
            remove { m_ChangesListControl.BindableControl.DataSourceInitialized -= value; }
        }

        /// <summary>
        /// True only when the most recent refresh ran while the control was visible with a bound
        /// database.
        /// </summary>
        internal bool Bound => m_PreviouslyBoundDatabase != null;

        /// <summary>
        /// Set by GetRefreshOperation, compared in ManagedVisibleChanged to detect a database
        /// switch, and read for its DevModel when selections are reapplied.
        /// </summary>
        IDatabaseModel m_PreviouslyBoundDatabase;

        protected bool TryGetCurrentBoundDatabase(out IBoundDatabase database)
        {
            return m_ViewController.TryGetCurrentBoundDatabase(out database);
        }

        protected void ActivateTab(Tab tab)
        {
            m_ViewController.ActivateTab(tab);
        }

        /// <summary>
        /// Records the bound database as a side effect, or clears it and returns null when the
        /// control is hidden or no database is bound.
        /// </summary>
        protected ICancellableOperation<IChangeSetWithWorkspace> GetRefreshOperation()
        {
            IBoundDatabase boundDatabase;
            if (Visible && m_ViewController.TryGetCurrentBoundDatabase(out boundDatabase))
            {
                m_PreviouslyBoundDatabase = boundDatabase;
                return GetOperation(m_Callbacks, boundDatabase);
            }

            m_PreviouslyBoundDatabase = null;
            return null;
        }

        /// <summary>
        /// Example: with DisableAutoRefresh on, a visible control that is bound to the same
        /// database as the last refresh and already holds a change set skips the refresh. With it
        /// off, every change that passes the first check refreshes, even a hide, where the
        /// operation is null.
        /// </summary>
        void ManagedVisibleChanged(object sender, EventArgs e)
        {
            // While this control is visible, changes raised by ancestors are ignored and only its
            // own VisibleChanged counts.
            if (Visible && sender != this)
                return;
            IBoundDatabase boundDatabase;
            if (!m_UIOptions.DisableAutoRefresh || (Visible && (!(m_ViewController.TryGetCurrentBoundDatabase(out boundDatabase) && m_PreviouslyBoundDatabase == boundDatabase) || m_ChangesListControl.Value == null)))
                RememberSelectionsThenRefresh();
        }

        /// <summary>
        /// The checks run in order: no connection, no change set, then an empty change set. Only a
        /// populated set reapplies the saved selection.
        /// </summary>
        private void OnBoundValueChanging(object sender, Shared.Controls.Events.EventArg<IChangeSetWithWorkspace> e)
        {
            IDatabaseConnection _;
            if (!m_ViewController.TryGetCurrentDatabaseConnection(out _))
            {
                m_ChangesListControl.SetCoverMessage(UiStrings.NoDatabaseSelectedMessage);
                return;
            }

            var value = e.Value;
            if (value == null)
            {
                m_ChangesListControl.SetCoverMessage(UiStrings.ToCommitListNoChangeSetMessage);
                return;
            }

            // Subscribed before the empty check, so even an empty change set can request a reload.
            // BeginInvoke queues that refresh on the control's UI thread.
            value.RelinquishReadLockRequested += () => BeginInvoke(new MethodInvoker(RefreshChangeSet));
            if (value.Changes.Count == 0 && value.NumberOfFilteredObjects == 0)
            {
                m_ChangesListControl.SetCoverMessage(GetEmptyChangeSetCoverMessage());
                return;
            }

            //at this point we haven't sorted the rows, but we do want the selection to reset to whatever 'might' be current now.
            //therefore we use RawChanges
            var rows = value.RawChanges;
            // Applies the saved selection to the unsorted rows through the dev model of the
            // database captured by the last refresh.
            new CurrentUserDifferencesSelector(m_DifferencesSelector, m_PreviouslyBoundDatabase.DevModel).Select(rows);
        }


        /// <summary>
        /// Unhooks every tracked ancestor, then walks up from Parent to the root and hooks each one
        /// again, so a reparent anywhere up the chain repeats this walk.
        /// </summary>
        void ChangeSetViewerAndFiltererControlParentChanged(object sender, EventArgs e)
        {
            foreach (var previousParent in m_PreviousParents)
            {
                previousParent.ParentChanged -= ChangeSetViewerAndFiltererControlParentChanged;
                previousParent.VisibleChanged -= ManagedVisibleChanged;
            }
            m_PreviousParents.Clear();

            for (var ancestor = Parent; ancestor != null; ancestor = ancestor.Parent)
            {
                m_PreviousParents.Add(ancestor);
                ancestor.ParentChanged += ChangeSetViewerAndFiltererControlParentChanged;
                ancestor.VisibleChanged += ManagedVisibleChanged;
            }
        }

        /// <summary>
        /// The old state is cleared and the refresh started before the requested objects are saved.
        /// The saved objects are what OnBoundValueChanging reads when a change set binds.
        /// </summary>
        public void OnNext(ShowChangeSetEvent message)
        {
            if (message.TabType == TabType)
            {
                m_TabSelector.SelectTab(message.TabType);
                ForgetPreviousSelectionsThenRefresh();
                var selectedObjects = message.ObjectsToSelect.ObjectIds.Select(o => new SelectedObject(o.Owner, o.Name));
                m_DifferencesSelector.SaveSelectedState(selectedObjects);
            }
        }

        public void OnNext(MigrationScriptsAddedOrRemoved message)
        {
            RememberSelectionsThenRefresh();
        }

        public void OnNext(RefreshChangeSetEvent message)
        {
            RememberSelectionsThenRefresh();
        }

        public void OnNext(PrePostScriptChangedEvent message)
        {
            RememberSelectionsThenRefresh();
        }

        /// <summary>
        /// Virtual so subclasses can change the reaction; by default it discards saved selections
        /// before reloading.
        /// </summary>
        public virtual void OnNext(DatabaseLinkStateChangedEvent message)
        {
            ForgetPreviousSelectionsThenRefresh();
        }

        public virtual void OnNext(DatabaseContextChangedEvent message)
        {
            ForgetPreviousSelectionsThenRefresh();
        }

        public void RememberSelectionsThenRefresh()
        {
            SaveSelectionState();
            RefreshChangeSet();
        }

        void ForgetPreviousSelectionsThenRefresh()
        {
            m_DifferencesSelector.ClearSavedState();
            RefreshChangeSet();
        }

        /// <summary>
        /// Also reached through BeginInvoke when a change set asks to relinquish its read lock.
        /// </summary>
        void RefreshChangeSet()
        {
            var refreshOperation = GetRefreshOperation();
            m_ChangesListControl.StartOperation(refreshOperation);
            OperationChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Does nothing when no change set is loaded, so any earlier saved selection stays in
        /// place.
        /// </summary>
        public void SaveSelectionState()
        {
            if (m_ChangesListControl.Value != null)
            {
                //GetrawChanges so the underlying datasource columnids are maintained
                var selectedObjects = m_ChangesListControl.Value.RawChanges.Where(d => d.Selected).ToList()
                    .Select(o => new SelectedObject(o.OwnerName, o.ObjectName));
                m_DifferencesSelector.SaveSelectedState(selectedObjects);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Hooks this control's own VisibleChanged and ParentChanged events. The ParentChanged
        /// handler then extends both subscriptions to the ancestors.
        /// </summary>
        private void InitializeComponent()
        {
            m_ChangesListControl = new CancellableChangeSetViewerControl();
            SuspendLayout();
            m_ChangesListControl.Dock = DockStyle.Fill;
            m_ChangesListControl.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            m_ChangesListControl.Location = new System.Drawing.Point(0, 0);
            m_ChangesListControl.Name = "m_ChangesListControl";
            m_ChangesListControl.Size = new System.Drawing.Size(563, 406);
            m_ChangesListControl.TabIndex = 6;
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            Controls.Add(m_ChangesListControl);
            Name = "ChangeSetViewerControl";
            Size = new System.Drawing.Size(563, 406);
            VisibleChanged += ManagedVisibleChanged;
            ParentChanged += ChangeSetViewerAndFiltererControlParentChanged;
            ResumeLayout(false);
        }
    }
}
