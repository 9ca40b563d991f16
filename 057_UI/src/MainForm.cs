/*
 * Main window of the profiler: it builds the menus, toolbar and status bar, forwards each tagged
 * bar item click to MainController as a command string, and hosts the docked tool windows that
 * show profiling results. Each results set, keyed by its Guid, gets its own performance or memory
 * view controls from AddResultsView plus a ResultsViewState holding navigation history;
 * ShowResultsView swaps those controls into the shared window containers when the current results
 * change. Selection events from the views update the other views and feed the Back and Forward
 * dropdowns. Public setters called from worker threads marshal themselves onto the thread named
 * "MainThread" with Invoke.
 */
#region

using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using ActiproSoftware.UIStudio.Dock;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Localization;
using ZalriLio.Profiler.Engine;
using ZalriLio.Profiler.Engine.Memory;
using ZalriLio.Profiler.Engine.Performance;
using ZalriLio.Profiler.Transfer;
using ProfilerType = ZalriLio.Profiler.Engine.ProfilerType;
using ZalriLio.Profiler.UI;

#endregion

internal sealed partial class MainForm : Form
{
	#region Instance variables
	/// <summary>
	/// Profiling state read throughout the form for IsProfiling, IsPaused, the current Project,
	/// Results and session, the dirty flag and the title text.
	/// </summary>
	private ProfilerState myProjMgr;
	/// <summary>
	/// Controller used during shutdown for stopping the session and confirming saves; menu commands
	/// are dispatched through MainController.Instance instead.
	/// </summary>
	private MainController myCommander;
	private ToolWindow myEditorWindow;
	private ToolWindowContainerControl myEditorContainer;
	private ToolWindow myHierarchyWindow;
	private ToolWindowContainerControl myDetailsContainer;
	private ToolWindow myCallStackWindow;
	private ToolWindowContainerControl myCallStackContainer;
	private ToolWindow mySummaryWindow;
	private ToolWindowContainerControl mySummaryContainer;
	private ToolWindow myAllMethodsWindow;
	private ToolWindowContainerControl myAllMethodsContainer;
	private ToolWindow myAllObjectsWindow;
	private ToolWindowContainerControl myAllObjectsContainer;
	private ToolWindow myAllClassesWindow;
	private ToolWindowContainerControl myAllClassesContainer;
	private ToolWindow myStartPageWindow;
	private StartPageControl myStartPage;
	private ToolWindow myExplorerWindow;
	private ExplorerControl myExplorerControl;
	/// <summary>
	/// Tool windows created by CreateToolWindows; ClearToolWindows and
	/// CloseTabWindowThatAreNotNeeded iterate over this list, so a new window must be added here to
	/// take part in clearing and closing.
	/// </summary>
	private ArrayList myWindows;
	private IContainer components;
	/// <summary>
	/// Buttons behind the Recent files submenu; UpdateRecentFiles fills them in order and the array
	/// length caps how many recent entries are shown.
	/// </summary>
	private BarButtonItem[] myRecentFileButtons;
	private BarManager myBarManager;
	private Bar mainToolbar;
	private BarLargeButtonItem myEditProjectButton;
	private BarLargeButtonItem myHomeButton;
	private BarLargeButtonItem myBackButton;
	private BarLargeButtonItem myForwardButton;
	private Bar myMainMenu;
	private BarSubItem barSubItemFile;
	private BarSubItem barSubItemEdit;
	private BarSubItem myProfilerMenu;
	private BarSubItem myViewMenu;
	private BarSubItem barSubItemWindow;
	private BarSubItem myHelpMenu;
	private BarButtonItem myOpenProjectButton;
	private BarButtonItem mySaveProjectButton;
	private BarButtonItem mySaveProjectAsButton;
	private BarButtonItem mySaveResultsAsButton;
	private BarButtonItem myCloseResultsButton;
	private BarButtonItem myBarButtonItemExit;
	private BarButtonItem myBarButtonItemGetSnapshot;
	private BarButtonItem myBarButtonItemLocateSourceCode;
	private BarButtonItem myBarButtonItemStartPage;
	private BarButtonItem barButtonItemContents;
	private BarButtonItem myBarButtonItemCheckUpdates;
	private BarButtonItem myBarButtonItemAbout;
	private BarButtonItem myBarButtonItemStartProfilingPause;
	private BarButtonItem myBarButtonItemFile0;
	private BarButtonItem myBarButtonItemFile1;
	private BarButtonItem myBarButtonItemFile2;
	private BarButtonItem myBarButtonItemFile3;
	private DockManager mdiDockManager;
	private BarButtonItem barButtonItemStartPage;
	private BarButtonItem barButtonItemHierarchy;
	private BarButtonItem barButtonItemSummary;
	private BarButtonItem barButtonItemAllMethods;
	private BarButtonItem barButtonItemResults;
	private BarLargeButtonItem myStopProfilingButton;
	private BarLargeButtonItem myGetSnapshotButton;
	private ImageList myToolbarImages;
	private ImageList myMenuImages;
	private BarLargeButtonItem myStartProfilingButton;
	private BarDockControl barDockControlTop;
	private BarDockControl barDockControlBottom;
	private BarDockControl barDockControlLeft;
	private BarDockControl barDockControlRight;
	private Bar statusBar;
	private BarEditItem myInfoBarEditItem;
	private RepositoryItemTextEdit infoBarTextEdit;
	private BarStaticItem infoBarItem;
	private RepositoryItemProgressBar repositoryItemProgressBar1;
	private BarButtonItem barButtonItemSourceCode;
	private BarButtonItem barButtonItemAllClasses;
	private BarButtonItem barButtonItemAllObjects;
	private BarEditItem infoBarEditItem;
	private RepositoryItemProgressBar repositoryItemProgressBar2;
	/// <summary>
	/// Drives the status bar progress animation; its SynchronizingObject is the form, so Elapsed
	/// runs on the UI thread and may touch bar items directly.
	/// </summary>
	private System.Timers.Timer m_infoBarProgressTimer;
	private BarButtonItem barButtonItemCallstack;
	private BarButtonItem barButtonItemCloseAll;
	private BarAndDockingController barAndDockingController;
	private BarLargeButtonItem m_BackButton;
	private BarLargeButtonItem m_ForwardButton;
	private PopupMenu m_BackMenu;
	private PopupMenu m_ForwardMenu;
	private BarLargeButtonItem myWizardButton;
	private BarLargeButtonItem myOpenResultsButton;
	private BarLargeButtonItem m_SaveResultsButton;
	private BarLargeButtonItem myResetProfilerButton;
	private BarLargeButtonItem myDisableProfilerButton;
	private BarLargeButtonItem myHelpButton;
	private BarButtonItem m_ExportResults;
	#endregion
	/// <summary>
	/// Results set currently shown, or null when none is loaded; null hides the View and Window
	/// menus and disables the results commands.
	/// </summary>
	private IProfilerResults m_CurrentResults;
	/// <summary>
	/// Numeric ProfilerResultsType of the results shown before the current one, or -1 after
	/// PrepareForNewResults; ShowResultsView rearranges the windows only when the type differs from
	/// this value.
	/// </summary>
	private int m_ProfilerModeBefore;
	/// <summary>
	/// Per-results view controls keyed by IProfilerResults.Guid; a null entry tells
	/// OnResultsChanged to build the controls with AddResultsView.
	/// </summary>
	private Hashtable m_ResultsControlsByGuid = new Hashtable();
	/// <summary>
	/// Per-results ResultsViewState (history, current key, remembered active tab), keyed the same
	/// way as m_ResultsControlsByGuid.
	/// </summary>
	private Hashtable m_ResultsViewsByGuid = new Hashtable();
	/// <summary>
	/// Created on demand by ShowWaitDialog and discarded by HideWaitDialog, so at most one exists
	/// at a time.
	/// </summary>
	private WaitDialogForm m_WaitDialog;
	/// <summary>
	/// Set when the user agreed to stop a running session while closing; CloseIfRequested then
	/// finishes the close when it is called.
	/// </summary>
	private bool m_QuittingMainForm = false;
	/// <summary>
	/// Remembered visibility of the call stack window, restored when memory results are shown after
	/// a different results type.
	/// </summary>
	private bool m_CallStackWindowVisible = false;
	/// <summary>
	/// Reusable items for the Back dropdown; UpdateNavigationMenus puts back entry i into element
	/// i, so the array must hold at least as many items as the history has back entries.
	/// </summary>
	private BarButtonItem[] m_BackHistoryItems;
	private BarButtonItem m_ProfilerSupportForum;
	private BarLargeButtonItem myLargeGetSnapshotButton;
	private BarLargeButtonItem myLargeDisableProfilerButton;
	private BarLargeButtonItem myLargeStopProfilingButton;
	private BarLargeButtonItem barLargeButtonItem1;
	private BarLargeButtonItem myLargeStartProfilingButton;
	private DefaultLookAndFeel defaultLookAndFeel;
	private BarSubItem barSubItemRecentFiles;
	private BarButtonItem myBarButtonItemFile4;
	private BarButtonItem myBarButtonItemFile5;
	private BarButtonItem myBarButtonItemFile6;
	private BarButtonItem myBarButtonItemFile7;
	private BarButtonItem myBarButtonItemFile8;
	private BarLargeButtonItem barLargeButtonItem2;
	private BarLargeButtonItem m_ForceGCButton;
	private BarButtonItem m_ForceGCMenuButton;
	private BarLargeButtonItem myLargeResetProfilerButton;
	/// <summary>
	/// Reusable items for the Forward dropdown, indexed by forward entry position in the same way
	/// as m_BackHistoryItems.
	/// </summary>
	private BarButtonItem[] m_ForwardHistoryItems;

	#region Dispose
	protected override void Dispose(bool disposing)
	{
		// components holds everything created with this.components in InitializeComponent, such as
		// the bar manager, popup menus, image lists and dock manager, so disposing it releases
		// them with the form.
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}
	#endregion

