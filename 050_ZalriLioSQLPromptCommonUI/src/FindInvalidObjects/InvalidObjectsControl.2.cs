/*
 * Lets the user pick a server and database, scan it for invalid objects, and act on the results.
 * Show or the Find button calls RefreshInvalidObjectList, which disables the Find button and
 * starts the scan in the error list. When the list raises PopulationFinished, the button is
 * re-enabled and the summary strip is filled in. The button's disabled state doubles as the "scan
 * running" flag that the Object Explorer selection handler checks. Selecting rows drives the
 * script pane and the ALTER/DROP buttons. The Object Explorer subscription made in the constructor
 * is removed in Dispose.
 */
using Ookii.Dialogs.Wpf;
using ZalriLio.InvalidObjects;
using ZalriLio.SharedSSMS.Helpers;
using ZalriLio.SQLPrompt.CommonUI.Controls.InteractiveHelp;
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SQLPrompt.CommonUI.External.SharedControls.Controls.InteractiveHelp;
using ZalriLio.SQLPrompt.CommonUI.ObjectExplorer;
using ZalriLio.SQLPrompt.CommonUI.QueryWindows;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.Options;
using ZalriLio.SqlPrompt.Metadata.Utils;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;
using ZalriLio.SQLPrompt.UsageReporting.UsageData;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.FeatureUsage;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.Reporting;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Runtime.InteropServices;
using System.Web;
using System.Windows.Forms;

namespace ZalriLio.SQLPrompt.CommonUI.FindInvalidObjects
{
    /// <summary>
    /// Exposed to COM under a fixed ProgId and Guid, which COM clients use to find this control;
    /// changing either changes its COM identity.
    /// </summary>
    [ProgId("ZalriLio.SQLPrompt.InvalidObjectsControl"), Guid("4E7ACEBA-98A6-3724-AE29-6AB57A8ADA74"), ComVisible(true)]
    public class InvalidObjectsControl : UserControl
    {
        private IMetadataCacheOptions _options;
        private IQueryWindowFactory _queryWindowFactory;
        private global::ZalriLio.SQLPrompt.CommonUI.ObjectExplorer.IObjectExplorer _objectExplorer;
        private global::ZalriLio.SqlPrompt.Metadata.Engine.IConnectionCreator _connectionCreator;
        /// <summary>
        /// Both are recorded each time a scan starts, from the selector's choice at that moment.
        /// </summary>
        private ServerOption _currentServer;
        private string _currentDatabase;

        Label _objectsCheckedLabel = new Label();

        /// <summary>
        /// InitializeComponent must run first, because the following lines configure the child
        /// controls it creates.
        /// </summary>
        public InvalidObjectsControl(IMetadataCacheOptions options, global::ZalriLio.SQLPrompt.CommonUI.Editor.IQueryWindowFactory queryWindowFactory, global::ZalriLio.SQLPrompt.CommonUI.ObjectExplorer.IObjectExplorer objectExplorer, IConnectionCreator connectionCreator)
        {
            InitializeComponent();


            _scriptPane.MultiSelectionMessage = "Multiple objects selected";
            _scriptPane.NoCandidateMessage = "No object selected";
            _scriptPane.NoScriptForCandidateMessage = "A creation script cannot be displayed for the selected object";
            // ALTER and DROP start disabled and are enabled only by ObjectErrorSelectedChanged
            // once rows are selected.
            _scriptPane.SetNoCandidate();
            _scriptAsAlter.Enabled = false;
            _scriptAsDrop.Enabled = false;

            // The summary strip stays hidden until a scan finishes.
            _resultsCount.Visible = false;
            _objectsCheckedLabel.Visible = false;

            _resultsCount.RichTextBox.ScrollBars = RichTextBoxScrollBars.None;

            // PopulationFinished is the one place that re-enables the Find button and reveals the
            // summary after a scan.
            _objectErrorList.PopulationFinished += ObjectErrorListPopulationFinished;

            _selectServerDatabase.Focus();


            _options = options;
            _queryWindowFactory = queryWindowFactory;
            _objectExplorer = objectExplorer;
            _connectionCreator = connectionCreator;

            // Unsubscribed in Dispose, so the explorer stops calling into a disposed control.
            _objectExplorer.SelectionChanged += ObjectExplorer_OnSelectionChanged;
        }

