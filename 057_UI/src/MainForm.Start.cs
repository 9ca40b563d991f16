using System;
using System.Collections;
using System.Threading;
using ActiproSoftware.UIStudio.Dock;
using DevExpress.XtraBars;
using ZalriLio.Profiler.UI;

internal sealed partial class MainForm
{
	// The Back and Forward menus each show at most this many history entries.
	private const int HistoryMenuLength = 10;

	/// <summary>
	/// The main window's constructor was in no file; written from what the form reads: the
	/// designer's controls, the panes that CreateToolWindows docks, the recent-file and history
	/// menu items, and the profiler state's events that its handlers answer.
	/// </summary>
	public MainForm()
	{
		InitializeComponent();

		myProjMgr = ProfilerState.GetInstance();
		myCommander = MainController.Instance;
		myWindows = new ArrayList();

		myEditorContainer = new ToolWindowContainerControl();
		myDetailsContainer = new ToolWindowContainerControl();
		myCallStackContainer = new ToolWindowContainerControl();
		mySummaryContainer = new ToolWindowContainerControl();
		myAllMethodsContainer = new ToolWindowContainerControl();
		myAllObjectsContainer = new ToolWindowContainerControl();
		myAllClassesContainer = new ToolWindowContainerControl();
		myStartPage = new StartPageControl();
		myExplorerControl = new ExplorerControl();

		myRecentFileButtons = new BarButtonItem[] { myBarButtonItemFile0, myBarButtonItemFile1, myBarButtonItemFile2, myBarButtonItemFile3 };
		m_BackHistoryItems = new BarButtonItem[HistoryMenuLength];
		m_ForwardHistoryItems = new BarButtonItem[HistoryMenuLength];
		for (int i = 0; i < HistoryMenuLength; i++)
		{
			m_BackHistoryItems[i] = new BarButtonItem();
			m_ForwardHistoryItems[i] = new BarButtonItem();
		}

		CreateToolWindows();
		// No results are shown yet (as after PrepareForNewResults), so the first results shown lay out their windows.
		m_ProfilerModeBefore = -1;

		myProjMgr.AddStateChanged(new EventHandler(this.OnTitleChanged));
		myProjMgr.AddProjectChanged(new EventHandler(this.OnTitleChanged));
		myProjMgr.Results.CurrentChanged += new EventHandler(this.OnResultsChanged);
		Text = myProjMgr.TitleText;
	}
}