	#region InitializeComponent
	/// <summary>
	/// The bar items are registered with myBarManager, whose ItemClick goes to OnItemClick; the Tag
	/// string on each item is the command name dispatched there, so toolbar and menu copies of an
	/// action share a Tag and shortcut and run the same command. Items without a Tag, such as the
	/// recent file buttons before UpdateRecentFiles runs, do nothing when clicked. Both disable
	/// toggles are check-style buttons handled by OnDisableProfilerDownChanged instead of by Tag.
	/// </summary>
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
		this.myBarManager = new DevExpress.XtraBars.BarManager(this.components);
		this.mainToolbar = new DevExpress.XtraBars.Bar();
		this.myWizardButton = new DevExpress.XtraBars.BarLargeButtonItem();
		this.myOpenResultsButton = new DevExpress.XtraBars.BarLargeButtonItem();
		this.m_SaveResultsButton = new DevExpress.XtraBars.BarLargeButtonItem();
		this.myLargeStartProfilingButton = new DevExpress.XtraBars.BarLargeButtonItem();
		this.myLargeGetSnapshotButton = new DevExpress.XtraBars.BarLargeButtonItem();
		this.myLargeResetProfilerButton = new DevExpress.XtraBars.BarLargeButtonItem();
		this.myLargeDisableProfilerButton = new DevExpress.XtraBars.BarLargeButtonItem();
		this.myLargeStopProfilingButton = new DevExpress.XtraBars.BarLargeButtonItem();
		this.m_ForceGCButton = new DevExpress.XtraBars.BarLargeButtonItem();
		this.m_BackButton = new DevExpress.XtraBars.BarLargeButtonItem();
		this.m_BackMenu = new DevExpress.XtraBars.PopupMenu(this.components);
		this.m_ForwardButton = new DevExpress.XtraBars.BarLargeButtonItem();
		this.m_ForwardMenu = new DevExpress.XtraBars.PopupMenu(this.components);
		this.myHelpButton = new DevExpress.XtraBars.BarLargeButtonItem();
		this.myMainMenu = new DevExpress.XtraBars.Bar();
		this.barSubItemFile = new DevExpress.XtraBars.BarSubItem();
		this.myOpenProjectButton = new DevExpress.XtraBars.BarButtonItem();
		this.mySaveProjectButton = new DevExpress.XtraBars.BarButtonItem();
		this.mySaveProjectAsButton = new DevExpress.XtraBars.BarButtonItem();
		this.m_ExportResults = new DevExpress.XtraBars.BarButtonItem();
		this.mySaveResultsAsButton = new DevExpress.XtraBars.BarButtonItem();
		this.myCloseResultsButton = new DevExpress.XtraBars.BarButtonItem();
		this.barButtonItemCloseAll = new DevExpress.XtraBars.BarButtonItem();
		this.barSubItemRecentFiles = new DevExpress.XtraBars.BarSubItem();
		this.myBarButtonItemFile0 = new DevExpress.XtraBars.BarButtonItem();
		this.myBarButtonItemFile1 = new DevExpress.XtraBars.BarButtonItem();
		this.myBarButtonItemFile2 = new DevExpress.XtraBars.BarButtonItem();
		this.myBarButtonItemFile3 = new DevExpress.XtraBars.BarButtonItem();
		this.myBarButtonItemFile4 = new DevExpress.XtraBars.BarButtonItem();
		this.myBarButtonItemFile5 = new DevExpress.XtraBars.BarButtonItem();
		this.myBarButtonItemFile6 = new DevExpress.XtraBars.BarButtonItem();
		this.myBarButtonItemFile7 = new DevExpress.XtraBars.BarButtonItem();
		this.myBarButtonItemFile8 = new DevExpress.XtraBars.BarButtonItem();
		this.myBarButtonItemExit = new DevExpress.XtraBars.BarButtonItem();
		this.myProfilerMenu = new DevExpress.XtraBars.BarSubItem();
		this.myStartProfilingButton = new DevExpress.XtraBars.BarLargeButtonItem();
		this.myGetSnapshotButton = new DevExpress.XtraBars.BarLargeButtonItem();
		this.myResetProfilerButton = new DevExpress.XtraBars.BarLargeButtonItem();
		this.myDisableProfilerButton = new DevExpress.XtraBars.BarLargeButtonItem();
		this.myStopProfilingButton = new DevExpress.XtraBars.BarLargeButtonItem();
		this.m_ForceGCMenuButton = new DevExpress.XtraBars.BarButtonItem();
		this.myViewMenu = new DevExpress.XtraBars.BarSubItem();
		this.barButtonItemSummary = new DevExpress.XtraBars.BarButtonItem();
		this.barButtonItemAllMethods = new DevExpress.XtraBars.BarButtonItem();
		this.barButtonItemAllClasses = new DevExpress.XtraBars.BarButtonItem();
		this.barButtonItemAllObjects = new DevExpress.XtraBars.BarButtonItem();
		this.barButtonItemStartPage = new DevExpress.XtraBars.BarButtonItem();
		this.barButtonItemSourceCode = new DevExpress.XtraBars.BarButtonItem();
		this.barButtonItemHierarchy = new DevExpress.XtraBars.BarButtonItem();
		this.barButtonItemResults = new DevExpress.XtraBars.BarButtonItem();
		this.barButtonItemCallstack = new DevExpress.XtraBars.BarButtonItem();
		this.myHelpMenu = new DevExpress.XtraBars.BarSubItem();
		this.barButtonItemContents = new DevExpress.XtraBars.BarButtonItem();
		this.m_ProfilerSupportForum = new DevExpress.XtraBars.BarButtonItem();
		this.myBarButtonItemCheckUpdates = new DevExpress.XtraBars.BarButtonItem();
		this.myBarButtonItemAbout = new DevExpress.XtraBars.BarButtonItem();
		this.statusBar = new DevExpress.XtraBars.Bar();
		this.infoBarItem = new DevExpress.XtraBars.BarStaticItem();
		this.infoBarEditItem = new DevExpress.XtraBars.BarEditItem();
		this.repositoryItemProgressBar2 = new DevExpress.XtraEditors.Repository.RepositoryItemProgressBar();
		this.barAndDockingController = new DevExpress.XtraBars.BarAndDockingController(this.components);
		this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
		this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
		this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
		this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
		this.myMenuImages = new System.Windows.Forms.ImageList(this.components);
		this.myEditProjectButton = new DevExpress.XtraBars.BarLargeButtonItem();
		this.myHomeButton = new DevExpress.XtraBars.BarLargeButtonItem();
		this.myBackButton = new DevExpress.XtraBars.BarLargeButtonItem();
		this.myForwardButton = new DevExpress.XtraBars.BarLargeButtonItem();
		this.barSubItemEdit = new DevExpress.XtraBars.BarSubItem();
		this.barSubItemWindow = new DevExpress.XtraBars.BarSubItem();
		this.myBarButtonItemStartProfilingPause = new DevExpress.XtraBars.BarButtonItem();
		this.myBarButtonItemGetSnapshot = new DevExpress.XtraBars.BarButtonItem();
		this.myBarButtonItemLocateSourceCode = new DevExpress.XtraBars.BarButtonItem();
		this.myBarButtonItemStartPage = new DevExpress.XtraBars.BarButtonItem();
		this.myInfoBarEditItem = new DevExpress.XtraBars.BarEditItem();
		this.infoBarTextEdit = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
		this.myToolbarImages = new System.Windows.Forms.ImageList(this.components);
		this.repositoryItemProgressBar1 = new DevExpress.XtraEditors.Repository.RepositoryItemProgressBar();
		this.mdiDockManager = new ActiproSoftware.UIStudio.Dock.DockManager(this.components);
		this.m_infoBarProgressTimer = new System.Timers.Timer();
		this.barLargeButtonItem1 = new DevExpress.XtraBars.BarLargeButtonItem();
		this.defaultLookAndFeel = new DevExpress.LookAndFeel.DefaultLookAndFeel(this.components);
		this.barLargeButtonItem2 = new DevExpress.XtraBars.BarLargeButtonItem();
		((System.ComponentModel.ISupportInitialize) (this.myBarManager)).BeginInit();
		((System.ComponentModel.ISupportInitialize) (this.m_BackMenu)).BeginInit();
		((System.ComponentModel.ISupportInitialize) (this.m_ForwardMenu)).BeginInit();
		((System.ComponentModel.ISupportInitialize) (this.repositoryItemProgressBar2)).BeginInit();
		((System.ComponentModel.ISupportInitialize) (this.barAndDockingController)).BeginInit();
		((System.ComponentModel.ISupportInitialize) (this.infoBarTextEdit)).BeginInit();
		((System.ComponentModel.ISupportInitialize) (this.repositoryItemProgressBar1)).BeginInit();
		((System.ComponentModel.ISupportInitialize) (this.mdiDockManager)).BeginInit();
		((System.ComponentModel.ISupportInitialize) (this.m_infoBarProgressTimer)).BeginInit();
		this.SuspendLayout();
		// 
		// myBarManager
		// 
		this.myBarManager.AllowCustomization = false;
		this.myBarManager.AllowQuickCustomization = false;
		this.myBarManager.AllowShowToolbarsPopup = false;
		this.myBarManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
			this.mainToolbar,
			this.myMainMenu,
			this.statusBar});
		this.myBarManager.Categories.AddRange(new DevExpress.XtraBars.BarManagerCategory[] {
			new DevExpress.XtraBars.BarManagerCategory("button", new System.Guid("bc2b1904-36fe-4bdc-beae-4187970a7a75")),
			new DevExpress.XtraBars.BarManagerCategory("menu", new System.Guid("85eb7fdd-bbb3-4132-ab0e-c526247c9354")),
			new DevExpress.XtraBars.BarManagerCategory("submenu", new System.Guid("6ec9e7c5-78ea-4c27-a917-fd16635ebc2a"))});
		this.myBarManager.Controller = this.barAndDockingController;
		this.myBarManager.DockControls.Add(this.barDockControlTop);
		this.myBarManager.DockControls.Add(this.barDockControlBottom);
		this.myBarManager.DockControls.Add(this.barDockControlLeft);
		this.myBarManager.DockControls.Add(this.barDockControlRight);
		this.myBarManager.DockWindowTabFont = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte) (0)));
		this.myBarManager.Form = this;
		this.myBarManager.Images = this.myMenuImages;
		this.myBarManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
			this.myWizardButton,
			this.myOpenResultsButton,
			this.m_SaveResultsButton,
			this.myEditProjectButton,
			this.myStartProfilingButton,
			this.myHomeButton,
			this.myBackButton,
			this.myForwardButton,
			this.myHelpButton,
			this.barSubItemFile,
			this.barSubItemEdit,
			this.myProfilerMenu,
			this.myViewMenu,
			this.barSubItemWindow,
			this.myHelpMenu,
			this.myOpenProjectButton,
			this.mySaveProjectButton,
			this.mySaveProjectAsButton,
			this.mySaveResultsAsButton,
			this.myCloseResultsButton,
			this.myBarButtonItemExit,
			this.myBarButtonItemStartProfilingPause,
			this.myBarButtonItemGetSnapshot,
			this.myBarButtonItemLocateSourceCode,
			this.myBarButtonItemStartPage,
			this.barButtonItemContents,
			this.myBarButtonItemCheckUpdates,
			this.myBarButtonItemAbout,
			this.myBarButtonItemFile0,
			this.myBarButtonItemFile1,
			this.myBarButtonItemFile2,
			this.myBarButtonItemFile3,
			this.barButtonItemStartPage,
			this.barButtonItemHierarchy,
			this.barButtonItemSourceCode,
			this.barButtonItemSummary,
			this.barButtonItemAllMethods,
			this.barButtonItemResults,
			this.myStopProfilingButton,
			this.myGetSnapshotButton,
			this.myInfoBarEditItem,
			this.infoBarItem,
			this.barButtonItemAllClasses,
			this.barButtonItemAllObjects,
			this.infoBarEditItem,
			this.barButtonItemCallstack,
			this.myResetProfilerButton,
			this.myDisableProfilerButton,
			this.barButtonItemCloseAll,
			this.m_BackButton,
			this.m_ForwardButton,
			this.m_ExportResults,
			this.m_ProfilerSupportForum,
			this.myLargeStartProfilingButton,
			this.myLargeGetSnapshotButton,
			this.myLargeResetProfilerButton,
			this.myLargeDisableProfilerButton,
			this.myLargeStopProfilingButton,
			this.barSubItemRecentFiles,
			this.myBarButtonItemFile4,
			this.myBarButtonItemFile5,
			this.myBarButtonItemFile6,
			this.myBarButtonItemFile7,
			this.myBarButtonItemFile8,
			this.m_ForceGCButton,
			this.m_ForceGCMenuButton});
		this.myBarManager.LargeImages = this.myToolbarImages;
		this.myBarManager.MainMenu = this.myMainMenu;
		this.myBarManager.MaxItemId = 80;
		this.myBarManager.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
			this.infoBarTextEdit,
			this.repositoryItemProgressBar1,
			this.repositoryItemProgressBar2});
		this.myBarManager.StatusBar = this.statusBar;
		this.myBarManager.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnItemClick);
		// 
		// mainToolbar
		// 
		this.mainToolbar.BarName = "MainToolbar";
		this.mainToolbar.DockCol = 0;
		this.mainToolbar.DockRow = 1;
		this.mainToolbar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
		this.mainToolbar.FloatLocation = new System.Drawing.Point(465, 172);
		this.mainToolbar.FloatSize = new System.Drawing.Size(69, 192);
		this.mainToolbar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
			new DevExpress.XtraBars.LinkPersistInfo(this.myWizardButton),
			new DevExpress.XtraBars.LinkPersistInfo(this.myOpenResultsButton, true),
			new DevExpress.XtraBars.LinkPersistInfo(this.m_SaveResultsButton),
			new DevExpress.XtraBars.LinkPersistInfo(this.myLargeStartProfilingButton, true),
			new DevExpress.XtraBars.LinkPersistInfo(this.myLargeGetSnapshotButton),
			new DevExpress.XtraBars.LinkPersistInfo(this.myLargeResetProfilerButton),
			new DevExpress.XtraBars.LinkPersistInfo(this.myLargeDisableProfilerButton),
			new DevExpress.XtraBars.LinkPersistInfo(this.myLargeStopProfilingButton),
			new DevExpress.XtraBars.LinkPersistInfo(this.m_ForceGCButton),
			new DevExpress.XtraBars.LinkPersistInfo(this.m_BackButton, true),
			new DevExpress.XtraBars.LinkPersistInfo(this.m_ForwardButton),
			new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.myHelpButton, "", true, true, true, 0, null, DevExpress.XtraBars.BarItemPaintStyle.Standard)});
		this.mainToolbar.OptionsBar.AllowQuickCustomization = false;
		this.mainToolbar.OptionsBar.DrawDragBorder = false;
		this.mainToolbar.OptionsBar.UseWholeRow = true;
		this.mainToolbar.Text = "MainToolbar";
		// 
		// myWizardButton
		// 
		this.myWizardButton.Caption = "&Project wizard";
		this.myWizardButton.CategoryGuid = new System.Guid("bc2b1904-36fe-4bdc-beae-4187970a7a75");
		this.myWizardButton.Glyph = ((System.Drawing.Image) (resources.GetObject("m_WizardButton.Glyph")));
		this.myWizardButton.GlyphDisabled = ((System.Drawing.Image) (resources.GetObject("m_WizardButton.GlyphDisabled")));
		this.myWizardButton.Hint = "Project wizard";
		this.myWizardButton.Id = 0;
		this.myWizardButton.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.W));
		this.myWizardButton.LargeGlyph = ((System.Drawing.Image) (resources.GetObject("m_WizardButton.LargeGlyph")));
		this.myWizardButton.LargeGlyphDisabled = ((System.Drawing.Image) (resources.GetObject("m_WizardButton.LargeGlyphDisabled")));
		this.myWizardButton.Name = "m_WizardButton";
		this.myWizardButton.ShowCaptionOnBar = false;
		this.myWizardButton.Tag = "EditProject";
		// 
		// myOpenResultsButton
		// 
		this.myOpenResultsButton.Caption = "Open &results";
		this.myOpenResultsButton.CategoryGuid = new System.Guid("bc2b1904-36fe-4bdc-beae-4187970a7a75");
		this.myOpenResultsButton.Glyph = ((System.Drawing.Image) (resources.GetObject("m_OpenResultsButton.Glyph")));
		this.myOpenResultsButton.GlyphDisabled = ((System.Drawing.Image) (resources.GetObject("m_OpenResultsButton.GlyphDisabled")));
		this.myOpenResultsButton.Hint = "Open results";
		this.myOpenResultsButton.Id = 1;
		this.myOpenResultsButton.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O));
		this.myOpenResultsButton.LargeGlyph = ((System.Drawing.Image) (resources.GetObject("m_OpenResultsButton.LargeGlyph")));
		this.myOpenResultsButton.LargeGlyphDisabled = ((System.Drawing.Image) (resources.GetObject("m_OpenResultsButton.LargeGlyphDisabled")));
		this.myOpenResultsButton.Name = "m_OpenResultsButton";
		this.myOpenResultsButton.ShowCaptionOnBar = false;
		this.myOpenResultsButton.Tag = "OpenResults";
		// 
		// m_SaveResultsButton
		// 
		this.m_SaveResultsButton.Caption = "S&ave results";
		this.m_SaveResultsButton.CategoryGuid = new System.Guid("bc2b1904-36fe-4bdc-beae-4187970a7a75");
		this.m_SaveResultsButton.Hint = "Save results";
		this.m_SaveResultsButton.Id = 2;
		this.m_SaveResultsButton.ImageIndex = 4;
		this.m_SaveResultsButton.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S));
		this.m_SaveResultsButton.LargeGlyph = ((System.Drawing.Image) (resources.GetObject("m_SaveResultsButton.LargeGlyph")));
		this.m_SaveResultsButton.Name = "m_SaveResultsButton";
		this.m_SaveResultsButton.ShowCaptionOnBar = false;
		this.m_SaveResultsButton.Tag = "SaveResults";
		// 
		// myLargeStartProfilingButton
		// 
		this.myLargeStartProfilingButton.Caption = "Start profiling";
		this.myLargeStartProfilingButton.CaptionAlignment = DevExpress.XtraBars.BarItemCaptionAlignment.Right;
		this.myLargeStartProfilingButton.CategoryGuid = new System.Guid("bc2b1904-36fe-4bdc-beae-4187970a7a75");
		this.myLargeStartProfilingButton.Glyph = ((System.Drawing.Image) (resources.GetObject("m_LargeStartProfilingButton.Glyph")));
		this.myLargeStartProfilingButton.GlyphDisabled = ((System.Drawing.Image) (resources.GetObject("m_LargeStartProfilingButton.GlyphDisabled")));
		this.myLargeStartProfilingButton.Hint = "Start profiling";
		this.myLargeStartProfilingButton.Id = 35;
		this.myLargeStartProfilingButton.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.G));
		this.myLargeStartProfilingButton.LargeGlyph = ((System.Drawing.Image) (resources.GetObject("m_LargeStartProfilingButton.LargeGlyph")));
		this.myLargeStartProfilingButton.LargeGlyphDisabled = ((System.Drawing.Image) (resources.GetObject("m_LargeStartProfilingButton.LargeGlyphDisabled")));
		this.myLargeStartProfilingButton.Name = "m_LargeStartProfilingButton";
		this.myLargeStartProfilingButton.Tag = "StartProfiling";
		// 
		// myLargeGetSnapshotButton
		// 
		this.myLargeGetSnapshotButton.Caption = "Take snapshot";
		this.myLargeGetSnapshotButton.CaptionAlignment = DevExpress.XtraBars.BarItemCaptionAlignment.Right;
		this.myLargeGetSnapshotButton.CategoryGuid = new System.Guid("bc2b1904-36fe-4bdc-beae-4187970a7a75");
		this.myLargeGetSnapshotButton.Enabled = false;
		this.myLargeGetSnapshotButton.Glyph = ((System.Drawing.Image) (resources.GetObject("m_LargeGetSnapshotButton.Glyph")));
		this.myLargeGetSnapshotButton.GlyphDisabled = ((System.Drawing.Image) (resources.GetObject("m_LargeGetSnapshotButton.GlyphDisabled")));
		this.myLargeGetSnapshotButton.Hint = "Take snapshot";
		this.myLargeGetSnapshotButton.Id = 56;
		this.myLargeGetSnapshotButton.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.T));
		this.myLargeGetSnapshotButton.LargeGlyph = ((System.Drawing.Image) (resources.GetObject("m_LargeGetSnapshotButton.LargeGlyph")));
		this.myLargeGetSnapshotButton.LargeGlyphDisabled = ((System.Drawing.Image) (resources.GetObject("m_LargeGetSnapshotButton.LargeGlyphDisabled")));
		this.myLargeGetSnapshotButton.Name = "m_LargeGetSnapshotButton";
		this.myLargeGetSnapshotButton.Tag = "GetSnapshot";
		// 
		// myLargeResetProfilerButton
		// 
		this.myLargeResetProfilerButton.Caption = "Reset profiler";
		this.myLargeResetProfilerButton.CaptionAlignment = DevExpress.XtraBars.BarItemCaptionAlignment.Right;
		this.myLargeResetProfilerButton.Enabled = false;
		this.myLargeResetProfilerButton.Glyph = ((System.Drawing.Image) (resources.GetObject("m_LargeResetProfilerButton.Glyph")));
		this.myLargeResetProfilerButton.GlyphDisabled = ((System.Drawing.Image) (resources.GetObject("m_LargeResetProfilerButton.GlyphDisabled")));
		this.myLargeResetProfilerButton.Hint = "Reset profiler";
		this.myLargeResetProfilerButton.Id = 64;
		this.myLargeResetProfilerButton.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.R));
		this.myLargeResetProfilerButton.LargeGlyph = ((System.Drawing.Image) (resources.GetObject("m_LargeResetProfilerButton.LargeGlyph")));
		this.myLargeResetProfilerButton.LargeGlyphDisabled = ((System.Drawing.Image) (resources.GetObject("m_LargeResetProfilerButton.LargeGlyphDisabled")));
		this.myLargeResetProfilerButton.Name = "m_LargeResetProfilerButton";
		this.myLargeResetProfilerButton.Tag = "ResetProfiler";
		// 
		// myLargeDisableProfilerButton
		// 
		this.myLargeDisableProfilerButton.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
		this.myLargeDisableProfilerButton.Caption = "Disable profiler";
		this.myLargeDisableProfilerButton.CaptionAlignment = DevExpress.XtraBars.BarItemCaptionAlignment.Right;
		this.myLargeDisableProfilerButton.Glyph = ((System.Drawing.Image) (resources.GetObject("m_LargeDisableProfilerButton.Glyph")));
		this.myLargeDisableProfilerButton.Hint = "Disable profiler";
		this.myLargeDisableProfilerButton.Id = 65;
		this.myLargeDisableProfilerButton.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.D));
		this.myLargeDisableProfilerButton.LargeGlyph = ((System.Drawing.Image) (resources.GetObject("m_LargeDisableProfilerButton.LargeGlyph")));
		this.myLargeDisableProfilerButton.LargeGlyphDisabled = ((System.Drawing.Image) (resources.GetObject("m_LargeDisableProfilerButton.LargeGlyphDisabled")));
		this.myLargeDisableProfilerButton.Name = "m_LargeDisableProfilerButton";
		this.myLargeDisableProfilerButton.DownChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.OnDisableProfilerDownChanged);
		// 
		// myLargeStopProfilingButton
		// 
		this.myLargeStopProfilingButton.Caption = "Stop profiling";
		this.myLargeStopProfilingButton.CaptionAlignment = DevExpress.XtraBars.BarItemCaptionAlignment.Right;
		this.myLargeStopProfilingButton.CategoryGuid = new System.Guid("bc2b1904-36fe-4bdc-beae-4187970a7a75");
		this.myLargeStopProfilingButton.Enabled = false;
		this.myLargeStopProfilingButton.Glyph = ((System.Drawing.Image) (resources.GetObject("m_LargeStopProfilingButton.Glyph")));
		this.myLargeStopProfilingButton.GlyphDisabled = ((System.Drawing.Image) (resources.GetObject("m_LargeStopProfilingButton.GlyphDisabled")));
		this.myLargeStopProfilingButton.Hint = "Stop profiling";
		this.myLargeStopProfilingButton.Id = 55;
		this.myLargeStopProfilingButton.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.X));
		this.myLargeStopProfilingButton.LargeGlyph = ((System.Drawing.Image) (resources.GetObject("m_LargeStopProfilingButton.LargeGlyph")));
		this.myLargeStopProfilingButton.LargeGlyphDisabled = ((System.Drawing.Image) (resources.GetObject("m_LargeStopProfilingButton.LargeGlyphDisabled")));
		this.myLargeStopProfilingButton.Name = "m_LargeStopProfilingButton";
		this.myLargeStopProfilingButton.Tag = "StopProfiling";
		// 
		// m_ForceGCButton
		// 
		this.m_ForceGCButton.Caption = "Force GC";
		this.m_ForceGCButton.CaptionAlignment = DevExpress.XtraBars.BarItemCaptionAlignment.Right;
		this.m_ForceGCButton.Enabled = false;
		this.m_ForceGCButton.Glyph = ((System.Drawing.Image) (resources.GetObject("m_ForceGCButton.Glyph")));
		this.m_ForceGCButton.Hint = "Force GC";
		this.m_ForceGCButton.Id = 78;
		this.m_ForceGCButton.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F));
		this.m_ForceGCButton.LargeGlyph = ((System.Drawing.Image) (resources.GetObject("m_ForceGCButton.LargeGlyph")));
		this.m_ForceGCButton.Name = "m_ForceGCButton";
		this.m_ForceGCButton.Tag = "ForceGC";
		// 
		// m_BackButton
		// 
		this.m_BackButton.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.DropDown;
		this.m_BackButton.Caption = "&Back";
		this.m_BackButton.DropDownControl = this.m_BackMenu;
		this.m_BackButton.Enabled = false;
		this.m_BackButton.GlyphDisabled = ((System.Drawing.Image) (resources.GetObject("m_BackButton.GlyphDisabled")));
		this.m_BackButton.Hint = "Back";
		this.m_BackButton.Id = 67;
		this.m_BackButton.ImageIndex = 13;
		this.m_BackButton.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.LButton | System.Windows.Forms.Keys.MButton | System.Windows.Forms.Keys.Space | System.Windows.Forms.Keys.Alt));
		this.m_BackButton.LargeGlyphDisabled = ((System.Drawing.Image) (resources.GetObject("m_BackButton.LargeGlyphDisabled")));
		this.m_BackButton.LargeImageIndex = 13;
		this.m_BackButton.Name = "m_BackButton";
		this.m_BackButton.ShowCaptionOnBar = false;
		this.m_BackButton.Tag = "Back";
		// 
		// m_BackMenu
		// 
		this.m_BackMenu.Manager = this.myBarManager;
		this.m_BackMenu.Name = "m_BackMenu";
		// 
		// m_ForwardButton
		// 
		this.m_ForwardButton.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.DropDown;
		this.m_ForwardButton.Caption = "&Forward";
		this.m_ForwardButton.DropDownControl = this.m_ForwardMenu;
		this.m_ForwardButton.Enabled = false;
		this.m_ForwardButton.GlyphDisabled = ((System.Drawing.Image) (resources.GetObject("m_ForwardButton.GlyphDisabled")));
		this.m_ForwardButton.Hint = "Forward";
		this.m_ForwardButton.Id = 68;
		this.m_ForwardButton.ImageIndex = 14;
		this.m_ForwardButton.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.LButton | System.Windows.Forms.Keys.RButton | System.Windows.Forms.Keys.MButton | System.Windows.Forms.Keys.Space | System.Windows.Forms.Keys.Alt));
		this.m_ForwardButton.LargeGlyphDisabled = ((System.Drawing.Image) (resources.GetObject("m_ForwardButton.LargeGlyphDisabled")));
		this.m_ForwardButton.LargeImageIndex = 14;
		this.m_ForwardButton.Name = "m_ForwardButton";
		this.m_ForwardButton.ShowCaptionOnBar = false;
		this.m_ForwardButton.Tag = "Forward";
		// 
		// m_ForwardMenu
		// 
		this.m_ForwardMenu.Manager = this.myBarManager;
		this.m_ForwardMenu.Name = "m_ForwardMenu";
		// 
		// myHelpButton
		// 
		this.myHelpButton.Caption = "Help";
		this.myHelpButton.CaptionAlignment = DevExpress.XtraBars.BarItemCaptionAlignment.Right;
		this.myHelpButton.CategoryGuid = new System.Guid("bc2b1904-36fe-4bdc-beae-4187970a7a75");
		this.myHelpButton.Glyph = ((System.Drawing.Image) (resources.GetObject("m_HelpButton.Glyph")));
		this.myHelpButton.GlyphDisabled = ((System.Drawing.Image) (resources.GetObject("m_HelpButton.GlyphDisabled")));
		this.myHelpButton.Hint = "Help";
		this.myHelpButton.Id = 10;
		this.myHelpButton.LargeGlyph = ((System.Drawing.Image) (resources.GetObject("m_HelpButton.LargeGlyph")));
		this.myHelpButton.LargeGlyphDisabled = ((System.Drawing.Image) (resources.GetObject("m_HelpButton.LargeGlyphDisabled")));
		this.myHelpButton.Name = "m_HelpButton";
		this.myHelpButton.ShowCaptionOnBar = false;
		this.myHelpButton.Tag = "Help";
		// 
		// myMainMenu
		// 
		this.myMainMenu.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte) (0)));
		this.myMainMenu.Appearance.Options.UseFont = true;
		this.myMainMenu.BarName = "MainMenu";
		this.myMainMenu.DockCol = 0;
		this.myMainMenu.DockRow = 0;
		this.myMainMenu.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
		this.myMainMenu.FloatLocation = new System.Drawing.Point(0, -100);
		this.myMainMenu.FloatSize = new System.Drawing.Size(76, 116);
		this.myMainMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
			new DevExpress.XtraBars.LinkPersistInfo(this.barSubItemFile),
			new DevExpress.XtraBars.LinkPersistInfo(this.myProfilerMenu),
			new DevExpress.XtraBars.LinkPersistInfo(this.myViewMenu),
			new DevExpress.XtraBars.LinkPersistInfo(this.myHelpMenu)});
		this.myMainMenu.OptionsBar.AllowQuickCustomization = false;
		this.myMainMenu.OptionsBar.DrawDragBorder = false;
		this.myMainMenu.OptionsBar.MultiLine = true;
		this.myMainMenu.OptionsBar.UseWholeRow = true;
		this.myMainMenu.Text = "MainMenu";
		// 
		// barSubItemFile
		// 
		this.barSubItemFile.Caption = "&File";
		this.barSubItemFile.CategoryGuid = new System.Guid("85eb7fdd-bbb3-4132-ab0e-c526247c9354");
		this.barSubItemFile.Id = 11;
		this.barSubItemFile.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
			new DevExpress.XtraBars.LinkPersistInfo(this.myWizardButton),
			new DevExpress.XtraBars.LinkPersistInfo(this.myOpenProjectButton),
			new DevExpress.XtraBars.LinkPersistInfo(this.mySaveProjectButton),
			new DevExpress.XtraBars.LinkPersistInfo(this.mySaveProjectAsButton),
			new DevExpress.XtraBars.LinkPersistInfo(this.m_ExportResults, true),
			new DevExpress.XtraBars.LinkPersistInfo(this.myOpenResultsButton, true),
			new DevExpress.XtraBars.LinkPersistInfo(this.m_SaveResultsButton),
			new DevExpress.XtraBars.LinkPersistInfo(this.mySaveResultsAsButton),
			new DevExpress.XtraBars.LinkPersistInfo(this.myCloseResultsButton),
			new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemCloseAll),
			new DevExpress.XtraBars.LinkPersistInfo(this.barSubItemRecentFiles, true),
			new DevExpress.XtraBars.LinkPersistInfo(this.myBarButtonItemExit, true)});
		this.barSubItemFile.Name = "BarSubItemFile";
		// 
		// myOpenProjectButton
		// 
		this.myOpenProjectButton.Caption = "&Open project...";
		this.myOpenProjectButton.CategoryGuid = new System.Guid("6ec9e7c5-78ea-4c27-a917-fd16635ebc2a");
		this.myOpenProjectButton.Id = 25;
		this.myOpenProjectButton.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.O));
		this.myOpenProjectButton.Name = "BarButtonItemOpenProject";
		this.myOpenProjectButton.Tag = "OpenFile";
		// 
		// mySaveProjectButton
		// 
		this.mySaveProjectButton.Caption = "&Save project";
		this.mySaveProjectButton.CategoryGuid = new System.Guid("6ec9e7c5-78ea-4c27-a917-fd16635ebc2a");
		this.mySaveProjectButton.Id = 26;
		this.mySaveProjectButton.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.S));
		this.mySaveProjectButton.Name = "BarButtonItemSaveProject";
		this.mySaveProjectButton.Tag = "SaveFile";
		// 
		// mySaveProjectAsButton
		// 
		this.mySaveProjectAsButton.Caption = "Save project &as...";
		this.mySaveProjectAsButton.CategoryGuid = new System.Guid("6ec9e7c5-78ea-4c27-a917-fd16635ebc2a");
		this.mySaveProjectAsButton.Id = 27;
		this.mySaveProjectAsButton.Name = "BarButtonItemSaveProjectAs";
		this.mySaveProjectAsButton.Tag = "SaveFileAs";
		// 
		// m_ExportResults
		// 
		this.m_ExportResults.Caption = "&Export profiling data...";
		this.m_ExportResults.Id = 69;
		this.m_ExportResults.Name = "m_ExportResults";
		this.m_ExportResults.Tag = "Export";
		// 
		// mySaveResultsAsButton
		// 
		this.mySaveResultsAsButton.Caption = "Save res&ults as...";
		this.mySaveResultsAsButton.CategoryGuid = new System.Guid("6ec9e7c5-78ea-4c27-a917-fd16635ebc2a");
		this.mySaveResultsAsButton.Id = 31;
		this.mySaveResultsAsButton.Name = "BarButtonItemSaveResultsAs";
		this.mySaveResultsAsButton.Tag = "SaveResultsAs";
		// 
		// myCloseResultsButton
		// 
		this.myCloseResultsButton.Caption = "&Close results";
		this.myCloseResultsButton.CategoryGuid = new System.Guid("6ec9e7c5-78ea-4c27-a917-fd16635ebc2a");
		this.myCloseResultsButton.Id = 32;
		this.myCloseResultsButton.Name = "BarButtonItemCloseResults";
		this.myCloseResultsButton.Tag = "CloseResults";
		// 
		// barButtonItemCloseAll
		// 
		this.barButtonItemCloseAll.Caption = "Close a&ll results";
		this.barButtonItemCloseAll.Id = 66;
		this.barButtonItemCloseAll.Name = "barButtonItemCloseAll";
		this.barButtonItemCloseAll.Tag = "CloseAllResults";
		// 
		// barSubItemRecentFiles
		// 
		this.barSubItemRecentFiles.Caption = "Recent &files";
		this.barSubItemRecentFiles.Id = 71;
		this.barSubItemRecentFiles.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
			new DevExpress.XtraBars.LinkPersistInfo(this.myBarButtonItemFile0),
			new DevExpress.XtraBars.LinkPersistInfo(this.myBarButtonItemFile1),
			new DevExpress.XtraBars.LinkPersistInfo(this.myBarButtonItemFile2),
			new DevExpress.XtraBars.LinkPersistInfo(this.myBarButtonItemFile3),
			new DevExpress.XtraBars.LinkPersistInfo(this.myBarButtonItemFile4),
			new DevExpress.XtraBars.LinkPersistInfo(this.myBarButtonItemFile5),
			new DevExpress.XtraBars.LinkPersistInfo(this.myBarButtonItemFile6),
			new DevExpress.XtraBars.LinkPersistInfo(this.myBarButtonItemFile7),
			new DevExpress.XtraBars.LinkPersistInfo(this.myBarButtonItemFile8)});
		this.barSubItemRecentFiles.Name = "barSubItem1";
		// 
		// myBarButtonItemFile0
		// 
		this.myBarButtonItemFile0.Caption = "file0";
		this.myBarButtonItemFile0.CategoryGuid = new System.Guid("6ec9e7c5-78ea-4c27-a917-fd16635ebc2a");
		this.myBarButtonItemFile0.Id = 44;
		this.myBarButtonItemFile0.Name = "BarButtonItemFile0";
		// 
		// myBarButtonItemFile1
		// 
		this.myBarButtonItemFile1.Caption = "file1";
		this.myBarButtonItemFile1.CategoryGuid = new System.Guid("6ec9e7c5-78ea-4c27-a917-fd16635ebc2a");
		this.myBarButtonItemFile1.Id = 45;
		this.myBarButtonItemFile1.Name = "BarButtonItemFile1";
		// 
		// myBarButtonItemFile2
		// 
		this.myBarButtonItemFile2.Caption = "file2";
		this.myBarButtonItemFile2.CategoryGuid = new System.Guid("6ec9e7c5-78ea-4c27-a917-fd16635ebc2a");
		this.myBarButtonItemFile2.Id = 46;
		this.myBarButtonItemFile2.Name = "BarButtonItemFile2";
		// 
		// myBarButtonItemFile3
		// 
		this.myBarButtonItemFile3.Caption = "file3";
		this.myBarButtonItemFile3.CategoryGuid = new System.Guid("6ec9e7c5-78ea-4c27-a917-fd16635ebc2a");
		this.myBarButtonItemFile3.Id = 47;
		this.myBarButtonItemFile3.Name = "BarButtonItemFile3";
		// 
		// myBarButtonItemFile4
		// 
		this.myBarButtonItemFile4.Caption = "file4";
		this.myBarButtonItemFile4.Id = 72;
		this.myBarButtonItemFile4.Name = "BarButtonItemFile4";
		// 
		// myBarButtonItemFile5
		// 
		this.myBarButtonItemFile5.Caption = "file5";
		this.myBarButtonItemFile5.Id = 73;
		this.myBarButtonItemFile5.Name = "BarButtonItemFile5";
		// 
		// myBarButtonItemFile6
		// 
		this.myBarButtonItemFile6.Caption = "file6";
		this.myBarButtonItemFile6.Id = 74;
		this.myBarButtonItemFile6.Name = "BarButtonItemFile6";
		// 
		// myBarButtonItemFile7
		// 
		this.myBarButtonItemFile7.Caption = "file7";
		this.myBarButtonItemFile7.Id = 75;
		this.myBarButtonItemFile7.Name = "BarButtonItemFile7";
		// 
		// myBarButtonItemFile8
		// 
		this.myBarButtonItemFile8.Caption = "file8";
		this.myBarButtonItemFile8.Id = 76;
		this.myBarButtonItemFile8.Name = "BarButtonItemFile8";
		// 
		// myBarButtonItemExit
		// 
		this.myBarButtonItemExit.Caption = "E&xit";
		this.myBarButtonItemExit.CategoryGuid = new System.Guid("6ec9e7c5-78ea-4c27-a917-fd16635ebc2a");
		this.myBarButtonItemExit.Id = 33;
		this.myBarButtonItemExit.Name = "BarButtonItemExit";
		this.myBarButtonItemExit.Tag = "Exit";
		// 
		// myProfilerMenu
		// 
		this.myProfilerMenu.Caption = "&Profiler";
		this.myProfilerMenu.CategoryGuid = new System.Guid("85eb7fdd-bbb3-4132-ab0e-c526247c9354");
		this.myProfilerMenu.Id = 21;
		this.myProfilerMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
			new DevExpress.XtraBars.LinkPersistInfo(this.myStartProfilingButton),
			new DevExpress.XtraBars.LinkPersistInfo(this.myGetSnapshotButton),
			new DevExpress.XtraBars.LinkPersistInfo(this.myResetProfilerButton),
			new DevExpress.XtraBars.LinkPersistInfo(this.myDisableProfilerButton),
			new DevExpress.XtraBars.LinkPersistInfo(this.myStopProfilingButton),
			new DevExpress.XtraBars.LinkPersistInfo(this.m_ForceGCMenuButton)});
		this.myProfilerMenu.Name = "BarSubItemProfiler";
		// 
		// myStartProfilingButton
		// 
		this.myStartProfilingButton.Caption = "&Start profiling";
		this.myStartProfilingButton.CaptionAlignment = DevExpress.XtraBars.BarItemCaptionAlignment.Right;
		this.myStartProfilingButton.CategoryGuid = new System.Guid("bc2b1904-36fe-4bdc-beae-4187970a7a75");
		this.myStartProfilingButton.Glyph = ((System.Drawing.Image) (resources.GetObject("m_StartProfilingButton.Glyph")));
		this.myStartProfilingButton.GlyphDisabled = ((System.Drawing.Image) (resources.GetObject("m_StartProfilingButton.GlyphDisabled")));
		this.myStartProfilingButton.Hint = "Start profiling";
		this.myStartProfilingButton.Id = 35;
		this.myStartProfilingButton.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.G));
		this.myStartProfilingButton.LargeGlyph = ((System.Drawing.Image) (resources.GetObject("m_StartProfilingButton.LargeGlyph")));
		this.myStartProfilingButton.LargeGlyphDisabled = ((System.Drawing.Image) (resources.GetObject("m_StartProfilingButton.LargeGlyphDisabled")));
		this.myStartProfilingButton.Name = "m_StartProfilingButton";
		this.myStartProfilingButton.Tag = "StartProfiling";
		// 
		// myGetSnapshotButton
		// 
		this.myGetSnapshotButton.Caption = "&Take snapshot";
		this.myGetSnapshotButton.CaptionAlignment = DevExpress.XtraBars.BarItemCaptionAlignment.Right;
		this.myGetSnapshotButton.CategoryGuid = new System.Guid("bc2b1904-36fe-4bdc-beae-4187970a7a75");
		this.myGetSnapshotButton.Glyph = ((System.Drawing.Image) (resources.GetObject("m_GetSnapshotButton.Glyph")));
		this.myGetSnapshotButton.GlyphDisabled = ((System.Drawing.Image) (resources.GetObject("m_GetSnapshotButton.GlyphDisabled")));
		this.myGetSnapshotButton.Hint = "Take snapshot";
		this.myGetSnapshotButton.Id = 56;
		this.myGetSnapshotButton.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.T));
		this.myGetSnapshotButton.LargeGlyph = ((System.Drawing.Image) (resources.GetObject("m_GetSnapshotButton.LargeGlyph")));
		this.myGetSnapshotButton.LargeGlyphDisabled = ((System.Drawing.Image) (resources.GetObject("m_GetSnapshotButton.LargeGlyphDisabled")));
		this.myGetSnapshotButton.Name = "m_GetSnapshotButton";
		this.myGetSnapshotButton.Tag = "GetSnapshot";
		// 
		// myResetProfilerButton
		// 
		this.myResetProfilerButton.Caption = "&Reset profiler";
		this.myResetProfilerButton.CaptionAlignment = DevExpress.XtraBars.BarItemCaptionAlignment.Right;
		this.myResetProfilerButton.Glyph = ((System.Drawing.Image) (resources.GetObject("m_ResetProfilerButton.Glyph")));
		this.myResetProfilerButton.GlyphDisabled = ((System.Drawing.Image) (resources.GetObject("m_ResetProfilerButton.GlyphDisabled")));
		this.myResetProfilerButton.Hint = "Reset performance profiler";
		this.myResetProfilerButton.Id = 64;
		this.myResetProfilerButton.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.R));
		this.myResetProfilerButton.LargeGlyph = ((System.Drawing.Image) (resources.GetObject("m_ResetProfilerButton.LargeGlyph")));
		this.myResetProfilerButton.LargeGlyphDisabled = ((System.Drawing.Image) (resources.GetObject("m_ResetProfilerButton.LargeGlyphDisabled")));
		this.myResetProfilerButton.Name = "m_ResetProfilerButton";
		this.myResetProfilerButton.Tag = "ResetProfiler";
		// 
		// myDisableProfilerButton
		// 
		this.myDisableProfilerButton.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
		this.myDisableProfilerButton.Caption = "&Disable profiler";
		this.myDisableProfilerButton.CaptionAlignment = DevExpress.XtraBars.BarItemCaptionAlignment.Right;
		this.myDisableProfilerButton.Glyph = ((System.Drawing.Image) (resources.GetObject("m_DisableProfilerButton.Glyph")));
		this.myDisableProfilerButton.Hint = "&Disable profiler";
		this.myDisableProfilerButton.Id = 65;
		this.myDisableProfilerButton.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.D));
		this.myDisableProfilerButton.LargeGlyph = ((System.Drawing.Image) (resources.GetObject("m_DisableProfilerButton.LargeGlyph")));
		this.myDisableProfilerButton.LargeGlyphDisabled = ((System.Drawing.Image) (resources.GetObject("m_DisableProfilerButton.LargeGlyphDisabled")));
		this.myDisableProfilerButton.Name = "m_DisableProfilerButton";
		this.myDisableProfilerButton.DownChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.OnDisableProfilerDownChanged);
		// 
		// myStopProfilingButton
		// 
		this.myStopProfilingButton.Caption = "Sto&p profiling";
		this.myStopProfilingButton.CaptionAlignment = DevExpress.XtraBars.BarItemCaptionAlignment.Right;
		this.myStopProfilingButton.CategoryGuid = new System.Guid("bc2b1904-36fe-4bdc-beae-4187970a7a75");
		this.myStopProfilingButton.Glyph = ((System.Drawing.Image) (resources.GetObject("m_StopProfilingButton.Glyph")));
		this.myStopProfilingButton.GlyphDisabled = ((System.Drawing.Image) (resources.GetObject("m_StopProfilingButton.GlyphDisabled")));
		this.myStopProfilingButton.Hint = "Stop profiling";
		this.myStopProfilingButton.Id = 55;
		this.myStopProfilingButton.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.X));
		this.myStopProfilingButton.LargeGlyph = ((System.Drawing.Image) (resources.GetObject("m_StopProfilingButton.LargeGlyph")));
		this.myStopProfilingButton.LargeGlyphDisabled = ((System.Drawing.Image) (resources.GetObject("m_StopProfilingButton.LargeGlyphDisabled")));
		this.myStopProfilingButton.Name = "m_StopProfilingButton";
		this.myStopProfilingButton.Tag = "StopProfiling";
		// 
		// m_ForceGCMenuButton
		// 
		this.m_ForceGCMenuButton.Caption = "&Force GC";
		this.m_ForceGCMenuButton.Enabled = false;
		this.m_ForceGCMenuButton.Glyph = ((System.Drawing.Image) (resources.GetObject("m_ForceGCMenuButton.Glyph")));
		this.m_ForceGCMenuButton.Id = 79;
		this.m_ForceGCMenuButton.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F));
		this.m_ForceGCMenuButton.Name = "m_ForceGCMenuButton";
		this.m_ForceGCMenuButton.Tag = "ForceGC";
		// 
		// myViewMenu
		// 
		this.myViewMenu.Caption = "&View";
		this.myViewMenu.CategoryGuid = new System.Guid("85eb7fdd-bbb3-4132-ab0e-c526247c9354");
		this.myViewMenu.Id = 22;
		this.myViewMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
			new DevExpress.XtraBars.LinkPersistInfo(this.m_BackButton, true),
			new DevExpress.XtraBars.LinkPersistInfo(this.m_ForwardButton),
			new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemSummary),
			new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemAllMethods),
			new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemAllClasses),
			new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemAllObjects),
			new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemStartPage),
			new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemSourceCode),
			new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemHierarchy),
			new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemResults),
			new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonItemCallstack, DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu)});
		this.myViewMenu.Name = "BarSubItemView";
		// 
		// barButtonItemSummary
		// 
		this.barButtonItemSummary.Caption = "Su&mmary";
		this.barButtonItemSummary.CategoryGuid = new System.Guid("6ec9e7c5-78ea-4c27-a917-fd16635ebc2a");
		this.barButtonItemSummary.Id = 52;
		this.barButtonItemSummary.ImageIndex = 23;
		this.barButtonItemSummary.Name = "BarButtonItem4";
		this.barButtonItemSummary.Tag = "Summary";
		// 
		// barButtonItemAllMethods
		// 
		this.barButtonItemAllMethods.Caption = "&All methods";
		this.barButtonItemAllMethods.CategoryGuid = new System.Guid("6ec9e7c5-78ea-4c27-a917-fd16635ebc2a");
		this.barButtonItemAllMethods.Id = 53;
		this.barButtonItemAllMethods.ImageIndex = 19;
		this.barButtonItemAllMethods.Name = "BarButtonItem5";
		this.barButtonItemAllMethods.Tag = "Methods";
		// 
		// barButtonItemAllClasses
		// 
		this.barButtonItemAllClasses.Caption = "All &classes";
		this.barButtonItemAllClasses.CategoryGuid = new System.Guid("6ec9e7c5-78ea-4c27-a917-fd16635ebc2a");
		this.barButtonItemAllClasses.Id = 60;
		this.barButtonItemAllClasses.ImageIndex = 22;
		this.barButtonItemAllClasses.Name = "BarButtonItem7";
		this.barButtonItemAllClasses.Tag = "Classes";
		// 
		// barButtonItemAllObjects
		// 
		this.barButtonItemAllObjects.Caption = "All &objects";
		this.barButtonItemAllObjects.CategoryGuid = new System.Guid("6ec9e7c5-78ea-4c27-a917-fd16635ebc2a");
		this.barButtonItemAllObjects.Id = 61;
		this.barButtonItemAllObjects.ImageIndex = 26;
		this.barButtonItemAllObjects.Name = "BarButtonItem8";
		this.barButtonItemAllObjects.Tag = "Objects";
		// 
		// barButtonItemStartPage
		// 
		this.barButtonItemStartPage.Caption = "Start &page";
		this.barButtonItemStartPage.CategoryGuid = new System.Guid("bc2b1904-36fe-4bdc-beae-4187970a7a75");
		this.barButtonItemStartPage.Id = 49;
		this.barButtonItemStartPage.ImageIndex = 28;
		this.barButtonItemStartPage.Name = "BarButtonItem1";
		this.barButtonItemStartPage.Tag = "StartPage";
		// 
		// barButtonItemSourceCode
		// 
		this.barButtonItemSourceCode.Caption = "&Source code";
		this.barButtonItemSourceCode.CategoryGuid = new System.Guid("bc2b1904-36fe-4bdc-beae-4187970a7a75");
		this.barButtonItemSourceCode.Id = 51;
		this.barButtonItemSourceCode.ImageIndex = 15;
		this.barButtonItemSourceCode.Name = "BarButtonItem3";
		this.barButtonItemSourceCode.Tag = "Editor";
		// 
		// barButtonItemHierarchy
		// 
		this.barButtonItemHierarchy.Caption = "&Hierarchy";
		this.barButtonItemHierarchy.CategoryGuid = new System.Guid("bc2b1904-36fe-4bdc-beae-4187970a7a75");
		this.barButtonItemHierarchy.Id = 50;
		this.barButtonItemHierarchy.ImageIndex = 25;
		this.barButtonItemHierarchy.Name = "BarButtonItem2";
		this.barButtonItemHierarchy.Tag = "Details";
		// 
		// barButtonItemResults
		// 
		this.barButtonItemResults.Caption = "&Results";
		this.barButtonItemResults.CategoryGuid = new System.Guid("bc2b1904-36fe-4bdc-beae-4187970a7a75");
		this.barButtonItemResults.Id = 54;
		this.barButtonItemResults.ImageIndex = 27;
		this.barButtonItemResults.Name = "BarButtonItem6";
		this.barButtonItemResults.Tag = "Explorer";
		// 
		// barButtonItemCallstack
		// 
		this.barButtonItemCallstack.Caption = "Ca&ll stack";
		this.barButtonItemCallstack.Id = 63;
		this.barButtonItemCallstack.ImageIndex = 24;
		this.barButtonItemCallstack.Name = "BarButtonItem9";
		this.barButtonItemCallstack.Tag = "Callstack";
		// 
		// myHelpMenu
		// 
		this.myHelpMenu.Caption = "&Help";
		this.myHelpMenu.CategoryGuid = new System.Guid("85eb7fdd-bbb3-4132-ab0e-c526247c9354");
		this.myHelpMenu.Id = 24;
		this.myHelpMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
			new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemContents),
			new DevExpress.XtraBars.LinkPersistInfo(this.m_ProfilerSupportForum),
			new DevExpress.XtraBars.LinkPersistInfo(this.myBarButtonItemCheckUpdates),
			new DevExpress.XtraBars.LinkPersistInfo(this.myBarButtonItemAbout)});
		this.myHelpMenu.Name = "BarSubItemHelp";
		// 
		// barButtonItemContents
		// 
		this.barButtonItemContents.Caption = "&Contents...";
		this.barButtonItemContents.CategoryGuid = new System.Guid("6ec9e7c5-78ea-4c27-a917-fd16635ebc2a");
		this.barButtonItemContents.Glyph = ((System.Drawing.Image) (resources.GetObject("BarButtonItemContents.Glyph")));
		this.barButtonItemContents.GlyphDisabled = ((System.Drawing.Image) (resources.GetObject("BarButtonItemContents.GlyphDisabled")));
		this.barButtonItemContents.Id = 40;
		this.barButtonItemContents.Name = "BarButtonItemContents";
		this.barButtonItemContents.Tag = "Help";
		// 
		// m_ProfilerSupportForum
		// 
		this.m_ProfilerSupportForum.Caption = "&Contoso Support Forum";
		this.m_ProfilerSupportForum.Id = 70;
		this.m_ProfilerSupportForum.Name = "barButtonItem10";
		this.m_ProfilerSupportForum.Tag = "ProfilerSupportForum";
		this.m_ProfilerSupportForum.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnSupportForumClick);
		// 
		// myBarButtonItemCheckUpdates
		// 
		this.myBarButtonItemCheckUpdates.Caption = "Chec&k for updates...";
		this.myBarButtonItemCheckUpdates.CategoryGuid = new System.Guid("6ec9e7c5-78ea-4c27-a917-fd16635ebc2a");
		this.myBarButtonItemCheckUpdates.Id = 41;
		this.myBarButtonItemCheckUpdates.Name = "BarButtonItemCheckUpdates";
		this.myBarButtonItemCheckUpdates.Tag = "CheckForUpdates";
		// 
		// myBarButtonItemAbout
		// 
		this.myBarButtonItemAbout.Caption = "&About ANTS Profiler...";
		this.myBarButtonItemAbout.CategoryGuid = new System.Guid("6ec9e7c5-78ea-4c27-a917-fd16635ebc2a");
		this.myBarButtonItemAbout.Id = 42;
		this.myBarButtonItemAbout.Name = "BarButtonItemAbout";
		this.myBarButtonItemAbout.Tag = "About";
		// 
		// statusBar
		// 
		this.statusBar.BarName = "StatusBar";
		this.statusBar.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
		this.statusBar.DockCol = 0;
		this.statusBar.DockRow = 0;
		this.statusBar.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
		this.statusBar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
			new DevExpress.XtraBars.LinkPersistInfo(this.infoBarItem),
			new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.Width, this.infoBarEditItem, "", false, true, true, 50)});
		this.statusBar.OptionsBar.AllowQuickCustomization = false;
		this.statusBar.OptionsBar.DrawDragBorder = false;
		this.statusBar.OptionsBar.UseWholeRow = true;
		this.statusBar.Text = "StatusBar";
		// 
		// infoBarItem
		// 
		this.infoBarItem.AutoSize = DevExpress.XtraBars.BarStaticItemSize.Spring;
		this.infoBarItem.Caption = "Ready";
		this.infoBarItem.Id = 58;
		this.infoBarItem.Name = "barStaticItem1";
		this.infoBarItem.TextAlignment = System.Drawing.StringAlignment.Near;
		this.infoBarItem.Width = 32;
		// 
		// infoBarEditItem
		// 
		this.infoBarEditItem.Border = DevExpress.XtraEditors.Controls.BorderStyles.Office2003;
		this.infoBarEditItem.Caption = "barEditItem2";
		this.infoBarEditItem.Edit = this.repositoryItemProgressBar2;
		this.infoBarEditItem.EditValue = 0;
		this.infoBarEditItem.Id = 62;
		this.infoBarEditItem.Name = "barEditItem2";
		this.infoBarEditItem.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
		this.infoBarEditItem.Width = 100;
		// 
		// repositoryItemProgressBar2
		// 
		this.repositoryItemProgressBar2.Name = "repositoryItemProgressBar2";
		// 
		// barAndDockingController
		// 
		this.barAndDockingController.PaintStyleName = "WindowsXP";
		// 
		// myMenuImages
		// 
		this.myMenuImages.ImageStream = ((System.Windows.Forms.ImageListStreamer) (resources.GetObject("m_SmallImages.ImageStream")));
		this.myMenuImages.TransparentColor = System.Drawing.Color.Transparent;
		this.myMenuImages.Images.SetKeyName(0, "");
		this.myMenuImages.Images.SetKeyName(1, "");
		this.myMenuImages.Images.SetKeyName(2, "");
		this.myMenuImages.Images.SetKeyName(3, "");
		this.myMenuImages.Images.SetKeyName(4, "");
		this.myMenuImages.Images.SetKeyName(5, "");
		this.myMenuImages.Images.SetKeyName(6, "");
		this.myMenuImages.Images.SetKeyName(7, "");
		this.myMenuImages.Images.SetKeyName(8, "");
		this.myMenuImages.Images.SetKeyName(9, "");
		this.myMenuImages.Images.SetKeyName(10, "");
		this.myMenuImages.Images.SetKeyName(11, "");
		this.myMenuImages.Images.SetKeyName(12, "");
		this.myMenuImages.Images.SetKeyName(13, "");
		this.myMenuImages.Images.SetKeyName(14, "");
		this.myMenuImages.Images.SetKeyName(15, "");
		this.myMenuImages.Images.SetKeyName(16, "");
		this.myMenuImages.Images.SetKeyName(17, "");
		this.myMenuImages.Images.SetKeyName(18, "");
		this.myMenuImages.Images.SetKeyName(19, "");
		this.myMenuImages.Images.SetKeyName(20, "");
		this.myMenuImages.Images.SetKeyName(21, "");
		this.myMenuImages.Images.SetKeyName(22, "");
		this.myMenuImages.Images.SetKeyName(23, "");
		this.myMenuImages.Images.SetKeyName(24, "");
		this.myMenuImages.Images.SetKeyName(25, "");
		this.myMenuImages.Images.SetKeyName(26, "");
		this.myMenuImages.Images.SetKeyName(27, "");
		this.myMenuImages.Images.SetKeyName(28, "");
		this.myMenuImages.Images.SetKeyName(29, "");
		this.myMenuImages.Images.SetKeyName(30, "");
		// 
		// myEditProjectButton
		// 
		this.myEditProjectButton.Caption = "Edit &project...";
		this.myEditProjectButton.CategoryGuid = new System.Guid("bc2b1904-36fe-4bdc-beae-4187970a7a75");
		this.myEditProjectButton.Hint = "Edit project";
		this.myEditProjectButton.Id = 3;
		this.myEditProjectButton.ImageIndex = 16;
		this.myEditProjectButton.LargeImageIndex = 16;
		this.myEditProjectButton.Name = "BarLargeButtonItemEditProject";
		this.myEditProjectButton.ShowCaptionOnBar = false;
		this.myEditProjectButton.Tag = "EditProject";
		// 
		// myHomeButton
		// 
		this.myHomeButton.Caption = "Go to &top level functions";
		this.myHomeButton.CategoryGuid = new System.Guid("bc2b1904-36fe-4bdc-beae-4187970a7a75");
		this.myHomeButton.Hint = "Home";
		this.myHomeButton.Id = 6;
		this.myHomeButton.ImageIndex = 12;
		this.myHomeButton.LargeImageIndex = 12;
		this.myHomeButton.Name = "BarLargeButtonItemHome";
		this.myHomeButton.ShowCaptionOnBar = false;
		// 
		// myBackButton
		// 
		this.myBackButton.Caption = "&Go back";
		this.myBackButton.CategoryGuid = new System.Guid("bc2b1904-36fe-4bdc-beae-4187970a7a75");
		this.myBackButton.Hint = "Back";
		this.myBackButton.Id = 7;
		this.myBackButton.ImageIndex = 13;
		this.myBackButton.LargeImageIndex = 13;
		this.myBackButton.Name = "BarLargeButtonItemBack";
		this.myBackButton.ShowCaptionOnBar = false;
		// 
		// myForwardButton
		// 
		this.myForwardButton.Caption = "Go &forward";
		this.myForwardButton.CategoryGuid = new System.Guid("bc2b1904-36fe-4bdc-beae-4187970a7a75");
		this.myForwardButton.Hint = "Forward";
		this.myForwardButton.Id = 8;
		this.myForwardButton.ImageIndex = 14;
		this.myForwardButton.LargeImageIndex = 14;
		this.myForwardButton.Name = "BarLargeButtonItemForward";
		this.myForwardButton.ShowCaptionOnBar = false;
		// 
		// barSubItemEdit
		// 
		this.barSubItemEdit.Caption = "&Edit";
		this.barSubItemEdit.CategoryGuid = new System.Guid("85eb7fdd-bbb3-4132-ab0e-c526247c9354");
		this.barSubItemEdit.Id = 17;
		this.barSubItemEdit.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
			new DevExpress.XtraBars.LinkPersistInfo(this.myEditProjectButton)});
		this.barSubItemEdit.Name = "BarSubItemEdit";
		// 
		// barSubItemWindow
		// 
		this.barSubItemWindow.Caption = "&Window";
		this.barSubItemWindow.CategoryGuid = new System.Guid("85eb7fdd-bbb3-4132-ab0e-c526247c9354");
		this.barSubItemWindow.Id = 23;
		this.barSubItemWindow.Name = "BarSubItemWindow";
		// 
		// myBarButtonItemStartProfilingPause
		// 
		this.myBarButtonItemStartProfilingPause.Caption = "&Resume profiling";
		this.myBarButtonItemStartProfilingPause.CategoryGuid = new System.Guid("6ec9e7c5-78ea-4c27-a917-fd16635ebc2a");
		this.myBarButtonItemStartProfilingPause.Enabled = false;
		this.myBarButtonItemStartProfilingPause.Id = 43;
		this.myBarButtonItemStartProfilingPause.Name = "BarButtonItemStartProfilingPause";
		// 
		// myBarButtonItemGetSnapshot
		// 
		this.myBarButtonItemGetSnapshot.Caption = "&Get snapshot";
		this.myBarButtonItemGetSnapshot.CategoryGuid = new System.Guid("6ec9e7c5-78ea-4c27-a917-fd16635ebc2a");
		this.myBarButtonItemGetSnapshot.Id = 37;
		this.myBarButtonItemGetSnapshot.Name = "BarButtonItemGetSnapshot";
		this.myBarButtonItemGetSnapshot.Tag = "GetSnapshot";
		// 
		// myBarButtonItemLocateSourceCode
		// 
		this.myBarButtonItemLocateSourceCode.Caption = "&Locate source code...";
		this.myBarButtonItemLocateSourceCode.CategoryGuid = new System.Guid("6ec9e7c5-78ea-4c27-a917-fd16635ebc2a");
		this.myBarButtonItemLocateSourceCode.Id = 38;
		this.myBarButtonItemLocateSourceCode.Name = "BarButtonItemLocateSourceCode";
		// 
		// myBarButtonItemStartPage
		// 
		this.myBarButtonItemStartPage.Caption = "&Start page";
		this.myBarButtonItemStartPage.CategoryGuid = new System.Guid("6ec9e7c5-78ea-4c27-a917-fd16635ebc2a");
		this.myBarButtonItemStartPage.Id = 39;
		this.myBarButtonItemStartPage.Name = "BarButtonItemStartPage";
		// 
		// myInfoBarEditItem
		// 
		this.myInfoBarEditItem.Caption = "barEditItem1";
		this.myInfoBarEditItem.Edit = this.infoBarTextEdit;
		this.myInfoBarEditItem.Id = 57;
		this.myInfoBarEditItem.Name = "barEditItem1";
		// 
		// infoBarTextEdit
		// 
		this.infoBarTextEdit.AutoHeight = false;
		this.infoBarTextEdit.Name = "repositoryItemTextEdit1";
		// 
		// myToolbarImages
		// 
		this.myToolbarImages.ImageStream = ((System.Windows.Forms.ImageListStreamer) (resources.GetObject("m_LargeImages.ImageStream")));
		this.myToolbarImages.TransparentColor = System.Drawing.Color.Transparent;
		this.myToolbarImages.Images.SetKeyName(0, "");
		this.myToolbarImages.Images.SetKeyName(1, "");
		this.myToolbarImages.Images.SetKeyName(2, "");
		this.myToolbarImages.Images.SetKeyName(3, "");
		this.myToolbarImages.Images.SetKeyName(4, "");
		this.myToolbarImages.Images.SetKeyName(5, "");
		this.myToolbarImages.Images.SetKeyName(6, "");
		this.myToolbarImages.Images.SetKeyName(7, "");
		this.myToolbarImages.Images.SetKeyName(8, "");
		this.myToolbarImages.Images.SetKeyName(9, "");
		this.myToolbarImages.Images.SetKeyName(10, "");
		this.myToolbarImages.Images.SetKeyName(11, "");
		this.myToolbarImages.Images.SetKeyName(12, "");
		this.myToolbarImages.Images.SetKeyName(13, "");
		this.myToolbarImages.Images.SetKeyName(14, "");
		this.myToolbarImages.Images.SetKeyName(15, "");
		this.myToolbarImages.Images.SetKeyName(16, "");
		this.myToolbarImages.Images.SetKeyName(17, "");
		this.myToolbarImages.Images.SetKeyName(18, "");
		this.myToolbarImages.Images.SetKeyName(19, "");
		this.myToolbarImages.Images.SetKeyName(20, "");
		this.myToolbarImages.Images.SetKeyName(21, "");
		this.myToolbarImages.Images.SetKeyName(22, "");
		// 
		// repositoryItemProgressBar1
		// 
		this.repositoryItemProgressBar1.Name = "repositoryItemProgressBar1";
		// 
		// mdiDockManager
		// 
		this.mdiDockManager.DocumentMdiStyle = ActiproSoftware.UIStudio.Dock.DocumentMdiStyle.TabbedMdi;
		this.mdiDockManager.HostContainerControl = this;
		this.mdiDockManager.TabbedMdiMaximumTabExtent = 150;
		this.mdiDockManager.WindowTabToolTipDisplaying += new ActiproSoftware.UIStudio.Dock.TabbedMdiWindowEventHandler(this.OnWindowTabToolTipDisplaying);
		this.mdiDockManager.ToolWindowLayoutLoaded += new System.EventHandler(this.DockManager_ToolWindowLayoutLoaded);
		// 
		// m_infoBarProgressTimer
		// 
		this.m_infoBarProgressTimer.Interval = 400;
		this.m_infoBarProgressTimer.SynchronizingObject = this;
		this.m_infoBarProgressTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.m_infoBarProgressTimer_Elapsed);
		// 
		// barLargeButtonItem1
		// 
		this.barLargeButtonItem1.Caption = "Sto&p profiling";
		this.barLargeButtonItem1.CaptionAlignment = DevExpress.XtraBars.BarItemCaptionAlignment.Right;
		this.barLargeButtonItem1.CategoryGuid = new System.Guid("bc2b1904-36fe-4bdc-beae-4187970a7a75");
		this.barLargeButtonItem1.Glyph = ((System.Drawing.Image) (resources.GetObject("barLargeButtonItem1.Glyph")));
		this.barLargeButtonItem1.GlyphDisabled = ((System.Drawing.Image) (resources.GetObject("barLargeButtonItem1.GlyphDisabled")));
		this.barLargeButtonItem1.Hint = "Stop profiling";
		this.barLargeButtonItem1.Id = 55;
		this.barLargeButtonItem1.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.X));
		this.barLargeButtonItem1.LargeGlyph = ((System.Drawing.Image) (resources.GetObject("barLargeButtonItem1.LargeGlyph")));
		this.barLargeButtonItem1.LargeGlyphDisabled = ((System.Drawing.Image) (resources.GetObject("barLargeButtonItem1.LargeGlyphDisabled")));
		this.barLargeButtonItem1.Name = "barLargeButtonItem1";
		this.barLargeButtonItem1.Tag = "StopProfiling";
		// 
		// defaultLookAndFeel
		// 
		this.defaultLookAndFeel.LookAndFeel.UseWindowsXPTheme = true;
		// 
		// barLargeButtonItem2
		// 
		this.barLargeButtonItem2.Caption = "Stop profiling";
		this.barLargeButtonItem2.CaptionAlignment = DevExpress.XtraBars.BarItemCaptionAlignment.Right;
		this.barLargeButtonItem2.CategoryGuid = new System.Guid("bc2b1904-36fe-4bdc-beae-4187970a7a75");
		this.barLargeButtonItem2.Glyph = ((System.Drawing.Image) (resources.GetObject("barLargeButtonItem2.Glyph")));
		this.barLargeButtonItem2.GlyphDisabled = ((System.Drawing.Image) (resources.GetObject("barLargeButtonItem2.GlyphDisabled")));
		this.barLargeButtonItem2.Hint = "Stop profiling";
		this.barLargeButtonItem2.Id = 55;
		this.barLargeButtonItem2.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.X));
		this.barLargeButtonItem2.LargeGlyph = ((System.Drawing.Image) (resources.GetObject("barLargeButtonItem2.LargeGlyph")));
		this.barLargeButtonItem2.LargeGlyphDisabled = ((System.Drawing.Image) (resources.GetObject("barLargeButtonItem2.LargeGlyphDisabled")));
		this.barLargeButtonItem2.Name = "barLargeButtonItem2";
		this.barLargeButtonItem2.Tag = "StopProfiling";
		// 
		// MainForm
		// 
		this.AccessibleName = "";
		this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
		this.ClientSize = new System.Drawing.Size(735, 470);
		this.Controls.Add(this.barDockControlLeft);
		this.Controls.Add(this.barDockControlRight);
		this.Controls.Add(this.barDockControlBottom);
		this.Controls.Add(this.barDockControlTop);
		this.Font = new System.Drawing.Font("Tahoma", 8F);
		this.Icon = ((System.Drawing.Icon) (resources.GetObject("$this.Icon")));
		this.KeyPreview = true;
		this.Name = "MainForm";
		this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
		this.Text = "ANTS Profiler";
		this.Closed += new System.EventHandler(this.CloseProcedure);
		this.Closing += new System.ComponentModel.CancelEventHandler(this.OnClosingMainForm);
		this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.MainForm_HelpRequested);
		this.Load += new System.EventHandler(this.MainForm_Load);
		((System.ComponentModel.ISupportInitialize) (this.myBarManager)).EndInit();
		((System.ComponentModel.ISupportInitialize) (this.m_BackMenu)).EndInit();
		((System.ComponentModel.ISupportInitialize) (this.m_ForwardMenu)).EndInit();
		((System.ComponentModel.ISupportInitialize) (this.repositoryItemProgressBar2)).EndInit();
		((System.ComponentModel.ISupportInitialize) (this.barAndDockingController)).EndInit();
		((System.ComponentModel.ISupportInitialize) (this.infoBarTextEdit)).EndInit();
		((System.ComponentModel.ISupportInitialize) (this.repositoryItemProgressBar1)).EndInit();
		((System.ComponentModel.ISupportInitialize) (this.mdiDockManager)).EndInit();
		((System.ComponentModel.ISupportInitialize) (this.m_infoBarProgressTimer)).EndInit();
		this.ResumeLayout(false);
	}
	#endregion

	#region Public member functions
	/// <summary>
	/// Restores the default cursor.
	/// </summary>
	public void ResetCursor()
	{
		// Marshalling rule shared by the public setters below: a thread not named "MainThread"
		// re-runs the method through Invoke, which blocks until the UI thread has run it, and then
		// returns so the body runs only once, on the UI thread.
		if (Thread.CurrentThread.Name != "MainThread")
		{
			this.Invoke(new MethodInvoker(ResetCursor));
			return;
		}

		this.Cursor = Cursors.Default;
	}

	/// <summary>
	/// Enables the results commands when results are loaded and shows the view menus.
	/// </summary>
	public void UpdateResultsCommands()
	{
		if (Thread.CurrentThread.Name != "MainThread")
		{
			this.Invoke(new MethodInvoker(UpdateResultsCommands));
			return;
		}

		// Results commands follow whether a results set is current; after the last results are
		// closed m_CurrentResults is null, the save, close and export items disable and the View
		// and Window menus disappear.
		bool resultsLoaded = m_CurrentResults != null;

		m_SaveResultsButton.Enabled		= resultsLoaded;
		mySaveResultsAsButton.Enabled	= resultsLoaded;
		myCloseResultsButton.Enabled	= resultsLoaded;
		barButtonItemCloseAll.Enabled	= resultsLoaded;
		m_ExportResults.Enabled			= resultsLoaded;

		if (resultsLoaded)
		{
			myViewMenu.Visibility = BarItemVisibility.Always;
			barSubItemWindow.Visibility = BarItemVisibility.Always;
			return;
		}
		myViewMenu.Visibility = BarItemVisibility.Never;
		barSubItemWindow.Visibility = BarItemVisibility.Never;
	} /* UpdateResultsCommands */

	public void UpdateProfilingCommands()
	{
		if (Thread.CurrentThread.Name != "MainThread")
		{
			this.Invoke(new MethodInvoker(UpdateProfilingCommands));
			return;
		}
		// Enablement is derived from the session state on each call, so this can follow any change
		// in profiling, pause or lock state.
		bool notProfiling = !myProjMgr.IsProfiling;
		// Both performance profiler types count as performance here; any other type gets Force GC
		// and loses the disable and reset buttons.
		bool performance = myProjMgr.Project.ProfilerType == ProfilerType.Performance
			|| myProjMgr.Project.ProfilerType == ProfilerType.PerformanceFast;

		myEditProjectButton.Enabled = notProfiling;

		foreach (BarButtonItem recentFileButton in myRecentFileButtons)
		{
			recentFileButton.Enabled = notProfiling;
		}

		// Every license type except PersonalEdition unlocks the wizard, project and start
		// commands.
		bool licensed = AppSettings.CurrentLicenseType != LicenseType.PersonalEdition;

		myWizardButton.Enabled = notProfiling && licensed;
		myOpenProjectButton.Enabled = notProfiling && licensed;
		mySaveProjectButton.Enabled = licensed;
		mySaveProjectAsButton.Enabled = licensed;
		myStartProfilingButton.Enabled = notProfiling && licensed;
		myLargeStartProfilingButton.Enabled = notProfiling && licensed;

		myStopProfilingButton.Enabled = !notProfiling;
		myLargeStopProfilingButton.Enabled = !notProfiling;

		myGetSnapshotButton.Enabled = !notProfiling;
		myLargeGetSnapshotButton.Enabled = !notProfiling;

		// Force GC is offered only while a non-performance session runs; IsProfiling true with
		// ProfilerType.Performance leaves both Force GC items disabled.
		m_ForceGCButton.Enabled = !notProfiling && !performance;
		m_ForceGCMenuButton.Enabled = !notProfiling && !performance;

		// The disable toggle needs a performance project, an unpaused state and a license; it does
		// not require profiling to be in progress.
		myDisableProfilerButton.Enabled = performance && !myProjMgr.IsPaused() && licensed;
		myLargeDisableProfilerButton.Enabled = performance && !myProjMgr.IsPaused() && licensed;
		// A non-performance project also releases both toggles so neither stays pressed.
		if (!performance)
		{
			myDisableProfilerButton.Down = false;
			myLargeDisableProfilerButton.Down = false;
		}

		// Reset additionally requires an active, unpaused session.
		myResetProfilerButton.Enabled = performance && myProjMgr.IsProfiling && !myProjMgr.IsPaused();
		myLargeResetProfilerButton.Enabled = performance && myProjMgr.IsProfiling && !myProjMgr.IsPaused();
		// This second assignment overrides the earlier one in this method, adding the license
		// condition.
		myEditProjectButton.Enabled = notProfiling && licensed;

		// The start page's own buttons are refreshed at the same time, so myStartPage must already
		// exist.
		myStartPage.EnableButtons();

		// A locked state overrides the results above: the start, stop, snapshot, disable and reset
		// items all end disabled whatever the session or license says.
		if (ProfilerState.GetInstance().IsLocked)
		{
			myStartProfilingButton.Enabled = false;
			myLargeStartProfilingButton.Enabled = false;
			myStopProfilingButton.Enabled = false;
			myLargeStopProfilingButton.Enabled = false;
			myGetSnapshotButton.Enabled = false;
			myLargeGetSnapshotButton.Enabled = false;
			myDisableProfilerButton.Enabled = false;
			myLargeDisableProfilerButton.Enabled = false;
			myResetProfilerButton.Enabled = false;
			myLargeResetProfilerButton.Enabled = false;
		}
	} /* UpdateProfilingCommands */

	/// <summary>
	/// Shows / switches to the hierarchy window
	/// </summary>
	public void ActivateHierarchyWindow()
	{
		myHierarchyWindow.Activate();
	}

	/// <summary>
	/// Shows / switches to the results explorer window
	/// </summary>
	public void ActivateExplorerWindow()
	{
		myExplorerWindow.Activate();
	}

	/// <summary>
	/// Shows / switches to the source code window
	/// </summary>
	public void ActivateEditorWindow()
	{
		myEditorWindow.Activate();
	}

	/// <summary>
	/// Shows / switches to the start page window
	/// </summary>
	public void ActivateStartPageWindow()
	{
		myStartPageWindow.Activate();
	}

	/// <summary>
	/// Shows / switches to the call stack window
	/// </summary>
	public void ActivateCallStackWindow()
	{
		myCallStackWindow.Activate();
	}

	/// <summary>
	/// Shows / switches to the summary window
	/// </summary>
	public void ActivateSummaryWindow()
	{
		mySummaryWindow.Activate();
	}

	/// <summary>
	/// Shows / switches to the all methods window
	/// </summary>
	public void ActivateAllMethodsWindow()
	{
		myAllMethodsWindow.Activate();
	}

	/// <summary>
	/// Shows / switches to the all classes window
	/// </summary>
	public void ActivateAllClassesWindow()
	{
		myAllClassesWindow.Activate();
	}

	/// <summary>
	/// Shows / switches to the all objects window
	/// </summary>
	public void ActivateAllObjectsWindow()
	{
		myAllObjectsWindow.Activate();
	}

	/// <summary>
	/// Reuses a single dialog: the first call creates it with the text and a fixed caption, later
	/// calls only replace its Caption, so repeated status messages do not stack dialogs.
	/// </summary>
	public void ShowWaitDialog(string text)
	{
		if (m_WaitDialog == null)
		{
			m_WaitDialog = new WaitDialogForm(text, "Please wait...");
			m_WaitDialog.TopMost = false;
			// Made an owned form of the main window rather than TopMost, so it stays above this
			// window only and is minimized and closed along with it.
			this.AddOwnedForm(this.m_WaitDialog);
			m_WaitDialog.Cursor = Cursors.WaitCursor;
			return;
		}
		m_WaitDialog.Caption = text;
		m_WaitDialog.Cursor = Cursors.WaitCursor;
	}

	public void HideWaitDialog()
	{
		if (m_WaitDialog != null)
		{
			// Closed, disposed and cleared so the next ShowWaitDialog creates a fresh dialog; with
			// no dialog open this does nothing.
			m_WaitDialog.Close();
			m_WaitDialog.Dispose();
			m_WaitDialog = null;
		}
	}
	#endregion

	#region ClearLargeImages
	private void ClearLargeImages()
	{
		// foreach casts each ArrayList entry, so every element must be a BarLargeButtonItem; each
		// listed button gets null disabled glyphs in both sizes.
		foreach (BarLargeButtonItem item in new ArrayList() { myWizardButton, myStartProfilingButton, myLargeStartProfilingButton, myStopProfilingButton, myLargeStopProfilingButton,
			myGetSnapshotButton, myLargeGetSnapshotButton, m_BackButton, m_ForwardButton, myOpenResultsButton, m_SaveResultsButton, myResetProfilerButton,
			myLargeResetProfilerButton, myDisableProfilerButton, myLargeDisableProfilerButton, myHelpButton })
		{
			item.LargeGlyphDisabled = null;
			item.GlyphDisabled = null;
		}
	}
	#endregion

	public void CloseIfRequested()
	{
		// Closes only when OnClosingMainForm recorded a Yes to stopping the session; from another
		// thread Close is marshalled with Invoke.
		if (m_QuittingMainForm)
		{
			if (Thread.CurrentThread.Name != "MainThread")
			{
				this.Invoke(new MethodInvoker(Close));
			}
			else
			{
				Close();
			}
		}
		// The flag is cleared whether or not a close happened, so a later stop does not close the
		// window.
		m_QuittingMainForm = false;
	}

	#region Private member functions
	/// <summary>
	/// Closing passes three gates in order: a running session, an unsaved project, then unsaved
	/// results; each of them can cancel.
	/// </summary>
	private void OnClosingMainForm(object sender, CancelEventArgs e)
	{
		if (myProjMgr.IsProfiling)
		{
			DialogResult result = MessageBox.Show("There is a profiling session running. Do you want to terminate profiling now?",
				"ANTS Profiler", MessageBoxButtons.YesNo,
				MessageBoxIcon.Asterisk);
			if (result == DialogResult.Yes)
			{
				m_QuittingMainForm = true;
				myCommander.StopProfilingNow();
			}
			// Closing is cancelled while profiling even after a Yes; that answer only requests the
			// stop and sets m_QuittingMainForm, and CloseIfRequested performs the close later.
			e.Cancel = true;
			return;
		}

		if (myProjMgr.IsDirty())
		{
			// ConfirmSaveProject returning false keeps the window open.
			e.Cancel = !myCommander.ConfirmSaveProject();
			if (e.Cancel)
			{
				return;
			}
		}
		// SaveUnsavedResults returning true aborts the close, and that value becomes Cancel
		// directly; null is passed as its argument.
		e.Cancel = myCommander.SaveUnsavedResults(null);
	} /* OnClosingMainForm */

	private void MainForm_Load(object sender, EventArgs e)
	{
		// GridLocalizer.Active is static, so this localizer applies to every grid in the
		// application, not only to this form.
		GridLocalizer.Active = new GridTextLocalizer();
	}

	/// <summary>
	/// Runs after the form has closed: persists window placement and recent lists, closes the
	/// session, removes temp files, saves the dock layout, and closes the logger after every other
	/// step.
	/// </summary>
	private void CloseProcedure(object sender, System.EventArgs e)
	{
		// Save the state, size and location of the main window
		AppSettings.InitialWindowState = WindowState;
		// Size and Location describe the normal window only in Normal state; when maximized or
		// minimized, RestoreBounds holds the normal bounds, so the next start reopens at the last
		// restored size.
		if (WindowState == FormWindowState.Normal)
		{
			AppSettings.InitialWindowSize = Size;
			AppSettings.InitialWindowLocation = Location;
		}
		else
		{
			Rectangle bounds = RestoreBounds;
			AppSettings.InitialWindowSize = bounds.Size;
			AppSettings.InitialWindowLocation = RestoreBounds.Location;
		}

		AppSettings.SaveRecentLists();
		AppSettings.SaveLastProject();

		// Close down the current profiling session
		if (myProjMgr.ProfilingSession != null)
		{
			// The session is closed before DeleteTempFiles runs.
			myProjMgr.ProfilingSession.Close();
		}

		AppSettings.DeleteTempFiles();

		// Save the layout of the tool windows
		CloseToolWindows();

		// The tool windows were closed just before, so the layout is read with them in that closed
		// state.
		AppSettings.SaveDockingLayout(mdiDockManager.ToolWindowLayoutData);

		Logger.Close();
	}
	#endregion

	#region Public member functions
	/// <summary>
	/// Fills the recent file buttons in list order; each entry must be a string. The caption gets
	/// an access key from its position and doubles ampersands in the truncated path so they display
	/// literally, and the Tag "file&lt;n&gt;|&lt;path&gt;" is later turned into OpenFileWithName by
	/// GetCommandParameter. E.g. "C:\a&amp;b.proj" as first entry gives caption "&amp;1 " plus the
	/// truncated path with "&amp;&amp;", and Tag "file0|C:\a&amp;b.proj". Entries past the last
	/// button are dropped.
	/// </summary>
	internal void UpdateRecentFiles(ArrayList recentFiles)
	{
		int count = 0;
		foreach (string filename in recentFiles)
		{
			myRecentFileButtons[count].Caption		= string.Format("&{0} {1}", count + 1, ProfilerUtilities.TruncatePath(filename).Replace("&", "&&"));
			myRecentFileButtons[count].Visibility	= BarItemVisibility.Always;
			myRecentFileButtons[count].Tag			= "file" + count + "|" + filename;
			count++;
			if (count >= myRecentFileButtons.Length)
				break;
		}
		// Hides the buttons left over; with three recent files, buttons 3 onward become invisible.
		for (int i = count; i < myRecentFileButtons.Length; i++)
		{
			myRecentFileButtons[i].Visibility	= BarItemVisibility.Never;
		}
	}

	/// <summary>
	/// Takes object so it can re-invoke itself through UiInvokeHandler; the argument must be a
	/// boxed bool or the cast throws.
	/// </summary>
	public void SetProfilingStartEnabled(object e)
	{
		if (Thread.CurrentThread.Name != "MainThread")
		{
			this.Invoke(new UiInvokeHandler(SetProfilingStartEnabled), new object[] { e });
			return;
		}
		myStartProfilingButton.Enabled		= (bool)e;
		myLargeStartProfilingButton.Enabled	= (bool)e;
	}

	public void SetDisableProfilerEnabled(object e)
	{
		if (Thread.CurrentThread.Name != "MainThread")
		{
			this.Invoke(new UiInvokeHandler(SetDisableProfilerEnabled), new object[] { e });
			return;
		}
		myDisableProfilerButton.Enabled = (bool)e;
		myLargeDisableProfilerButton.Enabled = (bool)e;
	}

	/// <summary>
	/// The bool is captured by a lambda for the cross-thread case instead of being boxed through
	/// UiInvokeHandler.
	/// </summary>
	public void SetResetEnabled(bool enabled)
	{
		if (Thread.CurrentThread.Name != "MainThread")
		{
			this.Invoke(new MethodInvoker(() => SetResetEnabled(enabled)));
			return;
		}

		myResetProfilerButton.Enabled		= enabled;
		myLargeResetProfilerButton.Enabled	= enabled;
	}

	public void SetStopProfilingEnabled(object e)
	{
		if (Thread.CurrentThread.Name != "MainThread")
		{
			this.Invoke(new UiInvokeHandler(SetStopProfilingEnabled), new object[] { e });
			return;
		}
		myStopProfilingButton.Enabled = (bool)e;
		myLargeStopProfilingButton.Enabled = (bool)e;
	}

	public void SetSnapshotEnabled(object e)
	{
		if (Thread.CurrentThread.Name != "MainThread")
		{
			this.Invoke(new UiInvokeHandler(SetSnapshotEnabled), new object[] { e });
			return;
		}
		myGetSnapshotButton.Enabled = (bool)e;
		myLargeGetSnapshotButton.Enabled = (bool)e;
	}

	public void SetForceGcEnabled(bool enabled)
	{
		if (Thread.CurrentThread.Name != "MainThread")
		{
			this.Invoke(new MethodInvoker(() => SetForceGcEnabled(enabled)));
			return;
		}

		m_ForceGCButton.Enabled		= enabled;
		m_ForceGCMenuButton.Enabled	= enabled;
	}

	/// <summary>
	/// Writes the inverse of its argument to both toggles: true releases them, false presses them.
	/// </summary>
	public void SetDisableProfilerDown(object e)
	{
		if (Thread.CurrentThread.Name != "MainThread")
		{
			this.Invoke(new UiInvokeHandler(SetDisableProfilerDown), new object[] { e });
			return;
		}
		bool down = (bool)e;
		myDisableProfilerButton.Down = !down;
		myLargeDisableProfilerButton.Down = !down;
	}

	// The disable toggle shows the reverse of the project's ProfilerEnabled (SetDisableProfilerDown):
	// pressed disables the profiler, released enables it.
	private void OnDisableProfilerDownChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
	{
		// Both toggle buttons share this handler; a button that ends pressed sends
		// DisableProfiler, a released one sends EnableProfiler, with no parameter.
		BarButtonItem button = (BarButtonItem)e.Item;
		MainController.Instance.ExecuteCommand(button.Down ? "DisableProfiler" : "EnableProfiler", null);
	}
	#endregion

	#region Private member functions
	/// <summary>
	/// Turns recent file tags into a command plus parameter; other tags pass through unchanged.
	/// E.g. "file2|C:\x.proj" yields param "C:\x.proj" and tagString "OpenFileWithName". The tag
	/// must be at least four characters long for Substring(0, 4).
	/// </summary>
	private void GetCommandParameter(ref string tagString, ref object param)
	{
		if (tagString.Substring(0, 4) == "file")
		{
			param = tagString.Substring(tagString.IndexOf("|") + 1);	// Pass filename
			tagString = "OpenFileWithName";
		}
	}

	private void OnItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
	{
		// Explorer popups are closed before any command runs, including clicks that are then
		// ignored.
		myExplorerControl.ClosePopups();

		object tag = e.Item.Tag;
		// Untagged items end here without a command.
		if (tag == null)
			return;
		object additionalInfo = null;
		string tagString = tag.ToString();
		// These three commands act on a results set, so the current one is passed as the
		// parameter; it is null when no results are loaded.
		if (tagString == "SaveResults" || tagString == "SaveResultsAs"
			|| tagString == "CloseResults")
			additionalInfo = m_CurrentResults;

		// History dropdown items carry a RecentFileEntry Tag, set by UpdateNavigationMenus, and
		// navigate within the current results instead of running a controller command.
		if (tag is RecentFileEntry)
		{
			NavigateToEntry((RecentFileEntry)tag);
			return;
		}

		GetCommandParameter(ref tagString, ref additionalInfo);

		MainController.Instance.ExecuteCommand(tagString, additionalInfo);
	}
	#endregion

	#region Protected member functions
	protected override void WndProc(ref Message msg)
	{
		// WM_ACTIVATEAPP arrives when the application gains or loses activation; explorer popups
		// are closed before the default handling.
		if (msg.Msg == 0x001c) // WM_ACTIVATEAPP
		{
			myExplorerControl.ClosePopups();
		}
		base.WndProc(ref msg);
	}
	#endregion

	#region Private member functions
	/// <summary>
	/// Creates the tool windows against mdiDockManager. The key given to each ToolWindow is also
	/// assigned as its content control's Name, which OnToolWindowEnter relies on to find the window
	/// and DockManager_ToolWindowLayoutLoaded uses to fetch it again.
	/// </summary>
	private void CreateToolWindows()
	{
		// Get the theme to use
		int renderer = 0;
		// A missing or unreadable setting, or a value that does not cast to int, leaves the
		// renderer at 0.
		try
		{
			renderer = (int)ProfilerUtilities.ReadSetting("DockRenderer", 0);
		}
		catch {}

		// Values outside 0 to 4 keep the dock manager's current renderer.
		switch (renderer)
		{
			// Office 2003 DockRenderer Beta 2
			case 0:
				mdiDockManager.DockRenderer = new ActiproSoftware.UIStudio.Dock.Office2003VisualStudio2005Beta2DockRenderer();
				break;

			// Visual Studio 2005 DockRenderer
			case 1:
				mdiDockManager.DockRenderer = new ActiproSoftware.UIStudio.Dock.VisualStudio2005DockRenderer();
				break;

			// Visual Studio 2005 DockRenderer Beta 2
			case 2:
				mdiDockManager.DockRenderer = new ActiproSoftware.UIStudio.Dock.VisualStudio2005Beta2DockRenderer();
				break;

			// Visual Studio 2002 DockRenderer
			case 3:
				mdiDockManager.DockRenderer = new ActiproSoftware.UIStudio.Dock.VisualStudio2002DockRenderer();
				break;

			// Office 2003
			case 4:
				mdiDockManager.DockRenderer = new ActiproSoftware.UIStudio.Dock.Office2003DockRenderer();
				break;
		}

		// Create the tabbed document windows
		myStartPageWindow = new ToolWindow(mdiDockManager, "m_StartPageWindow", "Start page", 28, myStartPage);
		myStartPage.Enter += new EventHandler(this.OnToolWindowEnter);
		myStartPage.Name = "m_StartPageWindow";
		mySummaryWindow = new ToolWindow(mdiDockManager, "m_SummaryWindow", "Summary", 23, mySummaryContainer);
		mySummaryContainer.Enter += new EventHandler(this.OnToolWindowEnter);
		mySummaryContainer.Name = "m_SummaryWindow";
		myAllMethodsWindow = new ToolWindow(mdiDockManager, "m_AllMethodsWindow", "All methods", 19, myAllMethodsContainer);
		myAllMethodsContainer.Enter += new EventHandler(this.OnToolWindowEnter);
		myAllMethodsContainer.Name = "m_AllMethodsWindow";
		myAllObjectsWindow = new ToolWindow(mdiDockManager, "m_AllObjectsWindow", "All objects", 26, myAllObjectsContainer);
		myAllObjectsContainer.Enter += new EventHandler(this.OnToolWindowEnter);
		myAllObjectsContainer.Name = "m_AllObjectsWindow";
		myAllClassesWindow = new ToolWindow(mdiDockManager, "m_AllClassesWindow", "All classes", 22, myAllClassesContainer);
		myAllClassesContainer.Enter += new EventHandler(this.OnToolWindowEnter);
		myAllClassesContainer.Name = "m_AllClassesWindow";
		// The five result views open as tabbed documents; the panes created below are docked
		// instead.
		myAllObjectsWindow.State = ToolWindowState.TabbedDocument;
		myAllMethodsWindow.State = ToolWindowState.TabbedDocument;
		myAllClassesWindow.State = ToolWindowState.TabbedDocument;
		mySummaryWindow.State = ToolWindowState.TabbedDocument;
		myStartPageWindow.State = ToolWindowState.TabbedDocument;

		// Create call stack window
		myCallStackWindow = new ToolWindow(mdiDockManager, "m_CallstackWindow", "Call stack", 24, myCallStackContainer);
		// The call stack window is docked to the bottom first, and the editor and hierarchy
		// windows are attached as tabs to it, so the three share one bottom pane.
		myCallStackWindow.DockTo(mdiDockManager, DockOperationType.BottomOuter);
		myCallStackContainer.Enter += new EventHandler(this.OnToolWindowEnter);
		myCallStackContainer.Name = "m_CallstackWindow";

		// Create editor window
		myEditorWindow = new ToolWindow(mdiDockManager, "m_EditorWindow", "Source code", 15, myEditorContainer);
		myEditorWindow.DockTo(myCallStackWindow, DockOperationType.AttachAsTab);
		myEditorContainer.Enter += new EventHandler(this.OnToolWindowEnter);
		myEditorContainer.Name = "m_EditorWindow";

		// Create details window
		myHierarchyWindow = new ToolWindow(mdiDockManager, "m_DetailsWindow", "Hierarchy", 25, myDetailsContainer);
		myHierarchyWindow.DockTo(myCallStackWindow, DockOperationType.AttachAsTab);
		myDetailsContainer.Enter += new EventHandler(this.OnToolWindowEnter);
		myDetailsContainer.Name = "m_DetailsWindow";

		// Create explorer window
		myExplorerWindow = new ToolWindow(mdiDockManager, "m_ExplorerWindow", "Results", 27, myExplorerControl);
		// The results explorer sits on the right edge and starts auto-hidden.
		myExplorerWindow.DockTo(mdiDockManager, DockOperationType.RightOuter);
		myExplorerWindow.AutoHide();
		myExplorerControl.Enter += new EventHandler(this.OnToolWindowEnter);
		myExplorerControl.Name = "m_ExplorerWindow";

		// Registers the windows for ClearToolWindows and CloseTabWindowThatAreNotNeeded.
		myWindows.Add(myAllObjectsWindow);
		myWindows.Add(mySummaryWindow);
		myWindows.Add(myAllMethodsWindow);
		myWindows.Add(myAllClassesWindow);
		myWindows.Add(mySummaryWindow);
		myWindows.Add(myCallStackWindow);
		myWindows.Add(myExplorerWindow);
		myWindows.Add(myStartPageWindow);
		myWindows.Add(myEditorWindow);
		myWindows.Add(myHierarchyWindow);
	}

	/// <summary>
	/// Closes the results windows at shutdown and leaves the start page active before
	/// CloseProcedure saves the layout.
	/// </summary>
	private void CloseToolWindows()
	{
		myAllObjectsWindow.Close();
		myAllClassesWindow.Close();
		myAllMethodsWindow.Close();
		mySummaryWindow.Close();
		myExplorerWindow.Close();
		myEditorWindow.Close();
		myHierarchyWindow.Close();
		myCallStackWindow.Close();

		myStartPageWindow.Activate(true);
		m_CallStackWindowVisible = myCallStackWindow.Visible;
	}

	/// <summary>
	/// Remembers, per results set, which document tab was last entered, so ShowResultsView can
	/// bring it back when the set is shown again.
	/// </summary>
	private void OnToolWindowEnter(object sender, System.EventArgs e)
	{
		Control ctrl = (Control) sender;
		if (m_CurrentResults == null)
			return;
		ResultsViewState viewState =
			m_ResultsViewsByGuid[m_CurrentResults.Guid] as ResultsViewState;

		// Relies on the control's Name matching its tool window key; -1 means no window was found.
		int tabIndex = mdiDockManager.ToolWindows.IndexOf(ctrl.Name);
		// The explorer and docked windows are skipped, so only tabbed documents or floating
		// windows become the remembered index.
		if (tabIndex != -1 && ctrl.Name != "m_ExplorerWindow")
		{
			ToolWindow window = mdiDockManager.ToolWindows[tabIndex];
			if (window.State == ToolWindowState.TabbedDocument || window.State == ToolWindowState.Floating)
			{
				viewState.SetActiveWindowIndex(tabIndex);
			}
		}
	}

	/// <summary>
	/// Handles a selection in a memory view: shows the object in the hierarchy, call stack and
	/// source viewer and records it in the navigation history. A current results set with
	/// registered controls and view state is required.
	/// </summary>
	private void OnObjectSelected(object sender, System.EventArgs e)
	{
		ResultsViewState viewState = m_ResultsViewsByGuid[m_CurrentResults.Guid] as ResultsViewState;
		ObjectInfoEventArgs args = e as ObjectInfoEventArgs;
		ObjectInfoUI p = args.ObjectInfo();
		ResultsControls rc = m_ResultsControlsByGuid[m_CurrentResults.Guid] as ResultsControls;

		// The objects grid is refocused on the object only when args.HasChanged is false.
		if (!args.HasChanged)
			rc.IAllObjectsControl.SetFocusedObject(p.UniqueID);
		rc.IHierarchyControl.Display(p);
		rc.ICallStackControl.Display(p);

		SourceCodeViewer editor = rc.IEditorControl as SourceCodeViewer;
		editor.ShowObject(p);

		// The description serves as both history key and menu text; GetObjectInfo later reads the
		// object's unique ID from its last space-separated word, so Back and Forward depend on
		// descriptions ending with that ID.
		string newText = p.Description;
		// Selecting the same object again adds nothing; the menus are rebuilt before the current
		// key moves to the new entry.
		if (viewState.GetCurrentKey() != newText)
		{
			viewState.GetHistory().Add(newText, newText);
			UpdateNavigationMenus();
			viewState.SetCurrentKey(newText);
		}
	}

	/// <summary>
	/// Rebuilds both history dropdowns from the current results' history and enables each button
	/// only when its dropdown has entries; with no results both are disabled.
	/// </summary>
	private void UpdateNavigationMenus()
	{
		if (m_CurrentResults != null)
		{
			ResultsViewState viewState = m_ResultsViewsByGuid[m_CurrentResults.Guid] as ResultsViewState;
			RecentFileEntry[] backMenuHistory	 = viewState.GetHistory().GetBackEntries();
			RecentFileEntry[] forwardMenuHistory = viewState.GetHistory().GetForwardEntries();
			// Same image indexes as the All methods (19) and All objects (26) menu items, chosen
			// by results type.
			int imageIndex = 19;
			if (m_CurrentResults.Type == ProfilerResultsType.Memory)
				imageIndex = 26;

			m_BackMenu.ItemLinks.Clear();
			// Back entries are added newest first by walking the array backwards, yet entry i
			// still uses pre-made item i.
			for (int i = backMenuHistory.Length - 1; i >= 0; i--)
			{
				RecentFileEntry entry = backMenuHistory[i];
				BarButtonItem barButtonItem = m_BackHistoryItems[i];
				barButtonItem.ImageIndex	= imageIndex;
				barButtonItem.Tag			= entry;
				barButtonItem.Caption		= entry.Text;
				barButtonItem.Manager		= myBarManager;
				m_BackMenu.ItemLinks.Add(barButtonItem);
			}

			m_ForwardMenu.ItemLinks.Clear();
			// Forward entries keep their array order.
			for (int i = 0; i < forwardMenuHistory.Length; i++)
			{
				RecentFileEntry entry = forwardMenuHistory[i];
				BarButtonItem barButtonItem = m_ForwardHistoryItems[i];
				barButtonItem.ImageIndex	= imageIndex;
				barButtonItem.Tag			= entry;
				barButtonItem.Caption		= entry.Text;
				barButtonItem.Tag			= entry;
				barButtonItem.Manager		= myBarManager;
				m_ForwardMenu.ItemLinks.Add(barButtonItem);
			}

			m_BackButton.Enabled = m_BackMenu.ItemLinks.Count > 0;
			m_ForwardButton.Enabled = m_ForwardMenu.ItemLinks.Count > 0;
			return;
		}
		m_BackButton.Enabled = false;
		m_ForwardButton.Enabled = false;
	}

	/// <summary>
	/// Handles a method selection from a performance view: loads the method's source file into the
	/// editor, shows it in the hierarchy, focuses it in the all-methods grid and records it in
	/// history. The event args carry the method ID as Key.
	/// </summary>
	private void OnMethodSelected(object sender, System.EventArgs e)
	{
		ResultsViewState viewState = m_ResultsViewsByGuid[m_CurrentResults.Guid] as ResultsViewState;
		KeyedLineEventArgs args = (KeyedLineEventArgs)e;
		string methodID = args.Key;

		ResultsControls rc = m_ResultsControlsByGuid[m_CurrentResults.Guid] as ResultsControls;
		SourceCodeControl editor = rc.IEditorControl as SourceCodeControl;

		PerformanceResults pr = m_CurrentResults as PerformanceResults;
		// Results that are not PerformanceResults end here, and an unknown method ID below also
		// does nothing.
		if (pr == null) return;

		ProfiledMethod pm = pr.ProfiledMethods[methodID];
		if (pm != null)
		{
			string sourceFileName = pm.FullPath;
			ProfiledSourceFile pf = pr.GetSourceCode(sourceFileName);
			SourceMethodInfos sMI = pr.GetMethodsFromSourceFile(sourceFileName);
			editor.LoadSource(sourceFileName, pf, sMI, pm.FullyQualifiedName, methodID, args.Key);

			// The editor window is brought forward only for selections from the summary view, and
			// only when source method info was found.
			if (sMI != null && sender == (object)rc.ISummaryControl)
			{
				myEditorWindow.Activate();
			}

			rc.IHierarchyControl.Display(methodID);
			rc.IAllMethodsControl.SetFocusedObject(methodID);
			// Only a new method ID is pushed onto the history, with the method's full name as menu
			// text.
			if (viewState.GetCurrentKey() != methodID)
			{
				viewState.GetHistory().Add(methodID, pm.FullyQualifiedName);
				UpdateNavigationMenus();
				viewState.SetCurrentKey(methodID);
			}
		}
	}

	/// <summary>
	/// Jumps to the chosen history entry and replays its selection. The current key is set first,
	/// so the selection handler sees an unchanged key and does not push a duplicate entry.
	/// </summary>
	private void NavigateToEntry(RecentFileEntry entry)
	{
		ResultsViewState viewState = m_ResultsViewsByGuid[m_CurrentResults.Guid] as ResultsViewState;
		viewState.GetHistory().MoveTo(entry.Index);
		viewState.SetCurrentKey(entry.Key);
		UpdateNavigationMenus();
		if (m_CurrentResults.Type == ProfilerResultsType.Performance)
		{
			OnMethodSelected(this, new KeyedLineEventArgs(entry.Key));
			return;
		}
		OnObjectSelected(this, new ObjectInfoEventArgs(GetObjectInfo(entry.Key)));
	}

	/// <summary>
	/// Resolves a history key to an object by parsing the text after the last space as its unique
	/// ID. E.g. "Node 42" gives i = 4, s = "42" and ID 42; with no space the whole text is parsed.
	/// Non-numeric text throws from Convert.ToUInt64, and the current results must be
	/// MemoryResults.
	/// </summary>
	private ObjectInfoUI GetObjectInfo(string menuText)
	{
		int i = menuText.LastIndexOf(" ");
		string s = menuText.Substring(i + 1, menuText.Length - i - 1);
		ulong id = Convert.ToUInt64(s);
		ObjectInfoUI p = new ObjectInfoUI((m_CurrentResults as MemoryResults).Objects.GetFromUniqueID(id));

		return p;
	}
	#endregion

	#region Public member functions
	/// <summary>
	/// Same sequence as NavigateToEntry, stepping one entry back; the current key is updated before
	/// replaying so no new history entry is added.
	/// </summary>
	public void NavigateBack()
	{
		ResultsViewState viewState = m_ResultsViewsByGuid[m_CurrentResults.Guid] as ResultsViewState;
		viewState.GetHistory().GoBack();
		RecentFileEntry entry = viewState.GetHistory().GetCurrent();
		viewState.SetCurrentKey(entry.Key);
		UpdateNavigationMenus();

		if (m_CurrentResults.Type == ProfilerResultsType.Performance)
		{
			OnMethodSelected(this, new KeyedLineEventArgs(entry.Key));
			return;
		}
		OnObjectSelected(this, new ObjectInfoEventArgs(GetObjectInfo(entry.Key)));
	}

	/// <summary>
	/// Mirror of NavigateBack, stepping one entry forward.
	/// </summary>
	public void NavigateForward()
	{
		ResultsViewState viewState = m_ResultsViewsByGuid[m_CurrentResults.Guid] as ResultsViewState;
		viewState.GetHistory().GoForward();
		RecentFileEntry entry = viewState.GetHistory().GetCurrent();
		viewState.SetCurrentKey(entry.Key);
		UpdateNavigationMenus();

		if (m_CurrentResults.Type == ProfilerResultsType.Performance)
		{
			OnMethodSelected(this, new KeyedLineEventArgs(entry.Key));
			return;
		}
		OnObjectSelected(this, new ObjectInfoEventArgs(GetObjectInfo(entry.Key)));
	}
	#endregion

	#region Private member functions
	/// <summary>
	/// Copies the project's title text into the window caption.
	/// </summary>
	private void OnTitleChanged(object sender, System.EventArgs e)
	{
		Text = myProjMgr.TitleText;
	}

	/// <summary>
	/// Brings up the explorer, hierarchy and editor windows, activating the editor last.
	/// </summary>
	private void ActivateDetailWindows()
	{
		myExplorerWindow.Activate();
		myHierarchyWindow.Activate();
		myEditorWindow.Activate();
	}

	/// <summary>
	/// Do the tidy-up needed when the user is about to load a set of profiling results.
	/// The document windows are closed; they will be re-activated when the results are loaded.
	/// </summary>
	private void PrepareForNewResults()
	{
		// Resetting to -1 makes the next ShowResultsView treat the results as a type change and
		// rebuild the window arrangement.
		m_ProfilerModeBefore = -1;
		myEditorWindow.Close();
		myHierarchyWindow.Close();
		myAllMethodsWindow.Close();
		mySummaryWindow.Close();
		myAllClassesWindow.Close();
		myAllObjectsWindow.Close();
	}

	/// <summary>
	/// Reacts to a change of current results: builds views the first time a results set is seen,
	/// swaps them in and syncs the explorer, or, with no results left, returns the window to its
	/// start page state. Navigation, the View menu and results commands are refreshed in both
	/// cases.
	/// </summary>
	private void OnResultsChanged(object sender, System.EventArgs e)
	{
		// The previous type is taken before m_CurrentResults is replaced, because ShowResultsView
		// compares against it.
		if (m_CurrentResults != null)
			m_ProfilerModeBefore = (int)m_CurrentResults.Type;

		m_CurrentResults = myProjMgr.Results.Current;
		if (m_CurrentResults != null)
		{
			// The view state is created before AddResultsView, so it already exists if selection
			// handlers run while the views load.
			if (m_ResultsControlsByGuid[m_CurrentResults.Guid] == null)
			{
				m_ResultsViewsByGuid[m_CurrentResults.Guid] = new ResultsViewState();
				AddResultsView(m_CurrentResults);
			}

			ShowResultsView(m_CurrentResults);
			ResultsControls rc = m_ResultsControlsByGuid[m_CurrentResults.Guid] as ResultsControls;
			// The editor control is told whether the editor container is currently visible.
			rc.IEditorControl.SetVisibility(myEditorContainer.Visible);
			myExplorerControl.SelectedResultsChanged(m_CurrentResults);
		}
		else
		{
			// No results remain: the start page comes forward, results windows close, saved view
			// state is cleared and the containers release their controls.
			myStartPageWindow.Activate(true);
			PrepareForNewResults();
			AppSettings.ClearSavedState();
			ClearToolWindows();
			CloseTabWindowThatAreNotNeeded();

			// Collect garbage to make sure profiled application is not frozen when being shut down
			GC.Collect();
		}
		UpdateNavigationMenus();
		UpdateViewMenu();
		UpdateResultsCommands();
	}

	/// <summary>
	/// Detaches content from each tool window container so no window keeps showing a results
	/// control.
	/// </summary>
	private void ClearToolWindows()
	{
		foreach (ToolWindow x in myWindows)
		{
			ToolWindowContainerControl twcc = x.Container as ToolWindowContainerControl;
			if (twcc != null && twcc.Content != null)
			{
				twcc.Content = null;
			}
		}
	}

	/// <summary>
	/// Closes visible windows in the Docked state; tabbed documents and windows in other states
	/// stay open.
	/// </summary>
	private void CloseTabWindowThatAreNotNeeded()
	{
		foreach (ToolWindow item in myWindows)
		{
			if (item.Visible && item.State == ToolWindowState.Docked)
			{
				item.Close();
			}
		}
	}

	/// <summary>
	/// Rebuilds the View menu for the results type: performance gets Summary and All methods,
	/// memory gets Summary, All objects and All classes plus Call stack at the end. Nothing changes
	/// when no results are loaded.
	/// </summary>
	private void UpdateViewMenu()
	{
		if (m_CurrentResults == null)
			return;
		myViewMenu.ClearLinks();
		myViewMenu.AddItem(m_BackButton);
		myViewMenu.AddItem(m_ForwardButton);
		if (m_CurrentResults.Type == ProfilerResultsType.Performance)
		{
			myViewMenu.AddItem(barButtonItemSummary);
			myViewMenu.AddItem(barButtonItemAllMethods);
		}
		else
		{
			myViewMenu.AddItem(barButtonItemSummary);
			myViewMenu.AddItem(barButtonItemAllObjects);
			myViewMenu.AddItem(barButtonItemAllClasses);
		}
		myViewMenu.AddItem(barButtonItemStartPage);
		myViewMenu.AddItem(barButtonItemSourceCode);
		myViewMenu.AddItem(barButtonItemHierarchy);
		myViewMenu.AddItem(barButtonItemResults);

		if (m_CurrentResults.Type == ProfilerResultsType.Memory)
		{
			myViewMenu.AddItem(barButtonItemCallstack);
		}
	}

	/// <summary>
	/// Puts this results set's controls into the shared containers; controls the type lacks are
	/// null and set their container's Content to null. The window arrangement is rebuilt only when
	/// the type differs from m_ProfilerModeBefore, and the views' states are copied into
	/// AppSettings.
	/// </summary>
	private void ShowResultsView(IProfilerResults results)
	{
		ResultsControls rc = m_ResultsControlsByGuid[results.Guid] as ResultsControls;
		ResultsViewState viewState = m_ResultsViewsByGuid[results.Guid] as ResultsViewState;
		mySummaryContainer.Content = rc.ISummaryControl as Control;
		myDetailsContainer.Content = rc.IHierarchyControl as Control;
		myEditorContainer.Content = rc.IEditorControl as Control;
		myCallStackContainer.Content = rc.ICallStackControl as Control;
		myAllMethodsContainer.Content = rc.IAllMethodsControl as Control;
		myAllObjectsContainer.Content = rc.IAllObjectsControl as Control;
		myAllClassesContainer.Content = rc.IAllClassesControl as Control;

		// Leaving memory results records whether the call stack window was open, for restoring on
		// the next memory results.
		if (m_ProfilerModeBefore == (int)ProfilerResultsType.Memory)
		{
			m_CallStackWindowVisible = myCallStackWindow.Visible;
		}

		if (results is MemoryResults)
		{
			// Switching from one memory results set to another keeps the current arrangement; only
			// a change of type rearranges.
			if (m_ProfilerModeBefore != (int)ProfilerResultsType.Memory)
			{
				// The remembered tab is read before the Activate calls, since entering windows
				// goes through OnToolWindowEnter, which may overwrite it.
				int activeWindow = viewState.GetActiveWindowIndex();
				mySummaryWindow.Activate();
				myAllObjectsWindow.Activate();
				if (myAllObjectsWindow.State != ToolWindowState.TabbedDocument)
				{
					myAllObjectsWindow.State = ToolWindowState.TabbedDocument;
				}
				myAllClassesWindow.Activate();
				if (myAllClassesWindow.State != ToolWindowState.TabbedDocument)
				{
					myAllClassesWindow.State = ToolWindowState.TabbedDocument;
				}
				ActivateDetailWindows();
				if (m_CallStackWindowVisible)
				{
					myCallStackWindow.Activate();
				}
				// Memory results have no all-methods view, so its window is closed.
				myAllMethodsWindow.Close();
				mySummaryWindow.Activate();
				// -1 means no tab was remembered yet, so the summary stays in front; otherwise the
				// remembered tab index is activated.
				if (activeWindow != -1)
				{
					mdiDockManager.ToolWindows[activeWindow].Activate();
				}
				else
				{
					mySummaryWindow.Activate();
				}
			}
			AppSettings.SavedState = rc.IAllClassesControl.State;
			AppSettings.SavedTarget = rc.IAllObjectsControl.State;
			AppSettings.SavedFilter = rc.IHierarchyControl.State;
			return;
		}

		// Performance counterpart of the branch above: closes the memory-only windows, including
		// the call stack, and restores the remembered tab.
		if (m_ProfilerModeBefore != (int)ProfilerResultsType.Performance)
		{
			int activeWindow = viewState.GetActiveWindowIndex();
			mySummaryWindow.Activate();
			myAllMethodsWindow.Activate();
			ActivateDetailWindows();
			if (myAllMethodsWindow.State != ToolWindowState.TabbedDocument)
			{
				myAllMethodsWindow.State = ToolWindowState.TabbedDocument;
			}
			myAllObjectsWindow.Close();
			myAllClassesWindow.Close();
			myCallStackWindow.Close();
			mySummaryWindow.Activate();
			if (activeWindow != -1)
			{
				mdiDockManager.ToolWindows[activeWindow].Activate();
			}
			else
			{
				mySummaryWindow.Activate();
			}
		}
		AppSettings.SavedSession = rc.IAllMethodsControl.State;
		AppSettings.SavedOptions = rc.IHierarchyControl.State;
	}
	#endregion

	#region Public member functions
	/// <summary>
	/// Rebuilds the views of a results set: history is replaced with a fresh ResultsPlaceholder,
	/// the old controls are disposed and new ones created, and they are shown if this set is
	/// current. The previous key is then reselected and the dropdowns refreshed. A view state must
	/// exist for results.Guid and m_CurrentResults must be non-null.
	/// </summary>
	public void RemoveResults(IProfilerResults results)
	{
		ResultsViewState viewState = m_ResultsViewsByGuid[results.Guid] as ResultsViewState;
		viewState.SetHistory(new ResultsPlaceholder());
		string currentKey = viewState.GetCurrentKey();
		// Clearing the entry forces AddResultsView to build new controls. The old controls are
		// disposed first.
		DisposeResultsView(results.Guid);
		m_ResultsControlsByGuid[results.Guid] = null;
		AddResultsView(results);
		if (m_CurrentResults.Guid == results.Guid)
		{
			ShowResultsView(results);
		}
		if (currentKey != null)
		{
			KeyedLineEventArgs args = new KeyedLineEventArgs(currentKey);
			// OnMethodSelected is wrapped so a key that no longer resolves cannot stop the
			// rebuild; any exception is discarded.
			try
			{
				OnMethodSelected(this, args);
			}
			catch
			{
			}
		}
		UpdateNavigationMenus();
	}
	#endregion

	#region Private member functions
	/// <summary>
	/// Disposes each registered view set, clears saved view state and empties the controls table;
	/// entries in m_ResultsViewsByGuid are left in place.
	/// </summary>
	private void DisposeAllResultsViews()
	{
		foreach (Guid guid in m_ResultsControlsByGuid.Keys)
		{
			DisposeResultsView(guid);
		}
		AppSettings.ClearSavedState();
		m_ResultsControlsByGuid.Clear();
	}

	/// <summary>
	/// Unhooks and disposes one view set. A null call stack control marks a performance set,
	/// because AddResultsView creates a call stack only for memory results. Handlers are removed
	/// with new delegates, which works because delegates compare equal by target and method.
	/// </summary>
	private void DisposeResultsView(Guid guid)
	{
		ResultsControls rc = m_ResultsControlsByGuid[guid] as ResultsControls;
		if (rc != null)
		{
			if (rc.ICallStackControl == null)
			{
				PerfSummaryControl summary = rc.ISummaryControl as PerfSummaryControl;
				summary.Reset();
				summary.MethodSelected -= new EventHandler(this.OnMethodSelected);
				summary.Dispose();
				PerfAllMethodsControl allMethods = rc.IAllMethodsControl as PerfAllMethodsControl;
				allMethods.Reset();
				allMethods.MethodSelected -= new EventHandler(this.OnMethodSelected);
				allMethods.Dispose();
				SourceCodeControl editor = rc.IEditorControl as SourceCodeControl;
				editor.Reset();
				editor.MethodSelected -= new EventHandler(this.OnMethodSelected);
				editor.Dispose();
				PerfHierarchyControl hierarchy = rc.IHierarchyControl as PerfHierarchyControl;
				hierarchy.Reset();
				hierarchy.MethodSelected -= new EventHandler(this.OnMethodSelected);
				hierarchy.Dispose();
				return;
			}
			// Memory views unhook through their own removal methods; the classes, viewer and call
			// stack controls were never subscribed and are only reset and disposed.
			MemorySummaryControl memorySummary = rc.ISummaryControl as MemorySummaryControl;
			memorySummary.ObjectSelected -= new EventHandler(this.OnObjectSelected);
			memorySummary.Reset();
			memorySummary.Dispose();
			MemoryObjectsControl allObjects = rc.IAllObjectsControl as MemoryObjectsControl;
			allObjects.RemoveSelectionChanged(new EventHandler(this.OnObjectSelected));
			allObjects.Reset();
			allObjects.Dispose();
			MemoryClassesControl allClasses = rc.IAllClassesControl as MemoryClassesControl;
			allClasses.Reset();
			allClasses.Dispose();
			SourceCodeViewer viewer = rc.IEditorControl as SourceCodeViewer;
			viewer.Reset();
			viewer.Dispose();
			MemoryHierarchyControl memoryHierarchy = rc.IHierarchyControl as MemoryHierarchyControl;
			memoryHierarchy.RemoveNavigated(new EventHandler(this.OnObjectSelected));
			memoryHierarchy.Reset();
			memoryHierarchy.Dispose();
			MemoryCallStackControl callStack = rc.ICallStackControl as MemoryCallStackControl;
			callStack.Reset();
			callStack.Dispose();
		}
	}

	/// <summary>
	/// Creates the view controls for one results set. Performance results get summary, all-methods,
	/// source editor and hierarchy controls wired to OnMethodSelected; any other type gets memory
	/// summary, objects, classes, source viewer, hierarchy and call stack controls, with the
	/// selection sources wired to OnObjectSelected. Controls a type does not use stay null in
	/// ResultsControls.
	/// </summary>
	private void AddResultsView(IProfilerResults results)
	{
		IEditorControl editor;
		IHierarchyControl hierarchy;
		ICallStackControl callStack = null;
		ISummaryControl summary;
		IAllMethodsControl allMethods = null;
		IAllObjectsControl allObjects = null;
		IAllClassesControl allClasses = null;
		if (results.Type == ProfilerResultsType.Performance)
		{
			PerfSummaryControl perfSummary = new PerfSummaryControl();
			perfSummary.MethodSelected += new EventHandler(this.OnMethodSelected);
			summary = perfSummary;
			PerfAllMethodsControl perfAllMethods = new PerfAllMethodsControl();
			perfAllMethods.MethodSelected += new EventHandler(this.OnMethodSelected);
			allMethods = perfAllMethods;
			SourceCodeControl sourceCode = new SourceCodeControl();
			sourceCode.SessionGuid = results.SessionGuid;
			sourceCode.MethodSelected += new EventHandler(this.OnMethodSelected);
			sourceCode.SetVisibility(myEditorContainer.Visible);
			editor = sourceCode;
			PerfHierarchyControl perfHierarchy = new PerfHierarchyControl();
			perfHierarchy.MethodSelected += new EventHandler(this.OnMethodSelected);
			hierarchy = perfHierarchy;
		}
		else
		{
			MemorySummaryControl memorySummary = new MemorySummaryControl();
			memorySummary.ObjectSelected += new EventHandler(this.OnObjectSelected);
			summary = memorySummary;
			MemoryObjectsControl memoryObjects = new MemoryObjectsControl();
			memoryObjects.AddSelectionChanged(new EventHandler(this.OnObjectSelected));
			allObjects = memoryObjects;
			MemoryClassesControl memoryClasses = new MemoryClassesControl();
			allClasses = memoryClasses;
			SourceCodeViewer viewer = new SourceCodeViewer();
			viewer.ModuleId = results.SessionGuid;
			viewer.SetVisibility(myEditorContainer.Visible);
			editor = viewer;
			MemoryHierarchyControl memoryHierarchy = new MemoryHierarchyControl(results.RuntimeVersion);
			memoryHierarchy.AddNavigated(new EventHandler(this.OnObjectSelected));
			hierarchy = memoryHierarchy;
			MemoryCallStackControl memoryCallStack = new MemoryCallStackControl();
			callStack = memoryCallStack;
		}
		// Registered before loading, so any selection event raised by LoadResults or
		// ShowFirstEntry finds the controls in m_ResultsControlsByGuid.
		m_ResultsControlsByGuid[results.Guid] = new ResultsControls(summary, allMethods, allObjects, allClasses, hierarchy, editor, callStack);
		summary.LoadResults(results);
		if (allMethods != null)
		{
			allMethods.LoadResults(results);
		}
		if (allClasses != null)
		{
			allClasses.LoadResults(results);
		}
		if (allObjects != null)
		{
			allObjects.LoadResults(results);
		}
		// ShowFirstEntry runs after each grid has loaded.
		summary.ShowFirstEntry();
	}
	#endregion

	#region Public member functions
	/// <summary>
	/// Sets the profiling items to one value, ignoring session, type and license;
	/// UpdateProfilingCommands recomputes them one by one.
	/// </summary>
	public void SetProfilingControlsEnabled(bool enabled)
	{
		if (Thread.CurrentThread.Name != "MainThread")
		{
			this.Invoke(new MethodInvoker(() => SetProfilingControlsEnabled(enabled)));
			return;
		}

		myStopProfilingButton.Enabled = enabled;
		myLargeStopProfilingButton.Enabled = enabled;
		myGetSnapshotButton.Enabled = enabled;
		myLargeGetSnapshotButton.Enabled = enabled;
		myStartProfilingButton.Enabled = enabled;
		myLargeStartProfilingButton.Enabled = enabled;
		myDisableProfilerButton.Enabled = enabled;
		myLargeDisableProfilerButton.Enabled = enabled;
		myResetProfilerButton.Enabled = enabled;
		myLargeResetProfilerButton.Enabled = enabled;
		myWizardButton.Enabled = enabled;
		m_ForceGCButton.Enabled = enabled;
		m_ForceGCMenuButton.Enabled = enabled;
	}

	/// <summary>
	/// Shows a status message and picks a progress mode from its text. "Ready" or text starting
	/// with "Profiling" is replaced by GetStatusBarText and hides the progress bar and wait dialog;
	/// text starting with "Waiting" does the same but is shown as given; other text, e.g. "Loading
	/// results", opens the wait dialog with it and starts the animated progress bar. The argument
	/// must be a non-null string.
	/// </summary>
	public void SetStatusMessage(object message)
	{
		if (Thread.CurrentThread.Name != "MainThread")
		{
			this.Invoke(new UiInvokeHandler(SetStatusMessage), new object[] { message });
			return;
		}

		string statusText = (string)message;
		// Progress restarts from zero with each message.
		infoBarEditItem.EditValue = 0;
		if (statusText == "Ready" || statusText.StartsWith("Profiling"))
		{
			statusText = GetStatusBarText(statusText);
			infoBarEditItem.Visibility = BarItemVisibility.Never;
			this.HideWaitDialog();
			m_infoBarProgressTimer.Stop();
		}
		else if (statusText.StartsWith("Waiting"))
		{
			infoBarEditItem.Visibility = BarItemVisibility.Never;
			this.HideWaitDialog();
			m_infoBarProgressTimer.Stop();
		}
		else
		{
			ShowWaitDialog(statusText);
			infoBarEditItem.Visibility = BarItemVisibility.Always;
			m_infoBarProgressTimer.Start();
		}

		infoBarItem.Caption = statusText;
	}
	#endregion

	#region Private member functions
	/// <summary>
	/// Builds the idle or profiling caption: a paused state gives the waiting text; "Ready" becomes
	/// "Profiling &lt;project&gt;" or "Ready to profile &lt;project&gt;" depending on IsProfiling;
	/// any other caption becomes "Profiling &lt;project&gt;".
	/// </summary>
	private string GetStatusBarText(string previousCaption)
	{
		if (myProjMgr.IsPaused())
		{
			return "Waiting for connection...";
		}
		if (previousCaption == "Ready")
		{
			if (myProjMgr.IsProfiling)
			{
				return "Profiling " + ProfilerUtilities.DescribeProject(myProjMgr.Project);
			}
			return "Ready to profile " + ProfilerUtilities.DescribeProject(myProjMgr.Project);
		}
		return "Profiling " + ProfilerUtilities.DescribeProject(myProjMgr.Project);
	}

	/// <summary>
	/// Loading a saved layout replaces the tool windows, so each field is fetched again from the
	/// dock manager by the key given in CreateToolWindows.
	/// </summary>
	private void DockManager_ToolWindowLayoutLoaded(object sender, System.EventArgs e)
	{
		// Retrieve toolwindows
		myEditorWindow		= mdiDockManager.ToolWindows[mdiDockManager.ToolWindows.IndexOf("m_EditorWindow")];
		myHierarchyWindow	= mdiDockManager.ToolWindows[mdiDockManager.ToolWindows.IndexOf("m_DetailsWindow")];
		myExplorerWindow	= mdiDockManager.ToolWindows[mdiDockManager.ToolWindows.IndexOf("m_ExplorerWindow")];
		myStartPageWindow	= mdiDockManager.ToolWindows[mdiDockManager.ToolWindows.IndexOf("m_StartPageWindow")];
		myCallStackWindow	= mdiDockManager.ToolWindows[mdiDockManager.ToolWindows.IndexOf("m_CallstackWindow")];
		myAllObjectsWindow	= mdiDockManager.ToolWindows[mdiDockManager.ToolWindows.IndexOf("m_AllObjectsWindow")];
		myAllClassesWindow	= mdiDockManager.ToolWindows[mdiDockManager.ToolWindows.IndexOf("m_AllClassesWindow")];
		myAllMethodsWindow	= mdiDockManager.ToolWindows[mdiDockManager.ToolWindows.IndexOf("m_AllMethodsWindow")];
		mySummaryWindow		= mdiDockManager.ToolWindows[mdiDockManager.ToolWindows.IndexOf("m_SummaryWindow")];
	}

	/// <summary>
	/// Advances the progress bar in steps of 10 and wraps: 90 becomes 100, then 100 resets to 0 and
	/// at once becomes 10. At the 400 ms interval a cycle through the ten values takes four
	/// seconds.
	/// </summary>
	private void m_infoBarProgressTimer_Elapsed(object sender, ElapsedEventArgs e)
	{
		int prev = (int)infoBarEditItem.EditValue;

		if (prev == 100)
		{
			infoBarEditItem.EditValue = 0;
		}

		infoBarEditItem.EditValue	= (int)infoBarEditItem.EditValue + 10;
	}

	private void OnWindowTabToolTipDisplaying(object sender, TabbedMdiWindowEventArgs e)
	{
		// use the toolwindow's caption to set tooltip for document tabs
		e.TabbedMdiWindow.ToolTipText = e.TabbedMdiWindow.Text;
	}

	/// <summary>
	/// Passes the editor container's current visibility to whichever editor control it holds; an
	/// empty container is skipped.
	/// </summary>
	private void OnToolWindowLayoutChanged(object sender, System.EventArgs e)
	{
		if (myEditorContainer.Content != null)
		{
			IEditorControl ed = myEditorContainer.Content as IEditorControl;
			ed.SetVisibility(myEditorContainer.Visible);
		}
	}
	#endregion

	/// <summary>
	/// Exports the current results' grids: memory results write the classes and objects grids,
	/// others the all-methods grid. Failures are reported in a message box rather than thrown; the
	/// current results and their controls must exist.
	/// </summary>
	public void ExportResults()
	{
		ResultsControls rc = m_ResultsControlsByGuid[m_CurrentResults.Guid] as ResultsControls;
		if (m_CurrentResults.Type == ProfilerResultsType.Memory)
		{
			try
			{
				// ExportObjectsAndClasses saves its third grid as the objects file and its second as the classes file.
				ReportExporter.ExportObjectsAndClasses(m_CurrentResults, rc.IAllClassesControl.GridView, rc.IAllObjectsControl.GridView);
			}
			catch (Exception x)
			{
				MessageBox.Show("Unable to export ANTS Profiler memory data. " + x.Message, "ANTS Profiler", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		else
		{
			try
			{
				ReportExporter.ExportMethods(m_CurrentResults, rc.IAllMethodsControl.GridView);
			}
			catch (Exception x)
			{
				MessageBox.Show("Unable to export ANTS Profiler performance data. " + x.Message, "ANTS Profiler", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
	}

	#region Private member functions
	/// <summary>
	/// Opens the help topic for the main window and marks the request handled so it is not passed
	/// on.
	/// </summary>
	private void MainForm_HelpRequested(object sender, HelpEventArgs e)
	{
		HelpLauncher.ShowHelp(this, 4120);
		e.Handled = true;
	}

	/// <summary>
	/// Opens the forum address with the system's default handler; if Process.Start throws, the page
	/// is opened in an embedded BrowserHost instead.
	/// </summary>
	private void OnSupportForumClick(object sender, ItemClickEventArgs e)
	{
		try
		{
			Process.Start("http://www.contoso.example/ANTSProfiler/Forum/v3");
		}
		catch (Exception)
		{
			BrowserHost browser = new BrowserHost();
			browser.BringToFront();
			browser.Navigate2("http://www.contoso.example/ANTSProfiler/Forum/v3");
		}
	}
	#endregion

	/// <summary>
	/// Single-argument delegate the object-taking setters use to re-invoke themselves on the UI
	/// thread through Invoke.
	/// </summary>
	public delegate void UiInvokeHandler(object arg);
}