        private void ObjectErrorListPopulationFinished(object sender, EventArgs e)
        {
            // Re-enabling the button ends the busy state that IsCurrentlyFindingInvalidObjects
            // reads.
            _findInvalidObjects.Enabled = true;

            // The name is placed inside HTML markup, so characters such as < or & are encoded;
            // otherwise they would be read as markup.
            string dbName = HttpUtility.HtmlEncode(_objectErrorList.DatabaseName);

            // With Count 3 and database Sales, this renders "3 invalid objects in Sales", with the
            // name in bold.
            var currentHtmlString = string.Format(
                "<html>" +
                "<head></head>" +
                "<body>" +
                "<p>{0} invalid objects in <b>{1}</b></p>" +
                "</body>" +
                "</html>", _objectErrorList.Count, dbName);

            var numObjectsCheckedString = string.Format(
                "{0} objects checked", _objectErrorList.NumObjectsChecked);

            _resultsCount.HTML = currentHtmlString;
            _resultsCount.Visible = true;
            _resultsCount.HideCaret();
            _objectsCheckedLabel.Text = numObjectsCheckedString;
            _objectsCheckedLabel.Visible = true;
        }

        /// <summary>
        /// Always pushes the connection into the selector, but scans only when a database is named.
        /// Otherwise it clears the list and hides the summary, so results from an earlier database
        /// are not left on screen.
        /// </summary>
        public void Show(ConnectionProperties connectionProperties)
        {
            _serverDatabaseControl.ShowNewConnectionProperties(connectionProperties, _objectExplorer, _connectionCreator);

            if (IsConnectedToValidDatabase(connectionProperties))
            {
                RefreshInvalidObjectList();
            }
            else
            {
                _objectErrorList.ClearList();
                _resultsCount.Visible = false;
                _objectsCheckedLabel.Visible = false;
            }
        }

        /// <summary>
        /// A connection with a null or empty Database, such as a server-level node, counts as not
        /// valid.
        /// </summary>
        private static bool IsConnectedToValidDatabase(ConnectionProperties connectionProperties)
        {
            return !string.IsNullOrEmpty(connectionProperties.Database);
        }

