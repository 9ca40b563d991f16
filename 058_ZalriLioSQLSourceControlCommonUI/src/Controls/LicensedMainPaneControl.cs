/*
 * Hosts the main licensed pane: it builds the header, notification, update and tabbed-content
 * child controls and wires them to the license, update and tab services. It then reacts to
 * aggregator events. Link-state events decide which of the two beaked tooltips is shown, while tab
 * openings and context changes hide both tooltips and close toasts for the current tab. A
 * database-context change requests the wait handle for the current database. If the request fails,
 * the tab area shows a message and a 5-second timer retries until the handle is obtained, then
 * refreshes stores and broadcasts a fresh context event.
 */
using System;
using System.ComponentModel;
using System.Runtime.Remoting.Messaging;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.Analytics;
using ZalriLio.SQLSourceControl.Analytics.Notifications;
using ZalriLio.SQLSourceControl.CommonUI.BaloonTips;
using ZalriLio.SQLSourceControl.CommonUI.Events;
using ZalriLio.SQLSourceControl.CommonUI.Forms;
using ZalriLio.SQLSourceControl.CommonUI.Licensing;
using ZalriLio.SQLSourceControl.CommonUI.Notifications;
using ZalriLio.SQLSourceControl.CommonUI.Tabs;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Ssms;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Model.Ssms;
using ZalriLio.SQLSourceControl.Engine.Utils.OptionsHandling;
using ZalriLio.SQLSourceControl.Logging;
using ZalriLio.SQLSourceControl.ProductInformation;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;
using ZalriLio.SQLSourceControl.UI.Services;
using ZalriLio.SQLSourceControl.UI.Services.Events;
using ZalriLio.SQLSourceControl.UI.Services.Licensing;
using ZalriLio.SQLSourceControl.UI.Services.Models;
using ZalriLio.SQLSourceControl.UI.Services.Tabs;
using ZalriLio.Update.Client.Interfaces;
using ZalriLio.Update.Client.WinForms;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls
{
    internal class LicensedMainPaneControl : MainPaneControl,
        IListener<DatabaseLinkStateChangedEvent>,
        IListener<DatabaseContextChangedEvent>,
        IRequireInitialization
    {
        /// <summary>
        /// Retry period in milliseconds for the wait-handle poller, because the Windows Forms Timer
        /// interval is in milliseconds.
        /// </summary>
        private const int MutexPollingInterval = 5000;

        private readonly IViewController m_ViewController;
        private readonly IEventAggregator m_EventAggregator;
        /// <summary>
        /// The database whose wait handle the poller keeps retrying. It is set only when a request
        /// fails, and is read on every tick.
        /// </summary>
        private DatabaseId m_DesiredMutexDatabaseId;
        private readonly IDatabaseEventWaitHandleStore m_DatabaseEventWaitHandleStore;
        /// <summary>
        /// A Windows Forms timer, so its ticks run on the UI thread. It is not added to components,
        /// which is why Dispose frees it separately.
        /// </summary>
        private readonly Timer m_MutexPoller;
        private readonly StoreWatcher m_StoreWatcher;
        private readonly IUIOptions m_UiOptions;
        private readonly ITabSelector m_TabSelector;

        private IContainer components;
        private ToolTipTarget m_CommitToolTipTarget;
        private ToolTipTarget m_GetLatestToolTipTarget;
        private HeaderBarControl m_HeaderBar;
        private NotificationsBar m_NotifcationsBar;
        private TabbedContentControl m_TabbedContent;
        private UpdatesControl m_UpdatesControl;

        public LicensedMainPaneControl(
            IEngineOptions engineOptions,
            IViewController viewController,
            IController controller,
            IDatabaseEventWaitHandleStore databaseEventWaitHandleStore,
            IEventAggregator eventAggregator,
            LinkActionRouter linkActionRouter,
            StoreWatcher storeWatcher,
            IUIOptions uiOptions,
            IDatabaseModelBuilder databaseModelBuilder,
            IWinFormsTabFactory winFormsTabFactory,
            ITabSelector tabSelector,
            TabButtonStyler tabButtonStyler,
            LicenseChecker licenseChecker,
            ILicenseManager licenseManager,
            ICachingLicenseProvider licenseProvider,
            LicenseChangedHandler licenseChangedHandler,
            IDelayedInvoker delayedInvoker,
            IActiveNotificationTracker activeNotificationTracker,
            HyperlinkParser hyperlinkParser,
            IUsageReporter usageReporter,
            IGlobalOptionsService globalOptionsService,
            ITaskControllerFactory taskControllerFactory,
            ILockingTabCallbacks lockingTabCallbacks)
            : base(eventAggregator)
        {
            m_ViewController = viewController;
            m_EventAggregator = eventAggregator;
            m_DatabaseEventWaitHandleStore = databaseEventWaitHandleStore;
            m_StoreWatcher = storeWatcher;
            m_UiOptions = uiOptions;
            m_TabSelector = tabSelector;
            // Subscribed before the initialization block so that the CheckLicense call at its end
            // can already reach the handler if the license changes.
            licenseChecker.LicenseUpdated += licenseChangedHandler.HandleLicenseChanged;

            Reporter.Do(() =>
            {
                InitializeComponent();
                // The designer leaves both tooltip texts empty, so the real texts are filled in
                // after InitializeComponent has created the targets.
                m_CommitToolTipTarget.Html = UiStrings.SOC_IH_AfterAddBubble;
                m_GetLatestToolTipTarget.Html = UiStrings.SOC_IH_AfterLinkBubble;
                var updatesChecker = new UpdatesChecker(m_UpdatesControl, licenseProvider);

                var updatesLogger = LogManager.GetLogger<IUpdateLogger>();
                // Adapts the product logger to the update client: info messages stay Info, while
                // errors are logged as warnings with the exception attached.
                var updateLogger = new DefaultUpdateLogger(
                    new LogInfo(m => updatesLogger.Info(m)),
                    new LogError((m, ex) => updatesLogger.Warn(ex, m)));
                m_UpdatesControl.Initialize(
                    SscApplication.VersionlessProductName,
                    SscApplication.ProductVersion,
                    "Default",
                    updateLogger);

                var productSwitcherUI = ProductSwitcherUIFactory.Create(viewController, usageReporter);
                m_HeaderBar.Initialize(
                   productSwitcherUI,
                    licenseManager,
                    licenseProvider,
                    licenseChecker,
                    tabSelector,
                    tabButtonStyler,
                    updatesChecker,
                    globalOptionsService);

                m_NotifcationsBar.Initialize(activeNotificationTracker, hyperlinkParser);
                // The tabbed content gets the same locking flag that decides, just below, whether
                // the object-locks tab is hidden.
                m_TabbedContent.Initialize(
                    eventAggregator,
                    updatesChecker,
                    winFormsTabFactory,
                    tabSelector,
                    engineOptions.EnableObjectLocking);

                if (!engineOptions.EnableObjectLocking)
                    tabSelector.HideTab(Tab.ObjectLocks);

                // The pane starts with no tab selected.
                m_TabSelector.SelectTab(Tab.Nothing);
                // This check runs with canChangeState set to false.
                licenseChecker.CheckLicense(canChangeState: false);
            });

            // Only openings act on this: see the sender/args overload of RemoveClutterFromScreen.
            m_TabSelector.TabStateChanged += RemoveClutterFromScreen;
            m_MutexPoller = new Timer();
            m_MutexPoller.Tick += OnMutexPollerTick;
            m_MutexPoller.Interval = MutexPollingInterval;

            // Both link actions ignore their argument and only ask the aggregator to show the pull
            // or commit change set.
            linkActionRouter.RegisterAction("get-latest-tab", o => m_EventAggregator.SendMessage(new ShowChangeSetEvent(Tab.Pull)));
            linkActionRouter.RegisterAction("commit-tab", o => m_EventAggregator.SendMessage(new ShowChangeSetEvent(Tab.Commit)));

            LostFocus += SocGotFocus;
        }

        private void SocGotFocus(object sender, EventArgs e)
        {
            m_EventAggregator.SendMessage(MessageType.SocGotFocus);
        }

        /// <summary>
        /// Puts the tab area into its blocked state and starts polling for the given database.
        /// Stopping before Start restarts the full 5-second countdown for the new database instead
        /// of continuing an earlier interval.
        /// </summary>
        private void DisableTabControlAsCurrentDatabaseDidntGetMutex(DatabaseId databaseId)
        {
            m_MutexPoller.Stop();
            m_DesiredMutexDatabaseId = databaseId;
            m_TabbedContent.ShowMessage(UiStrings.MultipleSsmsSameDatabase);
            m_MutexPoller.Start();

        }

        /// <summary>
        /// Each tick retries the request for the remembered database. On success it stops polling,
        /// refreshes stores, reports that the database is loading and clears the message. It then
        /// sends a new DatabaseContextChangedEvent so listeners act on the now-available database.
        /// On failure nothing changes and the next tick tries again.
        /// </summary>
        private void OnMutexPollerTick(object sender, EventArgs e)
        {
            if (m_DatabaseEventWaitHandleStore.RequestEventWaitHandle(m_DesiredMutexDatabaseId))
            {
                m_MutexPoller.Stop();
                m_StoreWatcher.UpdateStores();
                m_ViewController.NotifyCurrentDatabaseLoading();
                EnableTabControl();
                m_EventAggregator.SendMessage(new DatabaseContextChangedEvent());
            }
        }

        private void EnableTabControl()
        {
            m_TabbedContent.ClearMessage();
        }

        public override void ShownOrHiddenOrMoved()
        {
            ResetToolTips();
        }

        public void OnNext(DatabaseLinkStateChangedEvent message)
        {
            DisplayCorrectBeaky(message);
        }

        /// <summary>
        /// Chooses which tooltip is shown for each link change. For example, BecameLinked with a
        /// non-Default development model and the post-link tip not yet dismissed shows only the
        /// get-latest tip. With the Default model both tips are hidden. Any change value other than
        /// the three handled here throws.
        /// </summary>
        private void DisplayCorrectBeaky(DatabaseLinkStateChangedEvent message)
        {
            switch (message.Change)
            {
                case DatabaseLinkStateChange.BecameInvalid:
                    m_CommitToolTipTarget.TipVisible = !m_UiOptions.PostAddToolTipDismissed;
                    m_GetLatestToolTipTarget.TipVisible = false;
                    break;
                case DatabaseLinkStateChange.BecameLinked:
                    m_CommitToolTipTarget.TipVisible = false;
                    m_GetLatestToolTipTarget.TipVisible = message.DevModel != DevelopmentModel.Default && !m_UiOptions.PostLinkToolTipDismissed;
                    break;
                case DatabaseLinkStateChange.BecameUnlinked:
                    m_CommitToolTipTarget.TipVisible = false;
                    m_GetLatestToolTipTarget.TipVisible = false;
                    break;
                default:
                    throw new NotSupportedException("Unsupported change type: " + message.Change);
            }
        }

        /// <summary>
        /// Clears tooltips and the toast for the selected tab first, then re-checks whether this
        /// pane may use the newly current database.
        /// </summary>
        public void OnNext(DatabaseContextChangedEvent message)
        {
            RemoveClutterFromScreen(m_TabSelector.GetCurrentlySelectedTab());
            DisableIfOpenInMultipleSsmsSessions();
        }

        /// <summary>
        /// Does nothing when no current database id is available. On a successful request it stops
        /// any polling left from an earlier database and enables the tabs; otherwise it hands over
        /// to the poller.
        /// </summary>
        private void DisableIfOpenInMultipleSsmsSessions()
        {
            DatabaseId databaseId;
            if (m_ViewController.TryGetCurrentDatabaseId(out databaseId))
            {
                if (m_DatabaseEventWaitHandleStore.RequestEventWaitHandle(databaseId))
                {
                    m_MutexPoller.Stop();
                    m_StoreWatcher.UpdateStores();
                    EnableTabControl();
                }
                else
                {
                    DisableTabControlAsCurrentDatabaseDidntGetMutex(databaseId);
                }
            }
        }

        private void RemoveClutterFromScreen(object sender, TabStateChangedEventArgs e)
        {
            // Tab state changes other than Opened are ignored.
            if (e.State == TabState.Opened) RemoveClutterFromScreen(e.Tab);
        }

        private void RemoveClutterFromScreen(Tab tab)
        {
            m_CommitToolTipTarget.TipVisible = false;
            m_GetLatestToolTipTarget.TipVisible = false;
            m_EventAggregator.SendMessage(new CloseToast(tab));
        }

        private void ResetToolTips()
        {
            // Skips the reset once the control is being torn down or shutdown has begun, so child
            // tooltips are not touched during disposal.
            if (Disposing || IsDisposed || ShuttingDown) return;

            m_GetLatestToolTipTarget.ResetToolTip();
            m_CommitToolTipTarget.ResetToolTip();
        }

        /// <summary>
        /// Persists the dismissal so that later BecameLinked events keep the get-latest tip hidden.
        /// </summary>
        private void ToRetrieveToolTipTargetUserRequestedClose(object sender, EventArgs e)
        {
            m_UiOptions.PostLinkToolTipDismissed = true;
        }

        /// <summary>
        /// Persists the dismissal so that later BecameInvalid events keep the commit tip hidden.
        /// </summary>
        private void ToCommitToolTipTargetUserRequestedClose(object sender, EventArgs e)
        {
            m_UiOptions.PostAddToolTipDismissed = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (m_MutexPoller != null))
                m_MutexPoller.Dispose();
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            m_HeaderBar = new HeaderBarControl();
            m_NotifcationsBar = new NotificationsBar();
            m_UpdatesControl = new UpdatesControl();
            m_TabbedContent = new TabbedContentControl();
            m_CommitToolTipTarget = new ToolTipTarget();
            m_GetLatestToolTipTarget = new ToolTipTarget();
            SuspendLayout();
            // 
            // m_CommitToolTipTarget
            // 
            m_CommitToolTipTarget.BeakOffset = 30;
            m_CommitToolTipTarget.Html = "";
            m_CommitToolTipTarget.Location = new System.Drawing.Point(78, 35);
            m_CommitToolTipTarget.Name = "m_CommitToolTipTarget";
            m_CommitToolTipTarget.Size = new System.Drawing.Size(0, 0);
            m_CommitToolTipTarget.TabIndex = 1;
            m_CommitToolTipTarget.TipVisible = false;
            m_CommitToolTipTarget.ToolTipStyle = BeakyManualToolTip.Style.UpwardsBeak;
            m_CommitToolTipTarget.UserRequestedClose += ToCommitToolTipTargetUserRequestedClose;
            // 
            // m_GetLatestToolTipTarget
            // 
            m_GetLatestToolTipTarget.BeakOffset = 30;
            m_GetLatestToolTipTarget.Html = "";
            m_GetLatestToolTipTarget.Location = new System.Drawing.Point(170, 35);
            m_GetLatestToolTipTarget.Name = "m_GetLatestToolTipTarget";
            m_GetLatestToolTipTarget.Size = new System.Drawing.Size(0, 0);
            m_GetLatestToolTipTarget.TabIndex = 2;
            m_GetLatestToolTipTarget.TipVisible = false;
            m_GetLatestToolTipTarget.ToolTipStyle = BeakyManualToolTip.Style.UpwardsBeak;
            m_GetLatestToolTipTarget.UserRequestedClose += ToRetrieveToolTipTargetUserRequestedClose;
            // 
            // m_NotifcationsBar
            // 
            m_NotifcationsBar.Dock = DockStyle.Top;
            m_NotifcationsBar.Location = new System.Drawing.Point(0, 0);
            m_NotifcationsBar.Margin = new Padding(0);
            m_NotifcationsBar.MinimumSize = new System.Drawing.Size(620, 0);
            m_NotifcationsBar.Name = "m_NotifcationsBar";
            m_NotifcationsBar.Size = new System.Drawing.Size(1000, 33);
            m_NotifcationsBar.TabIndex = 3;
            m_NotifcationsBar.AutoSize = false;
            m_NotifcationsBar.AutoSizeMode = AutoSizeMode.GrowOnly;
            m_NotifcationsBar.Visible = false;
            // 
            // m_HeaderBar
            // 
            m_HeaderBar.Dock = DockStyle.Top;
            m_HeaderBar.Location = new System.Drawing.Point(0, 0);
            m_HeaderBar.Margin = new Padding(0);
            m_HeaderBar.MinimumSize = new System.Drawing.Size(620, 0);
            m_HeaderBar.Name = "m_HeaderBar";
            m_HeaderBar.Size = new System.Drawing.Size(1000, 35);
            m_HeaderBar.TabIndex = 3;
            m_HeaderBar.AutoSize = true;
            m_HeaderBar.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            // 
            // m_TabbedContent
            // 
            m_TabbedContent.Dock = DockStyle.Fill;
            m_TabbedContent.Location = new System.Drawing.Point(0, 38);
            m_TabbedContent.Margin = new Padding(0);
            m_TabbedContent.MinimumSize = new System.Drawing.Size(620, 0);
            m_TabbedContent.Name = "m_TabbedContent";
            m_TabbedContent.Size = new System.Drawing.Size(1000, 500);
            m_TabbedContent.TabIndex = 4;
            m_TabbedContent.AutoSize = true;
            m_TabbedContent.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            // 
            // m_UpdatesControl
            //
            m_UpdatesControl.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            m_UpdatesControl.AutoScaleMode = AutoScaleMode.Dpi;
            m_UpdatesControl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_UpdatesControl.AutoSize = true;
            m_UpdatesControl.BackColor = System.Drawing.Color.FromArgb(((int) (((byte) (53)))),
                ((int) (((byte) (118)))), ((int) (((byte) (198)))));
            m_UpdatesControl.Font = new System.Drawing.Font("Segoe UI", 9F,
            System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            m_UpdatesControl.ForeColor = System.Drawing.Color.White;
            m_UpdatesControl.Location = new System.Drawing.Point(0, 0);
            m_UpdatesControl.MinimumSize = new System.Drawing.Size(0, 29);
            m_UpdatesControl.Name = "m_UpdatesControl";
            m_UpdatesControl.Size = new System.Drawing.Size(1000, 32);
            m_UpdatesControl.TabIndex = 10;
            m_UpdatesControl.Visible = false;
            // 
            // LicensedMainPaneControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            Controls.Add(m_GetLatestToolTipTarget);
            Controls.Add(m_CommitToolTipTarget);
            Controls.Add(m_TabbedContent);
            Controls.Add(m_NotifcationsBar);
            Controls.Add(m_UpdatesControl);
            Controls.Add(m_HeaderBar);
            MinimumSize = new System.Drawing.Size(650, 0);
            Name = "LicensedMainPaneControl";
            Size = new System.Drawing.Size(1000, 500);
            ResumeLayout(false);
        }

        #endregion
    }
}
