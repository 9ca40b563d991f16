/*
 * Shows a borderless pop-up with details of one selected database object: its CREATE script, a
 * summary grid of columns or parameters, or, for a column, a tree of the objects that depend on
 * it. A caller first asks HaveInformationForInCandidateList or HaveInformationForInTooltip whether
 * there is anything to show. It then calls ShowSchemaInformationForm, which fills the tabs,
 * positions the window beside the given span and shows it without activating it. Column
 * dependencies are computed on a BackgroundWorker; a busy flag and a CancelSignal let a later show
 * or a hide supersede a running lookup. HideSchemaInformationForm saves the panel size when that
 * option is on and cancels any pending lookup.
 */
using log4net;
using ZalriLio.ColumnDependencies;
using ZalriLio.ScriptDomInterop.Format;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLPrompt.CommonUI.Controls;
using ZalriLio.SQLPrompt.CommonUI.Controls.SpinnyThing;
using ZalriLio.SQLPrompt.CommonUI.Forms.CandidateList;
using ZalriLio.SQLPrompt.CommonUI.Forms.CandidateList.ToolTips;
using ZalriLio.SQLPrompt.CommonUI.Hooks;
using ZalriLio.SQLPrompt.CommonUI.Properties;
using ZalriLio.SQLPrompt.CommonUI.Transparency;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;
using ZalriLio.SqlPrompt.Core.Interop;
using ZalriLio.SqlPrompt.Core.Logging;
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.Options;
using ZalriLio.SqlPrompt.Metadata.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.SchemaInformation
{
    public class ObjectDefinitionBox : Form, ITransparentEnabledControl
    {
        bool ITransparentEnabledControl.Visible => Visible;

        /// <summary>
        /// Header strip that the form paints itself. Double buffering makes each repaint draw
        /// off-screen first, and the transparent back colour lets the toolbar show through behind
        /// the name.
        /// </summary>
        private class DoubleBufferedDrawingControl : Control
        {
            public DoubleBufferedDrawingControl()
            {
                DoubleBuffered = true;
                SetStyle(ControlStyles.SupportsTransparentBackColor, value: true);
            }

            /// <summary>
            /// Raises PaintBackground only after the base background is drawn, so subscribers paint
            /// on top of it.
            /// </summary>
            protected override void OnPaintBackground(PaintEventArgs e)
            {
                base.OnPaintBackground(e);
                PaintBackground?.Invoke(this, e);
            }

            public event PaintEventHandler PaintBackground;
        }

        private static readonly ILog s_Logger = LogService.GetLogger(typeof(ObjectDefinitionBox));

        private readonly IUIOptions _uIOptions;

        private readonly IntPtr _parentHwnd;

        private readonly bool _shownAutomatically;

        private readonly IConnectionCreator _connectionCreator;

        private readonly MiniTab _sqlTabPage;

        private readonly MiniTab _summaryTabPage;

        private readonly MiniTab _dependencyTabPage;

        /// <summary>
        /// True between a Show and the next Hide. Move requests and header painting are ignored
        /// while it is false.
        /// </summary>
        private bool _showingSchemaInformationForm;

        /// <summary>
        /// Set when the user drags the window. Automatic repositioning is then skipped until the
        /// next ShowSchemaInformationForm clears the flag.
        /// </summary>
        private bool _formMoved;

        private ICandidate _candidate;

        private readonly BackgroundWorker _bW = new BackgroundWorker();

        private readonly Font _candidateFont;

        private readonly Color _ownerColour;

        private bool _haveSummary;

        private bool _haveScript;

        private bool _showingSummary;

        /// <summary>
        /// Guarded by _busyLock. It is true from the start of a dependency lookup until its
        /// completion handler's finally block runs, so only one lookup uses _bW at a time.
        /// </summary>
        private bool _busy;

        private readonly object _busyLock;

        private bool _mouseDown;

        private int _mouseXOffset;

        private int _mouseYOffset;

        /// <summary>
        /// Signal for the running dependency lookup. It is null when nothing is pending, and the
        /// completion handler clears it.
        /// </summary>
        private CancelSignal _cancel;

        private IContainer components;

        private TableLayoutPanel tableLayoutPanel1;

        private Toolbar toolbar1;

        private TableLayoutPanel tableLayoutPanel2;

        private MiniTabSelector _tabs;

        private TableLayoutPanel tableLayoutPanel3;

        private FlatButton _copyButton;

        private DoubleBufferedDrawingControl _candidateName;

        private Panel panel2;

        private FlatButton _closeButton;

        private ScriptPanel _sQLLabel;

        private DependenciesTreeView _dependencyView;

        private Label _viewDependenciesMessageLabel;

        private DataListView _listView;

        private Panel panel1;

        private SizeGrip sizeGrip2;

        private SizeGrip sizeGrip1;

        private ToolTipTarget _dontDisplayTip;

        private SpinnyWidget _spinnyWidget;

        private ContextMenuStrip _contextMenuStrip;

        /// <summary>
        /// Both uiOptions and connectionCreator are required. A zero parentHwnd leaves the window
        /// without an owner (see OnCreateControl).
        /// </summary>
        public ObjectDefinitionBox(IUIOptions uiOptions, IntPtr parentHwnd, bool shownAutomatically, IConnectionCreator connectionCreator)
        {
            if (uiOptions == null)
            {
                throw new ArgumentNullException("uiOptions");
            }
            if (connectionCreator == null)
            {
                throw new ArgumentNullException("connectionCreator");
            }
            _busyLock = new object();
            _busy = false;
            _uIOptions = uiOptions;
            _parentHwnd = parentHwnd;
            _shownAutomatically = shownAutomatically;
            _connectionCreator = connectionCreator;
            InitializeComponent();
            // Only the Script tab is added here. SetTabs rebuilds the tab set for each candidate
            // that is shown.
            TransparencyManager.RegisterControls(this);
            _sqlTabPage = new MiniTab
            {
                Text = "Script",
                Tag = null
            };
            _summaryTabPage = new MiniTab
            {
                Text = "Summary",
                Tag = null
            };
            _dependencyTabPage = new MiniTab
            {
                Text = "Dependencies",
                Tag = null
            };
            _tabs.Tabs.Add(_sqlTabPage);
            _sQLLabel.Dock = DockStyle.Fill;
            _dependencyView.Dock = DockStyle.Fill;
            _viewDependenciesMessageLabel.Dock = DockStyle.Fill;
            _listView.Dock = DockStyle.Fill;
            _listView.Visible = false;
            _candidateFont = new Font(Font.FontFamily, 10f);
            _ownerColour = SystemColors.ControlDark;
            // Forces the window handle to exist now, because the Native ShowWindow and
            // SetWindowPos calls in Show and Move need Handle before the form has ever been made
            // visible.
            CreateHandle();
            WindowHooks.Instance.RegisterMouseWheelControl(this);
            _dontDisplayTip.Html = Resources.SPT_IH_DontDisplayObjectDefinitionTip;
            ClientSizeChanged += ObjectDefinitionBox_ClientSizeChanged;
        }

        private void ObjectDefinitionBox_ClientSizeChanged(object sender, EventArgs e)
        {
            SetSpinnyWidgetLocation();
        }

        protected override void OnCreateControl()
        {
            // Makes the given window the owner of this form through the window-long parent slot,
            // rather than making it a WinForms child.
            if (_parentHwnd != IntPtr.Zero)
            {
                Native.SetWindowLong(Handle, GWL.GWL_HWNDPARENT, _parentHwnd);
            }
        }

        private void _closeButton_Click(object sender, EventArgs e)
        {
            HideSchemaInformationForm();
        }

        /// <summary>
        /// Records where the cursor is relative to the form's top-left corner, so that a drag keeps
        /// that grab point under the cursor.
        /// </summary>
        private void MouseDownEvent(object sender, MouseEventArgs e)
        {
            _mouseDown = true;
            Point mousePosition = Control.MousePosition;
            _mouseXOffset = mousePosition.X - Left;
            _mouseYOffset = mousePosition.Y - Top;
        }

        private void MouseUpEvent(object sender, MouseEventArgs e)
        {
            _mouseDown = false;
        }

        /// <summary>
        /// Moves the window to the cursor minus the stored offset. The 17u flag set is passed
        /// unchanged. Setting _formMoved stops the caller's later Move calls from snapping the
        /// window back.
        /// </summary>
        private void MouseMoveEvent(object sender, MouseEventArgs e)
        {
            if (_mouseDown)
            {
                Point mousePosition = Control.MousePosition;
                Native.SetWindowPos(Handle, HWNDConstant.HWND_TOP, mousePosition.X - _mouseXOffset, mousePosition.Y - _mouseYOffset, 0, 0, 17u);
                _dontDisplayTip.ResetToolTip();
                _formMoved = true;
            }
        }

        /// <summary>
        /// Vertical middle of the name strip, in form coordinates, found by converting the point
        /// (0, Height/2) of _candidateName.
        /// </summary>
        public int TitleCentreOffset => FormUtils.GetFormPoint(_candidateName, new Point(0, _candidateName.Height / 2)).Y;

        /// <summary>
        /// A scripted column is first unwrapped to its innermost column. A column qualifies only if
        /// it has an owner that is not a table-valued function or variable and not on a linked
        /// server, is not a system object, is not itself scripted, and its server is not SQL Azure.
        /// </summary>
        private static bool IsSupportedColumnCandidate(ICandidate candidate)
        {
            IColumnCandidate columnCandidate = (candidate is IScriptedColumnCandidate scriptedColumnCandidate) ? scriptedColumnCandidate.GetInnerMostColumn() : candidate as IColumnCandidate;
            if (columnCandidate == null)
            {
                return false;
            }
            if (columnCandidate.HasOwner)
            {
                if (IsOwnerTableValuedFunctionOrVariable(columnCandidate.OwnerCandidate) || IsLinkedServerCandidate(columnCandidate.OwnerCandidate) || IsSystemObject(columnCandidate) || IsColumnFromScript(columnCandidate))
                {
                    return false;
                }
                if (columnCandidate.GetServerVersion() == ServerVersion.SqlAzure)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        private static bool IsColumnFromScript(IColumnCandidate columnCandidate)
        {
            return columnCandidate is IScriptedColumnCandidate;
        }

        private static bool IsSystemObject(IColumnCandidate columnCandidate)
        {
            return columnCandidate.HasSystemObjectFlag;
        }

        /// <summary>
        /// Looks two levels up, from table to schema to database. The candidate counts as
        /// linked-server when that database candidate reports IsDatabaseOnServer as false. A
        /// shorter owner chain gives false.
        /// </summary>
        private static bool IsLinkedServerCandidate(ICandidate tableCandidate)
        {
            if (tableCandidate.HasOwner)
            {
                ICandidate ownerCandidate = tableCandidate.OwnerCandidate;
                if (ownerCandidate.HasOwner)
                {
                    return ownerCandidate.OwnerCandidate is IDatabaseCandidate { IsDatabaseOnServer: false };
                }
            }
            return false;
        }

        private static bool IsOwnerTableValuedFunctionOrVariable(ICandidate candidate)
        {
            if (candidate.ObjectType != SqlPromptObjectType.TableValuedFunction && candidate.ObjectType != SqlPromptObjectType.Variable && candidate.ObjectType != SqlPromptObjectType.TableValuedFunction_InlineTable)
            {
                return candidate.ObjectType == SqlPromptObjectType.VariableWithFields;
            }
            return true;
        }

        /// <summary>
        /// True for candidates with a create script, table types that have at least one column, and
        /// parameter holders with at least one parameter. Anything else gives false.
        /// </summary>
        public bool HaveInformationForInCandidateList(ICandidate candidate)
        {
            if (!(candidate is ICandidateWithCreateScript) && (!(candidate is ITableDataType tableDataType) || !tableDataType.Columns.Any()))
            {
                if (candidate is IParameterHolder parameterHolder)
                {
                    return parameterHolder.Parameters.Count > 0;
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Tooltips accept every supported column, which then gets a Dependencies tab, as well as
        /// everything the candidate list accepts.
        /// </summary>
        public bool HaveInformationForInTooltip(ICandidate candidate)
        {
            if (!IsSupportedColumnCandidate(candidate))
            {
                return HaveInformationForInCandidateList(candidate);
            }
            return true;
        }

        /// <summary>
        /// The script is not fetched here. The fetcher delegate is handed to the script panel,
        /// which runs it itself. _haveScript must be set before the private overload, because
        /// SetTabs reads it.
        /// </summary>
        public void ShowSchemaInformationForm(ICandidate candidate, int left, int right, int y)
        {
            _copyButton.Enabled = true;
            if (candidate == null)
            {
                throw new ArgumentNullException("candidate");
            }
            _candidate = candidate;
            if (_candidate is ICandidateWithCreateScript)
            {
                Func<ScriptFetchResult> scriptFetcher = ScriptFetcher.GetScriptFetcher(_candidate);
                _sQLLabel.SetScript(scriptFetcher);
                _haveScript = true;
            }
            else
            {
                _haveScript = false;
            }
            ShowSchemaInformationForm(candidate is IColumnCandidate, y, left, right);
        }

        private void ShowSchemaInformationForm(bool isColumnCandidate, int y, int left, int right)
        {
            // When sizes are kept between sessions, the saved width and height are applied before
            // clamping, so the clamp uses the final height.
            if (_uIOptions.CandidateListSaveSizeBetweenSessions)
            {
                base.Width = _uIOptions.SchemaPanelWidth;
                base.Height = _uIOptions.SchemaPanelHeight;
            }
            int height = Screen.GetWorkingArea(this).Height;
            // Keeps the bottom edge inside the working-area height. For example, with a working
            // height of 1040, a form height of 250 and y = 900, the sum 1150 exceeds 1040, so y
            // becomes 790.
            if (y + base.Height > height)
            {
                y = height - base.Height;
            }
            SetTabs(isColumnCandidate);
            _formMoved = false;
            MoveSchemaInformationFormEvenIfHidden(left, right, y);
            // SW_SHOWNA shows the window without taking focus from the editor. It is skipped when
            // the form is already visible.
            if (!_showingSchemaInformationForm)
            {
                Native.ShowWindow(base.Handle, ShowWindowCmd.SW_SHOWNA);
            }
            _showingSchemaInformationForm = true;
            ShowToolTips();
        }

        private void SetDependenciesContent()
        {
            // Waits for any earlier lookup to finish its completion handler before reusing _bW.
            lock (_busyLock)
            {
                while (_busy)
                {
                    // The completion handler runs on this thread, so messages are pumped while
                    // waiting for it to release the flag.
                    Monitor.Wait(_busyLock, 50);
                    Application.DoEvents();
                }
                _busy = true;
            }
            SetSpinnyWidgetLocation();
            _viewDependenciesMessageLabel.Visible = false;
            _dependencyView.Visible = false;
            _copyButton.Enabled = false;
            // A fresh signal for each lookup. HideSchemaInformationForm cancels this instance, and
            // the completion handler tests the same one.
            _cancel = new CancelSignal();
            // The handlers are attached for each run and detached again in FWColumnDependencies.
            // If the detach were skipped, the next run would invoke them twice.
            _bW.DoWork += BWGetColumnDependencies;
            _bW.RunWorkerCompleted += FWColumnDependencies;
            _bW.RunWorkerAsync();
        }

        private void SetSpinnyWidgetLocation()
        {
            // Centres the 32x32 spinner in panel1. Width is also used for the vertical offset,
            // which is correct only while the widget is square. For example, a 326x181 panel gives
            // (147, 74).
            _spinnyWidget.Location = new Point(panel1.Width / 2 - _spinnyWidget.Width / 2, panel1.Height / 2 - _spinnyWidget.Width / 2);
        }

        /// <summary>
        /// Runs on the worker thread. It reads _candidate and _cancel as they were when the run
        /// started, and whatever it throws reaches the completion handler through e.Result.
        /// </summary>
        private void BWGetColumnDependencies(object sender, DoWorkEventArgs e)
        {
            IColumnCandidate columnCandidate = (IColumnCandidate)_candidate;
            ColumnDependencyCalculator columnDependencyCalculator = new ColumnDependencyCalculator(_cancel, _connectionCreator);
            e.Result = columnDependencyCalculator.GetColumnDependencies(columnCandidate.GetInnerMostColumn());
        }

        /// <summary>
        /// Runs on the UI thread once the lookup finishes. The finally block always clears _busy
        /// and pulses the lock, even when ErrorReporter.Do rethrows, so a waiting
        /// SetDependenciesContent can proceed.
        /// </summary>
        private void FWColumnDependencies(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                ErrorReporter.Do(delegate
                {
                    _bW.DoWork -= BWGetColumnDependencies;
                    _bW.RunWorkerCompleted -= FWColumnDependencies;
                    CancelSignal cancel = _cancel;
                    if (cancel != null)
                    {
                        // A cancelled lookup only clears the signal. The UI stays as it is,
                        // because the box has been hidden or has moved on to another candidate.
                        if (cancel.Cancelled)
                        {
                            _cancel = null;
                            return;
                        }
                        _cancel = null;
                    }
                    try
                    {
                        // Reading Result rethrows any exception from the worker wrapped in a
                        // TargetInvocationException. That is why the catch below examines
                        // InnerException.
                        IEnumerable<ColumnDependency> enumerable = (IEnumerable<ColumnDependency>)e.Result;
                        // Both a null result and an empty sequence show the no-dependencies
                        // message.
                        if (enumerable == null)
                        {
                            SetUIWithNoDependencies();
                        }
                        else if (enumerable.Count() == 0)
                        {
                            SetUIWithNoDependencies();
                        }
                        else
                        {
                            _dependencyView.Visible = true;
                            _copyButton.Enabled = true;
                            _dependencyView.Populate(enumerable);
                        }
                    }
                    catch (TargetInvocationException ex)
                    {
                        if (ex.InnerException is SqlException)
                        {
                            s_Logger.Warn("Unable to obtain Column Dependencies", ex.InnerException);
                            SetUIWithSQLException();
                        }
                        else if (ex.InnerException is ObjectNotInDatabaseException)
                        {
                            s_Logger.Warn("Unable to obtain Column Dependencies", ex.InnerException);
                            SetUIWithObjectNotInDatabaseException();
                        }
                        else if (ex.InnerException is DalbeBexException)
                        {
                            s_Logger.Warn("Unable to obtain Column Dependencies", ex.InnerException);
                            SetUIWithDalbeBexException();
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
                lock (_busyLock)
                {
                    _busy = false;
                    Monitor.Pulse(_busyLock);
                }
            }
        }

        private void SetUIWithNoDependencies()
        {
            _viewDependenciesMessageLabel.Visible = true;
            _viewDependenciesMessageLabel.Text = UiStrings.NoDependenciesForGivenColumn;
        }

        private void SetUIWithSQLException()
        {
            _viewDependenciesMessageLabel.Visible = true;
            _viewDependenciesMessageLabel.Text = UiStrings.SQLExceptionCheckingColumnDependancies;
        }

        private void SetUIWithDalbeBexException()
        {
            _viewDependenciesMessageLabel.Visible = true;
            _viewDependenciesMessageLabel.Text = UiStrings.DalbeBexExceptionCheckingColumnDependancies;
        }

        private void SetUIWithObjectNotInDatabaseException()
        {
            _viewDependenciesMessageLabel.Visible = true;
            _viewDependenciesMessageLabel.Text = UiStrings.ObjectNotInDatabaseExceptionCheckingColumnDependancies;
        }

        /// <summary>
        /// A column gets only the Dependencies tab, and starting its lookup here is what loads the
        /// tab. Other candidates get Script first and Summary second, depending on what is
        /// available.
        /// </summary>
        private void SetTabs(bool isColumnCandidate)
        {
            _tabs.Tabs.Clear();
            if (isColumnCandidate)
            {
                _tabs.Tabs.Insert(0, _dependencyTabPage);
                _tabs.SelectedTab = _dependencyTabPage;
                SetDependenciesContent();
                return;
            }
            _haveSummary = FillColumnList();
            // Summary opens when it exists and the user last preferred it, or when there is no
            // script. For example, with a summary, a script and SchemaPanelShowTable false, the
            // result is false and Script is selected.
            _showingSummary = (_haveSummary && _uIOptions.SchemaPanelShowTable) || !_haveScript;
            if (_haveSummary)
            {
                _tabs.Tabs.Add(_summaryTabPage);
            }
            if (_haveScript)
            {
                _tabs.Tabs.Insert(0, _sqlTabPage);
            }
            _tabs.SelectedTab = (_showingSummary ? _summaryTabPage : _sqlTabPage);
        }

        /// <summary>
        /// Public moves are ignored while the box is hidden. The private variant is also used
        /// during Show, before the window is visible.
        /// </summary>
        public void MoveSchemaInformationForm(int left, int right, int y)
        {
            if (_showingSchemaInformationForm)
            {
                MoveSchemaInformationFormEvenIfHidden(left, right, y);
            }
        }

        private void MoveSchemaInformationFormEvenIfHidden(int left, int right, int y)
        {
            // The box goes at the left anchor. It flips so that its right edge meets `right` only
            // when the left placement runs off the screen and the flipped one fits. For example,
            // on a 1920-wide screen with left = 1800, width 340 and right = 1900, x becomes 1560.
            if (!_formMoved)
            {
                int x = left;
                Screen screen = Screen.FromPoint(new Point(left, y));
                if (!screen.Bounds.Contains(left + base.Width, y) && screen.Bounds.Contains(right - base.Width, y))
                {
                    x = right - base.Width;
                }
                Native.SetWindowPos(Handle, HWNDConstant.HWND_TOP, x, y, base.Width, base.Height, 17u);
                // The tip balloon is anchored to this window, so it is re-placed after every move.
                _dontDisplayTip.ResetToolTip();
            }
        }

        /// <summary>
        /// Hiding twice has no effect. The saved size is taken from the current bounds, so user
        /// resizing persists.
        /// </summary>
        public void HideSchemaInformationForm()
        {
            if (_showingSchemaInformationForm)
            {
                if (_uIOptions.CandidateListSaveSizeBetweenSessions)
                {
                    _uIOptions.SchemaPanelWidth = base.Width;
                    _uIOptions.SchemaPanelHeight = base.Height;
                    _uIOptions.SaveOptions();
                }
                Native.ShowWindow(base.Handle, ShowWindowCmd.SW_HIDE);
                _showingSchemaInformationForm = false;
                ShowToolTips();
                // Cancels an in-flight dependency lookup so that its result is discarded when it
                // completes.
                if (_candidate is IColumnCandidate && _cancel != null)
                {
                    _cancel.CancelOperation();
                }
                _candidate = null;
            }
        }

        private void ShowToolTips()
        {
            if (_showingSchemaInformationForm)
            {
                _dontDisplayTip.TipVisible = AllowedToShowDontDisplayTip;
            }
            else
            {
                _dontDisplayTip.TipVisible = false;
            }
        }

        /// <summary>
        /// The tip is offered only when the box opened automatically and the user has not dismissed
        /// it. Setting the property saves the choice at once.
        /// </summary>
        private bool AllowedToShowDontDisplayTip
        {
            get
            {
                if (_shownAutomatically)
                {
                    return _uIOptions.ShowDontDisplayObjectDescriptionBoxTip;
                }
                return false;
            }
            set
            {
                _uIOptions.ShowDontDisplayObjectDescriptionBoxTip = value;
                _uIOptions.SaveOptions();
            }
        }

        /// <summary>
        /// Rebuilds the grid from scratch and returns whether it has any rows. SetTabs uses that
        /// result to decide whether to add the Summary tab.
        /// </summary>
        private bool FillColumnList()
        {
            _listView.Rows.Clear();
            _listView.Columns.Clear();
            if (_candidate is ITableDataType tableDataType)
            {
                int index = _listView.Columns.Add("name", "Column Name");
                _listView.Columns[index].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                index = _listView.Columns.Add("type", "Data Type");
                _listView.Columns[index].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                index = _listView.Columns.Add("nullable", "Nullability");
                _listView.Columns[index].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                // Columns are listed in the table's own order. A missing data type gives an empty
                // type cell.
                foreach (IColumnCandidate item in tableDataType.Columns.TableOrdered())
                {
                    string name = item.Name;
                    string text = (item.DataType != null) ? TypeFormatter.FormatDataType(item) : string.Empty;
                    string text2 = item.IsNullable ? "null" : "not null";
                    _listView.Rows.Add(name, text, text2);
                }
            }
            else if (_candidate is IParameterHolder parameterHolder)
            {
                int index = _listView.Columns.Add("name", "Parameter Name");
                _listView.Columns[index].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                index = _listView.Columns.Add("type", "Data Type");
                _listView.Columns[index].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                // Parameters are sorted by ParameterOrder, because the collection order is not
                // relied on.
                foreach (IParameterCandidate item2 in parameterHolder.Parameters.OrderBy((IParameterCandidate p) => p.ParameterOrder))
                {
                    string name2 = item2.Name;
                    string text3 = (item2.DataType != null) ? TypeFormatter.FormatDataType(item2) : string.Empty;
                    _listView.Rows.Add(name2, text3);
                }
                // Uses the active formatter style so that RETURNS and TABLE follow the user's
                // casing settings for keywords and built-in types.
                ISharedLayoutOptions sharedOptions = new FormatterFactory().CreateFormatter().GetSharedOptions(_uIOptions.FormatterActiveStyleName);
                FunctionInfo functionInfo = new FunctionInfo(_candidate);
                // A scalar return type becomes a single bold RETURNS row. Otherwise,
                // table-returning functions get a bold RETURNS TABLE row followed by their
                // columns.
                if (functionInfo.ReturnParameterTypeName != null)
                {
                    string autoCasedCandidateName = AutoCasedNameProvider.GetAutoCasedCandidateName(null, "", "RETURNS", sharedOptions.ReservedWordsCasing);
                    int index2 = _listView.Rows.Add(autoCasedCandidateName, functionInfo.ReturnParameterTypeName);
                    _listView.Rows[index2].Cells[0].Style.Font = new Font(Font, FontStyle.Bold);
                }
                else if (functionInfo.ReturnColumns.Any())
                {
                    string autoCasedCandidateName2 = AutoCasedNameProvider.GetAutoCasedCandidateName(null, "", "RETURNS", sharedOptions.ReservedWordsCasing);
                    string autoCasedCandidateName3 = AutoCasedNameProvider.GetAutoCasedCandidateName(null, "", "TABLE", sharedOptions.BuiltInDataTypeCasing);
                    int num = _listView.Rows.Add(autoCasedCandidateName2, autoCasedCandidateName3);
                    _listView.Rows[num].Cells[0].Style.Font = new Font(Font, FontStyle.Bold);
                    _listView.Rows[num].Cells[1].Style.Font = new Font(Font, FontStyle.Bold);
                    foreach (ICandidate returnColumn in functionInfo.ReturnColumns)
                    {
                        string name3 = returnColumn.Name;
                        string text4 = (returnColumn is IScalar scalar) ? TypeFormatter.FormatDataType(scalar) : string.Empty;
                        num = _listView.Rows.Add(name3, text4);
                        // Indents return-column names with a DPI-scaled 9 pixels added on top of
                        // the grid's default padding, so they read as children of the RETURNS
                        // TABLE row.
                        _listView.Rows[num].Cells[0].Style.Padding += _listView.DefaultCellStyle.Padding + new Padding(DrawingUtils.ScaleForDpi(9), 0, 0, 0);
                    }
                }
            }
            else
            {
                return false;
            }
            // A table type with no columns or a holder with no parameters still leaves the grid
            // empty, so the result is false.
            if (_listView.Rows.Count == 0)
            {
                return false;
            }
            _listView.SizeColumns();
            return true;
        }

        public void UpdateFont(Font f)
        {
            _sQLLabel.Font = f;
        }

        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                // When LParam is 1, the box is hidden through the normal path first, so the size
                // is saved and any lookup is cancelled, and then default processing continues.
                case 24:
                    if (m.LParam.ToInt32() == 1)
                    {
                        HideSchemaInformationForm();
                    }
                    base.WndProc(ref m);
                    break;
                // Message 33 is answered with 3, and the base handler is not called for it.
                case 33:
                    m.Result = new IntPtr(3);
                    break;
                default:
                    base.WndProc(ref m);
                    break;
            }
        }

        /// <summary>
        /// Copies from whichever view the selected tab shows. On the Summary tab, copying happens
        /// only while _showingSummary is true. Any tab other than Summary or Script falls through
        /// to the dependency tree.
        /// </summary>
        private void _copy_Click(object sender, EventArgs e)
        {
            ErrorReporter.Do(delegate
            {
                if (_tabs.SelectedTab == _summaryTabPage)
                {
                    if (_showingSummary)
                    {
                        _listView.CopyToClipboard();
                    }
                }
                else if (_tabs.SelectedTab == _sqlTabPage)
                {
                    _sQLLabel.CopyToClipboard();
                }
                else
                {
                    _dependencyView.CopyToClipboard();
                }
            });
        }

        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ErrorReporter.Do(delegate
            {
                _copy_Click(sender, e);
            });
        }

        /// <summary>
        /// Draws one text run starting at offset and advances offset by the run's full measured
        /// width, even when the drawn text was shortened with an ellipsis. A bold font is created
        /// per call and disposed at the end, while the shared font is kept.
        /// </summary>
        private void DrawText(string text, Color colour, bool bold, ref int offset, Rectangle rect, PaintEventArgs e)
        {
            Graphics graphics = e.Graphics;
            TextFormatFlags textFormatFlags = TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding;
            Font font = (bold ? new Font(_candidateFont, FontStyle.Bold) : _candidateFont);
            Size size = TextRenderer.MeasureText(graphics, text, font, new Size(int.MaxValue, int.MaxValue), textFormatFlags);
            // The target area is the whole rectangle reduced by a left padding of offset, so each
            // run starts where the previous one ended.
            Rectangle rectangle = rect - new PaddingEx(offset, 0, 0, 0);
            text = TextDrawingUtils.AddEllipsis(graphics, text, font, rectangle.Size, textFormatFlags);
            TextRenderer.DrawText(graphics, text, font, rectangle, colour, textFormatFlags);
            offset += size.Width;
            if (font != _candidateFont)
            {
                font.Dispose();
            }
        }

        /// <summary>
        /// Paints the type icon in a DPI-scaled 16x16 box centred in a cell 12 pixels wider than
        /// the image. It then paints the owner path in grey and the name in bold.
        /// </summary>
        private void _candidateName_Paint(object sender, PaintEventArgs e)
        {
            if (!_showingSchemaInformationForm)
            {
                return;
            }
            Rectangle clientRectangle = _candidateName.ClientRectangle;
            int offset = 0;
            Image objectTypeImage = ImageUtils.GetObjectTypeImage(_candidate);
            Rectangle rectangle = new Rectangle(offset, 0, objectTypeImage.Width + DrawingUtils.ScaleForDpi(12), clientRectangle.Height);
            Rectangle rectangle2 = DrawingUtils.CentredRectangle(rectangle, DrawingUtils.ScaleForDpi(new Size(16, 16)));
            e.Graphics.DrawImage(objectTypeImage, rectangle2);
            offset += rectangle.Width;
            ICandidate candidate = _candidate;
            StringBuilder stringBuilder = new StringBuilder();
            // Walks up the owners, prepending each owner's name and a dot, and stops at the
            // schema. For a column in table Orders in schema dbo, the path becomes "dbo.Orders.",
            // so the database name is left out.
            for (; candidate.HasOwner && !(candidate is ISchemaCandidate); candidate = candidate.OwnerCandidate)
            {
                stringBuilder.Insert(0, ".");
                stringBuilder.Insert(0, candidate.OwnerCandidate.Name);
            }
            DrawText(stringBuilder.ToString(), _ownerColour, bold: false, ref offset, clientRectangle, e);
            string text = string.Empty;
            // An alias of a table-valued object is shown as "Aliased AS alias".
            if (_candidate is ITBVAliasCandidate tBVAliasCandidate && !string.IsNullOrEmpty(tBVAliasCandidate.NameOfAliasedObject))
            {
                text = text + tBVAliasCandidate.NameOfAliasedObject + " AS ";
            }
            text += _candidate.Name;
            DrawText(text, SystemColors.ControlText, bold: true, ref offset, clientRectangle, e);
        }

        private void toolbar1_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.DrawLine(SystemPens.ControlDark, toolbar1.ClientRectangle.Left, toolbar1.ClientRectangle.Bottom - 1, toolbar1.ClientRectangle.Right, toolbar1.ClientRectangle.Bottom - 1);
        }

        /// <summary>
        /// Shows the view that matches the tab. Leaving the Dependencies tab also hides the
        /// dependency message label.
        /// </summary>
        private void _tabs_SelectedTabChanged(object sender, EventArgs e)
        {
            if (_tabs.SelectedTab == _dependencyTabPage)
            {
                _sQLLabel.Visible = false;
                _listView.Visible = false;
                _dependencyView.Visible = true;
            }
            else if (_tabs.SelectedTab == _sqlTabPage)
            {
                _sQLLabel.Visible = true;
                _listView.Visible = false;
                _dependencyView.Visible = false;
                _viewDependenciesMessageLabel.Visible = false;
            }
            else
            {
                _sQLLabel.Visible = false;
                _listView.Visible = true;
                _dependencyView.Visible = false;
                _viewDependenciesMessageLabel.Visible = false;
            }
            // The Summary-versus-Script preference is stored only when the Summary tab is present
            // alongside another tab. A lone tab is not treated as a user choice.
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
        /// Copies only when the script panel has a selection. Returning false lets the caller
        /// handle the copy itself.
        /// </summary>
        public bool HandleCopy()
        {
            if (_sQLLabel.HaveSelection)
            {
                _sQLLabel.CopyToClipboard();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Select-all applies to the script panel only when the cursor is over this window, which
        /// is checked in client coordinates.
        /// </summary>
        public bool HandleSelectAll()
        {
            if (IsCursorOverThis())
            {
                _sQLLabel.SelectAll();
                return true;
            }
            return false;
        }

        private bool IsCursorOverThis()
        {
            return ClientRectangle.Contains(PointToClient(Control.MousePosition));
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
        /// Builds the layout. The toolbar holds the name strip, the close button, the tabs and the
        /// Copy button, and the body panel stacks the script, tree, message, grid and spinner
        /// views. The header controls share the mouse handlers so that they act as drag handles,
        /// and the tree and grid share one Copy context menu.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this._viewDependenciesMessageLabel = new System.Windows.Forms.Label();
            this.toolbar1 = new ZalriLio.SQLPrompt.CommonUI.Forms.CandidateList.Toolbar();
            this._dontDisplayTip = new ZalriLio.SQLPrompt.CommonUI.Forms.CandidateList.ToolTips.ToolTipTarget();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this._tabs = new ZalriLio.SQLPrompt.CommonUI.Controls.MiniTabSelector();
            this._copyButton = new ZalriLio.SQLPrompt.CommonUI.Controls.FlatButton();
            this._candidateName = new ObjectDefinitionBox.DoubleBufferedDrawingControl();
            this._closeButton = new ZalriLio.SQLPrompt.CommonUI.Controls.FlatButton();
            this._sQLLabel = new ZalriLio.SQLPrompt.CommonUI.Forms.SchemaInformation.ScriptPanel();
            this._dependencyView = new ZalriLio.SQLPrompt.CommonUI.Controls.DependenciesTreeView();
            this._listView = new ZalriLio.SQLPrompt.CommonUI.Controls.DataListView();
            this._spinnyWidget = new ZalriLio.SQLPrompt.CommonUI.Controls.SpinnyThing.SpinnyWidget();
            this.sizeGrip2 = new ZalriLio.SQLPrompt.CommonUI.Controls.SizeGrip();
            this.sizeGrip1 = new ZalriLio.SQLPrompt.CommonUI.Controls.SizeGrip();
            this._contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.toolbar1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._listView)).BeginInit();
            this._contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.BackColor = System.Drawing.SystemColors.Window;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.toolbar1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel2, 0, 1);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(1, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(338, 248);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.panel1);
            this.panel2.Controls.Add(this.sizeGrip2);
            this.panel2.Controls.Add(this.sizeGrip1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 55);
            this.panel2.Margin = new System.Windows.Forms.Padding(0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(338, 193);
            this.panel2.TabIndex = 1;
            this.panel2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MouseDownEvent);
            this.panel2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MouseMoveEvent);
            this.panel2.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MouseUpEvent);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Controls.Add(this._sQLLabel);
            this.panel1.Controls.Add(this._dependencyView);
            this.panel1.Controls.Add(this._viewDependenciesMessageLabel);
            this.panel1.Controls.Add(this._listView);
            this.panel1.Controls.Add(this._spinnyWidget);
            this.panel1.Location = new System.Drawing.Point(6, 6);
            this.panel1.Margin = new System.Windows.Forms.Padding(6);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(326, 181);
            this.panel1.TabIndex = 7;
            // 
            // _viewDependenciesMessageLabel
            // 
            this._viewDependenciesMessageLabel.Location = new System.Drawing.Point(21, 4);
            this._viewDependenciesMessageLabel.Margin = new System.Windows.Forms.Padding(4);
            this._viewDependenciesMessageLabel.Name = "_viewDependenciesMessageLabel";
            this._viewDependenciesMessageLabel.Size = new System.Drawing.Size(286, 145);
            this._viewDependenciesMessageLabel.TabIndex = 7;
            this._viewDependenciesMessageLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // toolbar1
            // 
            this.toolbar1.AutoSize = true;
            this.toolbar1.Controls.Add(this._dontDisplayTip);
            this.toolbar1.Controls.Add(this.tableLayoutPanel2);
            this.toolbar1.CornerRadius = 0F;
            this.toolbar1.Dock = System.Windows.Forms.DockStyle.Top;
            this.toolbar1.Invisible = false;
            this.toolbar1.Location = new System.Drawing.Point(0, 0);
            this.toolbar1.Margin = new System.Windows.Forms.Padding(0);
            this.toolbar1.Name = "toolbar1";
            this.toolbar1.Size = new System.Drawing.Size(338, 55);
            this.toolbar1.TabIndex = 0;
            this.toolbar1.Paint += new System.Windows.Forms.PaintEventHandler(this.toolbar1_Paint);
            // 
            // _dontDisplayTip
            // 
            this._dontDisplayTip.BeakOffset = 30;
            this._dontDisplayTip.Html = "<html><head><title></title></head><body width=\'0\' height=\'0\'></body></html>";
            this._dontDisplayTip.Location = new System.Drawing.Point(42, 4);
            this._dontDisplayTip.Name = "_dontDisplayTip";
            this._dontDisplayTip.Size = new System.Drawing.Size(1, 1);
            this._dontDisplayTip.TabIndex = 1;
            this._dontDisplayTip.TipVisible = false;
            this._dontDisplayTip.ToolTipStyle = ZalriLio.SQLPrompt.CommonUI.Forms.CandidateList.ToolTips.BeakyManualToolTip.Style.DownwardsBeak;
            this._dontDisplayTip.UserRequestedClose += new System.EventHandler(this._dontDisplayTip_UserRequestedClose);
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.AutoSize = true;
            this.tableLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel2.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel3, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this._candidateName, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this._closeButton, 1, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 2;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.Size = new System.Drawing.Size(338, 55);
            this.tableLayoutPanel2.TabIndex = 0;
            this.tableLayoutPanel2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MouseDownEvent);
            this.tableLayoutPanel2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MouseMoveEvent);
            this.tableLayoutPanel2.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MouseUpEvent);
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.AutoSize = true;
            this.tableLayoutPanel3.ColumnCount = 2;
            this.tableLayoutPanel2.SetColumnSpan(this.tableLayoutPanel3, 2);
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel3.Controls.Add(this._tabs, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this._copyButton, 1, 0);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(0, 28);
            this.tableLayoutPanel3.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 1;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(338, 27);
            this.tableLayoutPanel3.TabIndex = 1;
            this.tableLayoutPanel3.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MouseDownEvent);
            this.tableLayoutPanel3.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MouseMoveEvent);
            this.tableLayoutPanel3.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MouseUpEvent);
            // 
            // _tabs
            // 
            this._tabs.BackColor = System.Drawing.Color.Transparent;
            this._tabs.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._tabs.Location = new System.Drawing.Point(12, 4);
            this._tabs.Margin = new System.Windows.Forms.Padding(12, 0, 0, 0);
            this._tabs.Name = "_tabs";
            this._tabs.SelectedTab = null;
            this._tabs.SelectedTabIndex = -1;
            this._tabs.Size = new System.Drawing.Size(261, 23);
            this._tabs.TabIndex = 0;
            this._tabs.TabsBelow = false;
            this._tabs.TabsOnRight = false;
            this._tabs.Text = "miniTabSelector1";
            this._tabs.SelectedTabChanged += new System.EventHandler(this._tabs_SelectedTabChanged);
            this._tabs.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MouseDownEvent);
            this._tabs.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MouseMoveEvent);
            this._tabs.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MouseUpEvent);
            // 
            // _copyButton
            // 
            this._copyButton.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this._copyButton.AutoSize = true;
            this._copyButton.Borderless = false;
            this._copyButton.ButtonType = ZalriLio.SQLPrompt.CommonUI.Controls.ButtonType.Button;
            this._copyButton.Checked = false;
            this._copyButton.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this._copyButton.DropDownMenu = null;
            this._copyButton.Image = global::ZalriLio.SQLPrompt.CommonUI.Properties.Resources.copy;
            this._copyButton.ImageSize = new System.Drawing.Size(16, 16);
            this._copyButton.Location = new System.Drawing.Point(276, 0);
            this._copyButton.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this._copyButton.Name = "_copyButton";
            this._copyButton.RaisedStyle = false;
            this._copyButton.Size = new System.Drawing.Size(59, 24);
            this._copyButton.TabIndex = 1;
            this._copyButton.Text = "Copy";
            this._copyButton.Click += new System.EventHandler(this._copy_Click);
            // 
            // _candidateName
            // 
            this._candidateName.Dock = System.Windows.Forms.DockStyle.Top;
            this._candidateName.Location = new System.Drawing.Point(0, 0);
            this._candidateName.Margin = new System.Windows.Forms.Padding(0);
            this._candidateName.Name = "_candidateName";
            this._candidateName.Size = new System.Drawing.Size(312, 28);
            this._candidateName.TabIndex = 2;
            this._candidateName.Paint += new System.Windows.Forms.PaintEventHandler(this._candidateName_Paint);
            this._candidateName.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MouseDownEvent);
            this._candidateName.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MouseMoveEvent);
            this._candidateName.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MouseUpEvent);
            // 
            // _closeButton
            // 
            this._closeButton.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this._closeButton.Borderless = false;
            this._closeButton.ButtonType = ZalriLio.SQLPrompt.CommonUI.Controls.ButtonType.Button;
            this._closeButton.Checked = false;
            this._closeButton.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this._closeButton.DropDownMenu = null;
            this._closeButton.Font = new System.Drawing.Font("Marlett", 10F);
            this._closeButton.Image = null;
            this._closeButton.ImageSize = new System.Drawing.Size(16, 16);
            this._closeButton.Location = new System.Drawing.Point(315, 4);
            this._closeButton.Name = "_closeButton";
            this._closeButton.RaisedStyle = false;
            this._closeButton.Size = new System.Drawing.Size(20, 20);
            this._closeButton.TabIndex = 3;
            this._closeButton.Text = "r";
            this._closeButton.Click += new System.EventHandler(this._closeButton_Click);
            // 
            // _sQLLabel
            // 
            this._sQLLabel.Location = new System.Drawing.Point(21, 4);
            this._sQLLabel.Margin = new System.Windows.Forms.Padding(4);
            this._sQLLabel.Name = "_sQLLabel";
            this._sQLLabel.Size = new System.Drawing.Size(286, 145);
            this._sQLLabel.TabIndex = 5;
            // 
            // _dependencyView
            // 
            this._dependencyView.ContextMenuStrip = this._contextMenuStrip;
            this._dependencyView.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawAll;
            this._dependencyView.Location = new System.Drawing.Point(21, 4);
            this._dependencyView.Margin = new System.Windows.Forms.Padding(4);
            this._dependencyView.Name = "_dependencyView";
            treeNode1.Name = "";
            treeNode1.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            treeNode1.Text = "";
            this._dependencyView.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode1});
            this._dependencyView.ShowLines = false;
            this._dependencyView.Size = new System.Drawing.Size(286, 145);
            this._dependencyView.TabIndex = 6;
            // 
            // _listView
            // 
            this._listView.AllowUserToAddRows = false;
            this._listView.AllowUserToDeleteRows = false;
            this._listView.AllowUserToResizeColumns = false;
            this._listView.AllowUserToResizeRows = false;
            this._listView.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this._listView.BackgroundColor = System.Drawing.SystemColors.Window;
            this._listView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._listView.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
            this._listView.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this._listView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._listView.ContextMenuStrip = this._contextMenuStrip;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this._listView.DefaultCellStyle = dataGridViewCellStyle1;
            this._listView.GridColor = System.Drawing.SystemColors.Control;
            this._listView.Location = new System.Drawing.Point(21, 157);
            this._listView.Margin = new System.Windows.Forms.Padding(4);
            this._listView.Name = "_listView";
            this._listView.RowHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this._listView.RowHeadersVisible = false;
            this._listView.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this._listView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this._listView.Size = new System.Drawing.Size(228, 137);
            this._listView.StandardTab = true;
            this._listView.TabIndex = 6;
            // 
            // _spinnyWidget
            // 
            this._spinnyWidget.AccessibleName = "Waiting";
            this._spinnyWidget.BackColor = System.Drawing.Color.Transparent;
            this._spinnyWidget.Location = new System.Drawing.Point(0, 0);
            this._spinnyWidget.MaximumSize = new System.Drawing.Size(32, 32);
            this._spinnyWidget.MinimumSize = new System.Drawing.Size(32, 32);
            this._spinnyWidget.Name = "_spinnyWidget";
            this._spinnyWidget.Size = new System.Drawing.Size(32, 32);
            this._spinnyWidget.TabIndex = 8;
            // 
            // sizeGrip2
            // 
            this.sizeGrip2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.sizeGrip2.BackColor = System.Drawing.Color.Transparent;
            this.sizeGrip2.Location = new System.Drawing.Point(-1, 178);
            this.sizeGrip2.Margin = new System.Windows.Forms.Padding(0);
            this.sizeGrip2.MinimumFormSize = new System.Drawing.Size(0, 0);
            this.sizeGrip2.Name = "sizeGrip2";
            this.sizeGrip2.Size = new System.Drawing.Size(16, 16);
            this.sizeGrip2.SizeGripPosition = ZalriLio.SQLPrompt.CommonUI.Controls.SizeGripPosition.BottomLeft;
            this.sizeGrip2.TabIndex = 8;
            // 
            // sizeGrip1
            // 
            this.sizeGrip1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.sizeGrip1.BackColor = System.Drawing.Color.Transparent;
            this.sizeGrip1.Location = new System.Drawing.Point(323, 178);
            this.sizeGrip1.MinimumFormSize = new System.Drawing.Size(0, 0);
            this.sizeGrip1.Name = "sizeGrip1";
            this.sizeGrip1.Size = new System.Drawing.Size(16, 16);
            this.sizeGrip1.SizeGripPosition = ZalriLio.SQLPrompt.CommonUI.Controls.SizeGripPosition.BottomRight;
            this.sizeGrip1.TabIndex = 7;
            // 
            // _contextMenuStrip
            // 
            this._contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            copyToolStripMenuItem});
            this._contextMenuStrip.Name = "_contextMenuStrip";
            this._contextMenuStrip.Size = new System.Drawing.Size(153, 48);
            // 
            // copyToolStripMenuItem
            // 
            copyToolStripMenuItem.Image = global::ZalriLio.SQLPrompt.CommonUI.Properties.Resources.copy16;
            copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            copyToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            copyToolStripMenuItem.Text = "Copy";
            copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // ObjectDefinitionBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.ControlDark;
            this.ClientSize = new System.Drawing.Size(340, 250);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MinimumSize = new System.Drawing.Size(188, 142);
            this.Name = "ObjectDefinitionBox";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "ObjectDefinitionBox";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.toolbar1.ResumeLayout(false);
            this.toolbar1.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._listView)).EndInit();
            this._contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