        /// <summary>
        /// Ignored while a scan is running, so the selector does not change mid-scan. A call from
        /// another thread re-posts itself to the UI thread with BeginInvoke and returns. Null
        /// connections leave the selector unchanged.
        /// </summary>
        private void ObjectExplorer_OnSelectionChanged(ConnectionProperties connectionProperties)
        {
            if (IsCurrentlyFindingInvalidObjects())
            {
                return;
            }
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => ObjectExplorer_OnSelectionChanged(connectionProperties)));
                return;
            }
            ErrorReporter.Do(() =>
            {
                if (connectionProperties != null)
                {
                    _serverDatabaseControl.ShowNewConnectionProperties(connectionProperties,
                        _objectExplorer, _connectionCreator);
                }
            });
        }
        
        /// <summary>
        /// Busy is inferred from the Find button being disabled rather than from a separate flag.
        /// </summary>
        private bool IsCurrentlyFindingInvalidObjects()
        {
            return !_findInvalidObjects.Enabled;
        }

        /// <summary>
        /// Reports usage on every call, including when there is no valid selection.
        /// </summary>
        private void RefreshInvalidObjectList()
        {
#pragma warning disable CS0618
            UsageReportingService.GetUsageReporter(true).ReportFeatureUsage(FeatureUsageEventTypeFactory.FindInvalidObjectsRefreshed());
#pragma warning restore CS0618

            if (_serverDatabaseControl.HasValidSelection)
            {
                _currentServer = _serverDatabaseControl.SelectedServer;
                _currentDatabase = _serverDatabaseControl.SelectedDatabase;
                var cp = _currentServer.ConnectionProperties;
                // The chosen database is written into the server's connection properties before
                // they are handed to the scan.
                cp.Database = _currentDatabase;
                // Disabled before the scan starts. Only ObjectErrorListPopulationFinished turns it
                // back on.
                _findInvalidObjects.Enabled = false;
                _objectErrorList.FindInvalidObjects(cp, _options, _connectionCreator);
            }
            else
            {
                _objectErrorList.ClearList();
            }

            // Hidden in both branches, so the summary appears only after PopulationFinished.
            _resultsCount.Visible = false;
            _objectsCheckedLabel.Visible = false;
        }

        /// <summary>
        /// Returns the pane and buttons to the same no-selection state the constructor sets up.
        /// </summary>
        private void ObjectErrorSelectionCleared(object sender, EventArgs e)
        {
            _scriptPane.SetNoCandidate();
            _scriptAsAlter.Enabled = false;
            _scriptAsDrop.Enabled = false;
        }

        /// <summary>
        /// Zero rows shows the no-object message with both buttons off. One row shows that error's
        /// script. Two or more shows the multi-selection message, with ALTER and DROP still enabled
        /// because they act on every selected row.
        /// </summary>
        void ObjectErrorSelectedChanged(object sender, EventArgs e)
        {
            var selectedErrors = _objectErrorList.SelectedErrors.ToList();
            int numSelectedErrors = selectedErrors.Count;

            switch (numSelectedErrors)
            {
                    case 0:
                    _scriptPane.SetNoCandidate();
                    _scriptAsAlter.Enabled = false;
                    _scriptAsDrop.Enabled = false;
                    break;

                    case 1:
                    {
                        var error = selectedErrors.First();
                        _scriptPane.SetObjectError(error);
                        _scriptAsAlter.Enabled = true;
                        _scriptAsDrop.Enabled = true;
                        break;
                    }
                    default:
                    {
                        _scriptPane.SetMultiSelection();
                        _scriptAsAlter.Enabled = true;
                        _scriptAsDrop.Enabled = true;
                        break;
                    }
            }
        }

        void RefreshClicked(object sender, EventArgs e)
        {
            // Each UI entry point wraps its body in ErrorReporter.Do.
            ErrorReporter.Do(() => 
            {
                this.RefreshInvalidObjectList();
            });
        }

        void ScriptAsAlterClicked(object sender, EventArgs e)
        {
            ErrorReporter.Do(() =>
            {
                // ALTER receives only each error's Object, while DROP receives the whole errors.
                IEnumerable<IAlterCandidate> selectedCandidates = _objectErrorList.SelectedErrors.Select(x => x.Object);
                // The selection is passed in reverse order; rows selected as A, B, C reach the
                // window as C, B, A.
                var query = new QueryWindowForAlterCandidates(_queryWindowFactory, selectedCandidates.Reverse());
                query.Show();
            });
        }

        void ScriptAsDropClicked(object sender, EventArgs e)
        {
            ErrorReporter.Do(() =>
            {
                IEnumerable<IObjectError> selectedCodeErrors = _objectErrorList.SelectedErrors;
                
                var query = new InvalidObjectDropQueryWindow(_queryWindowFactory, selectedCodeErrors.Reverse());
                query.Show();
            });
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            // Only the first layout row, the results summary strip, gets a vertical
            // Window-to-Control gradient. Its top and height are taken from the layout at paint
            // time, and its width and horizontal position come from the clip rectangle.
            int[] rowHeights = _mainTableLayout.GetRowHeights();
            Rectangle rectangle = e.ClipRectangle;
            rectangle.Y = _mainTableLayout.Top;
            rectangle.Height = rowHeights[0];
            using (LinearGradientBrush brush = new LinearGradientBrush(rectangle, SystemColors.Window, SystemColors.Control, LinearGradientMode.Vertical))
            {
                e.Graphics.FillRectangle(brush, rectangle);
            }
        }

        /// <summary>
        /// Selects in Object Explorer the object on the double-clicked row.
        /// </summary>
        void ObjectErrorDoubleClicked(object sender, DataGridViewCellEventArgs e)
        {
            ErrorReporter.Do(() =>
            {
                // RowIndex -1 is the header row, which has no object, so it is skipped.
                if (e.RowIndex == -1) return;
                IDbObject obj = _objectErrorList[e.RowIndex];
                _objectExplorer.SelectObject(obj);
            });
        }

        /// <summary>
        /// With no servers available, the list shows a message to connect in Object Explorer; once
        /// any server appears, the message is hidden.
        /// </summary>
        void ServerDatabaseControlAvailableServersChanged(object sender, EventArgs e)
        {
            if (!_serverDatabaseControl.AvailableServers.Any())
            {
                _objectErrorList.DisplayHtmlErrorMessage("<html><head></head><body><p>You must connect to a database in the Object Explorer to find invalid objects.</p></body></html>");
            }
            else
            {
                _objectErrorList.HideErrorMessage();
            }
        }

        void CopySqlToClipboardClicked(object sender, EventArgs e)
        {
            ErrorReporter.Do(() =>
            {
                string script = _scriptPane.Script;
                // Null or empty scripts, such as when no single object is selected, leave the
                // clipboard untouched.
                if (!String.IsNullOrEmpty(script))
                    ClipboardWrapper.SafeSetDataObject(script, true, 10, 100);
            });
        }

        /// <summary>
        /// The explorer event is detached only on explicit disposal (disposing true), alongside the
        /// designer components.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _objectExplorer.SelectionChanged -= ObjectExplorer_OnSelectionChanged;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer container; disposed in Dispose when not null.
        /// </summary>
        private IContainer components;

        TableLayoutPanel _mainTableLayout;
        TableLayoutPanel _selectServerDatabase;
        TableLayoutPanel _objectResultsLayout;
        TableLayoutPanel _objectErrorLayoutPanel;
        SplitContainer _splitContainer;
        GradientPanel _gradientPanel;
        SqlTextEditorWrapper _scriptPane;
        /// <summary>
        /// Grid of invalid objects. It raises the selection, double-click and PopulationFinished
        /// events this control handles, and is indexed by row to get the object.
        /// </summary>
        ObjectErrorList _objectErrorList;
        Panel _topPanel;
        /// <summary>
        /// Enabled is data-bound in the designer to the selector's HasValidSelection, and is also
        /// set directly around a scan.
        /// </summary>
        Button _findInvalidObjects;
        ServerAndDatabaseSelector _serverDatabaseControl;
        InteractiveHelpAnchor _interactiveHelp;
        /// <summary>
        /// Summary box that renders the HTML built in ObjectErrorListPopulationFinished.
        /// </summary>
        Html2RtfBox _resultsCount;
        Label _fIOLabel;
        TableLayoutPanel tableLayoutPanel1;
        Button CopySqlToClipboard;
        Button _scriptAsAlter;
        Button _scriptAsDrop;

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        void InitializeComponent()
        {
            this._mainTableLayout = new System.Windows.Forms.TableLayoutPanel();
            this._objectResultsLayout = new System.Windows.Forms.TableLayoutPanel();
            this._resultsCount = new ZalriLio.SQLPrompt.CommonUI.External.SharedControls.Controls.InteractiveHelp.Html2RtfBox();
            _objectsCheckedLabel = new System.Windows.Forms.Label();
            this._splitContainer = new System.Windows.Forms.SplitContainer();
            this._objectErrorLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.CopySqlToClipboard = new System.Windows.Forms.Button();
            this._scriptAsAlter = new System.Windows.Forms.Button();
            this._scriptAsDrop = new System.Windows.Forms.Button();
            this._objectErrorList = new ZalriLio.SQLPrompt.CommonUI.FindInvalidObjects.ObjectErrorList();
            this._scriptPane = new ZalriLio.SQLPrompt.CommonUI.FindInvalidObjects.SqlTextEditorWrapper();
            this._topPanel = new System.Windows.Forms.Panel();
            this._gradientPanel = new ZalriLio.SQLPrompt.CommonUI.FindInvalidObjects.GradientPanel();
            this._selectServerDatabase = new System.Windows.Forms.TableLayoutPanel();
            this._serverDatabaseControl = new ZalriLio.SQLPrompt.CommonUI.FindInvalidObjects.ServerAndDatabaseSelector();
            this._fIOLabel = new System.Windows.Forms.Label();
            this._findInvalidObjects = new System.Windows.Forms.Button();
            this._interactiveHelp = new ZalriLio.SQLPrompt.CommonUI.Controls.InteractiveHelp.InteractiveHelpAnchor();
            System.Windows.Forms.DataGridViewTextBoxColumn objectTypeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            System.Windows.Forms.DataGridViewTextBoxColumn objectNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            System.Windows.Forms.DataGridViewTextBoxColumn messageColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._mainTableLayout.SuspendLayout();
            this._objectResultsLayout.SuspendLayout();
            this._splitContainer.Panel1.SuspendLayout();
            this._splitContainer.Panel2.SuspendLayout();
            this._splitContainer.SuspendLayout();
            this._objectErrorLayoutPanel.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this._topPanel.SuspendLayout();
            this._gradientPanel.SuspendLayout();
            this._selectServerDatabase.SuspendLayout();
            this.SuspendLayout();
            // 
            // _objectTypeColumn
            // 
            objectTypeColumn.DataPropertyName = "Object";
            objectTypeColumn.FillWeight = 20F;
            objectTypeColumn.HeaderText = "_objectTypeColumn";
            objectTypeColumn.MinimumWidth = 50;
            objectTypeColumn.Name = "dataGridViewTextBoxColumn1";
            objectTypeColumn.ReadOnly = true;
            objectTypeColumn.Width = 165;
            // 
            // _objectNameColumn
            // 
            objectNameColumn.DataPropertyName = "Object";
            objectNameColumn.FillWeight = 20F;
            objectNameColumn.HeaderText = "_objectNameColumn";
            objectNameColumn.MinimumWidth = 50;
            objectNameColumn.Name = "dataGridViewTextBoxColumn2";
            objectNameColumn.ReadOnly = true;
            objectNameColumn.Width = 167;
            // 
            // _messageColumn
            // 
            messageColumn.DataPropertyName = "Message";
            messageColumn.FillWeight = 60F;
            messageColumn.HeaderText = "_messageColumn";
            messageColumn.MinimumWidth = 50;
            messageColumn.Name = "dataGridViewTextBoxColumn3";
            messageColumn.ReadOnly = true;
            messageColumn.Width = 505;
            // 
            // _mainTableLayout
            // 
            this._mainTableLayout.AutoSize = true;
            this._mainTableLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._mainTableLayout.BackColor = System.Drawing.SystemColors.Control;
            this._mainTableLayout.ColumnCount = 1;
            this._mainTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._mainTableLayout.Controls.Add(this._objectResultsLayout, 0, 0);
            this._mainTableLayout.Controls.Add(this._splitContainer, 0, 1);
            this._mainTableLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this._mainTableLayout.Location = new System.Drawing.Point(0, 60);
            this._mainTableLayout.Margin = new System.Windows.Forms.Padding(0);
            this._mainTableLayout.Name = "_mainTableLayout";
            this._mainTableLayout.RowCount = 2;
            this._mainTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this._mainTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._mainTableLayout.Size = new System.Drawing.Size(544, 131);
            this._mainTableLayout.TabIndex = 0;
            // 
            // _objectResultsLayout
            // 
            this._objectResultsLayout.AutoSize = true;
            this._objectResultsLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._objectResultsLayout.BackColor = System.Drawing.SystemColors.Control;
            this._objectResultsLayout.ColumnCount = 2;
            this._mainTableLayout.SetColumnSpan(this._objectResultsLayout, 2);
            this._objectResultsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._objectResultsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._objectResultsLayout.Controls.Add(this._resultsCount, 0, 0);
            this._objectResultsLayout.Controls.Add(_objectsCheckedLabel, 1, 0);
            this._objectResultsLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this._objectResultsLayout.Location = new System.Drawing.Point(0, 0);
            this._objectResultsLayout.Margin = new System.Windows.Forms.Padding(0);
            this._objectResultsLayout.Name = "_objectResultsLayout";
            this._objectResultsLayout.RowCount = 1;
            this._objectResultsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this._objectResultsLayout.Size = new System.Drawing.Size(544, 25);
            this._objectResultsLayout.TabIndex = 0;
            // 
            // _resultsCount
            // 
            this._resultsCount.BackColor = BackColor;
            this._resultsCount.HTML = "";
            this._resultsCount.Location = new System.Drawing.Point(3, 3);
            this._resultsCount.Name = "_resultsCount";
            this._resultsCount.Padding = new System.Windows.Forms.Padding(3);
            this._resultsCount.Size = new System.Drawing.Size(400, 19);
            this._resultsCount.TabIndex = 5;
            // 
            // _objectsCheckedLabel
            // 
            _objectsCheckedLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            _objectsCheckedLabel.AutoSize = true;
            _objectsCheckedLabel.Location = new System.Drawing.Point(409, 3);
            _objectsCheckedLabel.Name = "_objectsCheckedLabel";
            _objectsCheckedLabel.Padding = new System.Windows.Forms.Padding(3);
            _objectsCheckedLabel.Size = new System.Drawing.Size(132, 19);
            _objectsCheckedLabel.TabIndex = 0;
            _objectsCheckedLabel.Text = "_objectsCheckedLabel";
            // 
            // _splitContainer
            // 
            this._splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this._splitContainer.Location = new System.Drawing.Point(3, 28);
            this._splitContainer.Name = "_splitContainer";
            this._splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this._splitContainer.Panel1.Controls.Add(this._objectErrorLayoutPanel);
            this._splitContainer.Panel2.Controls.Add(this._scriptPane);
            this._splitContainer.Size = new System.Drawing.Size(538, 100);
            this._splitContainer.SplitterDistance = 71;
            this._splitContainer.TabIndex = 9;
            // 
            // _objectErrorLayoutPanel
            // 
            this._objectErrorLayoutPanel.AutoSize = true;
            this._objectErrorLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._objectErrorLayoutPanel.ColumnCount = 1;
            this._objectErrorLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._objectErrorLayoutPanel.Controls.Add(this.tableLayoutPanel1, 0, 1);
            this._objectErrorLayoutPanel.Controls.Add(this._objectErrorList, 0, 0);
            this._objectErrorLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._objectErrorLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this._objectErrorLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this._objectErrorLayoutPanel.Name = "_objectErrorLayoutPanel";
            this._objectErrorLayoutPanel.RowCount = 2;
            this._objectErrorLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._objectErrorLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this._objectErrorLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._objectErrorLayoutPanel.Size = new System.Drawing.Size(538, 71);
            this._objectErrorLayoutPanel.TabIndex = 8;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.CopySqlToClipboard, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this._scriptAsAlter, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this._scriptAsDrop, 1, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 41);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(538, 30);
            this.tableLayoutPanel1.TabIndex = 11;
            // 
            // CopySqlToClipboard
            // 
            this.CopySqlToClipboard.AutoSize = true;
            this.CopySqlToClipboard.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.CopySqlToClipboard.Location = new System.Drawing.Point(411, 5);
            this.CopySqlToClipboard.Margin = new System.Windows.Forms.Padding(3, 5, 0, 3);
            this.CopySqlToClipboard.Name = "CopySqlToClipboard";
            this.CopySqlToClipboard.Size = new System.Drawing.Size(127, 22);
            this.CopySqlToClipboard.TabIndex = 9;
            this.CopySqlToClipboard.Text = "Copy script to clipboard";
            this.CopySqlToClipboard.UseVisualStyleBackColor = true;
            this.CopySqlToClipboard.Click += new System.EventHandler(this.CopySqlToClipboardClicked);
            // 
            // _scriptAsAlter
            // 
            this._scriptAsAlter.AutoSize = true;
            this._scriptAsAlter.Location = new System.Drawing.Point(0, 5);
            this._scriptAsAlter.Margin = new System.Windows.Forms.Padding(0, 5, 3, 0);
            this._scriptAsAlter.Name = "_scriptAsAlter";
            this._scriptAsAlter.Size = new System.Drawing.Size(176, 23);
            this._scriptAsAlter.TabIndex = 7;
            this._scriptAsAlter.Text = "Script selected objects as ALTER";
            this._scriptAsAlter.UseVisualStyleBackColor = true;
            this._scriptAsAlter.Click += new System.EventHandler(this.ScriptAsAlterClicked);
            // 
            // _scriptAsDrop
            // 
            this._scriptAsDrop.AutoSize = true;
            this._scriptAsDrop.Location = new System.Drawing.Point(182, 5);
            this._scriptAsDrop.Margin = new System.Windows.Forms.Padding(3, 5, 3, 0);
            this._scriptAsDrop.Name = "_scriptAsDrop";
            this._scriptAsDrop.Size = new System.Drawing.Size(172, 23);
            this._scriptAsDrop.TabIndex = 8;
            this._scriptAsDrop.Text = "Script selected objects as DROP";
            this._scriptAsDrop.UseVisualStyleBackColor = true;
            this._scriptAsDrop.Click += new System.EventHandler(this.ScriptAsDropClicked);
            // 
            // _objectErrorList
            // 
            this._objectErrorList.AutoSize = true;
            this._objectErrorList.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._objectErrorList.Dock = System.Windows.Forms.DockStyle.Fill;
            this._objectErrorList.Location = new System.Drawing.Point(0, 0);
            this._objectErrorList.Margin = new System.Windows.Forms.Padding(0);
            this._objectErrorList.Name = "_objectErrorList";
            this._objectErrorList.Size = new System.Drawing.Size(538, 41);
            this._objectErrorList.TabIndex = 6;
            this._objectErrorList.SelectedChanged += new System.EventHandler(this.ObjectErrorSelectedChanged);
            this._objectErrorList.SelectionCleared += new System.EventHandler(this.ObjectErrorSelectionCleared);
            this._objectErrorList.SelectedDoubleClicked += new System.Windows.Forms.DataGridViewCellEventHandler(this.ObjectErrorDoubleClicked);
            // 
            // _scriptPane
            // 
            this._scriptPane.AutoSize = true;
            this._scriptPane.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._scriptPane.BackColor = System.Drawing.SystemColors.Window;
            this._scriptPane.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._scriptPane.Dock = System.Windows.Forms.DockStyle.Fill;
            this._scriptPane.Location = new System.Drawing.Point(0, 0);
            this._scriptPane.MultiSelectionMessage = null;
            this._scriptPane.Name = "_scriptPane";
            this._scriptPane.NoCandidateMessage = null;
            this._scriptPane.NoScriptForCandidateMessage = null;
            this._scriptPane.Padding = new System.Windows.Forms.Padding(5);
            this._scriptPane.Size = new System.Drawing.Size(538, 25);
            this._scriptPane.TabIndex = 8;
            // 
            // _topPanel
            // 
            this._topPanel.AutoSize = true;
            this._topPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._topPanel.Controls.Add(this._gradientPanel);
            this._topPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this._topPanel.Location = new System.Drawing.Point(0, 0);
            this._topPanel.MinimumSize = new System.Drawing.Size(0, 60);
            this._topPanel.Name = "_topPanel";
            this._topPanel.Size = new System.Drawing.Size(544, 60);
            this._topPanel.TabIndex = 1;
            // 
            // _gradientPanel
            // 
            this._gradientPanel.AutoSize = true;
            this._gradientPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._gradientPanel.BackColor = System.Drawing.Color.Transparent;
            this._gradientPanel.BottomColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(201)))), ((int)(((byte)(222)))));
            this._gradientPanel.Controls.Add(this._selectServerDatabase);
            this._gradientPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._gradientPanel.Location = new System.Drawing.Point(0, 0);
            this._gradientPanel.Name = "_gradientPanel";
            this._gradientPanel.Size = new System.Drawing.Size(544, 60);
            this._gradientPanel.TabIndex = 0;
            this._gradientPanel.TopColor = System.Drawing.Color.White;
            // 
            // _selectServerDatabase
            // 
            this._selectServerDatabase.AutoSize = true;
            this._selectServerDatabase.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._selectServerDatabase.ColumnCount = 4;
            this._selectServerDatabase.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._selectServerDatabase.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._selectServerDatabase.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._selectServerDatabase.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._selectServerDatabase.Controls.Add(this._serverDatabaseControl, 1, 0);
            this._selectServerDatabase.Controls.Add(this._fIOLabel, 0, 0);
            this._selectServerDatabase.Controls.Add(this._findInvalidObjects, 2, 0);
            this._selectServerDatabase.Controls.Add(_interactiveHelp, 3, 0);
            this._selectServerDatabase.Dock = System.Windows.Forms.DockStyle.Fill;
            this._selectServerDatabase.Location = new System.Drawing.Point(0, 0);
            this._selectServerDatabase.Name = "_selectServerDatabase";
            this._selectServerDatabase.RowCount = 1;
            this._selectServerDatabase.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._selectServerDatabase.Size = new System.Drawing.Size(544, 60);
            this._selectServerDatabase.TabIndex = 0;
            // 
            // _serverDatabaseControl
            // 
            this._serverDatabaseControl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this._serverDatabaseControl.Location = new System.Drawing.Point(152, 19);
            this._serverDatabaseControl.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this._serverDatabaseControl.MinimumSize = new System.Drawing.Size(40, 0);
            this._serverDatabaseControl.Name = "_serverDatabaseControl";
            this._serverDatabaseControl.Size = new System.Drawing.Size(350, 21);
            this._serverDatabaseControl.TabIndex = 1;
            this._serverDatabaseControl.AvailableServersChanged += new System.EventHandler(this.ServerDatabaseControlAvailableServersChanged);
            // 
            // _fIOLabel
            // 
            this._fIOLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this._fIOLabel.AutoSize = true;
            this._fIOLabel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._fIOLabel.Location = new System.Drawing.Point(3, 23);
            this._fIOLabel.MaximumSize = new System.Drawing.Size(143, 0);
            this._fIOLabel.MinimumSize = new System.Drawing.Size(50, 0);
            this._fIOLabel.Name = "_fIOLabel";
            this._fIOLabel.Size = new System.Drawing.Size(143, 14);
            this._fIOLabel.TabIndex = 0;
            this._fIOLabel.Text = "Find invalid objects in:";
            // 
            // _findInvalidObjects
            // 
            this._findInvalidObjects.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this._findInvalidObjects.AutoSize = true;
            this._findInvalidObjects.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._findInvalidObjects.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this._serverDatabaseControl, "HasValidSelection", true));
            this._findInvalidObjects.Location = new System.Drawing.Point(508, 18);
            this._findInvalidObjects.Name = "_findInvalidObjects";
            this._findInvalidObjects.Size = new System.Drawing.Size(107, 23);
            this._findInvalidObjects.TabIndex = 2; 
            this._findInvalidObjects.Text = "Find invalid objects";
            this._findInvalidObjects.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this._findInvalidObjects.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this._findInvalidObjects.UseVisualStyleBackColor = true;
            this._findInvalidObjects.Click += new System.EventHandler(this.RefreshClicked);
            // 
            // _interactiveHelp
            // 
            this._interactiveHelp.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this._interactiveHelp.Cursor = System.Windows.Forms.Cursors.Hand;
            this._interactiveHelp.FileName = "SPT_IH_InvalidObjectList";
            this._interactiveHelp.HelpFormSize = new System.Drawing.Size(0, 0);
            this._interactiveHelp.Location = new System.Drawing.Point(621, 22);
            this._interactiveHelp.MaximumSize = new System.Drawing.Size(16, 16);
            this._interactiveHelp.MinimumSize = new System.Drawing.Size(16, 16);
            this._interactiveHelp.Name = "_interactiveHelp";
            this._interactiveHelp.ResourceName = "SPT_IH_InvalidObjectList";
            this._interactiveHelp.Size = new System.Drawing.Size(16, 16);
            this._interactiveHelp.TabIndex = 3;
            // 
            // InvalidObjectsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this._mainTableLayout);
            this.Controls.Add(this._topPanel);
            this.Name = "InvalidObjectsControl";
            this.Size = new System.Drawing.Size(544, 191);
            this._mainTableLayout.ResumeLayout(false);
            this._mainTableLayout.PerformLayout();
            this._objectResultsLayout.ResumeLayout(false);
            this._objectResultsLayout.PerformLayout();
            this._splitContainer.Panel1.ResumeLayout(false);
            this._splitContainer.Panel1.PerformLayout();
            this._splitContainer.Panel2.ResumeLayout(false);
            this._splitContainer.Panel2.PerformLayout();
            this._splitContainer.ResumeLayout(false);
            this._objectErrorLayoutPanel.ResumeLayout(false);
            this._objectErrorLayoutPanel.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this._topPanel.ResumeLayout(false);
            this._topPanel.PerformLayout();
            this._gradientPanel.ResumeLayout(false);
            this._gradientPanel.PerformLayout();
            this._selectServerDatabase.ResumeLayout(false);
            this._selectServerDatabase.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
