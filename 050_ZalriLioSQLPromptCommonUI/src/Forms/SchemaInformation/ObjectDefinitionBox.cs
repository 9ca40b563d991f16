/*
 * Shows a borderless popup form with details for one schema candidate: its create script, a
 * summary grid of columns or parameters, and its dependencies. A caller opens it with
 * ShowSchemaInformationForm, which chooses the tabs from the candidate's type, places the window
 * beside the given left and right edges and shows it without activating it.
 * MoveSchemaInformationForm keeps following the caller until the user drags the window, and
 * HideSchemaInformationForm saves the size to the UI options and cancels any pending work. Column
 * dependencies are computed on a BackgroundWorker guarded by _busyLock, while other objects ask
 * the dependency provider, whose callbacks are marshalled onto the UI thread. The selected tab
 * decides which content control is visible and what Copy puts on the clipboard.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLPrompt.CommonUI.Controls;
using ZalriLio.SQLPrompt.CommonUI.Controls.SpinnyThing;
using ZalriLio.SQLPrompt.CommonUI.Forms.CandidateList;
using ZalriLio.SQLPrompt.CommonUI.Forms.CandidateList.ToolTips;
using ZalriLio.SQLPrompt.CommonUI.Hooks;
using ZalriLio.SQLPrompt.CommonUI.ProductIntegration.DependencyTracker;
using ZalriLio.SQLPrompt.CommonUI.Resources;
using ZalriLio.SQLPrompt.CommonUI.Transparency;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.SQLPrompt.Format.Engine.Formatting.Options;
using ZalriLio.SQLPrompt.Format.Engine.Styles;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;
using ZalriLio.SQLPrompt.UsageReporting.UsageData;
using ZalriLio.SqlPrompt;
using ZalriLio.SqlPrompt.Core.Interop;
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Engine.ColumnDependencies;
using ZalriLio.SqlPrompt.Logging;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ICandidate = ZalriLio.SqlPrompt.Metadata.CandidateInterfaces.ICandidate;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.Utils;
using ZalriLio.SqlPrompt.Options.UI;
using ZalriLio.SqlPrompt.Shell.Api;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.SchemaInformation;

public class ObjectDefinitionBox : Form, ITransparentEnabledControl
{
	[StructLayout(LayoutKind.Sequential)]
	internal struct MINMAXINFO
	{
		public Point reserved;

		public Size maxSize;

		public Point maxPosition;

		public Size minTrackSize;

		public Size maxTrackSize;
	}

	/// <summary>
	/// Child control that paints its background as usual and then raises PaintBackground so the
	/// owner can draw over it; double buffering avoids flicker on the title row.
	/// </summary>
	private class DoubleBufferedDrawingControl : Control
	{
		public event PaintEventHandler PaintBackground;

		public DoubleBufferedDrawingControl()
		{
			base.DoubleBuffered = true;
			SetStyle(ControlStyles.SupportsTransparentBackColor, value: true);
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground(e);
			this.PaintBackground?.Invoke(this, e);
		}
	}

	private readonly IActiveStyleTracker _activeStyleTracker;

	private readonly UIOptions _uIOptions;

	private readonly IUIOptionsSaver _uiOptionsSaver;

	private readonly IntPtr _parentHwnd;

	/// <summary>
	/// True when the box opened on its own rather than at the user's request; only then may the
	/// "don't display" tip appear.
	/// </summary>
	private readonly bool _shownAutomatically;

	private readonly IConnectionFactory _connectionFactory;

	private readonly IDependenciesProvider _dependenciesProvider;

	private readonly IDependenciesAvailabilityChecker _dependenciesAvailabilityChecker;

	private readonly ILicensedFeatureWarningChecker _licensedFeatureWarningChecker;

	private readonly IUsageReporter _usageReporter = UsageReportingService.GetUsageReporter(true);

	private readonly MiniTab _sqlTabPage;

	private readonly MiniTab _summaryTabPage;

	private readonly MiniTab _dependencyTabPage;

	/// <summary>
	/// Guards _busy so that checking and setting it in SetDependenciesContent happen as one step
	/// against the completion handler.
	/// </summary>
	private readonly object _busyLock;

	/// <summary>
	/// 10pt font in the form's font family, used by DrawText for the title; bold variants are
	/// derived from it per draw.
	/// </summary>
	private readonly Font _candidateFont;

	private readonly Color _ownerColour;

	private bool _showingSchemaInformationForm;

	/// <summary>
	/// Set once the user drags the window and reset on each Show, so automatic moves from the
	/// caller stop overriding the user's placement.
	/// </summary>
	private bool _formMoved;

	private ICandidate? _candidate;

	/// <summary>
	/// Candidate whose provider dependencies were last loaded into _dependencyView; reselecting the
	/// tab for the same candidate reuses the view instead of fetching again.
	/// </summary>
	private ICandidate? _lastDependenciesCandidate;

	private bool _haveSummary;

	private bool _haveScript;

	/// <summary>
	/// True when the summary tab is the active content; it decides the initial tab and whether Copy
	/// on the summary tab copies anything.
	/// </summary>
	private bool _showingSummary;

	/// <summary>
	/// True while a column dependency calculation is running; it is read and written only under
	/// _busyLock.
	/// </summary>
	private bool _busy;

	/// <summary>
	/// Set when a request arrives while a calculation is running, so the completion handler starts
	/// one fresh run after the current one ends.
	/// </summary>
	private bool _dependenciesPending;

	private static readonly ILog _logger = LogService.GetLogger();

	/// <summary>
	/// Cancellation token for the running column calculation; it is null when none is running, and
	/// Hide uses it to abandon work.
	/// </summary>
	private CancelSignal? _cancel;

	/// <summary>
	/// One worker reused for every column calculation; its handlers are attached per run and
	/// detached on completion.
	/// </summary>
	private BackgroundWorker _backgroundWorker = new BackgroundWorker();

	private bool _mouseDown;

	/// <summary>
	/// Distance from the mouse to the window's top-left corner when the drag began, kept so the
	/// window moves without jumping.
	/// </summary>
	private int _mouseXOffset;

	private int _mouseYOffset;

	private IContainer components;

	private Toolbar _toolbar;

	private Panel mainPanel;

	private MiniTabSelector _tabs;

	private FlatButton _copyButton;

	private DoubleBufferedDrawingControl _candidateName;

	private FlatButton _closeButton;

	private ScriptPanel _sqlLabel;

	private DependenciesTreeView _dependencyView;

	private Label _dependenciesMessageLabel;

	private DataListView _summaryListView;

	private ToolTipTarget _dontDisplayTip;

	private SpinnyWidget _spinnyWidget;

	private ContextMenuStrip _contextMenuStrip;

	/// <summary>
	/// Explicit implementation for the transparency manager, reporting the form's own visibility.
	/// </summary>
	bool ITransparentEnabledControl.Visible => base.Visible;

	public ObjectDefinitionBox(FontManager? fontManager, IActiveStyleTracker activeStyleTracker, UIOptions uiOptions, IUIOptionsSaver uiOptionsSaver, IntPtr parentHwnd, bool shownAutomatically, IConnectionFactory connectionFactory, TransparencyManager transparencyManager, IDependenciesProvider dependenciesProvider, IDependenciesAvailabilityChecker dependenciesAvailabilityChecker, ILicensedFeatureWarningChecker licensedFeatureWarningChecker)
	{
		_activeStyleTracker = activeStyleTracker;
		// Only uiOptions is checked for null here; every later read of size and tab settings
		// depends on it.
		_uIOptions = uiOptions ?? throw new ArgumentNullException("uiOptions");
		_uiOptionsSaver = uiOptionsSaver;
		_parentHwnd = parentHwnd;
		_shownAutomatically = shownAutomatically;
		_connectionFactory = connectionFactory;
		_dependenciesProvider = dependenciesProvider;
		_dependenciesAvailabilityChecker = dependenciesAvailabilityChecker;
		_licensedFeatureWarningChecker = licensedFeatureWarningChecker;
		_busyLock = new object();
		_busy = false;
		InitializeComponent();
		transparencyManager.RegisterControls(this);
		_sqlTabPage = new MiniTab
		{
			Text = "Script"
		};
		_summaryTabPage = new MiniTab
		{
			Text = "Summary"
		};
		_dependencyTabPage = new MiniTab
		{
			Text = "Dependencies"
		};
		_tabs.Tabs.Add(_sqlTabPage);
		ScriptPanel sqlLabel = _sqlLabel;
		// The script panel uses the font manager's font when there is one, otherwise the form
		// font.
		sqlLabel.Font = fontManager?.GetFont() ?? base.Font;
		_candidateFont = new Font(base.Font.FontFamily, 10f);
		_ownerColour = SystemColors.ControlDark;
		// Creates the native window now so the Handle-based Native calls in Show, Move and Hide
		// work before the form has ever been shown.
		base.CreateHandle();
		WindowHooks.Instance.RegisterMouseWheelControl(this);
		_dontDisplayTip.Html = HtmlResources.DoNotDisplayObjectDefinitionTip;
		// Keeps the loading spinner centred whenever the client area is resized.
		base.ClientSizeChanged += delegate
		{
			SetSpinnyWidgetLocation();
		};
	}

	protected override void OnCreateControl()
	{
		// A zero handle means no owner; otherwise the parent is set as this window's owner through
		// the window long.
		if (_parentHwnd != IntPtr.Zero)
		{
			Native.SetWindowLong(base.Handle, GWL.GWL_HWNDPARENT, _parentHwnd);
		}
	}

	private void OnCloseButtonClicked(object sender, EventArgs e)
	{
		HideSchemaInformationForm();
	}

	/// <summary>
	/// Vertical centre of the title row in form coordinates; for a 28-pixel title at the top of the
	/// form this gives about 14 plus the toolbar offset.
	/// </summary>
	public int TitleCentreOffset => _candidateName.GetFormPoint(new Point(0, _candidateName.Height / 2)).Y;

	public bool HaveInformationForInCandidateList(ICandidate candidate)
	{
		return ShowObjectDefinitionBoxCheck.HaveInformationForInCandidateList(candidate);
	}

	public bool HaveInformationForInTooltip(ICandidate candidate)
	{
		return ShowObjectDefinitionBoxCheck.HaveInformationForInTooltip(candidate);
	}

	public void ShowSchemaInformationForm(ICandidate candidate, int left, int right, int y)
	{
		// Re-enabled on every show because a column dependency run disables Copy while it is
		// loading.
		_copyButton.Enabled = true;
		_candidate = candidate ?? throw new ArgumentNullException("candidate");
		// Only candidates that carry a create script get a Script tab; the panel receives a
		// fetcher function and runs it itself rather than receiving the text.
		if (candidate is ICandidateWithCreateScript _)
		{
			Func<ScriptFetchResult> scriptFetcher = ScriptFetcher.GetScriptFetcher(_candidate);
			_sqlLabel.SetScript(scriptFetcher);
			_haveScript = true;
		}
		else
		{
			_haveScript = false;
		}
		// Note the argument order changes to y, left, right for the private overload.
		ShowSchemaInformationForm(candidate is IColumnCandidate, y, left, right);
	}

	private void ShowSchemaInformationForm(bool isColumnCandidate, int y, int left, int right)
	{
		// Restores the size the user last left the box at, which Hide saves to the UI options.
		base.Width = _uIOptions.SchemaPanelWidth;
		base.Height = _uIOptions.SchemaPanelHeight;
		// Keeps the bottom edge inside the working area; with a working height of 1040, a box
		// height of 300 and y of 900, y becomes 740.
		if (y + base.Height > Screen.GetWorkingArea(this).Height)
		{
			y = Screen.GetWorkingArea(this).Height - base.Height;
		}
		// Tabs are built before the move and show, so a column run's spinner and the chosen tab
		// are ready when the window appears.
		SetTabs(isColumnCandidate);
		_formMoved = false;
		MoveSchemaInformationFormEvenIfHidden(left, right, y);
		if (!_showingSchemaInformationForm)
		{
			// Shows the window without activating it, and only on the first show, so focus stays
			// in the caller's window.
			Native.ShowWindow(base.Handle, ShowWindowCmd.SW_SHOWNA);
		}
		_showingSchemaInformationForm = true;
		ShowToolTips();
	}

	/// <summary>
	/// Only one column dependency calculation runs at a time. A second call cancels the running one
	/// and is started again by the completion handler after it clears _busy in its finally block.
	/// </summary>
	private void SetDependenciesContent()
	{
		// Checking and setting _busy under the lock stops two runs from starting at once.
		lock (_busyLock)
		{
			if (_busy)
			{
				_cancel?.CancelOperation();
				_dependenciesPending = true;
				return;
			}
			_busy = true;
		}
		SetSpinnyWidgetLocation();
		_dependenciesMessageLabel.Visible = false;
		_dependencyView.Visible = false;
		_copyButton.Enabled = false;
		_cancel = new CancelSignal();
		// Handlers are added per run and removed in FwColumnDependencies; without the removal they
		// would pile up and fire several times per run.
		_backgroundWorker.DoWork += BwGetColumnDependencies;
		_backgroundWorker.RunWorkerCompleted += FwColumnDependencies;
		_backgroundWorker.RunWorkerAsync();
	}

	private void SetSpinnyWidgetLocation()
	{
		// Centres the 32-pixel spinner within mainPanel; for a 326 by 181 panel it lands at about
		// 147, 74.
		_spinnyWidget.Location = new Point(mainPanel.Width / 2 - _spinnyWidget.Width / 2, mainPanel.Height / 2 - _spinnyWidget.Width / 2);
	}

	private void BwGetColumnDependencies(object sender, DoWorkEventArgs e)
	{
		// Runs on the worker thread and is only started when _candidate is a column candidate, so
		// the cast holds at start time.
		IColumnCandidate column = (IColumnCandidate)_candidate;
		ColumnDependencyCalculator columnDependencyCalculator = new ColumnDependencyCalculator(_cancel, _connectionFactory);
		// ToList runs the whole calculation on the worker thread rather than lazily on the UI
		// thread.
		e.Result = columnDependencyCalculator.GetColumnDependencies(column.GetInnerMostColumn()).ToList();
	}

	private void FwColumnDependencies(object sender, RunWorkerCompletedEventArgs e)
	{
		try
		{
			ErrorReporterWithUI.Do(delegate
			{
				_backgroundWorker.DoWork -= BwGetColumnDependencies;
				_backgroundWorker.RunWorkerCompleted -= FwColumnDependencies;
				// A cancelled run leaves the view untouched; the finally block then frees the busy
				// flag and starts any pending request.
				if (_cancel != null)
				{
					if (_cancel.Cancelled)
					{
						_cancel = null;
						return;
					}
					_cancel = null;
				}
				try
				{
					// Reading e.Result throws TargetInvocationException when DoWork threw, which
					// is why the errors are handled in the catch below.
					ICollection<Dependency> collection = (ICollection<Dependency>)e.Result;
					if (collection != null && collection.Any())
					{
						_dependencyView.Visible = true;
						_copyButton.Enabled = true;
						// A column only fills the second list passed to Populate; the first is
						// empty.
						_dependencyView.Populate(new Dependency[0], collection);
					}
					else
					{
						_dependenciesMessageLabel.Text = "There are no dependencies for this column";
						_dependenciesMessageLabel.Visible = true;
					}
				}
				catch (TargetInvocationException ex)
				{
					if (ex.InnerException is SqlException)
					{
						_logger.Warn(ex.InnerException, "Unable to obtain Column Dependencies");
						_dependenciesMessageLabel.Text = "An error occurred when trying to read column dependencies. This may have been caused by recent changes to: \r\n- login details\r\n- database online/offline status\r\n- column names";
						_dependenciesMessageLabel.Visible = true;
					}
					else if (ex.InnerException is ObjectNotInDatabaseException)
					{
						_logger.Warn(ex.InnerException, "Unable to obtain Column Dependencies");
						_dependenciesMessageLabel.Text = "An error occurred when trying to read column dependencies. SQL Prompt cannot read dependencies for:\r\n- system objects\r\n- columns that no longer exist in the database";
						_dependenciesMessageLabel.Visible = true;
					}
					else if (ex.InnerException is DalbeBexException)
					{
						_logger.Warn(ex.InnerException, "Unable to obtain Column Dependencies");
						_dependenciesMessageLabel.Text = "An error occurred when trying to read column dependencies; you may have insufficient permissions.";
						_dependenciesMessageLabel.Visible = true;
					}
					else if (!(ex.InnerException is OperationCanceledException))
					{
						throw ex.InnerException;
					}
				}
			});
		}
		finally
		{
			// Runs even when the UI work throws, so a failed run can never leave _busy stuck at
			// true.
			lock (_busyLock)
			{
				_busy = false;
				Monitor.Pulse(_busyLock);
			}
			if (_dependenciesPending)
			{
				_dependenciesPending = false;
				// The pending run is skipped if the box was hidden or now shows a non-column
				// candidate.
				if (_showingSchemaInformationForm && _candidate is IColumnCandidate)
				{
					SetDependenciesContent();
				}
			}
		}
	}

	private void SetTabs(bool isColumnCandidate)
	{
		// Column candidates get only the Dependencies tab, which starts its calculation at once.
		_tabs.Tabs.Clear();
		if (isColumnCandidate)
		{
			_tabs.Tabs.Add(_dependencyTabPage);
			_tabs.SelectedTab = _dependencyTabPage;
			SetDependenciesContent();
			return;
		}
		// FillColumnList must run first because _showingSummary depends on whether any summary
		// rows exist.
		_haveSummary = FillColumnList();
		// Summary wins if it exists and the user last chose it, or if there is no script: summary
		// plus script with the option off selects Script, summary without script selects Summary.
		_showingSummary = (_haveSummary && _uIOptions.SchemaPanelShowTable) || !_haveScript;
		if (_haveScript)
		{
			_tabs.Tabs.Add(_sqlTabPage);
		}
		if (_haveSummary)
		{
			_tabs.Tabs.Add(_summaryTabPage);
		}
		// The Dependencies tab also appears when the tracker is missing, so the tab can show the
		// install prompt.
		if (_licensedFeatureWarningChecker.ShouldShowDependencyTrackerNotInstalledWarning() || _dependenciesAvailabilityChecker.CanGetDependencies(_candidate))
		{
			_tabs.Tabs.Add(_dependencyTabPage);
		}
		_tabs.SelectedTab = (_showingSummary ? _summaryTabPage : _sqlTabPage);
	}

	public void MoveSchemaInformationForm(int left, int right, int y)
	{
		if (_showingSchemaInformationForm)
		{
			MoveSchemaInformationFormEvenIfHidden(left, right, y);
		}
	}

	private void MoveSchemaInformationFormEvenIfHidden(int left, int right, int y)
	{
		// Once the user has dragged the box it stays where they left it until the next Show.
		if (!_formMoved)
		{
			int x = left;
			Screen screen = Screen.FromPoint(new Point(left, y));
			// Opens at the left edge unless the box would overflow the screen there and fits when
			// right-aligned; for a screen from 0 to 1920, left 1800, right 1900 and width 340,
			// 2140 is off-screen but 1560 is on, so x becomes 1560.
			if (!screen.Bounds.Contains(left + base.Width, y) && screen.Bounds.Contains(right - base.Width, y))
			{
				x = right - base.Width;
			}
			Native.SetWindowPos(base.Handle, HWNDConstant.HWND_TOP, x, y, base.Width, base.Height, 17u);
			_dontDisplayTip.ResetToolTip();
		}
	}

	public void HideSchemaInformationForm()
	{
		// Repeated calls do nothing, so the size is saved only once per showing.
		if (_showingSchemaInformationForm)
		{
			_uIOptions.SchemaPanelWidth = base.Width;
			_uIOptions.SchemaPanelHeight = base.Height;
			_uiOptionsSaver.Save(_uIOptions);
			Native.ShowWindow(base.Handle, ShowWindowCmd.SW_HIDE);
			_showingSchemaInformationForm = false;
			ShowToolTips();
			// Abandons a running column calculation; its completion handler then sees the
			// cancellation and discards the result.
			if (_candidate is IColumnCandidate && _cancel != null)
			{
				_cancel.CancelOperation();
			}
			// Clearing the candidate makes a later pending re-run skip, because it checks for a
			// column candidate.
			_candidate = null;
		}
	}

	private void ShowToolTips()
	{
		// The tip can only show while the box is visible and the automatic-show option allows it.
		_dontDisplayTip.TipVisible = _showingSchemaInformationForm && AllowedToShowDontDisplayTip;
	}

	private bool AllowedToShowDontDisplayTip
	{
		get
		{
			// For a box the user opened on purpose the tip is never offered; the setter persists
			// the choice at once.
			if (_shownAutomatically)
			{
				return _uIOptions.ShowDontDisplayObjectDescriptionBoxTip;
			}
			return false;
		}
		set
		{
			_uIOptions.ShowDontDisplayObjectDescriptionBoxTip = value;
			_uiOptionsSaver.Save(_uIOptions);
		}
	}

	/// <summary>
	/// Fills the summary grid for a table-like candidate (name, type, nullability) or for a
	/// parameter holder (name, type, plus any return type); returns false when neither applies or
	/// no rows result.
	/// </summary>
	private bool FillColumnList()
	{
		_summaryListView.Rows.Clear();
		_summaryListView.Columns.Clear();
		if (_candidate is ITableDataType tableDataType)
		{
			int index = _summaryListView.Columns.Add("name", "Column Name");
			_summaryListView.Columns[index].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			index = _summaryListView.Columns.Add("type", "Data Type");
			_summaryListView.Columns[index].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
			index = _summaryListView.Columns.Add("nullable", "Nullability");
			_summaryListView.Columns[index].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
			// Columns are listed in table order; a missing data type shows as an empty cell.
			foreach (IColumnCandidate item in tableDataType.Columns.TableOrdered())
			{
				string name = item.Name;
				string value = ((item.DataType != null) ? TypeFormatter.FormatDataType(item) : string.Empty);
				string value2 = (item.IsNullable ? "null" : "not null");
				_summaryListView.Rows.Add(name, value, value2);
			}
		}
		else
		{
			if (!(_candidate is IParameterHolder parameterHolder))
			{
				return false;
			}
			int index2 = _summaryListView.Columns.Add("name", "Parameter Name");
			_summaryListView.Columns[index2].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			index2 = _summaryListView.Columns.Add("type", "Data Type");
			_summaryListView.Columns[index2].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			// Parameters are sorted by their declared order, not by name.
			foreach (IParameterCandidate item2 in from p in parameterHolder.Parameters
				orderby p.ParameterOrder
				select p)
			{
				string name2 = item2.Name;
				string value3 = ((item2.DataType != null) ? TypeFormatter.FormatDataType(item2) : string.Empty);
				_summaryListView.Rows.Add(name2, value3);
			}
			// The active formatting style sets the keyword casing, so "RETURNS" and "TABLE" match
			// the user's style.
			LayoutOptions layoutOptions = _activeStyleTracker.GetActiveStyle().LayoutOptions;
			FunctionInfo functionInfo = new FunctionInfo(_candidate);
			// A scalar return type gets one bold RETURNS row; otherwise a table result gets a bold
			// header followed by its columns.
			if (functionInfo.ReturnParameterTypeName != null)
			{
				string autoCasedCandidateName = AutoCasedNameProvider.GetAutoCasedCandidateName(null, "", "RETURNS", layoutOptions.ReservedKeywordsCasing);
				int index3 = _summaryListView.Rows.Add(autoCasedCandidateName, functionInfo.ReturnParameterTypeName);
				_summaryListView.Rows[index3].Cells[0].Style.Font = new Font(Font, FontStyle.Bold);
			}
			else if (functionInfo.ReturnColumns.Any())
			{
				string autoCasedCandidateName2 = AutoCasedNameProvider.GetAutoCasedCandidateName(null, "", "RETURNS", layoutOptions.ReservedKeywordsCasing);
				string autoCasedCandidateName3 = AutoCasedNameProvider.GetAutoCasedCandidateName(null, "", "TABLE", layoutOptions.BuiltInDataTypeCasing);
				int num = _summaryListView.Rows.Add(autoCasedCandidateName2 + " " + autoCasedCandidateName3, string.Empty);
				_summaryListView.Rows[num].Cells[0].Style.Font = new Font(Font, FontStyle.Bold);
				_summaryListView.Rows[num].Cells[1].Style.Font = new Font(Font, FontStyle.Bold);
				foreach (ICandidate returnColumn in functionInfo.ReturnColumns)
				{
					string name3 = returnColumn.Name;
					string value4 = ((returnColumn is IScalar scalar) ? TypeFormatter.FormatDataType(scalar) : string.Empty);
					num = _summaryListView.Rows.Add(name3, value4);
					// Indents each returned column under the header by the grid's default padding
					// plus 9 DPI-scaled pixels on the left.
					_summaryListView.Rows[num].Cells[0].Style.Padding += _summaryListView.DefaultCellStyle.Padding + new Padding(DrawingUtils.ScaleForDpi(9), 0, 0, 0);
				}
			}
		}
		// A table with no columns, or a holder with no parameters and no return, counts as no
		// summary.
		if (_summaryListView.Rows.Count == 0)
		{
			return false;
		}
		_summaryListView.SizeColumns();
		return true;
	}

	protected override void WndProc(ref Message m)
	{
		switch (m.Msg)
		{
		// With LParam 1 the box is hidden through HideSchemaInformationForm so the size is saved
		// and work cancelled; the message still goes to the base handler.
		case 24:
			if (m.LParam.ToInt32() == 1)
			{
				HideSchemaInformationForm();
			}
			base.WndProc(ref m);
			break;
		// Answers this message with 3 itself instead of passing it to the base handler.
		case 33:
			m.Result = new IntPtr(3);
			break;
		default:
			base.WndProc(ref m);
			break;
		}
	}

	private void _copy_Click(object? sender, EventArgs e)
	{
		ErrorReporterWithUI.Do(delegate
		{
			string copiedTab = string.Empty;
			// On the summary tab nothing is copied unless _showingSummary is set, and usage is
			// then reported with an empty copiedTab.
			if (_tabs.SelectedTab == _summaryTabPage)
			{
				if (_showingSummary)
				{
					_summaryListView.CopyToClipboard();
					copiedTab = "summaryPage";
				}
			}
			else if (_tabs.SelectedTab == _sqlTabPage)
			{
				_sqlLabel.CopyToClipboard();
				copiedTab = "sqlTabPage";
			}
			else if (_tabs.SelectedTab == _dependencyTabPage)
			{
				_dependencyView.CopyToClipboard();
				copiedTab = "_dependencyTabPage";
			}
			_usageReporter.ReportFeatureUsage("objectdefinitionbox.copytoclipboard.clicked", new PayloadItem("copiedTab", copiedTab));
		});
	}

	private void copyToolStripMenuItem_Click(object? sender, EventArgs e)
	{
		ErrorReporterWithUI.Do(delegate
		{
			// The grid's context menu Copy takes the same path as the toolbar button.
			_copy_Click(sender, e);
		});
	}

	/// <summary>
	/// Draws text at offset inside rect, cutting it with an ellipsis if it does not fit, then moves
	/// offset on by the text's full measured width, not the cut width.
	/// </summary>
	private void DrawText(string text, Color colour, bool bold, ref int offset, Rectangle rect, PaintEventArgs e)
	{
		Graphics graphics = e.Graphics;
		Font candidateFont = _candidateFont;
		if (bold)
		{
			// The bold font is made per call and disposed below; the shared _candidateFont is
			// never disposed here.
			candidateFont = new Font(candidateFont, FontStyle.Bold);
		}
		Size textSize = TextRenderer.MeasureText(graphics, text, candidateFont, new Size(int.MaxValue, int.MaxValue), TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
		Rectangle proposedBounds = rect - new PaddingEx(offset, 0, 0, 0);
		TextFormatFlags flags = TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding;
		text = TextDrawingUtils.AddEllipsis(graphics, text, candidateFont, proposedBounds.Size, flags);
		TextRenderer.DrawText(graphics, text, candidateFont, proposedBounds, colour, flags);
		if (bold)
		{
			candidateFont.Dispose();
		}
		offset += textSize.Width;
	}

	private void _candidateName_Paint(object sender, PaintEventArgs e)
	{
		if (!_showingSchemaInformationForm)
		{
			return;
		}
		Rectangle clientRectangle = _candidateName.ClientRectangle;
		int num = 0;
		// The object-type icon, when there is one, sits in a cell 12 DPI-scaled pixels wider than
		// the image, centred at 16 by 16.
		Image objectTypeImage = ImageUtils.GetObjectTypeImage(_candidate);
		if (objectTypeImage != null)
		{
			Rectangle rectangle = new Rectangle(num, 0, objectTypeImage.Width + DrawingUtils.ScaleForDpi(12), clientRectangle.Height);
			Rectangle bounds = DrawingUtils.CentredRectangle(rectangle, DrawingUtils.ScaleForDpi(new Size(16, 16)));
			e.Graphics.DrawImage(objectTypeImage, bounds);
			num += rectangle.Width;
		}
		StringBuilder stringBuilder = new StringBuilder();
		ICandidate candidate = _candidate;
		// Builds the owner path by walking owners up to and including the schema; for a column in
		// table Orders of schema sales this gives "sales.Orders." in the owner colour.
		while (candidate.HasOwner && !(candidate is ISchemaCandidate))
		{
			stringBuilder.Insert(0, ".");
			stringBuilder.Insert(0, candidate.OwnerCandidate.Name);
			candidate = candidate.OwnerCandidate;
		}
		DrawText(stringBuilder.ToString(), _ownerColour, bold: false, ref num, clientRectangle, e);
		string text = string.Empty;
		// Table aliases show as "Orders AS o", where o is the candidate's own name, drawn in bold
		// after the owner path.
		if (_candidate is ITbvAliasCandidate { NameOfAliasedObject: var nameOfAliasedObject } && !string.IsNullOrEmpty(nameOfAliasedObject))
		{
			text = text + nameOfAliasedObject + " AS ";
		}
		text += _candidate.Name;
		DrawText(text, SystemColors.ControlText, bold: true, ref num, clientRectangle, e);
	}

	private void toolbar1_Paint(object sender, PaintEventArgs e)
	{
		// Draws a one-pixel separator along the toolbar's bottom edge.
		e.Graphics.DrawLine(SystemPens.ControlDark, _toolbar.ClientRectangle.Left, _toolbar.ClientRectangle.Bottom - 1, _toolbar.ClientRectangle.Right, _toolbar.ClientRectangle.Bottom - 1);
	}

	private void OnDependenciesSuccess(string json)
	{
		// The provider may call back on another thread; the call is repeated on the UI thread
		// before any control is touched.
		if (InvokeRequired)
		{
			Invoke((MethodInvoker)delegate
			{
				OnDependenciesSuccess(json);
			});
			return;
		}
		// Records which candidate this result belongs to, so the tab handler can reuse the view
		// later.
		_lastDependenciesCandidate = _candidate;
		DependencyTrackerInformation dependencyTrackerInformation = JsonConvert.DeserializeObject<DependencyTrackerInformation>(json);
		if (dependencyTrackerInformation != null && dependencyTrackerInformation.HasDependencies())
		{
			ICollection<Dependency> dependenciesUsedBy = CreateDependencies(dependencyTrackerInformation.UsedBy);
			ICollection<Dependency> dependenciesUsedBy2 = CreateDependencies(dependencyTrackerInformation.Uses);
			_dependencyView.Populate(dependenciesUsedBy, dependenciesUsedBy2);
			_dependencyView.Visible = true;
			_dependenciesMessageLabel.Visible = false;
			// Reports how many objects use and are used by this one, counting a missing list as 0.
			_usageReporter.ReportFeatureUsage("product-integration.dependencytracker.completed", new PayloadItem("toolbelt.essentials.feature", true), new PayloadItem("type", _candidate.ObjectType), new PayloadItem("usedBy", dependencyTrackerInformation.UsedBy?.Count ?? 0), new PayloadItem("uses", dependencyTrackerInformation.Uses?.Count ?? 0));
		}
		else
		{
			_dependenciesMessageLabel.Text = "No dependencies";
			_dependenciesMessageLabel.Visible = true;
		}
	}

	/// <summary>
	/// Converts tracker details into Dependency items, dropping types that ObjectTypeMapper cannot
	/// map and stripping brackets, so "[sales].[Orders]" becomes "sales.Orders".
	/// </summary>
	private static ICollection<Dependency> CreateDependencies(IEnumerable<DependencyDetail> dependenciesUsedBy)
	{
		List<Dependency> list = new List<Dependency>();
		foreach (DependencyDetail dependencyDetail in dependenciesUsedBy)
		{
			SqlPromptObjectType? sqlPromptObjectType = ObjectTypeMapper.Map(dependencyDetail.Type);
			if (sqlPromptObjectType.HasValue)
			{
				string name = dependencyDetail.Name.Replace("[", string.Empty).Replace("]", string.Empty);
				list.Add(new Dependency(name, sqlPromptObjectType.Value));
			}
		}
		return list;
	}

	private void OnDependenciesError()
	{
		if (InvokeRequired)
		{
			Invoke(new MethodInvoker(OnDependenciesError));
			return;
		}
		_dependenciesMessageLabel.Text = "Failed to load dependencies";
		_dependenciesMessageLabel.Visible = true;
		_usageReporter.ReportFeatureUsage("product-integration.dependencytracker.failed", new PayloadItem("toolbelt.essentials.feature", true), new PayloadItem("type", _candidate.ObjectType));
	}

	private void _tabs_SelectedTabChanged(object sender, EventArgs e)
	{
		if (_tabs.SelectedTab == _sqlTabPage)
		{
			_sqlLabel.Visible = true;
			_summaryListView.Visible = false;
			_dependencyView.Visible = false;
			_dependenciesMessageLabel.Visible = false;
		}
		else if (_tabs.SelectedTab == _summaryTabPage)
		{
			_sqlLabel.Visible = false;
			_summaryListView.Visible = true;
			_dependencyView.Visible = false;
			_dependenciesMessageLabel.Visible = false;
		}
		else if (_tabs.SelectedTab == _dependencyTabPage)
		{
			_sqlLabel.Visible = false;
			_summaryListView.Visible = false;
			// Column candidates are handled by SetDependenciesContent, so for them only the script
			// and summary controls are hidden here.
			if (!(_candidate is IColumnCandidate))
			{
				if (_licensedFeatureWarningChecker.ShouldShowDependencyTrackerNotInstalledWarning())
				{
					_dependenciesMessageLabel.Visible = true;
					_dependenciesMessageLabel.Text = "To see dependencies for this object, please install SQL Dependency Tracker.";
				}
				else if (_candidate.Equals(_lastDependenciesCandidate))
				{
					_dependencyView.Visible = true;
					_dependenciesMessageLabel.Visible = false;
				}
				else
				{
					_dependencyView.Visible = false;
					_dependenciesMessageLabel.Visible = true;
					_dependenciesMessageLabel.Text = "Loading dependencies...";
					// The result arrives later through OnDependenciesSuccess or
					// OnDependenciesError.
					_dependenciesProvider.GetDependencies(_candidate, OnDependenciesSuccess, OnDependenciesError);
				}
			}
		}
		// Saves the tab choice only when the user could actually pick between the summary and
		// another tab.
		if (_tabs.Tabs.Contains(_summaryTabPage) && _tabs.Tabs.Count > 1)
		{
			_showingSummary = _tabs.SelectedTab == _summaryTabPage;
			_uIOptions.SchemaPanelShowTable = _showingSummary;
		}
	}

	private void _dontDisplayTip_UserRequestedClose(object sender, EventArgs e)
	{
		AllowedToShowDontDisplayTip = false;
	}

	/// <summary>
	/// Returns true only when the script panel had a selection to copy, so the caller can fall back
	/// to its own copy otherwise.
	/// </summary>
	public bool HandleCopy()
	{
		if (_sqlLabel.HaveSelection)
		{
			_sqlLabel.CopyToClipboard();
			return true;
		}
		return false;
	}

	public bool HandleSelectAll()
	{
		// Select All applies only while the mouse is over the box, otherwise it is left to the
		// caller.
		if (base.ClientRectangle.Contains(PointToClient(Control.MousePosition)))
		{
			_sqlLabel.SelectAll();
			return true;
		}
		return false;
	}

	private void MouseDownEvent(object? sender, MouseEventArgs e)
	{
		_mouseDown = true;
		Point mousePosition = Control.MousePosition;
		// Stores the grab point relative to the window so MouseMoveEvent can keep it under the
		// cursor.
		_mouseXOffset = mousePosition.X - base.Left;
		_mouseYOffset = mousePosition.Y - base.Top;
	}

	private void MouseUpEvent(object? sender, MouseEventArgs e)
	{
		_mouseDown = false;
	}

	private void MouseMoveEvent(object? sender, MouseEventArgs e)
	{
		if (_mouseDown)
		{
			Point mousePosition = Control.MousePosition;
			// Moves the window with the grab offset kept and marks it as user-placed, so the
			// caller's moves no longer reposition it.
			Native.SetWindowPos(base.Handle, HWNDConstant.HWND_TOP, mousePosition.X - _mouseXOffset, mousePosition.Y - _mouseYOffset, 0, 0, 17u);
			_dontDisplayTip.ResetToolTip();
			_formMoved = true;
		}
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Builds the layout: a toolbar row with the title, close button, tabs and Copy, above a panel
	/// holding the stacked content controls, the spinner and two corner size grips. The title,
	/// toolbar tables and content panel all share the mouse handlers so the box can be dragged from
	/// any of them.
	/// </summary>
	private void InitializeComponent()
	{
		components = new Container();
		DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
		TableLayoutPanel tableLayoutPanel1 = new TableLayoutPanel();
		Panel panel2 = new Panel();
		mainPanel = new Panel();
		_dependenciesMessageLabel = new Label();
		_toolbar = new Toolbar();
		_dontDisplayTip = new ToolTipTarget();
		TableLayoutPanel tableLayoutPanel2 = new TableLayoutPanel();
		TableLayoutPanel tableLayoutPanel3 = new TableLayoutPanel();
		_tabs = new MiniTabSelector();
		_copyButton = new FlatButton();
		_candidateName = new DoubleBufferedDrawingControl();
		_closeButton = new FlatButton();
		_sqlLabel = new ScriptPanel();
		_dependencyView = new DependenciesTreeView();
		_summaryListView = new DataListView();
		_spinnyWidget = new SpinnyWidget();
		SizeGrip sizeGrip2 = new SizeGrip();
		SizeGrip sizeGrip1 = new SizeGrip();
		_contextMenuStrip = new ContextMenuStrip(components);
		ToolStripMenuItem copyToolStripMenuItem = new ToolStripMenuItem();
		tableLayoutPanel1.SuspendLayout();
		panel2.SuspendLayout();
		mainPanel.SuspendLayout();
		_toolbar.SuspendLayout();
		tableLayoutPanel2.SuspendLayout();
		tableLayoutPanel3.SuspendLayout();
		((ISupportInitialize)_summaryListView).BeginInit();
		_contextMenuStrip.SuspendLayout();
		SuspendLayout();
		tableLayoutPanel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		tableLayoutPanel1.BackColor = SystemColors.Window;
		tableLayoutPanel1.ColumnCount = 1;
		tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
		tableLayoutPanel1.Controls.Add(_toolbar, 0, 0);
		tableLayoutPanel1.Controls.Add(panel2, 0, 1);
		tableLayoutPanel1.Location = new Point(1, 1);
		tableLayoutPanel1.Name = "tableLayoutPanel1";
		tableLayoutPanel1.RowCount = 2;
		tableLayoutPanel1.RowStyles.Add(new RowStyle());
		tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
		tableLayoutPanel1.Size = new Size(338, 248);
		tableLayoutPanel1.TabIndex = 0;
		panel2.Controls.Add(mainPanel);
		panel2.Controls.Add(sizeGrip2);
		panel2.Controls.Add(sizeGrip1);
		panel2.Dock = DockStyle.Fill;
		panel2.Location = new Point(0, 55);
		panel2.Margin = new Padding(0);
		panel2.Name = "panel2";
		panel2.Size = new Size(338, 193);
		panel2.TabIndex = 1;
		panel2.MouseDown += MouseDownEvent;
		panel2.MouseMove += MouseMoveEvent;
		panel2.MouseUp += MouseUpEvent;
		mainPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		mainPanel.Controls.Add(_sqlLabel);
		mainPanel.Controls.Add(_dependencyView);
		mainPanel.Controls.Add(_dependenciesMessageLabel);
		mainPanel.Controls.Add(_summaryListView);
		mainPanel.Controls.Add(_spinnyWidget);
		mainPanel.Location = new Point(6, 6);
		mainPanel.Margin = new Padding(6);
		mainPanel.Name = "mainPanel";
		mainPanel.Size = new Size(326, 181);
		mainPanel.TabIndex = 7;
		_dependenciesMessageLabel.Dock = DockStyle.Fill;
		_dependenciesMessageLabel.Location = new Point(21, 4);
		_dependenciesMessageLabel.Margin = new Padding(4);
		_dependenciesMessageLabel.Name = "_dependenciesMessageLabel";
		_dependenciesMessageLabel.Size = new Size(286, 145);
		_dependenciesMessageLabel.TabIndex = 7;
		_dependenciesMessageLabel.TextAlign = ContentAlignment.MiddleCenter;
		_toolbar.AutoSize = true;
		_toolbar.Controls.Add(_dontDisplayTip);
		_toolbar.Controls.Add(tableLayoutPanel2);
		_toolbar.CornerRadius = 0f;
		_toolbar.Dock = DockStyle.Top;
		_toolbar.Invisible = false;
		_toolbar.Location = new Point(0, 0);
		_toolbar.Margin = new Padding(0);
		_toolbar.Name = "_toolbar";
		_toolbar.Size = new Size(338, 55);
		_toolbar.TabIndex = 0;
		_toolbar.Paint += toolbar1_Paint;
		_dontDisplayTip.BeakOffset = 30;
		_dontDisplayTip.Html = "<html><head><title></title></head><body width='0' height='0'></body></html>";
		_dontDisplayTip.Location = new Point(42, 4);
		_dontDisplayTip.Name = "_dontDisplayTip";
		_dontDisplayTip.Size = new Size(1, 1);
		_dontDisplayTip.TabIndex = 1;
		_dontDisplayTip.TipVisible = false;
		_dontDisplayTip.ToolTipStyle = BeakyManualToolTip.Style.DownwardsBeak;
		_dontDisplayTip.UserRequestedClose += _dontDisplayTip_UserRequestedClose;
		tableLayoutPanel2.AutoSize = true;
		tableLayoutPanel2.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		tableLayoutPanel2.BackColor = Color.Transparent;
		tableLayoutPanel2.ColumnCount = 2;
		tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
		tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle());
		tableLayoutPanel2.Controls.Add(tableLayoutPanel3, 0, 1);
		tableLayoutPanel2.Controls.Add(_candidateName, 0, 0);
		tableLayoutPanel2.Controls.Add(_closeButton, 1, 0);
		tableLayoutPanel2.Dock = DockStyle.Fill;
		tableLayoutPanel2.Location = new Point(0, 0);
		tableLayoutPanel2.Margin = new Padding(0);
		tableLayoutPanel2.Name = "tableLayoutPanel2";
		tableLayoutPanel2.RowCount = 2;
		tableLayoutPanel2.RowStyles.Add(new RowStyle());
		tableLayoutPanel2.RowStyles.Add(new RowStyle());
		tableLayoutPanel2.Size = new Size(338, 55);
		tableLayoutPanel2.TabIndex = 0;
		tableLayoutPanel2.MouseDown += MouseDownEvent;
		tableLayoutPanel2.MouseMove += MouseMoveEvent;
		tableLayoutPanel2.MouseUp += MouseUpEvent;
		tableLayoutPanel3.AutoSize = true;
		tableLayoutPanel3.ColumnCount = 2;
		tableLayoutPanel2.SetColumnSpan(tableLayoutPanel3, 2);
		tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
		tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle());
		tableLayoutPanel3.Controls.Add(_tabs, 0, 0);
		tableLayoutPanel3.Controls.Add(_copyButton, 1, 0);
		tableLayoutPanel3.Dock = DockStyle.Top;
		tableLayoutPanel3.Location = new Point(0, 28);
		tableLayoutPanel3.Margin = new Padding(0);
		tableLayoutPanel3.Name = "tableLayoutPanel3";
		tableLayoutPanel3.RowCount = 1;
		tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
		tableLayoutPanel3.Size = new Size(338, 27);
		tableLayoutPanel3.TabIndex = 1;
		tableLayoutPanel3.MouseDown += MouseDownEvent;
		tableLayoutPanel3.MouseMove += MouseMoveEvent;
		tableLayoutPanel3.MouseUp += MouseUpEvent;
		_tabs.BackColor = Color.Transparent;
		_tabs.Dock = DockStyle.Bottom;
		_tabs.Location = new Point(12, 4);
		_tabs.Margin = new Padding(12, 0, 0, 0);
		_tabs.Name = "_tabs";
		_tabs.SelectedTab = null;
		_tabs.SelectedTabIndex = -1;
		_tabs.Size = new Size(261, 23);
		_tabs.TabIndex = 0;
		_tabs.TabsBelow = false;
		_tabs.TabsOnRight = false;
		_tabs.Text = "miniTabSelector1";
		_tabs.SelectedTabChanged += _tabs_SelectedTabChanged;
		_tabs.MouseDown += MouseDownEvent;
		_tabs.MouseMove += MouseMoveEvent;
		_tabs.MouseUp += MouseUpEvent;
		_copyButton.Anchor = AnchorStyles.Right;
		_copyButton.AutoSize = true;
		_copyButton.Borderless = false;
		_copyButton.ButtonType = ButtonType.Button;
		_copyButton.Checked = false;
		_copyButton.CheckState = CheckState.Unchecked;
		_copyButton.DropDownMenu = null;
		_copyButton.Image = Images.Copy;
		_copyButton.ImageSize = new Size(16, 16);
		_copyButton.Location = new Point(276, 0);
		_copyButton.Margin = new Padding(3, 0, 3, 3);
		_copyButton.Name = "_copyButton";
		_copyButton.RaisedStyle = false;
		_copyButton.Size = new Size(59, 24);
		_copyButton.TabIndex = 1;
		_copyButton.Text = "Copy";
		_copyButton.Click += _copy_Click;
		_candidateName.Dock = DockStyle.Top;
		_candidateName.Location = new Point(0, 0);
		_candidateName.Margin = new Padding(0);
		_candidateName.Name = "_candidateName";
		_candidateName.Size = new Size(312, 28);
		_candidateName.TabIndex = 2;
		_candidateName.Paint += _candidateName_Paint;
		_candidateName.MouseDown += MouseDownEvent;
		_candidateName.MouseMove += MouseMoveEvent;
		_candidateName.MouseUp += MouseUpEvent;
		_closeButton.Anchor = AnchorStyles.Right;
		_closeButton.Borderless = false;
		_closeButton.ButtonType = ButtonType.Button;
		_closeButton.Checked = false;
		_closeButton.CheckState = CheckState.Unchecked;
		_closeButton.DropDownMenu = null;
		_closeButton.Font = new Font("Marlett", 10f);
		_closeButton.Image = null;
		_closeButton.ImageSize = new Size(16, 16);
		_closeButton.Location = new Point(315, 4);
		_closeButton.Name = "_closeButton";
		_closeButton.RaisedStyle = false;
		_closeButton.Size = new Size(20, 20);
		_closeButton.TabIndex = 3;
		_closeButton.Text = "r";
		_closeButton.Click += OnCloseButtonClicked;
		_sqlLabel.Dock = DockStyle.Fill;
		_sqlLabel.Location = new Point(21, 4);
		_sqlLabel.Margin = new Padding(4);
		_sqlLabel.Name = "_sqlLabel";
		_sqlLabel.Size = new Size(286, 145);
		_sqlLabel.TabIndex = 5;
		_dependencyView.Dock = DockStyle.Fill;
		_dependencyView.Location = new Point(21, 4);
		_dependencyView.Margin = new Padding(4);
		_dependencyView.Name = "_dependencyView";
		_dependencyView.ShowLines = false;
		_dependencyView.ShowPlusMinus = false;
		_dependencyView.ShowRootLines = false;
		_dependencyView.Size = new Size(286, 145);
		_summaryListView.Dock = DockStyle.Fill;
		_summaryListView.AllowUserToAddRows = false;
		_summaryListView.AllowUserToDeleteRows = false;
		_summaryListView.AllowUserToResizeColumns = false;
		_summaryListView.AllowUserToResizeRows = false;
		_summaryListView.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
		_summaryListView.BackgroundColor = SystemColors.Window;
		_summaryListView.BorderStyle = BorderStyle.Fixed3D;
		_summaryListView.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
		_summaryListView.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
		_summaryListView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
		_summaryListView.ContextMenuStrip = _contextMenuStrip;
		dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.TopLeft;
		dataGridViewCellStyle1.BackColor = SystemColors.Window;
		dataGridViewCellStyle1.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
		dataGridViewCellStyle1.ForeColor = SystemColors.WindowText;
		dataGridViewCellStyle1.Padding = new Padding(3, 2, 3, 2);
		dataGridViewCellStyle1.SelectionBackColor = SystemColors.Window;
		dataGridViewCellStyle1.SelectionForeColor = SystemColors.WindowText;
		dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
		_summaryListView.DefaultCellStyle = dataGridViewCellStyle1;
		_summaryListView.GridColor = SystemColors.Control;
		_summaryListView.Location = new Point(21, 157);
		_summaryListView.Margin = new Padding(4);
		_summaryListView.Name = "_summaryListView";
		_summaryListView.RowHeadersDefaultCellStyle = dataGridViewCellStyle1;
		_summaryListView.RowHeadersVisible = false;
		_summaryListView.ScrollBars = ScrollBars.Vertical;
		_summaryListView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
		_summaryListView.Size = new Size(228, 137);
		_summaryListView.StandardTab = true;
		_summaryListView.TabIndex = 6;
		_summaryListView.Visible = false;
		_spinnyWidget.AccessibleName = "Waiting";
		_spinnyWidget.BackColor = Color.Transparent;
		_spinnyWidget.Location = new Point(0, 0);
		_spinnyWidget.MaximumSize = new Size(32, 32);
		_spinnyWidget.MinimumSize = new Size(32, 32);
		_spinnyWidget.Name = "_spinnyWidget";
		_spinnyWidget.Size = new Size(32, 32);
		_spinnyWidget.TabIndex = 8;
		sizeGrip2.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
		sizeGrip2.BackColor = Color.Transparent;
		sizeGrip2.Location = new Point(-1, 178);
		sizeGrip2.Margin = new Padding(0);
		sizeGrip2.MinimumFormSize = new Size(0, 0);
		sizeGrip2.Name = "sizeGrip2";
		sizeGrip2.Size = new Size(16, 16);
		sizeGrip2.SizeGripPosition = SizeGripPosition.BottomLeft;
		sizeGrip2.TabIndex = 8;
		sizeGrip1.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
		sizeGrip1.BackColor = Color.Transparent;
		sizeGrip1.Location = new Point(323, 178);
		sizeGrip1.MinimumFormSize = new Size(0, 0);
		sizeGrip1.Name = "sizeGrip1";
		sizeGrip1.Size = new Size(16, 16);
		sizeGrip1.SizeGripPosition = SizeGripPosition.BottomRight;
		sizeGrip1.TabIndex = 7;
		_contextMenuStrip.Items.AddRange(new ToolStripItem[] { copyToolStripMenuItem });
		_contextMenuStrip.Name = "_contextMenuStrip";
		_contextMenuStrip.Size = new Size(153, 48);
		copyToolStripMenuItem.Image = Images.CopySmall;
		copyToolStripMenuItem.Name = "copyToolStripMenuItem";
		copyToolStripMenuItem.Size = new Size(152, 22);
		copyToolStripMenuItem.Text = "Copy";
		copyToolStripMenuItem.Click += copyToolStripMenuItem_Click;
		base.AutoScaleDimensions = new SizeF(96f, 96f);
		base.AutoScaleMode = AutoScaleMode.Dpi;
		BackColor = SystemColors.ControlDark;
		base.ClientSize = new Size(340, 250);
		base.Controls.Add(tableLayoutPanel1);
		Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
		base.FormBorderStyle = FormBorderStyle.None;
		MinimumSize = new Size(188, 142);
		base.Name = "ObjectDefinitionBox";
		base.ShowIcon = false;
		base.ShowInTaskbar = false;
		Text = "ObjectDefinitionBox";
		tableLayoutPanel1.ResumeLayout(false);
		tableLayoutPanel1.PerformLayout();
		panel2.ResumeLayout(false);
		mainPanel.ResumeLayout(false);
		_toolbar.ResumeLayout(false);
		_toolbar.PerformLayout();
		tableLayoutPanel2.ResumeLayout(false);
		tableLayoutPanel2.PerformLayout();
		tableLayoutPanel3.ResumeLayout(false);
		tableLayoutPanel3.PerformLayout();
		((ISupportInitialize)_summaryListView).EndInit();
		_contextMenuStrip.ResumeLayout(false);
		ResumeLayout(false);
	}
}
