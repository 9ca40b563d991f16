/*
 * The main window of a database comparison tool. It builds the menus, toolbar, find box and
 * group-by combo, and a horizontal split container whose top panel holds a differences grid and
 * whose bottom panel holds an object-difference viewer; the Data or Schema variant of each is
 * chosen from SQLApplication.ApplicationType. Services are filled by property injection at the
 * start of the constructor, and every later setup step reads them. Event-aggregator messages
 * refresh the title, the recent-projects menu, the deployment arrow and the filter list. User
 * actions go to the services: typed find text passes through a 300 ms timer to
 * DifferencesService.Find, group-by choices go to GroupBy, and filter pane actions go to the
 * filter service. The rest of startup runs on Shown, which handles licensing, project start-up,
 * update checks and the notification banner.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using Newtonsoft.Json;
using Ninject;
using ZalriLio.Compare.CommonUI.Interfaces;
using ZalriLio.Compare.CommonUI.Interfaces.ApplicationService;
using ZalriLio.Compare.CommonUI.Interfaces.CurrentProjectService;
using ZalriLio.Compare.CommonUI.Interfaces.HelpService;
using ZalriLio.Compare.CommonUI.Interfaces.HelpTextService;
using ZalriLio.Compare.CommonUI.Interfaces.LicensingService;
using ZalriLio.Compare.CommonUI.Interfaces.ProjectService;
using ZalriLio.Compare.CommonUI.Interfaces.ReportService;
using ZalriLio.Compare.CommonUI.Interfaces.SettingsService;
using ZalriLio.Compare.CommonUI.Interfaces.SnapshotService;
using ZalriLio.Compare.CommonUI.Interfaces.ScriptsFolderDialogService;
using ZalriLio.Compare.CommonUI.Shared;
using ZalriLio.Compare.CommonUI.Shared.Events;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.DependencyInjection;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.EventAggregation;
using ZalriLio.Compare.CommonUI.Shared.LoggingService;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.Honeycomb.Switcher;
using ZalriLio.Honeycomb.Winforms;
using ZalriLio.Honeycomb.Winforms.Drawing;
using ZalriLio.Honeycomb.Winforms.ScreenResolution;
using ZalriLio.SqlServer.SharedGUI.Colors;
using ZalriLio.SqlServer.SharedGUI.Controls;
using ZalriLio.SqlServer.SharedGUI.Controls.DifferencesGrid.Data;
using ZalriLio.SqlServer.SharedGUI.Controls.DifferencesGrid.Schema;
using ZalriLio.SqlServer.SharedGUI.Controls.Filtering;
using ZalriLio.SqlServer.SharedGUI.Controls.Filtering.FilteringEventArgs;
using ZalriLio.SqlServer.SharedGUI.Controls.ObjectDifferences;
using ZalriLio.SqlServer.SharedGUI.Controls.ObjectDifferences.Data;
using ZalriLio.SqlServer.SharedGUI.Controls.ObjectDifferences.Schema;
using ZalriLio.SqlServer.SharedGUI.Events;
using ZalriLio.SqlServer.SharedGUI.Forwarders;
using ZalriLio.SqlServer.SharedGUI.Images.Helpers;
using ZalriLio.SqlServer.SharedGUI.Infrastructure.Commands;
using ZalriLio.SqlServer.SharedGUI.Model;
using ZalriLio.SqlServer.SharedGUI.Properties;
using ZalriLio.SqlServer.SharedGUI.Services;
using ZalriLio.SqlServer.SharedGUI.Update.FrequentUpdates;
using ZalriLio.SqlServer.SharedGUI.Utils;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.Facts;
using ZalriLio.Update.Client;
using ZalriLio.Update.Client.WinForms;
using ApplicationDetailsService = ZalriLio.Compare.CommonUI.Shared.Services.IApplicationDetailsService;
using FilterService = ZalriLio.Compare.CommonUI.Shared.Services.IFilterService;
using ILogger = ZalriLio.Compare.CommonUI.Shared.LoggingService.ILogger;
using ILoggingUIInterface = ZalriLio.Shared.Controls.LoggingSystemMenu.ILoggingUIInterface;
using LoggingHelpMenu = ZalriLio.Shared.Controls.LoggingSystemMenu.LoggingHelpMenu;
using Win32 = ZalriLio.Win32;
using CheckType = ZalriLio.Update.Client.WinForms.CheckType;

namespace ZalriLio.SqlServer.SharedGUI.Forms.MainForm
{
    /// <summary>
    /// The core form of the application.
    /// This manages the core display of the application,
    /// and has operations for showing, hiding and searching differences,
    /// along with showing the total filtered count and grouping methodology.
    /// </summary>
    internal class MainForm :
        HoneycombMainForm,
        IMainForm,
        IListener<MruProjectListChanged>,
        IListener<MainformProjectChanged>,
        IListener<ShowGridFind>,
        IListener<SynchronizationDirectionChanged>,
        IListener<Compare.CommonUI.Shared.Events.FilterChanged>,
        IListener<SelectedItemsChanged>
    {
        /// <summary>
        /// Created in the constructor before InitializeComponent. Its items are appended to
        /// m_LoggingToolStripMenuItem only after that menu item exists.
        /// </summary>
        private readonly LoggingHelpMenu m_LoggingHelpMenu;

        /// <summary>
        /// Every [Inject] property is null until ObjectFactory.Inject(this) runs in the
        /// constructor, so no code that reads them can run earlier. The Browsable and
        /// DesignerSerializationVisibility attributes keep the forms designer from showing or
        /// serializing these properties.
        /// </summary>
        [Inject]
        [Obfuscation(Exclude = true)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IHelpService HelpService { get; set; }

        /// <summary>
        /// Supplies and stores the find history, the form layout (loaded in the Load handler) and
        /// the persisted filter-pane visibility.
        /// </summary>
        [Inject]
        [Obfuscation(Exclude = true)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IMainFormSettingsService MainFormSettingsService { get; set; }

        /// <summary>
        /// Holds the current FindPhrase and receives the Find and GroupBy calls that this form
        /// makes.
        /// </summary>
        [Inject]
        [Obfuscation(Exclude = true)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IDifferencesService DifferencesService { get; set; }

        /// <summary>
        /// Supplies the recent-file list and the comparison-key and object-mapping commands. It
        /// also opens, closes and starts up projects.
        /// </summary>
        [Inject]
        [Obfuscation(Exclude = true)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IProjectService ProjectService { get; set; }

        /// <summary>
        /// Activated is checked on Shown, and SerialNumber is passed to every update check.
        /// </summary>
        [Inject]
        [Obfuscation(Exclude = true)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ILicensingService LicensingService { get; set; }

        [Inject]
        [Obfuscation(Exclude = true)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IApplicationService ApplicationService { get; set; }

        /// <summary>
        /// CurrentProject drives the title text, and GetArrowImage supplies the deployment wizard
        /// icon after a direction change.
        /// </summary>
        [Inject]
        [Obfuscation(Exclude = true)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ICurrentProjectService CurrentProjectService { get; set; }

        /// <summary>
        /// Feature switches (filter, snapshots, reports, notification banner), icons and the
        /// product switcher factory all come from here, so the menu layout depends on its values.
        /// </summary>
        [Inject]
        [Obfuscation(Exclude = true)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IApplicationConfiguration ApplicationConfiguration { get; set; }

        [Inject]
        [Obfuscation(Exclude = true)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ISnapshotDialogService SnapshotDialogService { get; set; }

        [Inject]
        [Obfuscation(Exclude = true)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IScriptsFolderDialogService ScriptsFolderDialogService { get; set; }

        /// <summary>
        /// When FilteringEnabled is false, no filter chooser is built and m_FilterChooserControl
        /// stays null.
        /// </summary>
        [Inject]
        [Obfuscation(Exclude = true)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FilterService FilterService { get; set; }

        [Inject]
        [Obfuscation(Exclude = true)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IHelpTextService HelpTextService { get; set; }

        /// <summary>
        /// Used here only to broadcast ApplicationShuttingDown once the form has closed.
        /// </summary>
        [Inject]
        [Obfuscation(Exclude = true)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// Provides the "Switcher" logger that the product switcher's log callbacks write to.
        /// </summary>
        [Inject]
        [Obfuscation(Exclude = true)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ILoggingService LoggingService { get; set; }

        [Inject]
        [Obfuscation(Exclude = true)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ILoggingUIInterface LoggingUIInterface { get; set; }

        /// <summary>
        /// Receives feature-usage reports for group-by changes and for product switcher events.
        /// </summary>
        [Inject]
        [Obfuscation(Exclude = true)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IFur Fur { get; set; }

        /// <summary>
        /// ApplicationName labels both the logging menu and the update frequency dialog.
        /// </summary>
        [Inject]
        [Obfuscation(Exclude = true)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ApplicationDetailsService ApplicationDetailsService { get; set; }

        /// <summary>
        /// Passed to m_UpdatesControl.Initialize in the constructor, before any update check can
        /// run.
        /// </summary>
        [Inject]
        [Obfuscation(Exclude = true)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public UpdateFacade UpdateFacade { get; set; }
        
        /// <summary>
        /// Used only when ApplicationConfiguration.ShowInProductNotificationBanner is true, to
        /// build the banner.
        /// </summary>
        [Inject]
        [Obfuscation(Exclude = true)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IInProductNotificationService InProductNotificationService { get; set; }

        /// <summary>
        /// Index into m_FindComboBox.Buttons. The designer adds the glyph button tagged "Delete"
        /// first and the drop-down button tagged "Combo" second, so reordering those buttons breaks
        /// both constants.
        /// </summary>
        private const int c_DeleteFindButton = 0;
        /// <summary>
        /// Matches the drop-down button's position and the repository item's ActionButtonIndex of
        /// 1.
        /// </summary>
        private const int c_FindComboButton = 1;
        /// <summary>
        /// Typed as Control because InitialiseObjectsGrid assigns one of two unrelated grid
        /// classes, depending on the application type.
        /// </summary>
        private Control m_DifferencesGridControl;
        /// <summary>
        /// Stays null unless the configuration enables the notification banner.
        /// </summary>
        private InProductNotificationBanner m_InProductNotificationBanner;
        private ObjectDifferenceViewerFrame m_ObjectDifferenceViewerFrame;

        /// <summary>
        /// True while the split container is shown. ShowContent and FindPhraseChanged use it to
        /// decide whether group-by may be enabled.
        /// </summary>
        internal bool IsContentVisible => m_DockingHolderControl.Visible;

        /// <summary>
        /// Any project change rewrites the title, which is either blank or the file name with a
        /// dirty marker.
        /// </summary>
        public void OnNext(MainformProjectChanged message)
        {
            UpdateFormTitle();
        }

        /// <summary>
        /// Rebuilds the "Open recent" submenu from the service's current list.
        /// </summary>
        public void OnNext(MruProjectListChanged message)
        {
            UpdateMruProjectList();
        }

        /// <summary>
        /// A selection change can mark the project dirty, so the title's "*" is recomputed.
        /// </summary>
        public void OnNext(SelectedItemsChanged message)
        {
            UpdateFormTitle();
        }

        /// <summary>
        /// Fetches the arrow for the new direction at the large size and scales it. ImageScaling is
        /// set to None so the ToolStrip does not resize the already scaled image a second time.
        /// </summary>
        public void OnNext(SynchronizationDirectionChanged message)
        {
            m_DeploymentWizardToolStripMenuItem.Image = CurrentProjectService
                .GetArrowImage(ArrowImageSize.Large)
                .Scale();

            m_DeploymentWizardToolStripMenuItem.ImageScaling = ToolStripItemImageScaling.None;
        }
        
        /// <summary>
        /// Lets other components use this form as the owner for their dialogs.
        /// </summary>
        public Form DialogParent => this;

        /// <summary>
        /// Hides the whole split container, both grid and viewer. The constructor calls this so the
        /// window starts empty.
        /// </summary>
        public void HideContent()
        {
            m_DockingHolderControl.Hide();
        }

        /// <summary>
        /// Group-by is enabled only when the content is visible and no find phrase is active, the
        /// same rule that FindPhraseChanged applies while typing.
        /// </summary>
        public void ShowContent()
        {
            m_DockingHolderControl.Show();
            m_GroupTypeControl.Enabled = IsContentVisible && string.IsNullOrEmpty(DifferencesService.FindPhrase);
        }

        #region Difference Grid

        /// <summary>
        /// Reflects the grid's own Visible flag, which starts false and changes only through the
        /// Show and Hide methods below.
        /// </summary>
        public bool DifferencesGridVisible => m_DifferencesGridControl.Visible;

        public void ShowDifferencesGrid()
        {
            m_DifferencesGridControl.Visible = true;
        }

        public void HideDifferencesGrid()
        {
            m_DifferencesGridControl.Visible = false;
        }

        /// <summary>
        /// Must run after InitializeComponent, because it adds to m_DockingHolderControl.Panel1. A
        /// Data application gets a DataDifferencesGridControl whose comparison-key and
        /// object-mapping requests run ProjectService commands with a null parameter; any other
        /// application gets a SchemaDifferencesGridControl with no extra wiring.
        /// </summary>
        private void InitialiseObjectsGrid()
        {
            if (SQLApplication.ApplicationType == ApplicationType.Data)
            {
                var gridControl = new DataDifferencesGridControl();
                gridControl.EditComparisonKeysRequested += delegate(object s, EventArgs a)
                { ProjectService.EditComparisonKeys.Execute(null); };
                gridControl.EditObjectMappingRequested += delegate(object s, EventArgs a)
                { ProjectService.EditObjectMapping.Execute(null); };
                m_DifferencesGridControl = gridControl;
            }
            else
            {
                m_DifferencesGridControl = new SchemaDifferencesGridControl();
            }

            // Fill docking sizes the grid to Panel1, so the fixed Size is only an initial value.
            // The grid starts hidden until ShowDifferencesGrid is called.
            m_DifferencesGridControl.Dock = DockStyle.Fill;
            m_DifferencesGridControl.Location = new Point(0, 0);
            m_DifferencesGridControl.Name = "m_AllObjectsControl";
            m_DifferencesGridControl.Size = new Size(715, 379);
            m_DifferencesGridControl.TabIndex = 0x01;
            m_DifferencesGridControl.Visible = false;
            // F1 inside the grid opens the creating-scripts help page and marks the event handled,
            // so the form-level handler does not also open the quick start guide.
            m_DifferencesGridControl.HelpRequested += DifferencesGridControl_HelpRequested;

            // Layout is suspended so that adding the grid causes a single layout pass when it
            // resumes.
            m_DockingHolderControl.SuspendLayout();

            m_DockingHolderControl.Panel1.Controls.Add(m_DifferencesGridControl);

            m_DockingHolderControl.ResumeLayout(true);
        }

        #endregion

        #region Grouping Controls

        /// <summary>
        /// The edit value may be a description string or an item, so the getter maps its text back
        /// through the item list. Descriptions must therefore be unique. Unknown or empty text
        /// falls back to DifferenceType.
        /// </summary>
        public GroupingStyle GroupingStyle
        {
            get
            {
                // Worked example: the EditValue "Type of object" matches the ObjectType item in a
                // Schema application. A Data application has no such item, so the same text would
                // fall through to DifferenceType.
                var styleAsString = m_GroupTypeControl.EditValue?.ToString();
                foreach (ComboBoxGroupingStyleItem item in m_GroupTypeComboBox.Items)
                    if (item.Description == styleAsString)
                        return item.GroupingStyle;

                return GroupingStyle.DifferenceType;
            }
            set
            {
                // Raising the lock makes ViewStyleChanged ignore the SelectedIndexChanged that
                // this programmatic change fires, so no usage report is sent and GroupBy is not
                // called back. If no item has the requested style, the EditValue is left
                // unchanged.
                m_EventLock = true;
                string description = null;
                for (var i = 0; i < m_GroupTypeComboBox.Items.Count; i++)
                {
                    var item = (ComboBoxGroupingStyleItem)m_GroupTypeComboBox.Items[i];
                    if (item.GroupingStyle == value)
                    {
                        description = item.Description;
                        break;
                    }
                };
                if (description != null)
                    m_GroupTypeControl.EditValue = description;
                m_EventLock = false;
            }
        }

        /// <summary>
        /// True only while the GroupingStyle setter is running.
        /// </summary>
        private bool m_EventLock;

        /// <summary>
        /// Combo entry that pairs a style with its display text. ToString returns Description, so
        /// the combo shows that text and the GroupingStyle getter can match it back.
        /// </summary>
        private class ComboBoxGroupingStyleItem
        {
            public ComboBoxGroupingStyleItem(GroupingStyle groupingStyle, string description)
            {
                GroupingStyle = groupingStyle;
                Description = description;
            }

            public override string ToString()
            {
                return Description;
            }

            public string Description { get; }
            public GroupingStyle GroupingStyle { get; }
        }

        #endregion

        #region Files Differences

        public bool ObjectDifferencesViewerVisible => m_ObjectDetailToolWindow.Visible;

        /// <summary>
        /// Un-collapses the bottom panel of the split container, which holds the viewer container.
        /// </summary>
        public void ShowObjectDifferencesViewer()
        {
            m_DockingHolderControl.Panel2Collapsed = false;
        }

        /// <summary>
        /// Collapses the bottom panel so the grid fills the whole split container.
        /// </summary>
        public void HideObjectDifferencesViewer()
        {
            m_DockingHolderControl.Panel2Collapsed = true;
        }

        /// <summary>
        /// Chooses the Data or Schema viewer frame, puts it inside m_ObjectDetailToolWindow, and
        /// puts that window's container into Panel2. Must run after InitializeComponent, which
        /// nests the tool window inside the container.
        /// </summary>
        private void InitialiseObjectViewer()
        {
            if (SQLApplication.ApplicationType == ApplicationType.Data)
            {
                m_ObjectDifferenceViewerFrame = new DataDifferenceViewerFrame();
            }
            else
            {
                m_ObjectDifferenceViewerFrame = new SchemaDifferenceViewerFrame();
            }

            m_ObjectDifferenceViewerFrame.HelpRequested += ObjectDifferenceViewerFrame_HelpRequested;
            m_ObjectDetailToolWindow.Controls.Add(m_ObjectDifferenceViewerFrame);
            m_DockingHolderControl.Panel2.Controls.Add(m_ObjectDetailToolWindowContainer);
        }

        #endregion

        /// <summary>
        /// Masking with KeyCode strips modifiers, so Shift+Enter and Ctrl+Enter also match. Return
        /// is always consumed: the result of Native.ActiveControlIsButton(Controls) and the form's
        /// AcceptButton go to Native.InvokeButton, and returning true stops the key reaching the
        /// focused control.
        /// </summary>
        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, Keys keys)
        {
            if ((keys & Keys.KeyCode) == Keys.Return)
            {
                Native.InvokeButton(Native.ActiveControlIsButton(Controls), AcceptButton);
                return true;
            }
            return base.ProcessCmdKey(ref msg, keys);
        }

        /// <summary>
        /// base.OnLoad raises Load first, which runs the LoadFormLayout handler added in the
        /// constructor, so the placement read here already reflects the restored layout. If
        /// GetWindowPlacement fails, the method returns early and the OnSizeChanged call is
        /// skipped.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The Win32 call requires length to hold the structure's size before it is called.
            var placement = new Win32.Winuser.WINDOWPLACEMENT
            {
                length = Marshal.SizeOf(typeof(Win32.Winuser.WINDOWPLACEMENT))
            };
            if (!Win32.User32.GetWindowPlacement(Handle, ref placement))
                return;

            // Only a normal (not maximized or minimized) window re-applies its normal rectangle.
            // FRAMECHANGED makes Windows recalculate the frame, and the other flags keep the
            // z-order and the activation unchanged.
            if (placement.showCmd == Win32.Winuser.SW.SHOWNORMAL)
            {
                Win32.User32.SetWindowPos(Handle, IntPtr.Zero,
                    placement.rcNormalPosition.Left, placement.rcNormalPosition.Top,
                    placement.rcNormalPosition.Width, placement.rcNormalPosition.Height,
                    Win32.Winuser.SWP.NOZORDER | Win32.Winuser.SWP.NOACTIVATE | Win32.Winuser.SWP.FRAMECHANGED | Win32.Winuser.SWP.NOOWNERZORDER);
            }
            // Forces the size-changed logic to run even if the bounds did not change.
            OnSizeChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Both this field and m_FilterSettingsService are assigned only when filtering is enabled.
        /// </summary>
        private IFilterChooserControl m_FilterChooserControl;
        private IFilterSettingsService m_FilterSettingsService;
        /// <summary>
        /// Dialog filter string, built once from the filter service's default extension and shared
        /// by the open and save dialogs.
        /// </summary>
        private string m_FilterFileDialogFilter;

        /// <summary>
        /// Owns the designer components and each find timer, and is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel m_BackgroundPanel;
        /// <summary>
        /// Horizontal split container: Panel1 holds the differences grid and Panel2 holds the
        /// object-difference viewer.
        /// </summary>
        private System.Windows.Forms.SplitContainer m_DockingHolderControl;
        private System.Windows.Forms.UserControl m_ObjectDetailToolWindow;
        private System.Windows.Forms.UserControl m_ObjectDetailToolWindowContainer;
        internal MainMenuBar m_MainMenuBar;
        private BarButtonItem m_ToolBarNewProject;
        private BarButtonItem m_ToolBarFilter;
        private BarAndDockingController m_DockingController;

        private BarButtonItem m_ToolBarOpen;
        private BarButtonItem m_ToolBarMyProjects;
        private BarButtonItem m_ToolBarSave;
        private BarButtonItem m_ToolBarRefresh;
        private BarButtonItem m_ToolBarEdit;
        private DefaultToolTipController m_DefaultToolTipController;
        private BarEditItem m_FindPhraseEditor;
        /// <summary>
        /// MRU editor that backs the find box. Its Items are the find history (at most 10) that
        /// Find persists and the constructor reloads.
        /// </summary>
        private RepositoryItemMRUEdit m_FindComboBox;
        private RepositoryItemComboBox m_GroupTypeComboBox;
        private FixedTabBarManager m_BarManager;
        internal CustomClickBarEditItem m_GroupTypeControl;
        private BarDockControl barDockControlTop;
        private BarDockControl barDockControlBottom;
        private BarDockControl barDockControlLeft;
        private BarDockControl barDockControlRight;

        /// <summary>
        /// Binds each toolbar item and menu item to a Command value through SetBarItemCommand and
        /// SetMenuCommand in InitializeComponent.
        /// </summary>
        private CommandController m_CommandController;
        private System.Windows.Forms.MenuStrip m_MainAppMenu;
        private System.Windows.Forms.ToolStripMenuItem m_FileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_NewProjectToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_OpenProjectToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_RecentProjectsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_SaveToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_SaveAsToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem m_EditProjectToolStripMenuItem;
        private ToolStripMenuItem m_CloseProjectToolStripMenuItem;
        private ToolStripSeparator m_SnapshotsToolStripSeparator;
        private ToolStripMenuItem m_CreateSnapshotToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem m_ExitToolStripMenuItem;
        private ToolStripMenuItem m_ActionsToolStripMenuItem;
        private ToolStripMenuItem m_IncludeAllToolStripMenuItem;
        private ToolStripMenuItem m_ExcludeAllToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripMenuItem m_RefreshComparisonToolStripMenuItem;
        private ToolStripMenuItem m_SwitchDeploymentDirectionToolStripMenuItem;
        private ToolStripMenuItem m_FilterSetupPaneToolStripMenuItem;
        private ToolStripMenuItem m_DeploymentWizardToolStripMenuItem;
        private ToolStripMenuItem m_ToolsToolStripMenuItem;
        private ToolStripMenuItem m_CreateReportToolStripMenuItem;
        private ToolStripMenuItem m_ProjectOptionsToolStripMenuItem;
        private ToolStripMenuItem m_ApplicationOptionsToolStripMenuItem;
        private ToolStripMenuItem m_HelpToolStripMenuItem;
        private ToolStripMenuItem m_HelpContentToolStripMenuItem;
        private ToolStripMenuItem m_ProvideFeedbackToolStripMenuItem;
        private ToolStripMenuItem m_SupportForumToolStripMenuItem;
        private ToolStripMenuItem m_CheckForUpdatesToolStripMenuItem;
        private ToolStripMenuItem m_ConfigureFrequentUpdatesToolStripMenuItem;
        private ToolStripMenuItem m_EnterSerialNumberToolStripMenuItem;
        private ToolStripMenuItem m_AboutToolStripMenuItem;
        private ToolStripMenuItem m_CreateScriptsFolderToolStripMenuItem;
        private ToolStripMenuItem m_LoggingToolStripMenuItem;
        private UpdatesControl m_UpdatesControl;
        private ToolStripMenuItem m_MyProjectsToolStripMenuItem;

        public MainForm()
        {
            // Registers this instance with the forwarder before injection, so other components can
            // reach the form.
            ObjectFactory.Get<MainFormForwarder>().MainForm = this;

            // Fills the [Inject] properties. Every statement that follows reads at least one of
            // them.
            ObjectFactory.Inject(this);
            Icon = ApplicationConfiguration.Icon;
            ProductImage = ApplicationConfiguration.LargeBlackProductImage;
            ProductTitle = SQLApplication.Name;

            // Built before InitializeComponent, but it can only attach to
            // m_LoggingToolStripMenuItem after that item has been created.
            m_LoggingHelpMenu = new LoggingHelpMenu(LoggingUIInterface, ApplicationDetailsService.ApplicationName);
            
            InitializeComponent();

            m_LoggingHelpMenu.AppendDefaultLoggingItemsToMenu(m_LoggingToolStripMenuItem, null);
            
            // Order matters: the filter control docks left in m_BackgroundPanel, and both the grid
            // and the viewer need the split container that InitializeComponent created.
            InitialiseFilterControl();
            InitialiseObjectsGrid();

            InitialiseObjectViewer();

            if (ApplicationConfiguration.ShowInProductNotificationBanner)
            {
                InitialiseInProductNotificationBanner();
            }

            SetupFormTitle();

            //Windows shortcut keys
            m_BarManager.MainForm = this;
            // Attaches the arrow-key handling to the find box's editor.
            m_FindComboBox.KeyDown += FindComboBox_KeyDown;

            // The descriptions must match the designer's initial EditValue "Type of difference",
            // and they must stay unique because the GroupingStyle getter maps text back to items.
            // Only Schema applications offer grouping by object type.
            if (SQLApplication.ApplicationType == ApplicationType.Schema)
            {
                m_GroupTypeComboBox.Items.AddRange(new object[]
                {
                    new ComboBoxGroupingStyleItem(GroupingStyle.DifferenceType, "Type of difference"),
                    new ComboBoxGroupingStyleItem(GroupingStyle.ObjectType, "Type of object"),
                    new ComboBoxGroupingStyleItem(GroupingStyle.None, "No groups"),
                });
            }
            else
            {
                m_GroupTypeComboBox.Items.AddRange(new object[]
                {
                    new ComboBoxGroupingStyleItem(GroupingStyle.DifferenceType, "Type of difference"),
                    new ComboBoxGroupingStyleItem(GroupingStyle.None, "No groups"),
                });
            }

            // With filtering off, the Filter toolbar button is never shown.
            if (!ApplicationConfiguration.EnableFilter)
            {
                m_ToolBarFilter.Visibility = BarItemVisibility.Never;
            }

            if (!ApplicationConfiguration.EnableSnapshots)
            {
                // Removes the snapshot separator and item. The scripts folder item placed between
                // them stays in the menu.
                m_FileToolStripMenuItem.DropDownItems.Remove(m_SnapshotsToolStripSeparator);
                m_FileToolStripMenuItem.DropDownItems.Remove(m_CreateSnapshotToolStripMenuItem);
            }

            // With reports enabled, the menu text comes from the reports service; otherwise the
            // item is removed from Tools.
            if (ApplicationConfiguration.EnableReports)
            {
                var reportsService = ObjectFactory.Get<IReportsService>();
                m_CreateReportToolStripMenuItem.Text = reportsService.CommandText;
            }
            else
            {
                m_ToolsToolStripMenuItem.DropDownItems.Remove(m_CreateReportToolStripMenuItem);
            }

            HideContent();

            // Dynamically populate the Find combobox's search history.
            var findHistory = MainFormSettingsService.FindHistory;
            // Replaces the MRU items with the saved history. An empty history leaves the drop-down
            // button disabled by the next call.
            m_FindComboBox.Items.Clear();
            foreach (var item in findHistory)
            {
                m_FindComboBox.Items.Add(item);
            }
            UpdateFindDropDownButton();

            // Add the most recent projects to the Most Recently Used project list
            UpdateMruProjectList();

            // Load the window's positions at load time(this ensure the containing screen has already been determined)
            Load += (a, b) => { MainFormSettingsService.LoadFormLayout(this); };

            // Under high contrast the menu bar keeps its default colours.
            if (!SystemInformation.HighContrast)
            {
                m_MainMenuBar.Appearance.BackColor = SystemColors.Window;
            }

            // Colour / resolution specific images are only set here.
            m_DeploymentWizardToolStripMenuItem.Image = ArrowImagesHelper.GetArrow(SynchronizationDirection.LeftToRight, ArrowImageSize.Large, Hue.White);
            // Each menu image is scaled once here, and ImageScaling None stops the ToolStrip from
            // rescaling it.
            m_NewProjectToolStripMenuItem.Image = HoneycombImageCache.GetImage(HoneycombImage.document_16x16, Hue.White).Scale();
            m_NewProjectToolStripMenuItem.ImageScaling = ToolStripItemImageScaling.None;
            m_OpenProjectToolStripMenuItem.Image = HoneycombImageCache.GetImage(HoneycombImage.folder_open_16x16, Hue.White).Scale();
            m_OpenProjectToolStripMenuItem.ImageScaling = ToolStripItemImageScaling.None;
            m_SaveToolStripMenuItem.Image = HoneycombImageCache.GetImage(HoneycombImage.save_16x16, Hue.White).Scale();
            m_SaveToolStripMenuItem.ImageScaling = ToolStripItemImageScaling.None;
            m_EditProjectToolStripMenuItem.Image = HoneycombImageCache.GetImage(HoneycombImage.edit_16x16, Hue.White).Scale();
            m_EditProjectToolStripMenuItem.ImageScaling = ToolStripItemImageScaling.None;
            m_RefreshComparisonToolStripMenuItem.Image = HoneycombImageCache.GetImage(HoneycombImage.refresh_16x16, Hue.White).Scale();
            m_RefreshComparisonToolStripMenuItem.ImageScaling = ToolStripItemImageScaling.None;
            m_ApplicationOptionsToolStripMenuItem.Image = HoneycombImageCache.GetImage(HoneycombImage.settings_16x16, Hue.White).Scale();
            m_ApplicationOptionsToolStripMenuItem.ImageScaling = ToolStripItemImageScaling.None;
            m_HelpContentToolStripMenuItem.Image = HoneycombImageCache.GetImage(HoneycombImage.help_16x16, Hue.White).Scale();
            m_HelpContentToolStripMenuItem.ImageScaling = ToolStripItemImageScaling.None;
            // Widths are scaled for the screen resolution. Single throws unless the find editor
            // appears exactly once in the bar's links; the designer adds it once with a width of
            // 140.
            m_GroupTypeControl.Width = m_GroupTypeControl.Width.Scale();
            var findBarLinkInfo = m_MainMenuBar.LinksPersistInfo.Cast<LinkPersistInfo>()
                .Single(x => x.Item == m_FindPhraseEditor);
            findBarLinkInfo.UserWidth = findBarLinkInfo.UserWidth.Scale();

            // Toolbar glyph colour: black normally, the system frame colour under high contrast.
            var darkGrey = SystemInformation.HighContrast ? SystemColors.WindowFrame : Color.Black;

            m_ToolBarNewProject.Glyph = HoneycombImageCache.GetImage(HoneycombImage.document_24x24, darkGrey);
            m_ToolBarSave.Glyph = HoneycombImageCache.GetImage(HoneycombImage.save_24x24, darkGrey);
            m_ToolBarFilter.Glyph = HoneycombImageCache.GetImage(HoneycombImage.filter_24x24, darkGrey);
            m_ToolBarEdit.Glyph = HoneycombImageCache.GetImage(HoneycombImage.edit_24x24, darkGrey);
            m_ToolBarOpen.Glyph = HoneycombImageCache.GetImage(HoneycombImage.folder_open_24x24, darkGrey);
            m_ToolBarRefresh.Glyph = HoneycombImageCache.GetImage(HoneycombImage.refresh_24x24, darkGrey);
            // The project icon comes from the configuration and is recoloured instead of taken
            // from the image cache.
            m_ToolBarMyProjects.Glyph = RecolourImage.CreateImage(ApplicationConfiguration.ProjectIcon, darkGrey);

            m_ToolBarFilter.Appearance.Font = UIColors.BoldFont;
            m_ToolBarFilter.AppearanceDisabled.Font = UIColors.BoldFont;
            // Matches what SetFilterCount(0) would produce.
            m_ToolBarFilter.Caption = "0 objects filtered";
            if (!SystemInformation.HighContrast)
            {
                m_GroupTypeControl.ItemAppearance.Normal.ForeColor = ZalriLio.Honeycomb.Winforms.Drawing.HoneycombColors.Gray4;
                m_GroupTypeControl.ItemAppearance.Normal.Options.UseForeColor = true;
            }
            m_GroupTypeControl.EditHeight = 24;
            // The clear button starts with the search glyph. Find swaps it for a red cross while a
            // phrase is active.
            m_FindComboBox.Buttons[c_DeleteFindButton].Image = HoneycombImageCache.GetImage(HoneycombImage.search_18x18, darkGrey);

            m_MainAppMenu.RenderMode = ToolStripRenderMode.ManagerRenderMode;
            m_MainAppMenu.Renderer = new DarkToolStripRenderer();

            // The logger is fetched now. The stored delegate builds the switcher, wires its
            // logging to this logger and its usage events to ReportUsageOfProductSwitcher, and
            // returns a show callback, or null when Initialize returns false.
            var productSwitcherLogger = LoggingService.GetLogger("Switcher");
            SwitcherConstructor = () =>
            {
                var switcherLogger = new DefaultSwitcherLogger(msg => productSwitcherLogger.Info(msg), (msg, ex) => productSwitcherLogger.Error(msg, ex));
                var productSwitcher = ApplicationConfiguration.CreateProductSwitcher(ProjectService, CurrentProjectService);
                var productSwitcherUI = new ProductSwitcherUI(productSwitcher, switcherLogger, ReportUsageOfProductSwitcher);
                return productSwitcherUI.Initialize() ? point => productSwitcherUI.ShowUI(this, point) : (ShowSwitcherDelegate)null;
            };

            // The updates control must be initialized before either check below can fire. The
            // check on Shown is automatic; the menu click runs a manual check.
            m_UpdatesControl.Initialize(UpdateFacade);
            this.Shown += delegate { m_UpdatesControl.CheckForUpdates(LicensingService.SerialNumber, CheckType.Auto); };

            m_CheckForUpdatesToolStripMenuItem.Click += delegate { m_UpdatesControl.CheckForUpdates(LicensingService.SerialNumber, CheckType.Manual); };

            m_ConfigureFrequentUpdatesToolStripMenuItem.Click += OnConfigureFrequentUpdates;
        }

        /// <summary>
        /// Serializes the payload to JSON with Newtonsoft and sends it as a single entry keyed by
        /// the event name. For example, the payload new { a = 1 } for event "open" sends { "open":
        /// "{\"a\":1}" }.
        /// </summary>
        private void ReportUsageOfProductSwitcher(string eventName, object payload)
        {
            using (var writer = new System.IO.StringWriter())
            {
                new JsonSerializer().Serialize(writer, payload);
                Fur.ReportFeatureUsage(FeatureEventType.ProductSwitcherFur, new FurPayload { { eventName, writer.ToString() } });
            }
        }

        /// <summary>
        /// The current channel counts as frequent when ChannelName equals "Frequent Updates".
        /// Nothing changes unless the dialog returns OK and asks for a toggle; then the channel is
        /// set to that name or to null, and a manual check runs at once.
        /// </summary>
        private void OnConfigureFrequentUpdates(object o, EventArgs e)
        {
            const string frequentUpdatesChannel = "Frequent Updates";

            var frequentUpdatesEnabled = m_UpdatesControl.ChannelName == frequentUpdatesChannel;

            using (var dialog = new UpdateFrequencyDialog(ApplicationDetailsService.ApplicationName, frequentUpdatesEnabled))
            {
                if (dialog.ShowDialog(this) != DialogResult.OK || !dialog.ShouldToggleReleaseChannel)
                    return;
                
                m_UpdatesControl.ChannelName = dialog.UserWantsFrequentUpdates ? frequentUpdatesChannel : null;
                m_UpdatesControl.CheckForUpdates(LicensingService.SerialNumber, CheckType.Manual);
            }
        }

        private void InitialiseInProductNotificationBanner()
        {
            // The banner sits in the background panel and checks for notifications only once the
            // form is shown.
            m_InProductNotificationBanner = new InProductNotificationBanner(InProductNotificationService);
            m_BackgroundPanel.Controls.Add(m_InProductNotificationBanner);

            Shown += (o, e) => m_InProductNotificationBanner.CheckForNotifications();
        }

        /// <summary>
        /// Kept as a separate entry point for the constructor; it only delegates to
        /// UpdateFormTitle.
        /// </summary>
        private void SetupFormTitle()
        {
            UpdateFormTitle();
        }

        /// <summary>
        /// Worked examples: with no project the title is empty; a dirty project with no file name
        /// gives "New project*"; a clean project saved as x.proj gives "x.proj".
        /// </summary>
        private void UpdateFormTitle()
        {
            if (CurrentProjectService.CurrentProject == null)
            {
                ProjectTitle = "";
                return;
            }
            ProjectTitle = (string.IsNullOrEmpty(CurrentProjectService.CurrentProject.FileName)
                ? "New project"
                : CurrentProjectService.CurrentProject.FileName)
                + (CurrentProjectService.CurrentProject.IsDirty ? "*" : "");
        }

        /// <summary>
        /// With an empty list the submenu is disabled and the method returns before removing older
        /// entries, which stay in place but cannot be reached.
        /// </summary>
        private void UpdateMruProjectList()
        {
            var projectFileList = ProjectService.GetMruFileList();
            if (projectFileList.Length == 0)
            {
                m_RecentProjectsToolStripMenuItem.Enabled = false; //don't allow expansion if there are no mru projects
                return;
            }

            m_RecentProjectsToolStripMenuItem.Enabled = true;

            //remove any previous entries
            for (var i = 0; i < m_RecentProjectsToolStripMenuItem.DropDownItems.Count; i++)
            {
                var recentFileTag = m_RecentProjectsToolStripMenuItem.DropDownItems[i].Tag as string;
                if (recentFileTag != null && recentFileTag.StartsWith("--MRU--:"))
                {
                    // Only items tagged with the "--MRU--:" prefix are removed, so fixed submenu
                    // items survive. Decrementing i keeps the index on the item that shifted into
                    // the removed slot.
                    m_RecentProjectsToolStripMenuItem.DropDownItems.RemoveAt(i);
                    i--;
                }
            }

            // Numbers come from the list position, so the second entry a.proj becomes "&2. a.proj"
            // with 2 as its accelerator key. A file that no longer exists is skipped, which leaves
            // a gap in the numbering.
            for (var i = 0; i < projectFileList.Length; i++)
            {
                if (File.Exists(projectFileList[i]))
                {
                    var fileMenuItem = new ToolStripMenuItem
                    {
                        Text = string.Format("&{0}. {1}", i + 1, projectFileList[i]),
                        Tag = "--MRU--:" + projectFileList[i]
                    };
                    fileMenuItem.Click += RecentlyUsedMenuItemClicked;
                    m_RecentProjectsToolStripMenuItem.DropDownItems.Add(fileMenuItem);
                }
            }
        }

        /// <summary>
        /// Because this is async void, an exception cannot reach a caller, so every failure,
        /// including one from ProjectService.Open, goes to the exception reporter.
        /// </summary>
        private async void RecentlyUsedMenuItemClicked(object sender, EventArgs e)
        {
            try
            {
                var menuItem = sender as ToolStripMenuItem;

                if (menuItem == null || menuItem.Tag == null)
                    return;

                var filePath = menuItem.Tag.ToString();

                if (!filePath.StartsWith("--MRU--:"))
                    return;

                // Removes the 8-character "--MRU--:" prefix, leaving the file path.
                filePath = filePath.Substring(8);
                await ProjectService.Open(filePath);
            }
            catch (Exception ex)
            {
                SmartExceptionsUI.ExceptionReporting.Report(ex);
            }
        }

        /// <summary>
        /// Tells the rest of the application to shut down once the window has actually closed.
        /// </summary>
        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            EventAggregator.SendMessage<ApplicationShuttingDown>();
        }

        /// <summary>
        /// Only a user-initiated close asks the project service. If ExecCloseProject returns false,
        /// the close is cancelled; other close reasons proceed without asking.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = !ProjectService.ExecCloseProject();
            }
        }

        /// <summary>
        /// Shows licence management first when the product is not activated, then starts the
        /// project service with the full command line, whose first element is the program path.
        /// </summary>
        private void MainForm_Shown(object sender, EventArgs e)
        {
            if (!LicensingService.Activated)
                LicensingService.ShowManagementUi.Execute(null);

            ProjectService.StartUp(Environment.GetCommandLineArgs());
        }

        /// <summary>
        /// Handled stops MainForm_HelpRequested from replacing this page with the quick start
        /// guide.
        /// </summary>
        private void DifferencesGridControl_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            HelpService.ShowHelpTopicByContextID(this, HelpContextId.CreatingScriptsPage);
            hlpevent.Handled = true;
        }

        private void ObjectDifferenceViewerFrame_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            HelpService.ShowHelpTopicByContextID(this, HelpContextId.UnderstandingDifferences);
            hlpevent.Handled = true;
        }

        /// <summary>
        /// Form-wide fallback: child controls that set Handled keep their own help pages.
        /// </summary>
        private void MainForm_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            if (hlpevent.Handled)
                return;

            HelpService.ShowHelpTopicByContextID(this, HelpContextId.QuickStartGuide);
            hlpevent.Handled = true;
        }

        #region FilterChooser

        /// <summary>
        /// Returns at once when filtering is disabled. Otherwise it builds a hidden chooser docked
        /// left, listing descriptions of the supported object types, and routes each chooser event
        /// to the filter service. Deleting an object-type filter calls UpdateFilter with true,
        /// which includes that type again.
        /// </summary>
        private void InitialiseFilterControl()
        {
            if (!FilterService.FilteringEnabled)
                return;
            var objectTypes = FilterService.GetSupportedObjectTypes().Select(x => Model.ObjectTypes.ObjectTypeDescription.GetDescription(x));
            m_FilterSettingsService = ObjectFactory.Get<IFilterSettingsService>();

            var filterChooserControl = new FilterChooserControl(HelpTextService, objectTypes)
            {
                BackColor = SystemColors.Window,
                ForeColor = SystemColors.WindowText,
                Dock = DockStyle.Left,
                Location = new Point(0, 0),
                Margin = new Padding(0),
                Name = "m_FilterChooserControl",
                TabIndex = 0,
                Visible = false,
                Font = UIColors.NormalFontMedium,
                BoldFont = UIColors.BoldFontMedium,
                TitleFont = UIColors.BoldFontLarge,
                CustomFiltersEnabled = true
            };
            m_FilterChooserControl = filterChooserControl;

            m_FilterChooserControl.HelpRequested += FilterChooserControl_HelpRequested;
            m_FilterChooserControl.HideFilterChooser += (s, a) => HideFilterPanelAndUpdateSettings();
            m_FilterChooserControl.DeleteFilter += (s, a) => OnDeleteFilter(a);
            m_FilterChooserControl.SaveFilter += (s, a) => OnSaveFilter();
            m_FilterChooserControl.OpenFilter += (s, a) => OnOpenFilter();
            m_FilterChooserControl.DisplayCustomFilterRulesDialogue += (s, a) => FilterService.DisplayCustomFilterDialog(a.ObjectTypeOrNone);
            m_FilterChooserControl.ObjectTypeModified += (s, a) => FilterService.UpdateFilter(a.ObjectTypeOrNone, a.Include);
            m_FilterChooserControl.DeleteObjectTypeFilter += (s, a) => FilterService.UpdateFilter(a.ObjectTypeOrNone, true);
            m_FilterChooserControl.SelectAll += (s, a) => FilterService.IncludeExcludeAll(true);
            m_FilterChooserControl.SelectNone += (s, a) => FilterService.IncludeExcludeAll(false);
            m_FilterChooserControl.LoadFilters(FilterService.Filters);

            m_BackgroundPanel.SuspendLayout();
            m_BackgroundPanel.Controls.Add(filterChooserControl);
            m_BackgroundPanel.ResumeLayout(true);
            // For an extension "flt" this gives "Filter files (*.flt)|*.flt|All files (*.*)|*.*".
            m_FilterFileDialogFilter = string.Format("Filter files (*.{0})|*.{0}|All files (*.*)|*.*",
                FilterService.DefaultFilterFileExtension);
        }

        /// <summary>
        /// Reloads the chooser from the service's current filters, then refreshes the title.
        /// </summary>
        public void OnNext(Compare.CommonUI.Shared.Events.FilterChanged message)
        {
            m_FilterChooserControl.LoadFilters(FilterService.Filters);
            UpdateFormTitle();
        }

        /// <summary>
        /// FilterIndex is 1-based, so 1 selects the filter-file entry. Only a confirmed choice
        /// loads the file and remembers its folder for the next dialog.
        /// </summary>
        private void OnOpenFilter()
        {
            using (var openFilterDialog = new OpenFileDialog())
            {
                openFilterDialog.Filter = m_FilterFileDialogFilter;
                openFilterDialog.FilterIndex = 1;
                openFilterDialog.InitialDirectory = m_FilterSettingsService.FilterFolderPath;
                openFilterDialog.Multiselect = false;

                var dialogResult = openFilterDialog.ShowDialog();

                if (dialogResult == DialogResult.OK)
                {
                    FilterService.LoadFilter(openFilterDialog.FileName);
                    m_FilterSettingsService.FilterFolderPath = Path.GetDirectoryName(openFilterDialog.FileName);
                }
            }
        }

        /// <summary>
        /// If the parameterless SaveFilter returns true, no dialog appears. Otherwise the user
        /// picks a path, and on OK the filter is saved there and the folder is remembered.
        /// </summary>
        private void OnSaveFilter()
        {
            if (FilterService.SaveFilter())
                return;

            using (var saveFilterDialog = new SaveFileDialog())
            {
                saveFilterDialog.DefaultExt = FilterService.DefaultFilterFileExtension;
                saveFilterDialog.Filter = m_FilterFileDialogFilter;
                saveFilterDialog.InitialDirectory = m_FilterSettingsService.FilterFolderPath;
                var dialogResult = saveFilterDialog.ShowDialog();

                if (dialogResult == DialogResult.OK)
                {
                    FilterService.SaveFilter(saveFilterDialog.FileName);
                    m_FilterSettingsService.FilterFolderPath = Path.GetDirectoryName(saveFilterDialog.FileName);
                }
            }
        }

        /// <summary>
        /// Only Yes deletes; No and Cancel both leave the filter. The filter name is used only in
        /// the prompt, and DeleteFilter takes no argument.
        /// </summary>
        private void OnDeleteFilter(FilterEventArgs a)
        {
            var dialogResult = MessageBox.Show(this, string.Format("Are you sure you want to delete {0}?", a.FilterName), "SQL Compare", MessageBoxButtons.YesNoCancel,
                MessageBoxIcon.Question);

            if (dialogResult != DialogResult.Yes)
                return;

            FilterService.DeleteFilter();
        }

        /// <summary>
        /// Worked examples: 1 gives "1 object filtered", while 0 or 2 give "0 objects filtered" or
        /// "2 objects filtered". The chooser gets the same count.
        /// </summary>
        public void SetFilterCount(int filterCount)
        {
            m_ToolBarFilter.Caption = filterCount + " object" + (filterCount == 1 ? "" : "s") + " filtered";
            m_FilterChooserControl.SetFilterCount(filterCount);
        }

        #endregion

        #region FilterPanel

        /// <summary>
        /// Reads the chooser's Visible flag, which ShowHideFilterPanel sets.
        /// </summary>
        public bool FilterPanelVisible => m_FilterChooserControl.Visible;

        public void ShowFilterPanel()
        {
            ShowHideFilterPanel(true);
        }

        public void HideFilterPanel()
        {
            ShowHideFilterPanel(false);
        }

        /// <summary>
        /// Unlike HideFilterPanel, this also stores the hidden state in the settings. The chooser's
        /// own hide request uses this path.
        /// </summary>
        public void HideFilterPanelAndUpdateSettings()
        {
            HideFilterPanel();
            MainFormSettingsService.FilterPanelVisible = false;
        }

        /// <summary>
        /// Does nothing when filtering is disabled. Otherwise it keeps the panel, the toolbar
        /// toggle's Down state and the menu tick in step; the tick is removed by setting the image
        /// to null.
        /// </summary>
        private void ShowHideFilterPanel(bool show)
        {
            if (!FilterService.FilteringEnabled)
                return;

            m_FilterChooserControl.Visible = show;
            m_ToolBarFilter.Down = show;
            m_FilterSetupPaneToolStripMenuItem.Image = show
                ? HoneycombImageCache.GetImage(HoneycombImage.tick_16x16, Hue.White).Scale()
                : null;
            m_FilterSetupPaneToolStripMenuItem.ImageScaling = ToolStripItemImageScaling.None;
        }

        private void FilterChooserControl_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            HelpService.ShowHelpTopicByContextID(this, HelpContextId.FilteringSchemaAndData);
            hlpevent.Handled = true;
        }
        #endregion

        #region Search
        /// <summary>
        /// Clicking the toolbar item opens the editor and focuses it.
        /// </summary>
        private void FindPhraseEditorItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            FocusFindInGrid();
        }

        public void OnNext(ShowGridFind message)
        {
            FocusFindInGrid();
        }

        /// <summary>
        /// Needs at least one link to the find item on a bar. ShowEditor opens the in-place editor,
        /// and OwnerEdit exists only while that editor is shown, so it is checked before focusing.
        /// </summary>
        public void FocusFindInGrid()
        {
            if (m_FindPhraseEditor.Links.Count < 1)
                return;
            ((BarEditItemLink)m_FindPhraseEditor.Links[0]).ShowEditor();
            if (m_FindComboBox.OwnerEdit != null)
                m_FindComboBox.OwnerEdit.Focus();
        }

        /// <summary>
        /// The drop-down button is enabled only when there is history. The property is written only
        /// when the value changes.
        /// </summary>
        private void UpdateFindDropDownButton()
        {
            var showDropDown = m_FindComboBox.Items.Count > 0;
            if (m_FindComboBox.Buttons[c_FindComboButton].Enabled != showDropDown)
                m_FindComboBox.Buttons[c_FindComboButton].Enabled = showDropDown;
        }

        /// <summary>
        /// Cancels any pending deferred search so that a stale phrase cannot run after this one.
        /// Find is called only if the phrase differs, and the bar value is synced. An empty phrase
        /// shows a black search glyph and any other phrase shows a red clear cross; the combo's
        /// current items are then saved as history.
        /// </summary>
        private void Find(string findPhrase)
        {
            if (m_FindTimer != null)
            {
                m_FindTimer.Enabled = false;
                m_FindTimer.Dispose();
                m_FindTimer = null;
            }
            if (DifferencesService.FindPhrase != findPhrase)
            {
                DifferencesService.Find(findPhrase);
            }
            if ((string)m_FindPhraseEditor.EditValue != findPhrase)
            {
                // Avoids this method being unnessarily called several times when showing / hiding the grid filter(since it also changes if m_FindPhraseEditor.EditValue is different to the find text box.)
                m_FindPhraseEditor.EditValue = findPhrase;
            }

            m_FindComboBox.Buttons[c_DeleteFindButton].Image = string.IsNullOrEmpty(findPhrase)
                ? HoneycombImageCache.GetImage(HoneycombImage.search_18x18, Hue.Black)
                : HoneycombImageCache.GetImage(HoneycombImage.clear_cross_18x18, Hue.Red);

            string[] findHistory = new string[m_FindComboBox.Items.Count];
            for (int i = 0; i < m_FindComboBox.Items.Count; ++i)
            {
                findHistory[i] = m_FindComboBox.Items[i].ToString();
            }
            MainFormSettingsService.FindHistory = findHistory;
        }

        /// <summary>
        /// At most one pending deferred search. Each new timer is added to components.
        /// </summary>
        private Timer m_FindTimer;

        /// <summary>
        /// Each change disposes the previous timer and starts a new 300 ms one carrying the phrase
        /// in Tag. Typing "a" then "b" within 300 ms therefore searches only "ab", 300 ms after the
        /// last key.
        /// </summary>
        private void DeferFindChange(object newFilter)
        {
            if (m_FindTimer != null)
            {
                m_FindTimer.Enabled = false;
                m_FindTimer.Dispose();
                m_FindTimer = null;
            }
            //Wait for a short while to avoid finding on every character typed.
            m_FindTimer = new Timer(components)
            {
                Interval = 300,
                Tag = newFilter
            };
            m_FindTimer.Tick += PerformDeferredFindChange;
            m_FindTimer.Enabled = true;
        }


        /// <summary>
        /// Runs the search for the phrase held in the timer's Tag, then disposes the timer so it
        /// fires only once. The icon and history updates happen later, in Find.
        /// </summary>
        private void PerformDeferredFindChange(object sender, EventArgs e)
        {
            DifferencesService.Find((string)(m_FindTimer.Tag));
            if (m_FindTimer != null)
            {
                m_FindTimer.Enabled = false;
                m_FindTimer.Dispose();
                m_FindTimer = null;
            }
        }

        /// <summary>
        /// Two sources raise this event. Edits from the combo editor, made while typing, are
        /// deferred; a change to the bar item's value searches at once. In both cases group-by is
        /// enabled only while the content is visible and the phrase is empty.
        /// </summary>
        private void FindPhraseChanged(object sender, EventArgs e)
        {
            string parameter;
            if (sender is ComboBoxEdit)
            {
                var combo = (ComboBoxEdit)sender;
                parameter = (string)combo.EditValue;
                DeferFindChange(parameter);
            }
            else
            {
                parameter = (string)m_FindPhraseEditor.EditValue;
                Find(parameter);
            }
            m_GroupTypeControl.Enabled = IsContentVisible && string.IsNullOrEmpty(parameter);
        }

        /// <summary>
        /// Only the glyph button tagged "Delete" acts here, clearing the search and enabling
        /// group-by again. The "Combo" button is ignored.
        /// </summary>
        private void FindButtonPressed(object sender, ButtonPressedEventArgs e)
        {
            //use the 'Tag' to distinguish which button was pressed
            if ((string)e.Button.Tag == "Delete")
            {
                Find(string.Empty);
                m_GroupTypeControl.Enabled = true;
            }
        }

        /// <summary>
        /// The history may have changed while editing, so the drop-down button state is refreshed
        /// when focus leaves.
        /// </summary>
        private void LeaveFindComboBox(object sender, EventArgs e)
        {
            //have to update this state now.
            UpdateFindDropDownButton();
        }

        /// <summary>
        /// Runs when the in-place editor closes. It commits the final phrase immediately and
        /// cancels any pending timer.
        /// </summary>
        private void FindEditingComplete(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            string findPhrase = (string)m_FindPhraseEditor.EditValue;
            Find(findPhrase);
        }

        /// <summary>
        /// Replaces the editor's own arrow handling. Left moves the caret one place and collapses
        /// the selection, unless the caret is already at position 0. Right with a selection jumps
        /// to its end: in "abcd" with start 1 and length 2, the caret lands at 3. With no
        /// selection, Right advances one place unless the caret is at the end.
        /// </summary>
        private static void FindComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            var findCombo = sender as MRUEdit;
            if (findCombo == null)
                return;

            //hack for a bug in Devexpress.
            var keyData = e.KeyCode & Keys.KeyCode;
            switch (keyData)
            {
                case Keys.Left:
                    if (findCombo.SelectionStart > 0)
                    {
                        findCombo.SelectionStart--;
                        findCombo.SelectionLength = 0;
                        e.Handled = true;
                        return;
                    }
                    break;
                case Keys.Right:
                    if (findCombo.SelectionStart >= 0)
                        if (findCombo.SelectionLength > 0)
                        {
                            findCombo.SelectionStart = findCombo.SelectionStart + findCombo.SelectionLength;
                            findCombo.SelectionLength = 0;
                            e.Handled = true;
                        }
                        else if (findCombo.SelectionStart < findCombo.Text.Length)
                        {
                            findCombo.SelectionStart++;
                            findCombo.SelectionLength = 0;
                            e.Handled = true;
                        }
                    break;
            }
        }

        /// <summary>
        /// Whenever the editor opens, the clear button is enabled and shows the red cross, before
        /// any text exists.
        /// </summary>
        private void FindShowingEditor(object sender, DevExpress.XtraBars.ItemCancelEventArgs e)
        {
            m_FindComboBox.Buttons[0].Enabled = true;
            m_FindComboBox.Buttons[0].Image = HoneycombImageCache.GetImage(HoneycombImage.clear_cross_18x18, Hue.Red);
        }

        private void ViewStyleChanged(object sender, EventArgs e)
        {
            // Programmatic changes made by the GroupingStyle setter stop here.
            if (m_EventLock) return;

            // Reports the chosen description as the "group-by" value and then regroups the
            // differences.
            var item = (ComboBoxGroupingStyleItem)((ComboBoxEdit)sender).SelectedItem;
            Fur.ReportFeatureUsage(FeatureEventType.ComparisonGroupingChanged, new FurPayload { { "group-by", item.Description } });
            DifferencesService.GroupBy(item.GroupingStyle);
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposing components also disposes any pending find timer and the controllers that
            // were created with it.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject1 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject2 = new DevExpress.Utils.SerializableAppearanceObject();
            m_ToolBarOpen = new BarButtonItem();
            m_ToolBarMyProjects = new BarButtonItem();
            m_BarManager = new FixedTabBarManager(components);
            m_MainMenuBar = new MainMenuBar();
            m_ToolBarNewProject = new BarButtonItem();
            m_ToolBarSave = new BarButtonItem();
            m_ToolBarEdit = new BarButtonItem();
            m_ToolBarRefresh = new BarButtonItem();
            m_ToolBarFilter = new BarButtonItem();
            m_FindPhraseEditor = new BarEditItem();
            m_FindComboBox = new RepositoryItemMRUEdit();
            m_GroupTypeControl = new CustomClickBarEditItem();
            m_GroupTypeComboBox = new RepositoryItemComboBox();
            m_DockingController = new BarAndDockingController(components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            m_DefaultToolTipController = new DefaultToolTipController(components);
            m_DockingHolderControl = new System.Windows.Forms.SplitContainer();
            m_ObjectDetailToolWindowContainer = new System.Windows.Forms.UserControl();
            m_ObjectDetailToolWindow = new System.Windows.Forms.UserControl();
            m_BackgroundPanel = new System.Windows.Forms.Panel();
            m_UpdatesControl = new UpdatesControl();
            this.m_MainAppMenu = new System.Windows.Forms.MenuStrip();
            this.m_FileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_NewProjectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_OpenProjectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_RecentProjectsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_SaveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_SaveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.m_EditProjectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_CloseProjectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_SnapshotsToolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.m_CreateScriptsFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_CreateSnapshotToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.m_ExitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_ActionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_IncludeAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_ExcludeAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.m_RefreshComparisonToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_SwitchDeploymentDirectionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_FilterSetupPaneToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_DeploymentWizardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_ToolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_CreateReportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_ProjectOptionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_ApplicationOptionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_HelpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_HelpContentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_ProvideFeedbackToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_SupportForumToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_CheckForUpdatesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_ConfigureFrequentUpdatesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_EnterSerialNumberToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_LoggingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_AboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_CommandController = new ZalriLio.SqlServer.SharedGUI.Infrastructure.Commands.CommandController();
            this.m_MyProjectsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(m_BarManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(m_FindComboBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(m_GroupTypeComboBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(m_DockingController)).BeginInit();
            m_ObjectDetailToolWindowContainer.SuspendLayout();
            m_BackgroundPanel.SuspendLayout();
            this.m_MainAppMenu.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_CommandController)).BeginInit();
            this.SuspendLayout();
            // 
            // MenuPanel
            // 
            this.m_DefaultToolTipController.SetAllowHtmlText(this.MenuPanel, DevExpress.Utils.DefaultBoolean.Default);
            this.MenuPanel.Controls.Add(this.m_MainAppMenu);
            this.MenuPanel.Location = new System.Drawing.Point(51, 26);
            this.MenuPanel.Size = new System.Drawing.Size(530, 26);
            // 
            // m_ToolBarOpen
            // 
            this.m_CommandController.SetBarItemCommand(this.m_ToolBarOpen, ZalriLio.SqlServer.SharedGUI.Command.ProjectOpen);
            this.m_ToolBarOpen.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Default;
            this.m_ToolBarOpen.Caption = "&Open Project...";
            this.m_ToolBarOpen.Enabled = false;
            this.m_ToolBarOpen.Glyph = global::ZalriLio.SqlServer.SharedGUI.Properties.Resources.folder_open_16x16;
            this.m_ToolBarOpen.Hint = "Open project";
            this.m_ToolBarOpen.Id = 200;
            this.m_ToolBarOpen.ItemShortcut = new DevExpress.XtraBars.BarShortcut(((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O))));
            this.m_ToolBarOpen.Name = "m_ToolBarOpen";
            this.m_ToolBarOpen.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.m_ToolBarOpen.Tag = "OpenProjectBrowser";
            // 
            // m_BarManager
            // 
            this.m_BarManager.AllowCustomization = false;
            this.m_BarManager.AllowMoveBarOnToolbar = false;
            this.m_BarManager.AllowQuickCustomization = false;
            this.m_BarManager.AllowShowToolbarsPopup = false;
            this.m_BarManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.m_MainMenuBar});
            this.m_BarManager.Controller = this.m_DockingController;
            this.m_BarManager.DockControls.Add(this.barDockControlTop);
            this.m_BarManager.DockControls.Add(this.barDockControlBottom);
            this.m_BarManager.DockControls.Add(this.barDockControlLeft);
            this.m_BarManager.DockControls.Add(this.barDockControlRight);
            this.m_BarManager.Form = this;
            this.m_BarManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.m_ToolBarFilter,
            this.m_ToolBarNewProject,
            this.m_ToolBarOpen,
            this.m_ToolBarSave,
            this.m_ToolBarMyProjects,
            this.m_ToolBarRefresh,
            this.m_ToolBarEdit,
            this.m_FindPhraseEditor,
            this.m_GroupTypeControl});
            this.m_BarManager.MainForm = null;
            this.m_BarManager.MaxItemId = 254;
            this.m_BarManager.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.m_FindComboBox,
            this.m_GroupTypeComboBox});
            this.m_BarManager.ShowFullMenus = true;
            this.m_BarManager.ToolTipController = this.m_DefaultToolTipController.DefaultController;
            // 
            // m_MainMenuBar
            // 
            this.m_MainMenuBar.BarItemHorzIndent = 6;
            this.m_MainMenuBar.BarName = "MainMenu";
            this.m_MainMenuBar.DockCol = 0;
            this.m_MainMenuBar.DockRow = 0;
            this.m_MainMenuBar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.m_MainMenuBar.FloatLocation = new System.Drawing.Point(119, 170);
            this.m_MainMenuBar.FloatSize = new System.Drawing.Size(29, 50);
            this.m_MainMenuBar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.m_ToolBarNewProject, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_ToolBarOpen),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_ToolBarSave),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_ToolBarMyProjects, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_ToolBarEdit),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_ToolBarRefresh),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_ToolBarFilter),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.m_FindPhraseEditor, "", false, true, true, 140),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_GroupTypeControl)});
            this.m_MainMenuBar.MinHeight = 0;
            this.m_MainMenuBar.OptionsBar.AllowQuickCustomization = false;
            this.m_MainMenuBar.OptionsBar.DisableCustomization = true;
            this.m_MainMenuBar.OptionsBar.DrawDragBorder = false;
            this.m_MainMenuBar.OptionsBar.MultiLine = true;
            this.m_MainMenuBar.OptionsBar.RotateWhenVertical = false;
            this.m_MainMenuBar.OptionsBar.UseWholeRow = true;
            this.m_MainMenuBar.Text = "Main menu";
            // 
            // m_ToolBarNewProject
            // 
            this.m_CommandController.SetBarItemCommand(this.m_ToolBarNewProject, ZalriLio.SqlServer.SharedGUI.Command.ProjectNew);
            this.m_ToolBarNewProject.Caption = "New...";
            this.m_ToolBarNewProject.Enabled = false;
            this.m_ToolBarNewProject.Glyph = global::ZalriLio.SqlServer.SharedGUI.Properties.Resources.document_24x24;
            this.m_ToolBarNewProject.Hint = "New project";
            this.m_ToolBarNewProject.Id = 82;
            this.m_ToolBarNewProject.ItemShortcut = new DevExpress.XtraBars.BarShortcut(((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N))));
            this.m_ToolBarNewProject.Name = "m_ToolBarNewProject";
            this.m_ToolBarNewProject.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.m_ToolBarNewProject.Tag = "NewProject";
            // 
            // m_ToolBarSave
            // 
            this.m_CommandController.SetBarItemCommand(this.m_ToolBarSave, ZalriLio.SqlServer.SharedGUI.Command.ProjectSave);
            this.m_ToolBarSave.Caption = "&Save";
            this.m_ToolBarSave.Enabled = false;
            this.m_ToolBarSave.Glyph = global::ZalriLio.SqlServer.SharedGUI.Properties.Resources.save_24x24;
            this.m_ToolBarSave.Hint = "Save project";
            this.m_ToolBarSave.Id = 83;
            this.m_ToolBarSave.ItemShortcut = new DevExpress.XtraBars.BarShortcut(((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S))));
            this.m_ToolBarSave.Name = "m_ToolBarSave";
            this.m_ToolBarSave.Tag = "SaveProject";
            // 
            // m_ToolBarMyProjects
            // 
            this.m_CommandController.SetBarItemCommand(this.m_ToolBarMyProjects, ZalriLio.SqlServer.SharedGUI.Command.ProjectOpenMine);
            this.m_ToolBarMyProjects.Caption = "My projects";
            this.m_ToolBarMyProjects.Enabled = false;
            this.m_ToolBarMyProjects.Glyph = global::ZalriLio.SqlServer.SharedGUI.Properties.Resources.SmallBlackProductImage;
            this.m_ToolBarMyProjects.Hint = "My projects";
            this.m_ToolBarMyProjects.Id = 210;
            this.m_ToolBarMyProjects.ItemShortcut = new DevExpress.XtraBars.BarShortcut(((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.M))));
            this.m_ToolBarMyProjects.Name = "m_ToolBarMyProjects";
            this.m_ToolBarMyProjects.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Standard;
            this.m_ToolBarMyProjects.Tag = "OpenMyProjects";
            // 
            // m_ToolBarEdit
            // 
            this.m_CommandController.SetBarItemCommand(this.m_ToolBarEdit, ZalriLio.SqlServer.SharedGUI.Command.ProjectEdit);
            this.m_ToolBarEdit.Caption = "Edit project";
            this.m_ToolBarEdit.Enabled = false;
            this.m_ToolBarEdit.Glyph = global::ZalriLio.SqlServer.SharedGUI.Properties.Resources.edit_24x24;
            this.m_ToolBarEdit.Hint = "Edit the current project";
            this.m_ToolBarEdit.Id = 91;
            this.m_ToolBarEdit.ItemShortcut = new DevExpress.XtraBars.BarShortcut(((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.E))));
            this.m_ToolBarEdit.Name = "m_ToolBarEdit";
            this.m_ToolBarEdit.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Standard;
            this.m_ToolBarEdit.Tag = "EditProject";
            // 
            // m_ToolBarRefresh
            // 
            this.m_CommandController.SetBarItemCommand(this.m_ToolBarRefresh, ZalriLio.SqlServer.SharedGUI.Command.CurrentProjectRefreshComparison);
            this.m_ToolBarRefresh.Caption = "Refresh";
            this.m_ToolBarRefresh.Enabled = false;
            this.m_ToolBarRefresh.Glyph = global::ZalriLio.SqlServer.SharedGUI.Properties.Resources.refresh_24x24;
            this.m_ToolBarRefresh.Hint = "Recompare the data sources";
            this.m_ToolBarRefresh.Id = 90;
            this.m_ToolBarRefresh.ItemShortcut = new DevExpress.XtraBars.BarShortcut(System.Windows.Forms.Keys.F5);
            this.m_ToolBarRefresh.Name = "m_ToolBarRefresh";
            this.m_ToolBarRefresh.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Standard;
            this.m_ToolBarRefresh.Tag = "Refresh";
            // 
            // m_ToolBarFilter
            // 
            this.m_CommandController.SetBarItemCommand(this.m_ToolBarFilter, ZalriLio.SqlServer.SharedGUI.Command.CurrentProjectToggleFilterPanelVisibility);
            this.m_ToolBarFilter.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
            this.m_ToolBarFilter.Enabled = false;
            this.m_ToolBarFilter.Glyph = global::ZalriLio.SqlServer.SharedGUI.Properties.Resources.filter_24x24;
            this.m_ToolBarFilter.Hint = "Apply a custom filter to the results";
            this.m_ToolBarFilter.Id = 79;
            this.m_ToolBarFilter.ItemShortcut = new DevExpress.XtraBars.BarShortcut(((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.L))));
            this.m_ToolBarFilter.Name = "m_ToolBarFilter";
            this.m_ToolBarFilter.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Standard;
            // 
            // m_FindPhraseEditor
            // 
            this.m_FindPhraseEditor.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.m_CommandController.SetBarItemCommand(this.m_FindPhraseEditor, ZalriLio.SqlServer.SharedGUI.Command.DifferencesFind);
            this.m_FindPhraseEditor.Edit = this.m_FindComboBox;
            this.m_FindPhraseEditor.Enabled = false;
            this.m_FindPhraseEditor.Hint = "Group objects as you type";
            this.m_FindPhraseEditor.Id = 99;
            this.m_FindPhraseEditor.Name = "m_FindPhraseEditor";
            this.m_FindPhraseEditor.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            this.m_FindPhraseEditor.Width = 140;
            this.m_FindPhraseEditor.EditValueChanged += new System.EventHandler(this.FindPhraseChanged);
            this.m_FindPhraseEditor.HiddenEditor += new DevExpress.XtraBars.ItemClickEventHandler(this.FindEditingComplete);
            this.m_FindPhraseEditor.ShowingEditor += new DevExpress.XtraBars.ItemCancelEventHandler(this.FindShowingEditor);
            this.m_FindPhraseEditor.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.FindPhraseEditorItemClick);
            // 
            // m_FindComboBox
            // 
            this.m_FindComboBox.ActionButtonIndex = 1;
            this.m_FindComboBox.Appearance.BackColor = System.Drawing.SystemColors.Window;
            this.m_FindComboBox.Appearance.ForeColor = System.Drawing.SystemColors.WindowText;
            this.m_FindComboBox.Appearance.Options.UseBackColor = true;
            this.m_FindComboBox.Appearance.Options.UseForeColor = true;
            this.m_FindComboBox.AutoHeight = false;
            serializableAppearanceObject1.BackColor = System.Drawing.SystemColors.Window;
            serializableAppearanceObject1.BackColor2 = System.Drawing.SystemColors.Window;
            serializableAppearanceObject1.BorderColor = System.Drawing.SystemColors.Window;
            serializableAppearanceObject1.Options.UseBackColor = true;
            serializableAppearanceObject1.Options.UseBorderColor = true;
            serializableAppearanceObject1.Options.UseImage = true;
            serializableAppearanceObject2.BackColor = System.Drawing.SystemColors.Window;
            serializableAppearanceObject2.BackColor2 = System.Drawing.SystemColors.Window;
            serializableAppearanceObject2.BorderColor = System.Drawing.SystemColors.Window;
            serializableAppearanceObject2.Options.UseBackColor = true;
            serializableAppearanceObject2.Options.UseBorderColor = true;
            this.m_FindComboBox.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "", 18, true, true, false, DevExpress.XtraEditors.ImageLocation.MiddleCenter, global::ZalriLio.SqlServer.SharedGUI.Properties.Resources.search_18x18, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject1, "Clear find groupings", "Delete", null, false),
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo, "", 6, true, true, false, DevExpress.XtraEditors.ImageLocation.MiddleCenter, null, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject2, "", "Combo", null, false)});
            this.m_FindComboBox.ButtonsStyle = DevExpress.XtraEditors.Controls.BorderStyles.UltraFlat;
            this.m_FindComboBox.MaxItemCount = 10;
            this.m_FindComboBox.MaxLength = 150;
            this.m_FindComboBox.Name = "m_FindComboBox";
            this.m_FindComboBox.ButtonPressed += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.FindButtonPressed);
            this.m_FindComboBox.EditValueChanged += new System.EventHandler(this.FindPhraseChanged);
            this.m_FindComboBox.Leave += new System.EventHandler(this.LeaveFindComboBox);
            // 
            // m_GroupTypeControl
            // 
            this.m_GroupTypeControl.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.m_CommandController.SetBarItemCommand(this.m_GroupTypeControl, ZalriLio.SqlServer.SharedGUI.Command.DifferencesGroupBy);
            this.m_GroupTypeControl.Caption = "&Group by:";
            this.m_GroupTypeControl.Edit = this.m_GroupTypeComboBox;
            this.m_GroupTypeControl.EditValue = "Type of difference";
            this.m_GroupTypeControl.Enabled = false;
            this.m_GroupTypeControl.Hint = "Change how the database objects are presented";
            this.m_GroupTypeControl.Id = 104;
            this.m_GroupTypeControl.Name = "m_GroupTypeControl";
            this.m_GroupTypeControl.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            this.m_GroupTypeControl.Width = 150;
            // 
            // m_GroupTypeComboBox
            // 
            this.m_GroupTypeComboBox.AutoHeight = false;
            this.m_GroupTypeComboBox.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.m_GroupTypeComboBox.Name = "m_GroupTypeComboBox";
            this.m_GroupTypeComboBox.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.m_GroupTypeComboBox.SelectedIndexChanged += new System.EventHandler(this.ViewStyleChanged);
            // 
            // m_DockingController
            // 
            this.m_DockingController.AppearancesBar.BarAppearance.Normal.BackColor = System.Drawing.SystemColors.Window;
            this.m_DockingController.AppearancesBar.BarAppearance.Normal.Options.UseBackColor = true;
            this.m_DockingController.LookAndFeel.UseDefaultLookAndFeel = false;
            this.m_DockingController.PaintStyleName = "WindowsXP";
            this.m_DockingController.PropertiesBar.DefaultGlyphSize = new System.Drawing.Size(16, 16);
            this.m_DockingController.PropertiesBar.DefaultLargeGlyphSize = new System.Drawing.Size(32, 32);
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 69);
            this.barDockControlTop.Size = new System.Drawing.Size(774, 34);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 519);
            this.barDockControlBottom.Size = new System.Drawing.Size(774, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 103);
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 416);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(774, 103);
            this.barDockControlRight.Size = new System.Drawing.Size(0, 416);
            // 
            // m_DefaultToolTipController
            // 
            this.m_DefaultToolTipController.DefaultController.AutoPopDelay = 60000;
            this.m_DefaultToolTipController.DefaultController.ToolTipType = DevExpress.Utils.ToolTipType.SuperTip;
            // 
            // m_DockingHolderControl
            // 
            this.m_DefaultToolTipController.SetAllowHtmlText(this.m_DockingHolderControl, DevExpress.Utils.DefaultBoolean.Default);
            this.m_DockingHolderControl.BackColor = System.Drawing.SystemColors.Control;
            this.m_DockingHolderControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_DockingHolderControl.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_DockingHolderControl.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_DockingHolderControl.Location = new System.Drawing.Point(0, 0);
            this.m_DockingHolderControl.Name = "m_DockingHolderControl";
            this.m_DockingHolderControl.Size = new System.Drawing.Size(774, 416);
            this.m_DockingHolderControl.TabIndex = 0;
            // 
            // m_ObjectDetailToolWindowContainer
            // 
            this.m_DefaultToolTipController.SetAllowHtmlText(this.m_ObjectDetailToolWindowContainer, DevExpress.Utils.DefaultBoolean.Default);
            this.m_ObjectDetailToolWindowContainer.Controls.Add(this.m_ObjectDetailToolWindow);
            this.m_ObjectDetailToolWindowContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_ObjectDetailToolWindowContainer.Location = new System.Drawing.Point(0, 379);
            this.m_ObjectDetailToolWindowContainer.Name = "m_ObjectDetailToolWindowContainer";
            this.m_ObjectDetailToolWindowContainer.TabIndex = 0x0A;
            // 
            // m_ObjectDetailToolWindow
            // 
            this.m_DefaultToolTipController.SetAllowHtmlText(this.m_ObjectDetailToolWindow, DevExpress.Utils.DefaultBoolean.Default);
            this.m_ObjectDetailToolWindow.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_ObjectDetailToolWindow.Location = new System.Drawing.Point(0, 4);
            this.m_ObjectDetailToolWindow.Name = "m_ObjectDetailToolWindow";
            this.m_ObjectDetailToolWindow.Size = new System.Drawing.Size(715, 209);
            this.m_ObjectDetailToolWindow.TabIndex = 0;
            this.m_ObjectDetailToolWindow.Text = "";
            // 
            // m_BackgroundPanel
            // 
            this.m_DefaultToolTipController.SetAllowHtmlText(this.m_BackgroundPanel, DevExpress.Utils.DefaultBoolean.Default);
            this.m_BackgroundPanel.BackColor = System.Drawing.SystemColors.AppWorkspace;
            this.m_BackgroundPanel.Controls.Add(this.m_DockingHolderControl);
            this.m_BackgroundPanel.Controls.Add(this.m_UpdatesControl);
            this.m_BackgroundPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BackgroundPanel.Location = new System.Drawing.Point(0, 103);
            this.m_BackgroundPanel.Name = "m_BackgroundPanel";
            this.m_BackgroundPanel.Size = new System.Drawing.Size(774, 416);
            this.m_BackgroundPanel.TabIndex = 8;
            // 
            // m_UpdatesControl
            // 
            this.m_DefaultToolTipController.SetAllowHtmlText(this.m_UpdatesControl, DevExpress.Utils.DefaultBoolean.Default);
            this.m_UpdatesControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_UpdatesControl.AutoSize = true;
            this.m_UpdatesControl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(53)))), ((int)(((byte)(118)))), ((int)(((byte)(198)))));
            this.m_UpdatesControl.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_UpdatesControl.ForeColor = System.Drawing.Color.White;
            this.m_UpdatesControl.Location = new System.Drawing.Point(0, 0);
            this.m_UpdatesControl.MinimumSize = new System.Drawing.Size(0, 25);
            this.m_UpdatesControl.Name = "m_UpdatesControl";
            this.m_UpdatesControl.Size = new System.Drawing.Size(666, 25);
            this.m_UpdatesControl.TabIndex = 0x0A;
            this.m_UpdatesControl.Visible = false;
            // 
            // m_MainAppMenu
            // 
            this.m_DefaultToolTipController.SetAllowHtmlText(this.m_MainAppMenu, DevExpress.Utils.DefaultBoolean.Default);
            this.m_MainAppMenu.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_MainAppMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_FileToolStripMenuItem,
            this.m_ActionsToolStripMenuItem,
            this.m_ToolsToolStripMenuItem,
            this.m_HelpToolStripMenuItem});
            this.m_MainAppMenu.Location = new System.Drawing.Point(0, 0);
            this.m_MainAppMenu.Name = "m_MainAppMenu";
            this.m_MainAppMenu.Size = new System.Drawing.Size(530, 26);
            this.m_MainAppMenu.TabIndex = 0;
            this.m_MainAppMenu.Text = "menuStrip1";
            // 
            // m_FileToolStripMenuItem
            // 
            this.m_FileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_NewProjectToolStripMenuItem,
            this.m_OpenProjectToolStripMenuItem,
            this.m_MyProjectsToolStripMenuItem,
            this.m_RecentProjectsToolStripMenuItem,
            this.m_SaveToolStripMenuItem,
            this.m_SaveAsToolStripMenuItem,
            this.toolStripSeparator1,
            this.m_EditProjectToolStripMenuItem,
            this.m_CloseProjectToolStripMenuItem,
            this.m_SnapshotsToolStripSeparator,
            this.m_CreateScriptsFolderToolStripMenuItem,
            this.m_CreateSnapshotToolStripMenuItem,
            this.toolStripSeparator3,
            this.m_ExitToolStripMenuItem});
            this.m_FileToolStripMenuItem.Name = "m_FileToolStripMenuItem";
            this.m_FileToolStripMenuItem.Size = new System.Drawing.Size(37, 22);
            this.m_FileToolStripMenuItem.Text = "&File";
            // 
            // m_NewProjectToolStripMenuItem
            // 
            this.m_NewProjectToolStripMenuItem.Enabled = false;
            this.m_CommandController.SetMenuCommand(this.m_NewProjectToolStripMenuItem, ZalriLio.SqlServer.SharedGUI.Command.ProjectNew);
            this.m_NewProjectToolStripMenuItem.Name = "m_NewProjectToolStripMenuItem";
            this.m_NewProjectToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N)));
            this.m_NewProjectToolStripMenuItem.Size = new System.Drawing.Size(189, 22);
            this.m_NewProjectToolStripMenuItem.Text = "&New project";
            // 
            // m_OpenProjectToolStripMenuItem
            // 
            this.m_OpenProjectToolStripMenuItem.Enabled = false;
            this.m_CommandController.SetMenuCommand(this.m_OpenProjectToolStripMenuItem, ZalriLio.SqlServer.SharedGUI.Command.ProjectOpen);
            this.m_OpenProjectToolStripMenuItem.Name = "m_OpenProjectToolStripMenuItem";
            this.m_OpenProjectToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
            this.m_OpenProjectToolStripMenuItem.Size = new System.Drawing.Size(189, 22);
            this.m_OpenProjectToolStripMenuItem.Text = "&Open project";
            // 
            // m_RecentProjectsToolStripMenuItem
            // 
            this.m_RecentProjectsToolStripMenuItem.Name = "m_RecentProjectsToolStripMenuItem";
            this.m_RecentProjectsToolStripMenuItem.Size = new System.Drawing.Size(189, 22);
            this.m_RecentProjectsToolStripMenuItem.Text = "Open &recent";
            // 
            // m_SaveToolStripMenuItem
            // 
            this.m_SaveToolStripMenuItem.Enabled = false;
            this.m_CommandController.SetMenuCommand(this.m_SaveToolStripMenuItem, ZalriLio.SqlServer.SharedGUI.Command.ProjectSave);
            this.m_SaveToolStripMenuItem.Name = "m_SaveToolStripMenuItem";
            this.m_SaveToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
            this.m_SaveToolStripMenuItem.Size = new System.Drawing.Size(189, 22);
            this.m_SaveToolStripMenuItem.Text = "Save";
            // 
            // m_SaveAsToolStripMenuItem
            // 
            this.m_SaveAsToolStripMenuItem.Enabled = false;
            this.m_CommandController.SetMenuCommand(this.m_SaveAsToolStripMenuItem, ZalriLio.SqlServer.SharedGUI.Command.ProjectSaveAs);
            this.m_SaveAsToolStripMenuItem.Name = "m_SaveAsToolStripMenuItem";
            this.m_SaveAsToolStripMenuItem.Size = new System.Drawing.Size(189, 22);
            this.m_SaveAsToolStripMenuItem.Text = "Save as...";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(186, 6);
            // 
            // m_EditProjectToolStripMenuItem
            // 
            this.m_EditProjectToolStripMenuItem.Enabled = false;
            this.m_CommandController.SetMenuCommand(this.m_EditProjectToolStripMenuItem, ZalriLio.SqlServer.SharedGUI.Command.ProjectEdit);
            this.m_EditProjectToolStripMenuItem.Name = "m_EditProjectToolStripMenuItem";
            this.m_EditProjectToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.E)));
            this.m_EditProjectToolStripMenuItem.Size = new System.Drawing.Size(189, 22);
            this.m_EditProjectToolStripMenuItem.Text = "&Edit project...";
            // 
            // m_CloseProjectToolStripMenuItem
            // 
            this.m_CloseProjectToolStripMenuItem.Enabled = false;
            this.m_CommandController.SetMenuCommand(this.m_CloseProjectToolStripMenuItem, ZalriLio.SqlServer.SharedGUI.Command.ProjectClose);
            this.m_CloseProjectToolStripMenuItem.Name = "m_CloseProjectToolStripMenuItem";
            this.m_CloseProjectToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F4)));
            this.m_CloseProjectToolStripMenuItem.Size = new System.Drawing.Size(189, 22);
            this.m_CloseProjectToolStripMenuItem.Text = "C&lose project";
            // 
            // m_SnapshotsToolStripSeparator
            // 
            this.m_SnapshotsToolStripSeparator.Name = "m_SnapshotsToolStripSeparator";
            this.m_SnapshotsToolStripSeparator.Size = new System.Drawing.Size(186, 6);
            // 
            // m_CreateScriptsFolderToolStripMenuItem
            // 
            this.m_CreateScriptsFolderToolStripMenuItem.Enabled = false;
            this.m_CommandController.SetMenuCommand(this.m_CreateScriptsFolderToolStripMenuItem, ZalriLio.SqlServer.SharedGUI.Command.ScriptsFolderCreate);
            this.m_CreateScriptsFolderToolStripMenuItem.Name = "m_CreateScriptsFolderToolStripMenuItem";
            this.m_CreateScriptsFolderToolStripMenuItem.Size = new System.Drawing.Size(189, 22);
            this.m_CreateScriptsFolderToolStripMenuItem.Text = "Create scri&pts folder...";
            // 
            // m_CreateSnapshotToolStripMenuItem
            // 
            this.m_CreateSnapshotToolStripMenuItem.Enabled = false;
            this.m_CommandController.SetMenuCommand(this.m_CreateSnapshotToolStripMenuItem, ZalriLio.SqlServer.SharedGUI.Command.CustomSnapshotCreate);
            this.m_CreateSnapshotToolStripMenuItem.Name = "m_CreateSnapshotToolStripMenuItem";
            this.m_CreateSnapshotToolStripMenuItem.Size = new System.Drawing.Size(189, 22);
            this.m_CreateSnapshotToolStripMenuItem.Text = "Create sn&apshot...";
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(186, 6);
            // 
            // m_ExitToolStripMenuItem
            // 
            this.m_ExitToolStripMenuItem.Enabled = false;
            this.m_CommandController.SetMenuCommand(this.m_ExitToolStripMenuItem, ZalriLio.SqlServer.SharedGUI.Command.ApplicationExit);
            this.m_ExitToolStripMenuItem.Name = "m_ExitToolStripMenuItem";
            this.m_ExitToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.F4)));
            this.m_ExitToolStripMenuItem.Size = new System.Drawing.Size(189, 22);
            this.m_ExitToolStripMenuItem.Text = "E&xit";
            // 
            // m_ActionsToolStripMenuItem
            // 
            this.m_ActionsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_IncludeAllToolStripMenuItem,
            this.m_ExcludeAllToolStripMenuItem,
            this.toolStripSeparator4,
            this.m_RefreshComparisonToolStripMenuItem,
            this.m_SwitchDeploymentDirectionToolStripMenuItem,
            this.m_FilterSetupPaneToolStripMenuItem,
            this.m_DeploymentWizardToolStripMenuItem});
            this.m_ActionsToolStripMenuItem.Name = "m_ActionsToolStripMenuItem";
            this.m_ActionsToolStripMenuItem.Size = new System.Drawing.Size(59, 22);
            this.m_ActionsToolStripMenuItem.Text = "&Actions";
            // 
            // m_IncludeAllToolStripMenuItem
            // 
            this.m_IncludeAllToolStripMenuItem.Enabled = false;
            this.m_CommandController.SetMenuCommand(this.m_IncludeAllToolStripMenuItem, ZalriLio.SqlServer.SharedGUI.Command.DifferencesIncludeAll);
            this.m_IncludeAllToolStripMenuItem.Name = "m_IncludeAllToolStripMenuItem";
            this.m_IncludeAllToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.I)));
            this.m_IncludeAllToolStripMenuItem.Size = new System.Drawing.Size(268, 22);
            this.m_IncludeAllToolStripMenuItem.Text = "&Include all";
            // 
            // m_ExcludeAllToolStripMenuItem
            // 
            this.m_ExcludeAllToolStripMenuItem.Enabled = false;
            this.m_CommandController.SetMenuCommand(this.m_ExcludeAllToolStripMenuItem, ZalriLio.SqlServer.SharedGUI.Command.DifferencesExcludeAll);
            this.m_ExcludeAllToolStripMenuItem.Name = "m_ExcludeAllToolStripMenuItem";
            this.m_ExcludeAllToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift) 
            | System.Windows.Forms.Keys.I)));
            this.m_ExcludeAllToolStripMenuItem.Size = new System.Drawing.Size(268, 22);
            this.m_ExcludeAllToolStripMenuItem.Text = "&Exclude all";
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(265, 6);
            // 
            // m_RefreshComparisonToolStripMenuItem
            // 
            this.m_RefreshComparisonToolStripMenuItem.Enabled = false;
            this.m_CommandController.SetMenuCommand(this.m_RefreshComparisonToolStripMenuItem, ZalriLio.SqlServer.SharedGUI.Command.CurrentProjectRefreshComparison);
            this.m_RefreshComparisonToolStripMenuItem.Name = "m_RefreshComparisonToolStripMenuItem";
            this.m_RefreshComparisonToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F5;
            this.m_RefreshComparisonToolStripMenuItem.Size = new System.Drawing.Size(268, 22);
            this.m_RefreshComparisonToolStripMenuItem.Text = "Refresh comparison";
            // 
            // m_SwitchDeploymentDirectionToolStripMenuItem
            // 
            this.m_SwitchDeploymentDirectionToolStripMenuItem.Enabled = false;
            this.m_CommandController.SetMenuCommand(this.m_SwitchDeploymentDirectionToolStripMenuItem, ZalriLio.SqlServer.SharedGUI.Command.CurrentProjectSwitchSynchronizationDirection);
            this.m_SwitchDeploymentDirectionToolStripMenuItem.Name = "m_SwitchDeploymentDirectionToolStripMenuItem";
            this.m_SwitchDeploymentDirectionToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.D)));
            this.m_SwitchDeploymentDirectionToolStripMenuItem.Size = new System.Drawing.Size(268, 22);
            this.m_SwitchDeploymentDirectionToolStripMenuItem.Text = "S&witch deployment direction";
            // 
            // m_FilterSetupPaneToolStripMenuItem
            // 
            this.m_FilterSetupPaneToolStripMenuItem.Enabled = false;
            this.m_CommandController.SetMenuCommand(this.m_FilterSetupPaneToolStripMenuItem, ZalriLio.SqlServer.SharedGUI.Command.CurrentProjectToggleFilterPanelVisibility);
            this.m_FilterSetupPaneToolStripMenuItem.Name = "m_FilterSetupPaneToolStripMenuItem";
            this.m_FilterSetupPaneToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.L)));
            this.m_FilterSetupPaneToolStripMenuItem.Size = new System.Drawing.Size(268, 22);
            this.m_FilterSetupPaneToolStripMenuItem.Text = "Fi&lter setup pane";
            // 
            // m_DeploymentWizardToolStripMenuItem
            // 
            this.m_DeploymentWizardToolStripMenuItem.Enabled = false;
            this.m_CommandController.SetMenuCommand(this.m_DeploymentWizardToolStripMenuItem, ZalriLio.SqlServer.SharedGUI.Command.CurrentProjectSynchronizationWizard);
            this.m_DeploymentWizardToolStripMenuItem.Name = "m_DeploymentWizardToolStripMenuItem";
            this.m_DeploymentWizardToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F8;
            this.m_DeploymentWizardToolStripMenuItem.Size = new System.Drawing.Size(268, 22);
            this.m_DeploymentWizardToolStripMenuItem.Text = "Deployment wizard...";
            // 
            // m_ToolsToolStripMenuItem
            // 
            this.m_ToolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_CreateReportToolStripMenuItem,
            this.m_ProjectOptionsToolStripMenuItem,
            this.m_ApplicationOptionsToolStripMenuItem});
            this.m_ToolsToolStripMenuItem.Name = "m_ToolsToolStripMenuItem";
            this.m_ToolsToolStripMenuItem.Size = new System.Drawing.Size(48, 22);
            this.m_ToolsToolStripMenuItem.Text = "&Tools";
            // 
            // m_CreateReportToolStripMenuItem
            // 
            this.m_CreateReportToolStripMenuItem.Enabled = false;
            this.m_CommandController.SetMenuCommand(this.m_CreateReportToolStripMenuItem, ZalriLio.SqlServer.SharedGUI.Command.ReportsCreateReport);
            this.m_CreateReportToolStripMenuItem.Name = "m_CreateReportToolStripMenuItem";
            this.m_CreateReportToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.R)));
            this.m_CreateReportToolStripMenuItem.Size = new System.Drawing.Size(201, 22);
            this.m_CreateReportToolStripMenuItem.Text = "Create &report...";
            // 
            // m_ProjectOptionsToolStripMenuItem
            // 
            this.m_ProjectOptionsToolStripMenuItem.Enabled = false;
            this.m_CommandController.SetMenuCommand(this.m_ProjectOptionsToolStripMenuItem, ZalriLio.SqlServer.SharedGUI.Command.ProjectOptions);
            this.m_ProjectOptionsToolStripMenuItem.Name = "m_ProjectOptionsToolStripMenuItem";
            this.m_ProjectOptionsToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.J)));
            this.m_ProjectOptionsToolStripMenuItem.Size = new System.Drawing.Size(201, 22);
            this.m_ProjectOptionsToolStripMenuItem.Text = "Pro&ject options...";
            // 
            // m_ApplicationOptionsToolStripMenuItem
            // 
            this.m_ApplicationOptionsToolStripMenuItem.Enabled = false;
            this.m_CommandController.SetMenuCommand(this.m_ApplicationOptionsToolStripMenuItem, ZalriLio.SqlServer.SharedGUI.Command.ApplicationOptions);
            this.m_ApplicationOptionsToolStripMenuItem.Name = "m_ApplicationOptionsToolStripMenuItem";
            this.m_ApplicationOptionsToolStripMenuItem.Size = new System.Drawing.Size(201, 22);
            this.m_ApplicationOptionsToolStripMenuItem.Text = "&Application options...";
            // 
            // m_HelpToolStripMenuItem
            // 
            this.m_HelpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_HelpContentToolStripMenuItem,
            this.m_ProvideFeedbackToolStripMenuItem,
            this.m_SupportForumToolStripMenuItem,
            this.m_CheckForUpdatesToolStripMenuItem,
            this.m_ConfigureFrequentUpdatesToolStripMenuItem,
            this.m_EnterSerialNumberToolStripMenuItem,
            this.m_LoggingToolStripMenuItem,
            this.m_AboutToolStripMenuItem});
            this.m_HelpToolStripMenuItem.Name = "m_HelpToolStripMenuItem";
            this.m_HelpToolStripMenuItem.Size = new System.Drawing.Size(44, 22);
            this.m_HelpToolStripMenuItem.Text = "&Help";
            // 
            // m_HelpContentToolStripMenuItem
            // 
            this.m_HelpContentToolStripMenuItem.Enabled = false;
            this.m_CommandController.SetMenuCommand(this.m_HelpContentToolStripMenuItem, ZalriLio.SqlServer.SharedGUI.Command.HelpContents);
            this.m_HelpContentToolStripMenuItem.Name = "m_HelpContentToolStripMenuItem";
            this.m_HelpContentToolStripMenuItem.Size = new System.Drawing.Size(220, 22);
            this.m_HelpContentToolStripMenuItem.Text = "&Content";
            // 
            // m_ProvideFeedbackToolStripMenuItem
            // 
            this.m_ProvideFeedbackToolStripMenuItem.Enabled = false;
            this.m_CommandController.SetMenuCommand(this.m_ProvideFeedbackToolStripMenuItem, ZalriLio.SqlServer.SharedGUI.Command.HelpProvideFeedback);
            this.m_ProvideFeedbackToolStripMenuItem.Name = "m_ProvideFeedbackToolStripMenuItem";
            this.m_ProvideFeedbackToolStripMenuItem.Size = new System.Drawing.Size(220, 22);
            this.m_ProvideFeedbackToolStripMenuItem.Text = "&Provide feedback";
            // 
            // m_SupportForumToolStripMenuItem
            // 
            this.m_SupportForumToolStripMenuItem.Enabled = false;
            this.m_CommandController.SetMenuCommand(this.m_SupportForumToolStripMenuItem, ZalriLio.SqlServer.SharedGUI.Command.HelpSupportForum);
            this.m_SupportForumToolStripMenuItem.Name = "m_SupportForumToolStripMenuItem";
            this.m_SupportForumToolStripMenuItem.Size = new System.Drawing.Size(220, 22);
            this.m_SupportForumToolStripMenuItem.Text = "&Zalrilio software support";
            // 
            // m_CheckForUpdatesToolStripMenuItem
            // 
            this.m_CheckForUpdatesToolStripMenuItem.Name = "m_CheckForUpdatesToolStripMenuItem";
            this.m_CheckForUpdatesToolStripMenuItem.Size = new System.Drawing.Size(220, 22);
            this.m_CheckForUpdatesToolStripMenuItem.Text = "Chec&k for updates";
            // 
            // m_ConfigureFrequentUpdatesToolStripMenuItem
            // 
            this.m_ConfigureFrequentUpdatesToolStripMenuItem.Name = "m_ConfigureFrequentUpdatesToolStripMenuItem";
            this.m_ConfigureFrequentUpdatesToolStripMenuItem.Size = new System.Drawing.Size(220, 22);
            this.m_ConfigureFrequentUpdatesToolStripMenuItem.Text = "Configure &frequent updates";
            // 
            // m_EnterSerialNumberToolStripMenuItem
            // 
            this.m_EnterSerialNumberToolStripMenuItem.Enabled = false;
            this.m_CommandController.SetMenuCommand(this.m_EnterSerialNumberToolStripMenuItem, ZalriLio.SqlServer.SharedGUI.Command.ManageLicenses);
            this.m_EnterSerialNumberToolStripMenuItem.Name = "m_EnterSerialNumberToolStripMenuItem";
            this.m_EnterSerialNumberToolStripMenuItem.Size = new System.Drawing.Size(220, 22);
            this.m_EnterSerialNumberToolStripMenuItem.Text = "&Manage my license...";
            // 
            // m_LoggingToolStripMenuItem
            // 
            this.m_LoggingToolStripMenuItem.Name = "m_LoggingToolStripMenuItem";
            this.m_LoggingToolStripMenuItem.Size = new System.Drawing.Size(220, 22);
            this.m_LoggingToolStripMenuItem.Text = "&Logging";
            // 
            // m_AboutToolStripMenuItem
            // 
            this.m_AboutToolStripMenuItem.Enabled = false;
            this.m_CommandController.SetMenuCommand(this.m_AboutToolStripMenuItem, ZalriLio.SqlServer.SharedGUI.Command.HelpAbout);
            this.m_AboutToolStripMenuItem.Name = "m_AboutToolStripMenuItem";
            this.m_AboutToolStripMenuItem.Size = new System.Drawing.Size(220, 22);
            this.m_AboutToolStripMenuItem.Text = "About";
            // 
            // m_MyProjectsToolStripMenuItem
            // 
            this.m_MyProjectsToolStripMenuItem.Name = "m_MyProjectsToolStripMenuItem";
            this.m_CommandController.SetMenuCommand(this.m_MyProjectsToolStripMenuItem, ZalriLio.SqlServer.SharedGUI.Command.ProjectOpenMine);
            this.m_MyProjectsToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.M)));
            this.m_MyProjectsToolStripMenuItem.Size = new System.Drawing.Size(189, 22);
            this.m_MyProjectsToolStripMenuItem.Text = "&My projects";
            // 
            // m_defaultToolTipController
            // 
            this.m_DefaultToolTipController.SetAllowHtmlText(this, DevExpress.Utils.DefaultBoolean.Default);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(774, 519);
            this.Controls.Add(this.m_BackgroundPanel);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.KeyPreview = true;
            this.MainMenuStrip = this.m_MainAppMenu;
            this.MinimumSize = new System.Drawing.Size(720, 431);
            this.Name = "MainForm";
            this.Padding = new System.Windows.Forms.Padding(0, 69, 0, 0);
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainForm_FormClosed);
            this.Shown += new System.EventHandler(this.MainForm_Shown);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.MainForm_HelpRequested);
            this.Controls.SetChildIndex(barDockControlTop, 0);
            this.Controls.SetChildIndex(barDockControlBottom, 0);
            this.Controls.SetChildIndex(barDockControlRight, 0);
            this.Controls.SetChildIndex(barDockControlLeft, 0);
            this.Controls.SetChildIndex(this.m_BackgroundPanel, 0);
            this.Controls.SetChildIndex(this.MenuPanel, 0);
            this.MenuPanel.ResumeLayout(false);
            this.MenuPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(m_BarManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(m_FindComboBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(m_GroupTypeComboBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(m_DockingController)).EndInit();
            m_ObjectDetailToolWindowContainer.ResumeLayout(false);
            m_BackgroundPanel.ResumeLayout(false);
            m_BackgroundPanel.PerformLayout();
            this.m_MainAppMenu.ResumeLayout(false);
            this.m_MainAppMenu.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_CommandController)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #region IFormWithIcon
        /// <summary>
        /// Explicit implementation that exposes the form's own Icon through IMainForm.
        /// </summary>
        Icon IMainForm.Icon => base.Icon;

        #endregion

        /// <summary>
        /// Explicit implementation that lets IMainForm callers make a form owned by this window
        /// through the base method.
        /// </summary>
        void IMainForm.AddOwnedForm(Form form)
        {
            base.AddOwnedForm(form);
        }
    }
}
