/*
 * A WinForms control that checks one database for invalid objects on a background task and lists
 * each one in a grid with the reason it is invalid. FindInvalidObjects stops any earlier run and
 * resets the view. It then starts the validator through ReplaceableBackgroundWorker, with
 * DisplayObjectErrors handling the result and HandleExceptionValidatingDatabase handling a
 * failure. A separate polling thread reads the shared progress meter and marshals bar and label
 * updates onto the UI thread. Each row keeps its IObjectError in Tag, and grid selection,
 * double-click and completion are passed on to the host as events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using ZalriLio.Shared.Controls.InteractiveHelp;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;
using ZalriLio.SqlPrompt.Engine.InvalidObjects;
using ZalriLio.SqlPrompt.Logging;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.Options;
using ZalriLio.SqlPrompt.Metadata.Utils;
using EngineOptions = ZalriLio.SqlPrompt.Engine.EngineOptions;
using ZalriLio.SqlPrompt.Shell.Api;
using ZalriLio.SqlPrompt.Metadata.Engine;

namespace ZalriLio.SQLPrompt.CommonUI.FindInvalidObjects
{
    public class ObjectErrorList : UserControl
    {
        /// <summary>
        /// A single validator is reused for every run started by FindInvalidObjects.
        /// </summary>
        private readonly DatabaseValidator _databaseValidator = new DatabaseValidator();
        /// <summary>
        /// Owns the validation task; FindInvalidObjects and the Cancel button cancel its active
        /// task, and Dispose disposes it.
        /// </summary>
        private readonly ReplaceableBackgroundWorker _backgroundWorker;

        public event EventHandler SelectedChanged;
        public event EventHandler SelectionCleared;
        public event DataGridViewCellEventHandler SelectedDoubleClicked;
        public event EventHandler PopulationFinished;

        /// <summary>
        /// Set at the start of each run and read by the database formatter and by both HTML
        /// messages.
        /// </summary>
        private string _databaseName;
        /// <summary>
        /// Polling thread for the latest run; it is aborted before a new run starts and on dispose.
        /// </summary>
        private Thread _progressThread;

        private IContainer components;
        private DataGridView _objectErrorList;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private Html2RtfBox _exceptionMessage;
        private ContextMenuStrip _copyContextMenuStrip;
        private ToolStripMenuItem _copyToolStripMenuItem;
        private DataGridViewTextBoxColumn _databaseColumn;
        private DataGridViewTextBoxColumn _objectTypeColumn;
        private DataGridViewTextBoxColumn _objectNameColumn;
        private DataGridViewTextBoxColumn _messageColumn;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private Button _btnCancel;
        private ProgressBar _progressBar;
        private Label _lblProgress;

        protected static readonly ILog Log = LogService.GetLogger();

        /// <summary>
        /// Casts the row's Tag to IObjectError and its Object to IDbObject; the index follows the
        /// grid's current row order, which changes when the user sorts.
        /// </summary>
        public IDbObject this[int index] => (IDbObject)((IObjectError)_objectErrorList.Rows[index].Tag).Object;

        /// <summary>
        /// Stays zero until a run completes without error; a new run or a cancel does not reset it.
        /// </summary>
        public int NumObjectsChecked { get; private set; }

        public int Count => _objectErrorList.Rows.Count;

        public string DatabaseName => _databaseName;

        public ObjectErrorList()
        {
            _backgroundWorker = new ReplaceableBackgroundWorker(this);
            InitializeComponent();
            // Define the columns in the grid
            _databaseColumn.HeaderText = "Database";
            _objectTypeColumn.HeaderText = "Type";
            _objectNameColumn.HeaderText = "Object name";
            _messageColumn.HeaderText = "Reason invalid";
            // DisplayObjectErrors puts the error's object into each of these cells, and the method
            // set here turns that object into the text shown.
            _databaseColumn.CellTemplate = new DataGridViewCustomFormatCell { FormatMethod = new Func<object, object>(DbObjectDatabase) };
            _objectTypeColumn.CellTemplate = new DataGridViewSqlPromptObjectTypeCell
            {
                FormatMethod = new Func<object, object>(DbObjectType)
            };
            _objectNameColumn.CellTemplate = new DataGridViewCustomFormatCell { FormatMethod = new Func<object, object>(DbObjectDisplayName) };
            // Hide the DB column
            _databaseColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            _databaseColumn.MinimumWidth = 2;
            _databaseColumn.Width = 0;
            _databaseColumn.Resizable = DataGridViewTriState.False;
            _exceptionMessage.Visible = false;
            _progressBar.Visible = false;
            _lblProgress.Visible = false;
            _btnCancel.Visible = false;
            // The grid stays disabled until a run returns at least one error.
            _objectErrorList.Enabled = false;
            SetFeedbackLocations();

            NumObjectsChecked = 0;
        }

        /// <summary>
        /// Lazily reads the current selection on each enumeration; every row gets its Tag from
        /// DisplayObjectErrors, so the cast holds.
        /// </summary>
        public IEnumerable<IObjectError> SelectedErrors => _objectErrorList.SelectedRows.Cast<DataGridViewRow>()
            .Select(row => row.Tag)
            .Cast<IObjectError>();

        public void HideErrorMessage()
        {
            _exceptionMessage.Visible = false;
            return;
        }

        /// <summary>
        /// Brings the message box in front of the grid and disables the grid, but leaves the
        /// existing rows in place.
        /// </summary>
        public void DisplayHtmlErrorMessage(string htmlError)
        {
            _exceptionMessage.BringToFront();
            _exceptionMessage.Visible = true;
            _objectErrorList.Enabled = false;
            _exceptionMessage.HTML = htmlError;
            return;
        }

        public void FindInvalidObjects(ConnectionProperties connectionProperties, IMetadataCacheOptions options, IConnectionFactory connectionFactory)
        {
            // Stops the previous validation task before the view is reset for the new run.
            _backgroundWorker.CancelActiveTask();
            if (_progressThread != null)
            {
                // If the old polling thread is still running, abort it and poll every 50 ms until
                // it reports Stopped or Aborted, so it cannot write to the progress bar after the
                // reset below.
                if ((_progressThread.ThreadState & (ThreadState.Stopped | ThreadState.Aborted)) == 0)
                {
                    _progressThread.Abort();
                    while ((_progressThread.ThreadState & ThreadState.Stopped) == 0)
                    {
                        if ((_progressThread.ThreadState & ThreadState.Aborted) == 0)
                        {
                            Thread.Sleep(50);
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }
            _exceptionMessage.Visible = false;
            _objectErrorList.Enabled = false;
            _objectErrorList.Rows.Clear();
            _btnCancel.Visible = true;
            // The polling thread maps both progress phases onto this 0–100 range.
            _progressBar.Maximum = 100;
            _progressBar.Value = 0;
            _lblProgress.Visible = true;
            _progressBar.Visible = true;

            _databaseName = connectionProperties.Database;

            // The task receives a cancel signal and a progress meter; the same meter is returned
            // here for the polling thread. The second delegate receives the results and the third
            // receives any exception.
            var progMeter = _backgroundWorker.RunCancellableTask(
                (cancelSignal, progressMeter) => _databaseValidator.GetErrors(connectionProperties, options, cancelSignal, progressMeter, connectionFactory),
                DisplayObjectErrors,
                HandleExceptionValidatingDatabase);

            _progressThread = new Thread(
                () =>
                {
                    try
                    {
                        // The first 10 percent of the bar belongs to the counting phase, and the
                        // remaining 90 percent to checking objects.
                        int countingPercent = 10;
                        float totalCounterPos = 0;

                        while (!progMeter.Finished)
                        {
                            _progressBar.Invoke(
                                (MethodInvoker)
                                (() =>
                                {
                                    // While Total is 0, each tick moves the bar 1% of the
                                    // remaining gap toward 10. Starting from 0 that gives 0.1,
                                    // 0.199, and so on, so the bar only creeps toward 10; the
                                    // truncated value first shows 1 after about 11 ticks, roughly
                                    // 1.1 s at 100 ms per tick.
                                    if (progMeter.Total == 0)
                                    {
                                        float diff = countingPercent - totalCounterPos;
                                        totalCounterPos = totalCounterPos + diff * 0.01f;
                                        _progressBar.Value = (int)totalCounterPos;
                                        _lblProgress.Text = "Counting objects...";

                                    }
                                    else
                                    {
                                        // Spreads the remaining 90 percent over the objects. With
                                        // Total 450 and CurrentPosition 225, diff is 90/450 = 0.2,
                                        // so the bar shows 10 + 45 = 55.
                                        float diff = (100 - countingPercent) / (float)progMeter.Total;
                                        int percentDone = countingPercent + (int)(diff * progMeter.CurrentPosition);
                                        _progressBar.Value = percentDone;
                                        _lblProgress.Text = $"{progMeter.CurrentPosition} of {progMeter.Total} objects checked";
                                    }
                                    
                                    _progressBar.Update();
                                }));
                            // Polls ten times a second until the meter reports Finished.
                            Thread.Sleep(100);
                        }
                    }
                    catch (ThreadAbortException)
                    {
                        // ResetAbort lets the thread end quietly here instead of the abort being
                        // rethrown at the end of the catch block.
                        Thread.ResetAbort();
                        return;
                    }
                    catch (InvalidOperationException)
                    {
                        // The control was disposed or lost its handle while the run was active.
                        return;
                    }
                })
            { IsBackground = true };
            _progressThread.Start();

            return;
        }

        public void ClearList()
        {
            _objectErrorList.Rows.Clear();
            return;
        }

        /// <summary>
        /// Completion callback for a successful run. The "no invalid objects" HTML is always
        /// written, but it is only shown when the error list is empty; otherwise the grid is
        /// enabled and filled.
        /// </summary>
        private void DisplayObjectErrors(InvalidObjectsResults invalidObjectsResults)
        {
            NumObjectsChecked = invalidObjectsResults.NumObjectsChecked;
            _progressBar.Visible = false;
            _lblProgress.Visible = false;
            _btnCancel.Visible = false;
            // The message box is last in the Controls collection, which puts it behind the grid,
            // so it must be brought to the front before it can show.
            _exceptionMessage.BringToFront();
            _exceptionMessage.HTML =
                $@"<html><head></head><body>
<p><center>No invalid objects found in <b>{WebUtility.HtmlEncode(_databaseName)}</b></center></p>
</body></html>";
            _exceptionMessage.Visible = invalidObjectsResults.ObjectErrors.Count == 0;
            _objectErrorList.Enabled = invalidObjectsResults.ObjectErrors.Count > 0;
            _objectErrorList.Rows.Clear();
            foreach (var objectError in invalidObjectsResults.ObjectErrors)
            {
                var dataGridViewRow = new DataGridViewRow { Tag = objectError };
                dataGridViewRow.CreateCells(_objectErrorList);
                // Values follow the column order set in InitializeComponent (database, type, name,
                // message); the first three columns all receive the same object, which their
                // format methods render differently.
                dataGridViewRow.SetValues(objectError.Object, objectError.Object, objectError.Object, objectError.Message);
                _objectErrorList.Rows.Add(dataGridViewRow);
            }
            // Raised after results, after a failure, and after the Cancel button, so the host can
            // react to each way a run ends.
            PopulationFinished?.Invoke(this, EventArgs.Empty);
            return;
        }

        /// <summary>
        /// Failure callback: hides the progress controls, disables the grid, shows the encoded
        /// error text in front of the grid, and logs the exception.
        /// </summary>
        private void HandleExceptionValidatingDatabase(Exception ex)
        {
            _progressBar.Visible = false;
            _lblProgress.Visible = false;
            _btnCancel.Visible = false;
            _objectErrorList.Enabled = false;
            _exceptionMessage.BringToFront();
            _exceptionMessage.HTML = GetErrorMessage(ex);
            _exceptionMessage.Visible = true;

            Log.Error(ex, "Error fetching list of invalid objects");
            PopulationFinished?.Invoke(this, EventArgs.Empty);
            return;
        }

        /// <summary>
        /// Both the database name and the exception text are HTML-encoded, so any markup characters
        /// in them appear as literal text.
        /// </summary>
        private string GetErrorMessage(Exception ex)
        {
            return $@"<html><head></head><body>
<p>The following error occurred when trying to find invalid objects in <b>{WebUtility.HtmlEncode(_databaseName)}</b>:</p>

<p>{WebUtility.HtmlEncode(ex.Message)}</p>
</body></html>";
        }

        /// <summary>
        /// Ignores its argument; every row shows the name of the database from the latest run.
        /// </summary>
        private string DbObjectDatabase(object candidate)
        {
            try
            {
                return _databaseName;
            }
            catch (Exception e)
            {
                ErrorReporterWithUI.ShowError(e);
            }
            return "";
        }

        /// <summary>
        /// If the cast or the lookup throws, the error is reported through the UI and the cell
        /// shows an empty string.
        /// </summary>
        private static string DbObjectType(object candidate)
        {
            try
            {
                return TextUtils.GetSqlPromptObjectTypeString((ICandidate)candidate);
            }
            catch (Exception e)
            {
                ErrorReporterWithUI.ShowError(e);
            }
            return "";
        }

        /// <summary>
        /// Adds the owner when there is one, so owner "dbo" and name "Orders" display as
        /// "dbo.Orders"; any exception is reported and leaves the cell empty.
        /// </summary>
        private static string DbObjectDisplayName(object candidate)
        {
            try
            {
                IDbObject dbObject = (IDbObject)candidate;
                return dbObject.HasOwner ? dbObject.OwnerCandidateName + "." + dbObject.Name : dbObject.Name;
            }
            catch (Exception e)
            {
                ErrorReporterWithUI.ShowError(e);
            }
            return "";
        }

        private void InvokeSelectedChanged(EventArgs e)
        {
            SelectedChanged?.Invoke(this, e);
        }

        private void InvokeSelectionCleared(EventArgs e)
        {
            SelectionCleared?.Invoke(this, e);
        }

        private void InvokeSelectedDoubleClicked(DataGridViewCellEventArgs e)
        {
            SelectedDoubleClicked?.Invoke(this, e);
        }

        /// <summary>
        /// Splits the grid's SelectionChanged event in two: SelectionCleared when no row is
        /// selected, SelectedChanged otherwise.
        /// </summary>
        private void SelectionChanged(object sender, EventArgs e)
        {
            if (_objectErrorList.SelectedRows.Count == 0)
            {
                InvokeSelectionCleared(EventArgs.Empty);
            }
            else
            {
                InvokeSelectedChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// A double-click with nothing selected is reported as a cleared selection instead of being
        /// forwarded.
        /// </summary>
        private void SelectionDoubleClicked(object sender, DataGridViewCellEventArgs e)
        {
            if (_objectErrorList.SelectedRows.Count == 0)
            {
                InvokeSelectionCleared(EventArgs.Empty);
            }
            else
            {
                InvokeSelectedDoubleClicked(e);
            }
        }

        /// <summary>
        /// Orders by owner first and then by name, so "dbo.Zed" sorts before "sales.Abc"; both use
        /// string.CompareTo, which is culture-sensitive.
        /// </summary>
        private static int CompareObjectName(IDbObject object1, IDbObject object2)
        {
            var ret = object1.OwnerCandidateName.CompareTo(object2.OwnerCandidateName);
            if (ret == 0)
            {
                ret = object1.Name.CompareTo(object2.Name);
            }
            return ret;
        }

        /// <summary>
        /// Compares the same type strings that the type column displays.
        /// </summary>
        private static int CompareObjectType(IDbObject object1, IDbObject object2)
        {
            return TextUtils.GetSqlPromptObjectTypeString(object1).CompareTo(TextUtils.GetSqlPromptObjectTypeString(object2));
        }

        /// <summary>
        /// The type and name cells hold IDbObject values, so those two columns are sorted here,
        /// with ties on type broken by owner and name. The message column keeps the grid's default
        /// sort because Handled stays false for it.
        /// </summary>
        private void ObjectErrorListSortCompare(object sender, DataGridViewSortCompareEventArgs e)
        {
            if (e.Column == _objectNameColumn || e.Column == _objectTypeColumn)
            {
                IDbObject object1 = (IDbObject)e.CellValue1;
                IDbObject object2 = (IDbObject)e.CellValue2;
                if (e.Column == _objectTypeColumn)
                {
                    e.SortResult = CompareObjectType(object1, object2);
                    if (e.SortResult == 0)
                    {
                        e.SortResult = CompareObjectName(object1, object2);
                    }
                    e.Handled = true;
                }
                else
                {
                    e.SortResult = CompareObjectName(object1, object2);
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Aborts the polling thread and disposes the worker before the base control is torn down.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                _progressThread?.Abort();
                _backgroundWorker.Dispose();

                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Copies the selected rows with header text, because ClipboardCopyMode is
        /// EnableAlwaysIncludeHeaderText. Clipboard content is only set when the grid returns some.
        /// </summary>
        private void _copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ErrorReporterWithUI.Do(() =>
            {
                var content = _objectErrorList.GetClipboardContent();
                if (content != null)
                {
                    ClipboardWrapper.SafeSetDataObject(content, true, 5, 200);
                }
            });
        }

        /// <summary>
        /// Copy is only offered when at least one row is selected.
        /// </summary>
        private void _copyContextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            _copyToolStripMenuItem.Enabled = _objectErrorList.SelectedRows.Count > 0;
        }

        /// <summary>
        /// Cancels the active task and resets the view to empty, then raises PopulationFinished
        /// just as a completed run does.
        /// </summary>
        private void _btnCancel_Click(object sender, EventArgs e)
        {
            ErrorReporterWithUI.Do(() =>
            {
                _backgroundWorker.CancelActiveTask();
                _exceptionMessage.Visible = false;
                _progressBar.Visible = false;
                _lblProgress.Visible = false;
                _btnCancel.Visible = false;
                _objectErrorList.Enabled = false;
                _objectErrorList.Rows.Clear();
                PopulationFinished?.Invoke(this, EventArgs.Empty);
            });
        }

        /// <summary>
        /// Centres the feedback controls in the current client size. At 600×328 with a 294×23 bar,
        /// the bar goes to (153, 129), the label to y 163, and Cancel to x 372, y 158.
        /// </summary>
        private void SetFeedbackLocations()
        {
            _progressBar.Location = new Point((Width - _progressBar.Width) / 2, (Height - _progressBar.Height * 3) / 2);
            _lblProgress.Location = new Point((Width - _progressBar.Width) / 2, (Height - _progressBar.Height * 3) / 2 + _progressBar.Height + 11);
            _btnCancel.Location = new Point(Width - (Width - _progressBar.Width) / 2 - _btnCancel.Width, (Height - _progressBar.Height * 3) / 2 + _progressBar.Height + 6);
            // The message box is capped at 472×91 and kept below the column header, and inside
            // padding and margins, when the control is small.
            _exceptionMessage.Width = Math.Min(472, Width - Padding.Horizontal - Margin.Horizontal - 16);
            _exceptionMessage.Height = Math.Min(91, Height - Padding.Vertical - Margin.Vertical - _objectErrorList.ColumnHeadersHeight - 24);
            _exceptionMessage.Location = new Point(
                Math.Max(Padding.Left + Margin.Left + 8, (Width - _exceptionMessage.Width) / 2),
                Math.Max(Padding.Top + Margin.Top + _objectErrorList.ColumnHeadersHeight + 8, (Height - _exceptionMessage.Height) / 2));
        }

        /// <summary>
        /// Keeps the progress controls and message box centred whenever the control is resized.
        /// </summary>
        private void ObjectErrorList_Resize(object sender, EventArgs e)
        {
            SetFeedbackLocations();
        }

        /// <summary>
        /// The grid's columns are added in the order database, type, name, message, which
        /// DisplayObjectErrors relies on. The constructor replaces the header texts set here.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            var columnHeadersCellStyle = new DataGridViewCellStyle();
            var defaultCellStyle = new DataGridViewCellStyle();
            var rowHeadersCellStyle = new DataGridViewCellStyle();
            _objectErrorList = new DataGridView();
            _databaseColumn = new DataGridViewTextBoxColumn();
            _objectTypeColumn = new DataGridViewTextBoxColumn();
            _objectNameColumn = new DataGridViewTextBoxColumn();
            _messageColumn = new DataGridViewTextBoxColumn();
            _copyContextMenuStrip = new ContextMenuStrip(components);
            _copyToolStripMenuItem = new ToolStripMenuItem();
            _btnCancel = new Button();
            _exceptionMessage = new Html2RtfBox();
            _progressBar = new ProgressBar();
            _lblProgress = new Label();
            dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn3 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn4 = new DataGridViewTextBoxColumn();
            ((ISupportInitialize)_objectErrorList).BeginInit();
            _copyContextMenuStrip.SuspendLayout();
            SuspendLayout();
            // 
            // _objectErrorList
            // 
            _objectErrorList.AllowUserToAddRows = false;
            _objectErrorList.AllowUserToDeleteRows = false;
            _objectErrorList.AllowUserToResizeRows = false;
            _objectErrorList.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            _objectErrorList.BackgroundColor = SystemColors.Window;
            _objectErrorList.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableAlwaysIncludeHeaderText;
            _objectErrorList.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            columnHeadersCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            columnHeadersCellStyle.BackColor = SystemColors.Control;
            columnHeadersCellStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            columnHeadersCellStyle.ForeColor = SystemColors.WindowText;
            columnHeadersCellStyle.SelectionBackColor = SystemColors.Highlight;
            columnHeadersCellStyle.SelectionForeColor = SystemColors.HighlightText;
            columnHeadersCellStyle.WrapMode = DataGridViewTriState.True;
            _objectErrorList.ColumnHeadersDefaultCellStyle = columnHeadersCellStyle;
            _objectErrorList.ColumnHeadersHeight = 25;
            _objectErrorList.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            _objectErrorList.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.False;
            _objectErrorList.Columns.AddRange(new DataGridViewColumn[] { _databaseColumn, _objectTypeColumn, _objectNameColumn, _messageColumn });
            _objectErrorList.ContextMenuStrip = _copyContextMenuStrip;
            defaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            defaultCellStyle.BackColor = SystemColors.Window;
            defaultCellStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            defaultCellStyle.ForeColor = SystemColors.ControlText;
            defaultCellStyle.SelectionBackColor = SystemColors.Highlight;
            defaultCellStyle.SelectionForeColor = SystemColors.HighlightText;
            defaultCellStyle.WrapMode = DataGridViewTriState.False;
            _objectErrorList.DefaultCellStyle = defaultCellStyle;
            _objectErrorList.Dock = DockStyle.Fill;
            _objectErrorList.GridColor = SystemColors.Window;
            _objectErrorList.Location = new Point(0, 0);
            _objectErrorList.Name = "_objectErrorList";
            _objectErrorList.ReadOnly = true;
            rowHeadersCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            rowHeadersCellStyle.BackColor = SystemColors.Control;
            rowHeadersCellStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            rowHeadersCellStyle.ForeColor = SystemColors.WindowText;
            rowHeadersCellStyle.SelectionBackColor = SystemColors.Highlight;
            rowHeadersCellStyle.SelectionForeColor = SystemColors.HighlightText;
            rowHeadersCellStyle.WrapMode = DataGridViewTriState.True;
            _objectErrorList.RowHeadersDefaultCellStyle = rowHeadersCellStyle;
            _objectErrorList.RowHeadersVisible = false;
            _objectErrorList.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            _objectErrorList.ShowEditingIcon = false;
            _objectErrorList.Size = new Size(0, 328);
            _objectErrorList.TabIndex = 6;
            _objectErrorList.CellDoubleClick += new DataGridViewCellEventHandler(SelectionDoubleClicked);
            _objectErrorList.SelectionChanged += new EventHandler(SelectionChanged);
            _objectErrorList.SortCompare += new DataGridViewSortCompareEventHandler(ObjectErrorListSortCompare);
            // 
            // _databaseColumn
            // 
            _databaseColumn.FillWeight = 20F;
            _databaseColumn.HeaderText = "_databaseColumn";
            _databaseColumn.MinimumWidth = 50;
            _databaseColumn.Name = "_databaseColumn";
            _databaseColumn.ReadOnly = true;
            _databaseColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // _objectTypeColumn
            // 
            _objectTypeColumn.FillWeight = 20F;
            _objectTypeColumn.HeaderText = "_objectTypeColumn";
            _objectTypeColumn.MinimumWidth = 50;
            _objectTypeColumn.Name = "_objectTypeColumn";
            _objectTypeColumn.ReadOnly = true;
            // 
            // _objectNameColumn
            // 
            _objectNameColumn.FillWeight = 20F;
            _objectNameColumn.HeaderText = "_objectNameColumn";
            _objectNameColumn.MinimumWidth = 50;
            _objectNameColumn.Name = "_objectNameColumn";
            _objectNameColumn.ReadOnly = true;
            // 
            // _messageColumn
            // 
            _messageColumn.FillWeight = 60F;
            _messageColumn.HeaderText = "_messageColumn";
            _messageColumn.MinimumWidth = 50;
            _messageColumn.Name = "_messageColumn";
            _messageColumn.ReadOnly = true;
            // 
            // _copyContextMenuStrip
            // 
            _copyContextMenuStrip.Items.AddRange(new ToolStripItem[] { _copyToolStripMenuItem });
            _copyContextMenuStrip.Name = "_copyContextMenuStrip";
            _copyContextMenuStrip.Size = new Size(103, 26);
            _copyContextMenuStrip.Opening += new CancelEventHandler(_copyContextMenuStrip_Opening);
            // 
            // _copyToolStripMenuItem
            // 
            _copyToolStripMenuItem.Name = "_copyToolStripMenuItem";
            _copyToolStripMenuItem.Size = new Size(102, 22);
            _copyToolStripMenuItem.Text = "Copy";
            _copyToolStripMenuItem.Click += new EventHandler(_copyToolStripMenuItem_Click);
            // 
            // _btnCancel
            // 
            _btnCancel.Anchor = AnchorStyles.None;
            _btnCancel.Location = new Point(441, 205);
            _btnCancel.Name = "_btnCancel";
            _btnCancel.Size = new Size(75, 23);
            _btnCancel.TabIndex = 10;
            _btnCancel.Text = "Cancel";
            _btnCancel.UseVisualStyleBackColor = true;
            _btnCancel.Click += new EventHandler(_btnCancel_Click);
            // 
            // _exceptionMessage
            // 
            _exceptionMessage.Anchor = AnchorStyles.None;
            _exceptionMessage.BackColor = SystemColors.Window;
            _exceptionMessage.HTML = "";
            _exceptionMessage.Location = new Point(156, 234);
            _exceptionMessage.Name = "_exceptionMessage";
            _exceptionMessage.Size = new Size(472, 91);
            _exceptionMessage.TabIndex = 9;
            _exceptionMessage.Visible = false;
            // 
            // _progressBar
            // 
            _progressBar.Anchor = AnchorStyles.None;
            _progressBar.Location = new Point(222, 177);
            _progressBar.Name = "_progressBar";
            _progressBar.Size = new Size(294, 23);
            _progressBar.TabIndex = 11;
            // 
            // _lblProgress
            // 
            _lblProgress.Anchor = AnchorStyles.None;
            _lblProgress.AutoSize = true;
            _lblProgress.BackColor = SystemColors.Window;
            _lblProgress.Location = new Point(219, 210);
            _lblProgress.Name = "_lblProgress";
            _lblProgress.Size = new Size(72, 13);
            _lblProgress.TabIndex = 12;
            _lblProgress.Text = "_lblProgress";
            // 
            // dataGridViewTextBoxColumn1
            // 
            dataGridViewTextBoxColumn1.DataPropertyName = "Object";
            dataGridViewTextBoxColumn1.FillWeight = 20F;
            dataGridViewTextBoxColumn1.HeaderText = "_objectTypeColumn";
            dataGridViewTextBoxColumn1.MinimumWidth = 50;
            dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            dataGridViewTextBoxColumn1.ReadOnly = true;
            dataGridViewTextBoxColumn1.SortMode = DataGridViewColumnSortMode.NotSortable;
            dataGridViewTextBoxColumn1.Width = 173;
            // 
            // dataGridViewTextBoxColumn2
            // 
            dataGridViewTextBoxColumn2.DataPropertyName = "Object";
            dataGridViewTextBoxColumn2.FillWeight = 20F;
            dataGridViewTextBoxColumn2.HeaderText = "_objectNameColumn";
            dataGridViewTextBoxColumn2.MinimumWidth = 50;
            dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            dataGridViewTextBoxColumn2.ReadOnly = true;
            dataGridViewTextBoxColumn2.Width = 174;
            // 
            // dataGridViewTextBoxColumn3
            // 
            dataGridViewTextBoxColumn3.DataPropertyName = "Message";
            dataGridViewTextBoxColumn3.FillWeight = 60F;
            dataGridViewTextBoxColumn3.HeaderText = "_messageColumn";
            dataGridViewTextBoxColumn3.MinimumWidth = 50;
            dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            dataGridViewTextBoxColumn3.ReadOnly = true;
            dataGridViewTextBoxColumn3.Width = 450;
            // 
            // dataGridViewTextBoxColumn4
            // 
            dataGridViewTextBoxColumn4.FillWeight = 60F;
            dataGridViewTextBoxColumn4.HeaderText = "_messageColumn";
            dataGridViewTextBoxColumn4.MinimumWidth = 50;
            dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            dataGridViewTextBoxColumn4.ReadOnly = true;
            dataGridViewTextBoxColumn4.Width = 399;
            // 
            // ObjectErrorList
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Controls.Add(_lblProgress);
            Controls.Add(_progressBar);
            Controls.Add(_btnCancel);
            Controls.Add(_objectErrorList);
            Controls.Add(_exceptionMessage);
            Name = "ObjectErrorList";
            Size = new Size(0, 328);
            Resize += new EventHandler(ObjectErrorList_Resize);
            ((ISupportInitialize)_objectErrorList).EndInit();
            _copyContextMenuStrip.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
