/*
 * A WinForms control that runs a database validation in the background and lists each invalid
 * object in a grid, showing its database, type, owner-qualified name and reason.
 * FindInvalidObjects starts the validator through the replaceable worker. The worker then calls
 * DisplayObjectErrors on success or HandleExceptionValidatingDatabase on failure. A separate
 * polling thread reads the worker's ProgressMeter and marshals progress-bar updates onto the UI
 * thread. While a run is active the grid is disabled and the progress bar, label and Cancel button
 * show; the results, error and Cancel-button paths hide them again and raise PopulationFinished.
 * Each row keeps its IObjectError in Tag, and an HTML box laid over the grid shows either the
 * empty-result message or an error.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using log4net;
using ZalriLio.InvalidObjects;
using ZalriLio.SQLPrompt.CommonUI.External.SharedControls.Controls.InteractiveHelp;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;
using ZalriLio.SqlPrompt.Core.Logging;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.Options;
using ZalriLio.SqlPrompt.Metadata.Utils;

namespace ZalriLio.SQLPrompt.CommonUI.FindInvalidObjects
{
    public class ObjectErrorList : UserControl
    {
        protected static readonly ILog s_Log = LogService.GetLogger(typeof(ObjectErrorList));

        private IContainer components;

        /// <summary>
        /// Runs one validation task at a time; any task still active is cancelled before a new run
        /// starts and when the Cancel button is pressed.
        /// </summary>
        private readonly ReplaceableBackgroundWorker _backgroundWorker;
        private readonly DatabaseValidator _databaseValidator = new DatabaseValidator();

        /// <summary>
        /// Set at the start of each run and read by the result and error messages and by the
        /// database column formatter.
        /// </summary>
        private string _databaseName;
        /// <summary>
        /// Poller that copies ProgressMeter values to the progress bar; it is aborted before the
        /// next run starts and on dispose.
        /// </summary>
        private Thread _progressThread;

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

        /// <summary>
        /// Reads back the IObjectError that DisplayObjectErrors stored in the row Tag; index must
        /// be between 0 and Count - 1.
        /// </summary>
        public IDbObject this[int index] => ((IObjectError)_objectErrorList.Rows[index].Tag).Object;

        /// <summary>
        /// Stays 0 until a run finishes with results; error and cancel paths leave the previous
        /// value.
        /// </summary>
        public int NumObjectsChecked { get; private set; }

        public int Count => _objectErrorList.Rows.Count;

        public string DatabaseName => _databaseName;

        public event EventHandler SelectedChanged;

        public event EventHandler SelectionCleared;

        public event DataGridViewCellEventHandler SelectedDoubleClicked;

        /// <summary>
        /// Raised after results are shown, after an error is shown and after the Cancel button
        /// resets the list, but not by CancelFind.
        /// </summary>
        public event EventHandler PopulationFinished;

        public ObjectErrorList()
        {
            _backgroundWorker = new ReplaceableBackgroundWorker(this);
            InitializeComponent();
            // These header texts replace the placeholder names set in InitializeComponent.
            _databaseColumn.HeaderText = "Database";
            _objectTypeColumn.HeaderText = "Type";
            _objectNameColumn.HeaderText = "Object name";
            _messageColumn.HeaderText = "Reason invalid";
            // Cells of the first three columns hold the IDbObject itself; each template's
            // FormatMethod turns that object into the text shown for its column.
            _databaseColumn.CellTemplate = new DataGridViewCustomFormatCell
            {
                FormatMethod = DbObjectDatabase
            };
            _objectTypeColumn.CellTemplate = new DataGridViewSqlPromptObjectTypeCell
            {
                FormatMethod = DbObjectType
            };
            _objectNameColumn.CellTemplate = new DataGridViewCustomFormatCell
            {
                FormatMethod = DbObjectDisplayName
            };
            // MinimumWidth is lowered from the designer's 50 before the width is cut, and
            // AutoSizeMode None removes the column from Fill sizing, so the database column stays
            // collapsed and the user cannot drag it open.
            _databaseColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            _databaseColumn.MinimumWidth = 2;
            _databaseColumn.Width = 0;
            _databaseColumn.Resizable = DataGridViewTriState.False;
            _exceptionMessage.Visible = false;
            _progressBar.Visible = false;
            _lblProgress.Visible = false;
            _btnCancel.Visible = false;
            _objectErrorList.Enabled = false;
            SetFeedbackLocations();
            NumObjectsChecked = 0;
        }

        /// <summary>
        /// Evaluated lazily, so the Tag values are read from the rows selected at the time of
        /// enumeration.
        /// </summary>
        public IEnumerable<IObjectError> SelectedErrors => from row in _objectErrorList.SelectedRows.Cast<DataGridViewRow>()
                                                           select row.Tag into tag
                                                           select (IObjectError)tag;

        public void HideErrorMessage()
        {
            _exceptionMessage.Visible = false;
        }

        /// <summary>
        /// Disables the grid as well; HideErrorMessage does not enable it again.
        /// </summary>
        public void DisplayHtmlErrorMessage(string htmlError)
        {
            _exceptionMessage.BringToFront();
            _exceptionMessage.Visible = true;
            _objectErrorList.Enabled = false;
            _exceptionMessage.HTML = htmlError;
        }

        public void FindInvalidObjects(ConnectionProperties connectionProperties, IMetadataCacheOptions options, IConnectionCreator connectionCreator)
        {
            // Stops the previous validation, then aborts the old poller and waits in 50 ms steps
            // until it reaches Stopped or Aborted, so two pollers never write to the same bar.
            _backgroundWorker.CancelActiveTask();
            if (_progressThread != null && (_progressThread.ThreadState & (ThreadState.Stopped | ThreadState.Aborted)) == 0)
            {
                _progressThread.Abort();
                while ((_progressThread.ThreadState & (ThreadState.Stopped | ThreadState.Aborted)) == 0)
                {
                    Thread.Sleep(50);
                }
            }
            _exceptionMessage.Visible = false;
            _objectErrorList.Enabled = false;
            _objectErrorList.Rows.Clear();
            _btnCancel.Visible = true;
            _progressBar.Maximum = 100;
            _progressBar.Value = 0;
            _lblProgress.Visible = true;
            _progressBar.Visible = true;
            // Captured before the task starts so the handlers and formatters show the database of
            // this run.
            _databaseName = connectionProperties.Database;
            // The returned ProgressMeter is the one handed to the validator, so the poller below
            // sees its Total and CurrentPosition as they change.
            ProgressMeter progMeter = _backgroundWorker.RunCancellableTask(((CancelSignal cancelSignal, ProgressMeter progressMeter) => _databaseValidator.GetErrors(connectionProperties, options, cancelSignal, progressMeter, connectionCreator)), DisplayObjectErrors, HandleExceptionValidatingDatabase);
            _progressThread = new Thread(delegate ()
            {
                try
                {
                    // The first 10 percent of the bar is reserved for the phase in which the total
                    // object count is still unknown (Total is 0).
                    int countingPercent = 10;
                    float startValue = 0f;
                    while (!progMeter.Finished)
                    {
                        // Invoke runs the update on the UI thread and blocks the poller until it
                        // completes; it throws InvalidOperationException once the handle is gone.
                        _progressBar.Invoke((MethodInvoker)delegate
                        {
                            if (progMeter.Total == 0)
                            {
                                // Each tick moves the value 1 percent of the way toward 10: 0,
                                // 0.1, 0.199 and so on. The value never reaches 10, and after
                                // about 69 ticks (about 7 seconds) it is near 5.
                                float remaining = (float)countingPercent - startValue;
                                startValue += remaining * 0.01f;
                                _progressBar.Value = (int)startValue;
                                _lblProgress.Text = "Counting objects...";
                            }
                            else
                            {
                                // The remaining 90 percent is spread over the objects; for
                                // example, Total 300 and CurrentPosition 150 give 0.3 per object,
                                // 45, and a bar value of 55.
                                float percentPerObject = (100f - (float)countingPercent) / (float)progMeter.Total;
                                _progressBar.Value = countingPercent + (int)(percentPerObject * (float)progMeter.CurrentPosition);
                                _lblProgress.Text = $"{progMeter.CurrentPosition} of {progMeter.Total} objects checked";
                            }
                            _progressBar.Update();
                        });
                        Thread.Sleep(100);
                    }
                }
                catch (ThreadAbortException)
                {
                    // Cancels the abort raised by a new run or by Dispose so that the thread ends
                    // quietly.
                    Thread.ResetAbort();
                }
                catch (InvalidOperationException)
                {
                    // The control was disposed or lost its handle while the run was active.
                }
            })
            {
                // A background thread does not keep the process alive if it is still polling at
                // exit.
                IsBackground = true
            };
            _progressThread.Start();
        }

        /// <summary>
        /// Only cancels the task; unlike the Cancel button it leaves the progress controls visible
        /// and raises no event.
        /// </summary>
        public void CancelFind()
        {
            _backgroundWorker.CancelActiveTask();
        }

        /// <summary>
        /// Leaves NumObjectsChecked and the overlay message as they are.
        /// </summary>
        public void ClearList()
        {
            _objectErrorList.Rows.Clear();
        }

        private void DisplayObjectErrors(InvalidObjectsResults invalidObjectsResults)
        {
            NumObjectsChecked = invalidObjectsResults.NumObjectsChecked;
            _progressBar.Visible = false;
            _lblProgress.Visible = false;
            _btnCancel.Visible = false;
            // The message box is added to Controls last, so it sits behind the docked grid until
            // it is brought to the front.
            _exceptionMessage.BringToFront();
            // The empty-result text is always written, but the box is shown only when there are no
            // errors, and the grid is enabled only when there are some.
            _exceptionMessage.HTML = $"<html><head></head><body>\r\n<p><center>No invalid objects found in <b>{WebUtility.HtmlEncode(_databaseName)}</b></center></p>\r\n</body></html>";
            _exceptionMessage.Visible = invalidObjectsResults.ObjectErrors.Count == 0;
            _objectErrorList.Enabled = invalidObjectsResults.ObjectErrors.Count > 0;
            _objectErrorList.Rows.Clear();
            foreach (IObjectError objectError in invalidObjectsResults.ObjectErrors)
            {
                DataGridViewRow row = new DataGridViewRow
                {
                    Tag = objectError
                };
                row.CreateCells(_objectErrorList);
                // The same object fills the database, type and name cells so that the formatters
                // and SortCompare receive an IDbObject; the fourth cell is the message text.
                row.SetValues(objectError.Object, objectError.Object, objectError.Object, objectError.Message);
                _objectErrorList.Rows.Add(row);
            }
            this.PopulationFinished?.Invoke(this, EventArgs.Empty);
        }

        private void HandleExceptionValidatingDatabase(Exception ex)
        {
            _progressBar.Visible = false;
            _lblProgress.Visible = false;
            _btnCancel.Visible = false;
            _objectErrorList.Enabled = false;
            _exceptionMessage.BringToFront();
            _exceptionMessage.HTML = GetErrorMessage(ex);
            _exceptionMessage.Visible = true;
            s_Log.Error("Error fetching list of invalid objects", ex);
            this.PopulationFinished?.Invoke(this, EventArgs.Empty);
        }

        private string GetErrorMessage(Exception ex)
        {
            // The database name and exception text are HTML-escaped into the message.
            return "<html><head></head><body>\r\n<p>The following error occurred when trying to find invalid objects in <b>" + WebUtility.HtmlEncode(_databaseName) + "</b>:</p>\r\n\r\n<p>" + WebUtility.HtmlEncode(ex.Message) + "</p>\r\n</body></html>";
        }


        /// <summary>
        /// Ignores the cell value and returns the current run's database name for every row.
        /// </summary>
        private string DbObjectDatabase(object candidate)
        {
            try
            {
                return _databaseName;
            }
            catch (Exception ex)
            {
                ErrorReporter.ShowError(ex);
            }
            return "";
        }

        /// <summary>
        /// A failure is reported and an empty string is returned, so the cell renders blank instead
        /// of breaking painting.
        /// </summary>
        private static string DbObjectType(object candidate)
        {
            try
            {
                return TextUtils.GetSqlPromptObjectTypeString((ICandidate)candidate);
            }
            catch (Exception ex)
            {
                ErrorReporter.ShowError(ex);
            }
            return "";
        }

        /// <summary>
        /// Owner "dbo" and name "Orders" give "dbo.Orders"; an object without an owner shows just
        /// its name.
        /// </summary>
        private static string DbObjectDisplayName(object candidate)
        {
            try
            {
                IDbObject dbObject = (IDbObject)candidate;
                if (dbObject.HasOwner)
                {
                    return dbObject.OwnerCandidateName + "." + dbObject.Name;
                }
                return dbObject.Name;
            }
            catch (Exception ex)
            {
                ErrorReporter.ShowError(ex);
            }
            return "";
        }

        private void InvokeSelectedChanged(EventArgs e)
        {
            this.SelectedChanged?.Invoke(this, e);
        }

        private void InvokeSelectionCleared(EventArgs e)
        {
            this.SelectionCleared?.Invoke(this, e);
        }

        private void InvokeSelectedDoubleClicked(DataGridViewCellEventArgs e)
        {
            this.SelectedDoubleClicked?.Invoke(this, e);
        }

        /// <summary>
        /// Maps the grid's single SelectionChanged event onto SelectionCleared or SelectedChanged,
        /// depending on whether any row remains selected.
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
        /// A double-click with no selected row raises SelectionCleared instead of
        /// SelectedDoubleClicked.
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
        /// Orders by owner first and uses the name only to break ties.
        /// </summary>
        private static int CompareObjectName(IDbObject object1, IDbObject object2)
        {
            int result = object1.OwnerCandidateName.CompareTo(object2.OwnerCandidateName);
            if (result == 0)
            {
                result = object1.Name.CompareTo(object2.Name);
            }
            return result;
        }

        private static int CompareObjectType(IDbObject object1, IDbObject object2)
        {
            return TextUtils.GetSqlPromptObjectTypeString(object1).CompareTo(TextUtils.GetSqlPromptObjectTypeString(object2));
        }

        /// <summary>
        /// The type column sorts by type text with owner and name as the tie-break, and the name
        /// column sorts by owner and name; other columns are left to the grid's default comparison
        /// (the database column is not sortable).
        /// </summary>
        private void ObjectErrorListSortCompare(object sender, DataGridViewSortCompareEventArgs e)
        {
            if (e.Column == _objectNameColumn || e.Column == _objectTypeColumn)
            {
                IDbObject dbObject = (IDbObject)e.CellValue1;
                IDbObject testObject = (IDbObject)e.CellValue2;
                if (e.Column == _objectTypeColumn)
                {
                    e.SortResult = CompareObjectType(dbObject, testObject);
                    if (e.SortResult == 0)
                    {
                        e.SortResult = CompareObjectName(dbObject, testObject);
                    }
                    e.Handled = true;
                }
                else
                {
                    e.SortResult = CompareObjectName(dbObject, testObject);
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Ends the poller and the background worker before releasing designer components.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _progressThread?.Abort();
                _backgroundWorker.Dispose();
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// GetClipboardContent returns null when nothing is selected; the copy includes header text
        /// because of the grid's ClipboardCopyMode.
        /// </summary>
        private void _copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ErrorReporter.Do(delegate
            {
                DataObject clipboardContent = _objectErrorList.GetClipboardContent();
                if (clipboardContent != null)
                {
                    ClipboardWrapper.SafeSetDataObject(clipboardContent, retryIfFailed: true, 5, 200);
                }
            });
        }

        /// <summary>
        /// Copy is offered only when at least one row is selected.
        /// </summary>
        private void _copyContextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            _copyToolStripMenuItem.Enabled = _objectErrorList.SelectedRows.Count > 0;
        }

        /// <summary>
        /// Returns the control to an empty, disabled grid and raises PopulationFinished so
        /// listeners treat the cancelled run as finished.
        /// </summary>
        private void _btnCancel_Click(object sender, EventArgs e)
        {
            ErrorReporter.Do(delegate
            {
                _backgroundWorker.CancelActiveTask();
                _exceptionMessage.Visible = false;
                _progressBar.Visible = false;
                _lblProgress.Visible = false;
                _btnCancel.Visible = false;
                _objectErrorList.Enabled = false;
                _objectErrorList.Rows.Clear();
                this.PopulationFinished?.Invoke(this, EventArgs.Empty);
            });
        }

        /// <summary>
        /// Centers the progress bar within a block three bar-heights tall, with the label and
        /// button below it. For a 760x328 control and a 294x23 bar: bar at (233, 129), label y 163,
        /// and button x 452, so the button's right edge lines up with the bar's right edge at 527.
        /// </summary>
        private void SetFeedbackLocations()
        {
            _progressBar.Location = new Point((base.Width - _progressBar.Width) / 2, (base.Height - _progressBar.Height * 3) / 2);
            _lblProgress.Location = new Point((base.Width - _progressBar.Width) / 2, (base.Height - _progressBar.Height * 3) / 2 + _progressBar.Height + 11);
            _btnCancel.Location = new Point(base.Width - (base.Width - _progressBar.Width) / 2 - _btnCancel.Width, (base.Height - _progressBar.Height * 3) / 2 + _progressBar.Height + 6);
            int maxWidth = 472;
            int maxHeight = 91;
            // The message box is capped at 472x91 and shrinks in a small control; it is centered
            // but kept at least 8 pixels inside the padding and below the column header row.
            _exceptionMessage.Width = Math.Min(maxWidth, base.Width - base.Padding.Horizontal - base.Margin.Horizontal - 16);
            _exceptionMessage.Height = Math.Min(maxHeight, base.Height - base.Padding.Vertical - base.Margin.Vertical - _objectErrorList.ColumnHeadersHeight - 24);
            _exceptionMessage.Location = new Point(Math.Max(base.Padding.Left + base.Margin.Left + 8, (base.Width - _exceptionMessage.Width) / 2), Math.Max(base.Padding.Top + base.Margin.Top + _objectErrorList.ColumnHeadersHeight + 8, (base.Height - _exceptionMessage.Height) / 2));
        }

        /// <summary>
        /// Keeps the centered progress controls and message box in place whenever the control is
        /// resized.
        /// </summary>
        private void ObjectErrorList_Resize(object sender, EventArgs e)
        {
            SetFeedbackLocations();
        }

        /// <summary>
        /// Designer layout with a read-only, full-row-select grid that fills the control, and
        /// columns filled by weight 20, 20, 20 and 60. Controls added first sit in front, so the
        /// progress bar, label and button overlay the grid while the message box starts behind it.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            DataGridViewCellStyle columnHeadersCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle defaultCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle rowHeadersCellStyle = new DataGridViewCellStyle();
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
            _objectErrorList.AllowUserToAddRows = false;
            _objectErrorList.AllowUserToDeleteRows = false;
            _objectErrorList.AllowUserToResizeRows = false;
            _objectErrorList.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            _objectErrorList.BackgroundColor = SystemColors.Window;
            _objectErrorList.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableAlwaysIncludeHeaderText;
            _objectErrorList.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            columnHeadersCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            columnHeadersCellStyle.BackColor = SystemColors.Control;
            columnHeadersCellStyle.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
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
            defaultCellStyle.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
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
            rowHeadersCellStyle.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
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
            _objectErrorList.CellDoubleClick += SelectionDoubleClicked;
            _objectErrorList.SelectionChanged += SelectionChanged;
            _objectErrorList.SortCompare += ObjectErrorListSortCompare;
            _databaseColumn.FillWeight = 20f;
            _databaseColumn.HeaderText = "_databaseColumn";
            _databaseColumn.MinimumWidth = 50;
            _databaseColumn.Name = "_databaseColumn";
            _databaseColumn.ReadOnly = true;
            _databaseColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            _objectTypeColumn.FillWeight = 20f;
            _objectTypeColumn.HeaderText = "_objectTypeColumn";
            _objectTypeColumn.MinimumWidth = 50;
            _objectTypeColumn.Name = "_objectTypeColumn";
            _objectTypeColumn.ReadOnly = true;
            _objectNameColumn.FillWeight = 20f;
            _objectNameColumn.HeaderText = "_objectNameColumn";
            _objectNameColumn.MinimumWidth = 50;
            _objectNameColumn.Name = "_objectNameColumn";
            _objectNameColumn.ReadOnly = true;
            _messageColumn.FillWeight = 60f;
            _messageColumn.HeaderText = "_messageColumn";
            _messageColumn.MinimumWidth = 50;
            _messageColumn.Name = "_messageColumn";
            _messageColumn.ReadOnly = true;
            _copyContextMenuStrip.Items.AddRange(new ToolStripItem[] { _copyToolStripMenuItem });
            _copyContextMenuStrip.Name = "_copyContextMenuStrip";
            _copyContextMenuStrip.Size = new Size(103, 26);
            _copyContextMenuStrip.Opening += _copyContextMenuStrip_Opening;
            _copyToolStripMenuItem.Name = "_copyToolStripMenuItem";
            _copyToolStripMenuItem.Size = new Size(102, 22);
            _copyToolStripMenuItem.Text = "Copy";
            _copyToolStripMenuItem.Click += _copyToolStripMenuItem_Click;
            _btnCancel.Anchor = AnchorStyles.None;
            _btnCancel.Location = new Point(441, 205);
            _btnCancel.Name = "_btnCancel";
            _btnCancel.Size = new Size(75, 23);
            _btnCancel.TabIndex = 10;
            _btnCancel.Text = "Cancel";
            _btnCancel.UseVisualStyleBackColor = true;
            _btnCancel.Click += _btnCancel_Click;
            _exceptionMessage.Anchor = AnchorStyles.None;
            _exceptionMessage.BackColor = SystemColors.Window;
            _exceptionMessage.HTML = "";
            _exceptionMessage.Location = new Point(156, 234);
            _exceptionMessage.Name = "_exceptionMessage";
            _exceptionMessage.Size = new Size(472, 91);
            _exceptionMessage.TabIndex = 9;
            _exceptionMessage.Visible = false;
            _progressBar.Anchor = AnchorStyles.None;
            _progressBar.Location = new Point(222, 177);
            _progressBar.Name = "_progressBar";
            _progressBar.Size = new Size(294, 23);
            _progressBar.TabIndex = 11;
            _lblProgress.Anchor = AnchorStyles.None;
            _lblProgress.AutoSize = true;
            _lblProgress.BackColor = SystemColors.Window;
            _lblProgress.Location = new Point(219, 210);
            _lblProgress.Name = "_lblProgress";
            _lblProgress.Size = new Size(72, 13);
            _lblProgress.TabIndex = 12;
            _lblProgress.Text = "_lblProgress";
            dataGridViewTextBoxColumn1.DataPropertyName = "Object";
            dataGridViewTextBoxColumn1.FillWeight = 20f;
            dataGridViewTextBoxColumn1.HeaderText = "_objectTypeColumn";
            dataGridViewTextBoxColumn1.MinimumWidth = 50;
            dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            dataGridViewTextBoxColumn1.ReadOnly = true;
            dataGridViewTextBoxColumn1.SortMode = DataGridViewColumnSortMode.NotSortable;
            dataGridViewTextBoxColumn1.Width = 173;
            dataGridViewTextBoxColumn2.DataPropertyName = "Object";
            dataGridViewTextBoxColumn2.FillWeight = 20f;
            dataGridViewTextBoxColumn2.HeaderText = "_objectNameColumn";
            dataGridViewTextBoxColumn2.MinimumWidth = 50;
            dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            dataGridViewTextBoxColumn2.ReadOnly = true;
            dataGridViewTextBoxColumn2.Width = 174;
            dataGridViewTextBoxColumn3.DataPropertyName = "Message";
            dataGridViewTextBoxColumn3.FillWeight = 60f;
            dataGridViewTextBoxColumn3.HeaderText = "_messageColumn";
            dataGridViewTextBoxColumn3.MinimumWidth = 50;
            dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            dataGridViewTextBoxColumn3.ReadOnly = true;
            dataGridViewTextBoxColumn3.Width = 450;
            dataGridViewTextBoxColumn4.FillWeight = 60f;
            dataGridViewTextBoxColumn4.HeaderText = "_messageColumn";
            dataGridViewTextBoxColumn4.MinimumWidth = 50;
            dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            dataGridViewTextBoxColumn4.ReadOnly = true;
            dataGridViewTextBoxColumn4.Width = 399;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            base.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            base.Controls.Add(_lblProgress);
            base.Controls.Add(_progressBar);
            base.Controls.Add(_btnCancel);
            base.Controls.Add(_objectErrorList);
            base.Controls.Add(_exceptionMessage);
            base.Name = "ObjectErrorList";
            base.Size = new Size(0, 328);
            base.Resize += ObjectErrorList_Resize;
            ((ISupportInitialize)_objectErrorList).EndInit();
            _copyContextMenuStrip.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
