/*
 * A panel that lets the user pick a server and database, finds the invalid objects there through
 * the error list, and shows the count, the selected object's script, and buttons to script the
 * selection as ALTER or DROP or copy the script. Show or the find button leads to
 * RefreshInvalidObjectList, which disables the find button and starts the search. The list's
 * PopulationFinished event enables the button again and shows the counts. While the button is
 * disabled, object explorer selection changes are ignored. The list's selection events decide what
 * the script pane shows and which script buttons are enabled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Runtime.InteropServices;
using System.Web;
using System.Windows.Forms;
using Ninject;
using ZalriLio.Shared.Controls.InteractiveHelp;
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SQLPrompt.CommonUI.ObjectExplorer;
using ZalriLio.SQLPrompt.CommonUI.QueryWindows;
using ZalriLio.SQLPrompt.UsageReporting;
using ZalriLio.SQLPrompt.UsageReporting.UsageData;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;
using ZalriLio.SqlPrompt.Engine.InvalidObjects;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Utils;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.Options;
using EngineOptions = ZalriLio.SqlPrompt.Engine.EngineOptions;
using ZalriLio.SqlPrompt.Shell.Api;
using ZalriLio.SqlPrompt.Metadata.Engine;

namespace ZalriLio.SQLPrompt.CommonUI.FindInvalidObjects
{
	/// <summary>
	/// Registered for COM with a fixed GUID and ProgId, so COM hosts can create the control by
	/// those identifiers.
	/// </summary>
	[ComVisible(true), Guid("4E7ACEBA-98A6-3724-AE29-6AB57A8ADA74"), ProgId("ZalriLio.SQLPrompt.InvalidObjectsControl")]
	public class InvalidObjectsControl : UserControl
	{
		private IMetadataCacheOptions _options;
		private IQueryWindowFactory _queryWindowFactory;
		private IObjectExplorer _objectExplorer;
		private readonly IConnectionFactory _connectionFactory;
		/// <summary>
		/// Server and database taken from the selector when the latest search started.
		/// </summary>
		private ServerOption _currentServer;
		private string _currentDatabase;
		private IContainer components;
		private TableLayoutPanel _mainTableLayout;
		private TableLayoutPanel _selectServerDatabase;
		private TableLayoutPanel _objectResultsLayout;
		private TableLayoutPanel _objectErrorLayoutPanel;
		private SplitContainer _splitContainer;
		private GradientPanel _gradientPanel;
		private SqlTextEditorWrapper _scriptPane;
		private ObjectErrorList _objectErrorList;
		private Panel _topPanel;
		private Button _findInvalidObjects;
		private ServerAndDatabaseSelector _serverDatabaseControl;
		private ZalriLio.SQLPrompt.CommonUI.InteractiveHelp.InteractiveHelpIcon _interactiveHelp;
		private Html2RtfBox _resultsCount;
		private Label _fIOLabel;
		private TableLayoutPanel tableLayoutPanel1;
		private Button CopySqlToClipboard;
		private Button _scriptAsAlter;
		private Button _scriptAsDrop;
		private Label _objectsCheckedLabel = new Label();

		public InvalidObjectsControl(IMetadataCacheOptions options, IQueryWindowFactory queryWindowFactory,
			IObjectExplorer objectExplorer, IConnectionFactory connectionFactory)
		{
			// Must run first, because every following line uses controls that InitializeComponent
			// creates.
			InitializeComponent();
			this._scriptPane.MultiSelectionMessage = "Multiple objects selected";
			this._scriptPane.NoCandidateMessage = "No object selected";
			this._scriptPane.NoScriptForCandidateMessage =
				"A creation script cannot be displayed for the selected object";
			// Starts with nothing selected, so ALTER and DROP stay disabled until the list reports
			// a selection.
			this._scriptPane.SetNoCandidate();
			this._scriptAsAlter.Enabled = false;
			this._scriptAsDrop.Enabled = false;
			this._resultsCount.Visible = false;
			this._objectsCheckedLabel.Visible = false;
			this._resultsCount.RichTextBox.ScrollBars = RichTextBoxScrollBars.None;
			this._objectErrorList.PopulationFinished += ObjectErrorListPopulationFinished;
			this._selectServerDatabase.Focus();
			this._options = options;
			this._queryWindowFactory = queryWindowFactory;
			this._objectExplorer = objectExplorer;
			this._connectionFactory = connectionFactory;
			// Subscribed last and removed again in Dispose, so the object explorer stops calling
			// into a disposed control.
			this._objectExplorer.SelectionChanged += ObjectExplorer_OnSelectionChanged;
		}

		/// <summary>
		/// Ends a search: the find button comes back on, which also clears the busy state that
		/// IsCurrentlyFindingInvalidObjects reads.
		/// </summary>
		private void ObjectErrorListPopulationFinished(object sender, EventArgs e)
		{
			this._findInvalidObjects.Enabled = true;

			// The database name is HTML-encoded because it is placed inside HTML markup; a count
			// of 5 in database Sales reads "5 invalid objects in Sales" with the name in bold.
			var databaseName = HttpUtility.HtmlEncode(_objectErrorList.DatabaseName);
			var resultsCount =
				$"<html><head></head><body><p>{this._objectErrorList.Count} invalid objects in <b>{databaseName}</b></p></body></html>";
			var objectsChecked = $"{this._objectErrorList.NumObjectsChecked} objects checked";
			_resultsCount.HTML = resultsCount;
			this._resultsCount.Visible = true;
			// Hides the caret of the rich text box showing the count, through the user32 function
			// declared below.
			HideCaret(_resultsCount.RichTextBox.Handle);

			this._objectsCheckedLabel.Text = objectsChecked;
			this._objectsCheckedLabel.Visible = true;
		}


		[DllImport("user32.dll")]
		private static extern bool HideCaret(IntPtr hwnd);

		/// <summary>
		/// Loads the given connection into the selector first. A search starts only when the
		/// connection names a database; otherwise old results and counts are cleared.
		/// </summary>
		public void Show(ConnectionProperties connectionProperties)
		{
			this._serverDatabaseControl.ShowNewConnectionProperties(connectionProperties, this._objectExplorer,
				_connectionFactory);
			if (IsConnectedToValidDatabase(connectionProperties))
			{
				RefreshInvalidObjectList();
			}
			else
			{
				this._objectErrorList.ClearList();
				this._resultsCount.Visible = false;
				this._objectsCheckedLabel.Visible = false;
			}
		}

		private static bool IsConnectedToValidDatabase(ConnectionProperties connectionProperties)
		{
			return !string.IsNullOrEmpty(connectionProperties.Database);
		}

		/// <summary>
		/// Can be raised off the UI thread. In that case the call is queued through BeginInvoke
		/// with the same arguments, and the busy check runs again on the UI thread.
		/// </summary>
		private void ObjectExplorer_OnSelectionChanged(ConnectionProperties connectionProperties)
		{
			if (IsCurrentlyFindingInvalidObjects())
				return;

			if (InvokeRequired)
			{
				BeginInvoke(new MethodInvoker(() => this.ObjectExplorer_OnSelectionChanged(connectionProperties)));
				return;
			}

			ErrorReporterWithUI.Do(() =>
			{
				// A null connection leaves the selector unchanged.
				if (connectionProperties != null)
				{
					this._serverDatabaseControl.ShowNewConnectionProperties(connectionProperties,
						this._objectExplorer,
						_connectionFactory);
				}
			});
		}

		/// <summary>
		/// Reads the find button's Enabled state as the busy flag. That state is also data-bound to
		/// the selector's HasValidSelection, so this returns true whenever the selection is
		/// invalid, too.
		/// </summary>
		private bool IsCurrentlyFindingInvalidObjects()
		{
			return !_findInvalidObjects.Enabled;
		}

		private void RefreshInvalidObjectList()
		{
			UsageReportingService.GetUsageReporter(true).ReportFeatureUsage("findinvalidobjects.refreshed");
			if (this._serverDatabaseControl.HasValidSelection)
			{
				this._currentServer = this._serverDatabaseControl.SelectedServer;
				this._currentDatabase = this._serverDatabaseControl.SelectedDatabase;
				var connectionProperties = this._currentServer.ConnectionProperties;
				// Writes the chosen database into the server's connection properties before they
				// are passed to the search.
				connectionProperties.Database = this._currentDatabase;
				// Disabled before the search starts, so selection changes from the object explorer
				// are ignored until PopulationFinished re-enables the button.
				this._findInvalidObjects.Enabled = false;

				this._objectErrorList.FindInvalidObjects(connectionProperties, this._options, _connectionFactory);
			}
			else
			{
				this._objectErrorList.ClearList();
			}

			// Hidden in both branches; after a search starts, only PopulationFinished shows them
			// again.
			this._resultsCount.Visible = false;
			this._objectsCheckedLabel.Visible = false;
		}

		private void ObjectErrorSelectionCleared(object sender, EventArgs e)
		{
			this._scriptPane.SetNoCandidate();
			this._scriptAsAlter.Enabled = false;
			this._scriptAsDrop.Enabled = false;
		}

		private void ObjectErrorSelectedChanged(object sender, EventArgs e)
		{
			var selectedErrors = this._objectErrorList.SelectedErrors.ToList();

			switch (selectedErrors.Count)
			{
				case 1:
					IObjectError selectedError = selectedErrors.First();
					this._scriptPane.SetObjectError(selectedError);
					this._scriptAsAlter.Enabled = true;
					this._scriptAsDrop.Enabled = true;
					break;
				case 0:
					this._scriptPane.SetNoCandidate();
					this._scriptAsAlter.Enabled = false;
					this._scriptAsDrop.Enabled = false;
					break;
				// The pane cannot show several scripts, but both buttons stay enabled because the
				// ALTER and DROP handlers take every selected error.
				default:
					// multiple errors selected
					this._scriptPane.SetMultiSelection();
					this._scriptAsAlter.Enabled = true;
					this._scriptAsDrop.Enabled = true;
					break;
			}
		}

		private void RefreshClicked(object sender, EventArgs e)
		{
			ErrorReporterWithUI.Do(this.RefreshInvalidObjectList);
		}

		private void ScriptAsAlterClicked(object sender, EventArgs e)
		{
			ErrorReporterWithUI.Do(() =>
			{
				// Each selected error is projected to its object, and the sequence is passed in
				// reverse order.
				IEnumerable<IAlterCandidate> errors =
					this._objectErrorList.SelectedErrors.Select(x => x.Object);
				var queryWindow =
					new QueryWindowForAlterCandidates(this._queryWindowFactory, errors.Reverse());
				queryWindow.Show();
			});
		}

		private void ScriptAsDropClicked(object sender, EventArgs e)
		{
			ErrorReporterWithUI.Do(() =>
			{
				var errors = this._objectErrorList.SelectedErrors;
				var queryWindow =
					new InvalidObjectDropQueryWindow(this._queryWindowFactory, errors.Reverse());
				queryWindow.Show();
			});
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground(e);
			// Paints a vertical gradient from the window colour to the control colour behind only
			// the first row of the main table. The clip rectangle's X and width are kept, but Y
			// and height are replaced; with a first row 25 high, the band covers 25 pixels from
			// the table's top.
			var rowHeights = this._mainTableLayout.GetRowHeights();
			var r = e.ClipRectangle;
			r.Y = this._mainTableLayout.Top;
			r.Height = rowHeights[0];
			using (var brush = new LinearGradientBrush(r, SystemColors.Window, SystemColors.Control,
				LinearGradientMode.Vertical))
			{
				e.Graphics.FillRectangle(brush, r);
			}
		}

		private void ObjectErrorDoubleClicked(object sender, DataGridViewCellEventArgs e)
		{
			ErrorReporterWithUI.Do(() =>
			{
				// A row index of -1 is the grid header, so a double-click there does nothing.
				if (e.RowIndex == -1) return;

				IDbObject dbObject = this._objectErrorList[e.RowIndex];
				this._objectExplorer.SelectObject(dbObject);
			});
		}

		private void ServerDatabaseControlAvailableServersChanged(object sender, EventArgs e)
		{
			// With no servers available, the list shows a message asking the user to connect
			// first; the message is hidden once any server appears.
			if (!this._serverDatabaseControl.AvailableServers.Any())
			{
				this._objectErrorList.DisplayHtmlErrorMessage(
					"<html><head></head><body><p>You must connect to a database in the Object Explorer to find invalid objects.</p></body></html>");
			}
			else
			{
				this._objectErrorList.HideErrorMessage();
			}
		}

		private void CopySqlToClipboardClicked(object sender, EventArgs e)
		{
			ErrorReporterWithUI.Do(() =>
			{
				var invalidObject = this._scriptPane.Script;
				// An empty or null script leaves the clipboard unchanged.
				if (!String.IsNullOrEmpty(invalidObject))
				{
					ClipboardWrapper.SafeSetDataObject(invalidObject, true);
				}
			});
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Unsubscribes so the object explorer's event no longer holds a reference to this
				// control after it is disposed.
				_objectExplorer.SelectionChanged -= ObjectExplorer_OnSelectionChanged;
			}

			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this._mainTableLayout = new System.Windows.Forms.TableLayoutPanel();
			this._objectResultsLayout = new System.Windows.Forms.TableLayoutPanel();
			this._resultsCount = new ZalriLio.Shared.Controls.InteractiveHelp.Html2RtfBox();
			this._objectsCheckedLabel = new System.Windows.Forms.Label();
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
			this._interactiveHelp = new ZalriLio.SQLPrompt.CommonUI.InteractiveHelp.InteractiveHelpIcon();
			System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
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
			// dataGridViewTextBoxColumn1
			//
			dataGridViewTextBoxColumn1.DataPropertyName = "Object";
			dataGridViewTextBoxColumn1.FillWeight = 20F;
			dataGridViewTextBoxColumn1.HeaderText = "_objectTypeColumn";
			dataGridViewTextBoxColumn1.MinimumWidth = 50;
			dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
			dataGridViewTextBoxColumn1.ReadOnly = true;
			dataGridViewTextBoxColumn1.Width = 165;
			//
			// dataGridViewTextBoxColumn2
			//
			dataGridViewTextBoxColumn2.DataPropertyName = "Object";
			dataGridViewTextBoxColumn2.FillWeight = 20F;
			dataGridViewTextBoxColumn2.HeaderText = "_objectNameColumn";
			dataGridViewTextBoxColumn2.MinimumWidth = 50;
			dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
			dataGridViewTextBoxColumn2.ReadOnly = true;
			dataGridViewTextBoxColumn2.Width = 167;
			//
			// dataGridViewTextBoxColumn3
			//
			dataGridViewTextBoxColumn3.DataPropertyName = "Message";
			dataGridViewTextBoxColumn3.FillWeight = 60F;
			dataGridViewTextBoxColumn3.HeaderText = "_messageColumn";
			dataGridViewTextBoxColumn3.MinimumWidth = 50;
			dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
			dataGridViewTextBoxColumn3.ReadOnly = true;
			dataGridViewTextBoxColumn3.Width = 505;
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
			this._objectResultsLayout.Controls.Add(this._objectsCheckedLabel, 1, 0);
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
			this._resultsCount.BackColor = this.BackColor;
			this._resultsCount.HTML = "";
			this._resultsCount.Location = new System.Drawing.Point(3, 3);
			this._resultsCount.Name = "_resultsCount";
			this._resultsCount.Padding = new System.Windows.Forms.Padding(3);
			this._resultsCount.Size = new System.Drawing.Size(400, 19);
			this._resultsCount.TabIndex = 5;
			//
			// _objectsCheckedLabel
			//
			this._objectsCheckedLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this._objectsCheckedLabel.AutoSize = true;
			this._objectsCheckedLabel.Location = new System.Drawing.Point(409, 3);
			this._objectsCheckedLabel.Name = "_objectsCheckedLabel";
			this._objectsCheckedLabel.Padding = new System.Windows.Forms.Padding(3);
			this._objectsCheckedLabel.Size = new System.Drawing.Size(132, 19);
			this._objectsCheckedLabel.TabIndex = 0;
			this._objectsCheckedLabel.Text = "_objectsCheckedLabel";
			//
			// _splitContainer
			//
			this._splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this._splitContainer.Location = new System.Drawing.Point(3, 28);
			this._splitContainer.Name = "_splitContainer";
			this._splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
			//
			// _splitContainer.Panel1
			//
			this._splitContainer.Panel1.Controls.Add(this._objectErrorLayoutPanel);
			//
			// _splitContainer.Panel2
			//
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
			this._selectServerDatabase.Controls.Add(this._interactiveHelp, 3, 0);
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
			this._findInvalidObjects.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this._serverDatabaseControl, "HasValidSelection", true, System.Windows.Forms.DataSourceUpdateMode.OnValidation));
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
			this._interactiveHelp.Location = new System.Drawing.Point(621, 22);
			this._interactiveHelp.Margin = new System.Windows.Forms.Padding(1);
			this._interactiveHelp.MaximumSize = new System.Drawing.Size(16, 16);
			this._interactiveHelp.MinimumSize = new System.Drawing.Size(16, 16);
			this._interactiveHelp.Name = "_interactiveHelp";
			this._interactiveHelp.ResourceName = "FindInvalidObjects";
			this._interactiveHelp.Size = new System.Drawing.Size(14, 14);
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
