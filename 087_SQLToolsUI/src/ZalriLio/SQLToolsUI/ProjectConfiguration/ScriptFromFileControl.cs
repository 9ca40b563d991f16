/*
 * A WinForms user control for choosing a snapshot file, either from a combo box of recent files,
 * through a browse dialog, or by creating one from the link. It then shows the server, database
 * and creation time read from that file. The browse and combo handlers all call SetFileName, which
 * loads the file as a SnapshotSource, fills the detail labels, turns the combo pink on error,
 * keeps the error text for the tooltip controller and raises FileNameChanged. m_isDataSource2, set
 * by SetSecondDataSourceMode, chooses which project data source the create-snapshot link uses.
 * m_isTextBoxFocussed, kept by the Enter and Leave handlers, holds back the error colour while the
 * user is in the combo.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.SQLToolsUI.Common;
using ZalriLio.SQLToolsUI.ProjectConfiguration.SaveDataSource;
using DevExpress.Utils;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.Shared.SQL;

namespace ZalriLio.SQLToolsUI.ProjectConfiguration
{
	public class ScriptFromFileControl : System.Windows.Forms.UserControl
	{
        public event EventHandler FileNameChanged;
        /// <summary>
        /// True when this control edits the second data source; HasDataSourceValues and the
        /// create-snapshot link read DataSource2 instead of DataSource1 when it is set.
        /// </summary>
        private Boolean m_isDataSource2;

        private DevExpress.Utils.ToolTipController toolTipController;
        private DevExpress.Utils.DefaultToolTipController defaultToolTipController;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label m_lblHeader;
        internal System.Windows.Forms.TableLayoutPanel snapshotPanel;
        private ZalriLio.SQLToolsUI.Common.EllipseLabel m_lblServerValue;
        private DevExpress.XtraEditors.SimpleButton m_Browse;
        private System.Windows.Forms.Label m_lblDatabase;
        private ZalriLio.SQLToolsUI.Common.EllipseLabel m_lblDatabaseValue;
        private System.Windows.Forms.Label m_lblCreated;
        private ZalriLio.SQLToolsUI.Common.EllipseLabel m_lblCreatedValue;
        private System.Windows.Forms.TableLayoutPanel m_tlpBrowse;
        private DevExpress.XtraEditors.ComboBoxEdit m_FileNameTextBox;
        private System.Windows.Forms.Panel m_SnapshotLabelPanel;
        private System.Windows.Forms.Label m_lblSnapshotfilename;
        private System.Windows.Forms.Panel m_SnapshotHelpPanel;
        private ZalriLio.Shared.Controls.InteractiveHelp.InteractiveHelpAnchor m_SnapshotHelpAnchor;
        private System.Windows.Forms.Label m_lblServer;
        private System.Windows.Forms.LinkLabel m_CreateSnapshot;

        public ScriptFromFileControl()
		{
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            m_lblHeader.ForeColor = ApplicationConfiguration.Colors.LightGrayTextColor;
            m_SnapshotHelpAnchor.HelpText = ApplicationConfiguration.Help.HelpText_ProjectConfig_Snapshot;

            // The recent-file list is filled only when a product name is configured, and paths
            // that no longer exist on disk are skipped, so the drop-down never offers a missing
            // file.
            if (!String.IsNullOrEmpty(ApplicationConfiguration.ProductName))
            {
                foreach (string recentScriptedFile in ApplicationConfiguration.SavedApplicationOptions.RecentScriptedFiles)
                {
                    if (System.IO.File.Exists(recentScriptedFile))
                        m_FileNameTextBox.Properties.Items.Add(recentScriptedFile);
                }
            }

            // This is only the starting visibility; SetCreateSnapshotLinkVisible can change it
            // afterwards.
            m_CreateSnapshot.Visible = ApplicationConfiguration.ComponentSettings.CanBackupWithSnapshot;
		}

        internal bool IsCreateSnapshotLinkVisible()
        {
            return m_CreateSnapshot.Visible;
        }

        internal void SetCreateSnapshotLinkVisible(bool visible)
        {
            m_CreateSnapshot.Visible = visible;
        }
		
		#region Component Designer generated code
		
		//UserControl overrides dispose to clean up the component list.
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		/// <summary>
		/// Lays out snapshotPanel as a six-row grid: row 0 holds the create link, row 1 the label
		/// and browse pair, rows 2 to 4 the server, database and created pairs, and row 5 takes the
		/// remaining height. The combo's text editor is disabled and its EditValueChanged is
		/// buffered, so the handler fires after edits settle rather than on every change.
		/// </summary>
		private void InitializeComponent()
		{
            components = new System.ComponentModel.Container();
            toolTipController = new ToolTipController(this.components);
            m_lblHeader = new System.Windows.Forms.Label();
            snapshotPanel = new System.Windows.Forms.TableLayoutPanel();
            m_CreateSnapshot = new System.Windows.Forms.LinkLabel();
            m_lblServer = new System.Windows.Forms.Label();
            m_lblServerValue = new ZalriLio.SQLToolsUI.Common.EllipseLabel();
            m_lblDatabase = new System.Windows.Forms.Label();
            m_lblDatabaseValue = new ZalriLio.SQLToolsUI.Common.EllipseLabel();
            m_lblCreated = new System.Windows.Forms.Label();
            m_lblCreatedValue = new ZalriLio.SQLToolsUI.Common.EllipseLabel();
            m_tlpBrowse = new System.Windows.Forms.TableLayoutPanel();
            m_FileNameTextBox = new DevExpress.XtraEditors.ComboBoxEdit();
            m_Browse = new DevExpress.XtraEditors.SimpleButton();
            m_SnapshotLabelPanel = new System.Windows.Forms.Panel();
            m_SnapshotHelpPanel = new System.Windows.Forms.Panel();
            m_lblSnapshotfilename = new System.Windows.Forms.Label();
            m_SnapshotHelpAnchor = new ZalriLio.Shared.Controls.InteractiveHelp.InteractiveHelpAnchor();
            defaultToolTipController = new DevExpress.Utils.DefaultToolTipController(this.components);
            snapshotPanel.SuspendLayout();
            m_tlpBrowse.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_FileNameTextBox.Properties)).BeginInit();
            m_SnapshotLabelPanel.SuspendLayout();
            m_SnapshotHelpPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolTipController
            // 
            this.toolTipController.AutoPopDelay = 150000;
            this.toolTipController.InitialDelay = 1000;
            this.toolTipController.GetActiveObjectInfo += new DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventHandler(this.toolTipController_GetActiveObjectInfo);
            // 
            // m_lblHeader
            // 
            this.m_lblHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_lblHeader.Font = new System.Drawing.Font("Tahoma", 21.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblHeader.Location = new System.Drawing.Point(0, 0);
            this.m_lblHeader.Name = "m_lblHeader";
            this.m_lblHeader.Size = new System.Drawing.Size(449, 46);
            this.toolTipController.SetSuperTip(this.m_lblHeader, null);
            this.m_lblHeader.TabIndex = 4;
            this.m_lblHeader.Text = "Snapshot";
            // 
            // snapshotPanel
            // 
            this.snapshotPanel.ColumnCount = 2;
            this.snapshotPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 30F));
            this.snapshotPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 70F));
            this.snapshotPanel.Controls.Add(this.m_CreateSnapshot, 1, 0);
            this.snapshotPanel.Controls.Add(this.m_lblServer, 0, 2);
            this.snapshotPanel.Controls.Add(this.m_lblServerValue, 1, 2);
            this.snapshotPanel.Controls.Add(this.m_lblDatabase, 0, 3);
            this.snapshotPanel.Controls.Add(this.m_lblDatabaseValue, 1, 3);
            this.snapshotPanel.Controls.Add(this.m_lblCreated, 0, 4);
            this.snapshotPanel.Controls.Add(this.m_lblCreatedValue, 1, 4);
            this.snapshotPanel.Controls.Add(this.m_tlpBrowse, 1, 1);
            this.snapshotPanel.Controls.Add(this.m_SnapshotLabelPanel, 0, 1);
            this.snapshotPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.snapshotPanel.Location = new System.Drawing.Point(0, 46);
            this.snapshotPanel.Name = "m_SnapshotPanel";
            this.snapshotPanel.RowCount = 6;
            this.snapshotPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.snapshotPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.snapshotPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.snapshotPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.snapshotPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.snapshotPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.snapshotPanel.Size = new System.Drawing.Size(449, 154);
            this.toolTipController.SetSuperTip(this.snapshotPanel, null);
            this.snapshotPanel.TabIndex = 5;
            // 
            // m_CreateSnapshot
            // 
            this.m_CreateSnapshot.AutoSize = true;
            this.m_CreateSnapshot.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_CreateSnapshot.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_CreateSnapshot.Location = new System.Drawing.Point(137, 0);
            this.m_CreateSnapshot.Name = "m_CreateSnapshot";
            this.m_CreateSnapshot.Size = new System.Drawing.Size(309, 20);
            this.toolTipController.SetSuperTip(this.m_CreateSnapshot, null);
            this.m_CreateSnapshot.TabIndex = 0;
            this.m_CreateSnapshot.TabStop = true;
            this.m_CreateSnapshot.Text = "Create Snapshot...";
            this.m_CreateSnapshot.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.m_CreateSnapshot.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_CreateSnapshot_LinkClicked);
            // 
            // m_lblServer
            // 
            this.m_lblServer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_lblServer.Enabled = false;
            this.m_lblServer.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_lblServer.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblServer.Location = new System.Drawing.Point(0, 65);
            this.m_lblServer.Margin = new System.Windows.Forms.Padding(0, 5, 5, 0);
            this.m_lblServer.Name = "m_lblServer";
            this.m_lblServer.Size = new System.Drawing.Size(129, 25);
            this.toolTipController.SetSuperTip(this.m_lblServer, null);
            this.m_lblServer.TabIndex = 5;
            this.m_lblServer.Text = "Server:";
            this.m_lblServer.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_lblServerValue
            // 
            this.m_lblServerValue.AutoSize = true;
            this.m_lblServerValue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_lblServerValue.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_lblServerValue.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblServerValue.Location = new System.Drawing.Point(137, 65);
            this.m_lblServerValue.Margin = new System.Windows.Forms.Padding(3, 5, 3, 0);
            this.m_lblServerValue.Name = "m_lblServerValue";
            this.m_lblServerValue.Size = new System.Drawing.Size(309, 25);
            this.toolTipController.SetSuperTip(this.m_lblServerValue, null);
            this.m_lblServerValue.TabIndex = 6;
            this.m_lblServerValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_lblServerValue.TrimWidth = 309;
            // 
            // m_lblDatabase
            // 
            this.m_lblDatabase.AutoSize = true;
            this.m_lblDatabase.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_lblDatabase.Enabled = false;
            this.m_lblDatabase.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_lblDatabase.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblDatabase.Location = new System.Drawing.Point(0, 95);
            this.m_lblDatabase.Margin = new System.Windows.Forms.Padding(0, 5, 5, 0);
            this.m_lblDatabase.Name = "m_lblDatabase";
            this.m_lblDatabase.Size = new System.Drawing.Size(129, 25);
            this.toolTipController.SetSuperTip(this.m_lblDatabase, null);
            this.m_lblDatabase.TabIndex = 8;
            this.m_lblDatabase.Text = "Database:";
            this.m_lblDatabase.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_lblDatabaseValue
            // 
            this.m_lblDatabaseValue.AutoSize = true;
            this.m_lblDatabaseValue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_lblDatabaseValue.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_lblDatabaseValue.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblDatabaseValue.Location = new System.Drawing.Point(137, 95);
            this.m_lblDatabaseValue.Margin = new System.Windows.Forms.Padding(3, 5, 3, 0);
            this.m_lblDatabaseValue.Name = "m_lblDatabaseValue";
            this.m_lblDatabaseValue.Size = new System.Drawing.Size(309, 25);
            this.toolTipController.SetSuperTip(this.m_lblDatabaseValue, null);
            this.m_lblDatabaseValue.TabIndex = 9;
            this.m_lblDatabaseValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_lblDatabaseValue.TrimWidth = 309;
            // 
            // m_lblCreated
            // 
            this.m_lblCreated.AutoSize = true;
            this.m_lblCreated.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_lblCreated.Enabled = false;
            this.m_lblCreated.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_lblCreated.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblCreated.Location = new System.Drawing.Point(0, 125);
            this.m_lblCreated.Margin = new System.Windows.Forms.Padding(0, 5, 5, 0);
            this.m_lblCreated.Name = "m_lblCreated";
            this.m_lblCreated.Size = new System.Drawing.Size(129, 25);
            this.toolTipController.SetSuperTip(this.m_lblCreated, null);
            this.m_lblCreated.TabIndex = 10;
            this.m_lblCreated.Text = "Created:";
            this.m_lblCreated.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_lblCreatedValue
            // 
            this.m_lblCreatedValue.AutoSize = true;
            this.m_lblCreatedValue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_lblCreatedValue.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_lblCreatedValue.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblCreatedValue.Location = new System.Drawing.Point(137, 125);
            this.m_lblCreatedValue.Margin = new System.Windows.Forms.Padding(3, 5, 3, 0);
            this.m_lblCreatedValue.Name = "m_lblCreatedValue";
            this.m_lblCreatedValue.Size = new System.Drawing.Size(309, 25);
            this.toolTipController.SetSuperTip(this.m_lblCreatedValue, null);
            this.m_lblCreatedValue.TabIndex = 11;
            this.m_lblCreatedValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_lblCreatedValue.TrimWidth = 309;
            // 
            // m_tlpBrowse
            // 
            this.m_tlpBrowse.ColumnCount = 2;
            this.m_tlpBrowse.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_tlpBrowse.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.m_tlpBrowse.Controls.Add(this.m_FileNameTextBox, 0, 0);
            this.m_tlpBrowse.Controls.Add(this.m_Browse, 1, 0);
            this.m_tlpBrowse.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_tlpBrowse.Location = new System.Drawing.Point(134, 20);
            this.m_tlpBrowse.Margin = new System.Windows.Forms.Padding(0);
            this.m_tlpBrowse.Name = "m_tlpBrowse";
            this.m_tlpBrowse.RowCount = 1;
            this.m_tlpBrowse.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_tlpBrowse.Size = new System.Drawing.Size(315, 40);
            this.toolTipController.SetSuperTip(this.m_tlpBrowse, null);
            this.m_tlpBrowse.TabIndex = 12;
            // 
            // m_FileNameTextBox
            // 
            this.m_FileNameTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_FileNameTextBox.Location = new System.Drawing.Point(3, 15);
            this.m_FileNameTextBox.Margin = new System.Windows.Forms.Padding(3, 15, 3, 3);
            this.m_FileNameTextBox.Name = "m_FileNameTextBox";
            this.m_FileNameTextBox.Properties.Appearance.Options.UseTextOptions = true;
            this.m_FileNameTextBox.Properties.Appearance.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisPath;
            this.m_FileNameTextBox.Properties.AutoComplete = false;
            this.m_FileNameTextBox.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.m_FileNameTextBox.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Buffered;
            this.m_FileNameTextBox.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.m_FileNameTextBox.Size = new System.Drawing.Size(279, 20);
            this.m_FileNameTextBox.TabIndex = 2;
            this.m_FileNameTextBox.ToolTipController = this.toolTipController;
            this.m_FileNameTextBox.EditValueChanged += new System.EventHandler(this.m_FileNameTextBox_EditValueChanged);
            this.m_FileNameTextBox.SelectedIndexChanged += new System.EventHandler(this.m_FileNameTextBox_SelectedIndexChanged);
            this.m_FileNameTextBox.Enter += new System.EventHandler(this.m_FileNameTextBox_Enter);
            this.m_FileNameTextBox.Leave += new System.EventHandler(this.m_FileNameTextBox_Leave);
            this.m_FileNameTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.m_FileNameTextBox_KeyPress);
            this.m_FileNameTextBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.m_FileNameTextBox_KeyUp);
            this.m_FileNameTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.m_FileNameTextBox_KeyDown);
            // 
            // m_Browse
            // 
            this.m_Browse.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_Browse.Location = new System.Drawing.Point(288, 15);
            this.m_Browse.Margin = new System.Windows.Forms.Padding(3, 15, 3, 3);
            this.m_Browse.Name = "m_Browse";
            this.m_Browse.Size = new System.Drawing.Size(24, 20);
            this.m_Browse.TabIndex = 3;
            this.m_Browse.Text = "...";
            this.m_Browse.Click += new System.EventHandler(this.m_Browse_Click);
            // 
            // m_SnapshotLabelPanel
            // 
            this.m_SnapshotLabelPanel.Controls.Add(this.m_SnapshotHelpPanel);
            this.m_SnapshotLabelPanel.Controls.Add(this.m_lblSnapshotfilename);
            this.m_SnapshotLabelPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_SnapshotLabelPanel.Location = new System.Drawing.Point(3, 37);
            this.m_SnapshotLabelPanel.Margin = new System.Windows.Forms.Padding(3, 17, 5, 3);
            this.m_SnapshotLabelPanel.Name = "m_SnapshotLabelPanel";
            this.m_SnapshotLabelPanel.Size = new System.Drawing.Size(126, 20);
            this.toolTipController.SetSuperTip(this.m_SnapshotLabelPanel, null);
            this.m_SnapshotLabelPanel.TabIndex = 0;
            // 
            // m_SnapshotHelpPanel
            // 
            this.m_SnapshotHelpPanel.Controls.Add(this.m_SnapshotHelpAnchor);
            this.m_SnapshotHelpPanel.Dock = System.Windows.Forms.DockStyle.Right;
            this.m_SnapshotHelpPanel.Location = new System.Drawing.Point(50, 0);
            this.m_SnapshotHelpPanel.Name = "m_SnapshotHelpPanel";
            this.m_SnapshotHelpPanel.Size = new System.Drawing.Size(20, 20);
            this.toolTipController.SetSuperTip(this.m_SnapshotHelpPanel, null);
            this.m_SnapshotHelpPanel.TabIndex = 0;
            // 
            // m_lblSnapshotfilename
            // 
            this.m_lblSnapshotfilename.AutoSize = true;
            this.m_lblSnapshotfilename.Dock = System.Windows.Forms.DockStyle.Right;
            this.m_lblSnapshotfilename.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_lblSnapshotfilename.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblSnapshotfilename.Location = new System.Drawing.Point(70, 0);
            this.m_lblSnapshotfilename.Margin = new System.Windows.Forms.Padding(3);
            this.m_lblSnapshotfilename.Name = "m_lblSnapshotfilename";
            this.m_lblSnapshotfilename.Size = new System.Drawing.Size(56, 13);
            this.toolTipController.SetSuperTip(this.m_lblSnapshotfilename, null);
            this.m_lblSnapshotfilename.TabIndex = 5;
            this.m_lblSnapshotfilename.Text = "Snapshot:";
            this.m_lblSnapshotfilename.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // defaultToolTipController
            // 
            this.defaultToolTipController.DefaultController.AutoPopDelay = 60000;
            this.defaultToolTipController.DefaultController.ToolTipType = DevExpress.Utils.ToolTipType.Standard;
            // 
            // m_SnapshotHelpAnchor
            // 
            this.m_SnapshotHelpAnchor.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_SnapshotHelpAnchor.FormTitleColor = System.Drawing.Color.Empty;
            this.m_SnapshotHelpAnchor.HelpSource = null;
            this.m_SnapshotHelpAnchor.Location = new System.Drawing.Point(3, -1);
            this.m_SnapshotHelpAnchor.MaximumSize = new System.Drawing.Size(16, 16);
            this.m_SnapshotHelpAnchor.MinimumSize = new System.Drawing.Size(16, 16);
            this.m_SnapshotHelpAnchor.Name = "m_SnapshotHelpAnchor";
            this.m_SnapshotHelpAnchor.Size = new System.Drawing.Size(16, 16);
            this.toolTipController.SetSuperTip(this.m_SnapshotHelpAnchor, null);
            this.m_SnapshotHelpAnchor.TabIndex = 1;
            // 
            // ScriptFromFileControl
            // 
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.snapshotPanel);
            this.Controls.Add(this.m_lblHeader);
            this.Name = "ScriptFromFileControl";
            this.Size = new System.Drawing.Size(449, 200);
            this.toolTipController.SetSuperTip(this, null);
            this.snapshotPanel.ResumeLayout(false);
            this.snapshotPanel.PerformLayout();
            this.m_tlpBrowse.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_FileNameTextBox.Properties)).EndInit();
            this.m_SnapshotLabelPanel.ResumeLayout(false);
            this.m_SnapshotLabelPanel.PerformLayout();
            this.m_SnapshotHelpPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

        public bool HeaderVisible
        {
            get { return m_lblHeader.Visible; }
            set { m_lblHeader.Visible = value; }
        }

        /// <summary>
        /// Hides the whole right-docked help panel rather than only the anchor, so the 20-pixel
        /// space beside the label goes too.
        /// </summary>
        public bool HelpAnchorVisible
        {
            get { return m_SnapshotHelpPanel.Visible; }
            set { m_SnapshotHelpPanel.Visible = value; }
        }


        internal string GetFileNameText() { return m_FileNameTextBox.Text; }

        /// <summary>
        /// Besides recording the mode, this left-aligns the header for the second source and
        /// right-aligns it for the first.
        /// </summary>
        internal void SetSecondDataSourceMode(bool snapshot2)
        {
            m_lblHeader.TextAlign = snapshot2 ? ContentAlignment.TopLeft : ContentAlignment.TopRight;
            m_isDataSource2 = snapshot2;
        }

        /// <summary>
        /// Pink is used only when the name is invalid, the text is non-empty and the combo is not
        /// focused. For example, a missing path typed and still focused stays white, then turns
        /// pink on Leave. An empty box is always white.
        /// </summary>
        private void SetFileNameTextBoxErrorColor(bool valid)
        {
            Color color = SystemColors.Window;
            if (!valid && (!string.IsNullOrEmpty(m_FileNameTextBox.Text)) && !m_isTextBoxFocussed)
            {
                color = Color.Pink;
            }
            // Assigning only on a real change avoids setting the same colour again on every
            // validation.
            if (m_FileNameTextBox.BackColor != color)
                m_FileNameTextBox.BackColor = color;
        }

        /// <summary>
        /// Returns true only when the file exists and parses as a snapshot. silent suppresses the
        /// message boxes but not the colour, tooltip or label updates. An empty name shows a
        /// warning unless silent, returns false, and leaves the labels and text as they were
        /// without raising FileNameChanged.
        /// </summary>
        public bool SetFileName(string fileName, bool silent)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                if (!silent)
                    MessageBox.Show("Please choose a snapshot file", "SQL Compare", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            else
            {
                // Text and tooltip are set before validation, so even a bad path stays visible for
                // the user to correct.
                m_FileNameTextBox.ToolTip = fileName;

                m_FileNameTextBox.Text = fileName;

                if (File.Exists(fileName))
                {
                    try
                    {
                        var snapshot2 = new SnapshotSource(fileName);
                        UpdateDataSource(snapshot2);
                        // FileNameChanged is raised here and for a missing file, but not for an
                        // invalid snapshot or an empty name.
                        OnFileNameChanged();

                        SetFileNameTextBoxErrorColor(true);
                        m_filenameErrorMessage = null;
                        m_lblCreated.Enabled = m_lblDatabase.Enabled = m_lblServer.Enabled = true;
                        return true;
                    }
                    catch (InvalidSnapshotFileException exc)
                    {
                        if (!silent)
                        {
                            m_Browse.Focus();
                            MessageBox.Show(exc.Message, "SQL Compare", MessageBoxButtons.OK,
                                            MessageBoxIcon.Error);
                        }
                        // Storing the message lets toolTipController_GetActiveObjectInfo show it
                        // when hovering the combo; the success path clears it to null to stop that
                        // tooltip.
                        m_filenameErrorMessage = exc.Message;
                        SetFileNameTextBoxErrorColor(false);
                        m_lblCreated.Enabled = m_lblDatabase.Enabled = m_lblServer.Enabled = false;
                        m_lblCreatedValue.Text = m_lblDatabaseValue.Text = m_lblServerValue.Text = "";
                        return false;
                    }
                }
                else
                {
                    string errorMessage = string.Format("File {0} not found", fileName);
                    if (!silent)
                    {
                        m_Browse.Focus();
                        MessageBox.Show(errorMessage, "SQL Compare", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                    // The detail labels are greyed and blanked so values from a previously loaded
                    // snapshot aren't shown for a file that doesn't exist.
                    OnFileNameChanged();
                    m_filenameErrorMessage = errorMessage;
                    SetFileNameTextBoxErrorColor(false);
                    m_lblCreated.Enabled = m_lblDatabase.Enabled = m_lblServer.Enabled = false;
                    m_lblCreatedValue.Text = m_lblDatabaseValue.Text = m_lblServerValue.Text = "";
                    return false;
                }
            }
        }

        /// <summary>
        /// An empty server name is shown as "Not Applicable". Only the server and database labels
        /// get overflow tooltips; the creation time is shown as-is.
        /// </summary>
        private void UpdateDataSource(SnapshotSource snapshot2)
        {
            m_lblServerValue.Text = string.IsNullOrEmpty(snapshot2.ServerName) ? "Not Applicable" : snapshot2.ServerName;
            m_lblDatabaseValue.Text = snapshot2.DatabaseName;
            m_lblCreatedValue.Text = snapshot2.CreationTime.ToString();
            SetTruncatedTooltip(m_lblServerValue);
            SetTruncatedTooltip(m_lblDatabaseValue);
        }

        /// <summary>
        /// Sets the full text as a tooltip only when the EllipseLabel reports it was cut; the empty
        /// string clears a tooltip left from a longer earlier value.
        /// </summary>
        private void SetTruncatedTooltip(EllipseLabel l)
        {
            if (l.TextTruncated)
            {
                defaultToolTipController.SetToolTip(l, l.Text);
            }
            else
            {
                defaultToolTipController.SetToolTip(l, "");
            }
        }

        private void OnFileNameChanged()
        {
            if (FileNameChanged != null)
                FileNameChanged(this, EventArgs.Empty);
        }

        private void m_Browse_Click(object sender, EventArgs e)
        {
            ExecuteBrowse();
        }

        /// <summary>
        /// The start folder is the saved default, replaced by the current file's folder when the
        /// text names an existing file, or by the text itself when it names a directory.
        /// </summary>
        private void ExecuteBrowse()
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Title = "Open snapshot";
            dialog.Filter = "SQL Compare database snapshot (*.snp)|*.snp";
            dialog.InitialDirectory = ApplicationConfiguration.SavedApplicationOptions.DefaultSnapshotFolder;

            string tbText = m_FileNameTextBox.Text;
            if(File.Exists(tbText))
            {
                dialog.FileName = m_FileNameTextBox.Text;
                try
                {
                    dialog.InitialDirectory = Path.GetDirectoryName(m_FileNameTextBox.Text);
                }
                catch { }
            }
            if(Directory.Exists(tbText))
            {
                dialog.InitialDirectory = tbText;
            }

            // Starting from Cancel means a ShowDialog exception, after its error box, is handled
            // like a cancelled dialog.
            DialogResult result = DialogResult.Cancel;
            try
            {
                result = dialog.ShowDialog();
            }
            catch(Exception ex)
            {
                UsefulFunctions.ShowErrorMessageBox(ex.Message);
            }

            if (result == DialogResult.OK)
            {
                // A new path goes to the top of the drop-down unless it is already listed.
                if (m_FileNameTextBox.Properties.Items.IndexOf(dialog.FileName) < 0 && !string.IsNullOrEmpty(dialog.FileName))
                    m_FileNameTextBox.Properties.Items.Insert(0, dialog.FileName);
                SetFileName(dialog.FileName, false);
                // After loading, the file is recorded among the recent files and its folder
                // becomes the default for the next dialog.
                ApplicationConfiguration.SavedApplicationOptions.RecentScriptedFiles.Add(dialog.FileName);
                ApplicationConfiguration.SavedApplicationOptions.DefaultSnapshotFolder = Path.GetDirectoryName(dialog.FileName);
            }
            dialog.Dispose();
        }

        private void m_FileNameTextBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
        }

        /// <summary>
        /// SelectedIndex is -1 when the text matches no list item, so only real list picks are
        /// validated here, with messages shown.
        /// </summary>
        private void m_FileNameTextBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            int comboIndex = m_FileNameTextBox.SelectedIndex;
            if (comboIndex != -1)
            {
                SetFileName(GetFileNameText(), false);
            }
        }

        /// <summary>
        /// Return commits the current text with messages shown, unlike the silent checks on edit
        /// and Leave.
        /// </summary>
        private void m_FileNameTextBox_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                SetFileName(GetFileNameText(), false);
            }
        }

        private void m_FileNameTextBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
        }

        /// <summary>
        /// Validates silently so intermediate values don't raise message boxes; feedback comes from
        /// the colour and tooltip.
        /// </summary>
        private void m_FileNameTextBox_EditValueChanged(object sender, EventArgs e)
        {
            SetFileName(GetFileNameText(), true);
        }

        private void m_FileNameTextBox_Enter(object sender, EventArgs e)
        {
            m_isTextBoxFocussed = true;
        }

        /// <summary>
        /// The flag is cleared before validating so that SetFileNameTextBoxErrorColor can apply
        /// pink as focus leaves.
        /// </summary>
        private void m_FileNameTextBox_Leave(object sender, EventArgs e)
        {
            m_isTextBoxFocussed = false;
            SetFileName(GetFileNameText(), true);
        }

        private bool m_isTextBoxFocussed = false;
        private string m_filenameErrorMessage;

        /// <summary>
        /// Supplies the tooltip only for the combo and only while an error message is stored. The
        /// file name is the text and the error is the title. The mouse position is added to the
        /// first argument of ToolTipControlInfo.
        /// </summary>
        private void toolTipController_GetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
        {
            if (e.SelectedControl == m_FileNameTextBox && m_filenameErrorMessage != null)
            {
                e.Info = new ToolTipControlInfo(m_filenameErrorMessage + " " + e.ControlMousePosition, m_FileNameTextBox.Text, m_filenameErrorMessage);
            }
        }

        /// <summary>
        /// Returns false when no project configuration form is open, so the create link then falls
        /// back to a blank save form.
        /// </summary>
        private bool HasDataSourceValues()
        {
            if (ApplicationConfiguration.CurrentProjectConfigurationForm == null)
                return false;
            else
                return m_isDataSource2 ? ApplicationConfiguration.CurrentProjectConfigurationForm.ProjectConfiguration.DataSource2Valid : ApplicationConfiguration.CurrentProjectConfigurationForm.ProjectConfiguration.DataSource1Valid;
        }

        /// <summary>
        /// When the chosen data source holds valid values, the save form is started from them;
        /// otherwise it opens empty. fileConfigDataSource is null when no configuration form
        /// exists, but it is then unused.
        /// </summary>
        private void m_CreateSnapshot_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            IDataSource fileConfigDataSource = ApplicationConfiguration.CurrentProjectConfigurationForm == null ? null
                                             : m_isDataSource2 ? ApplicationConfiguration.CurrentProjectConfigurationForm.ProjectConfiguration.DataSource2
                                                               : ApplicationConfiguration.CurrentProjectConfigurationForm.ProjectConfiguration.DataSource1;

            DialogResult result;
            string selectedFile;
            using (SaveSnapshotForm saveSnap = HasDataSourceValues() ? new SaveSnapshotForm(fileConfigDataSource) : new SaveSnapshotForm())
            {
                saveSnap.ShowDialog(ApplicationConfiguration.MainForm);
                result = saveSnap.DialogResult;
                selectedFile = saveSnap.FileInfo.FullName;
            }

            // A saved file is added to the drop-down and made the selected item, so the combo
            // shows the new snapshot.
            if (result == DialogResult.OK && !string.IsNullOrEmpty(selectedFile))
            {
                m_FileNameTextBox.Properties.Items.Add(selectedFile);
                m_FileNameTextBox.SelectedItem = selectedFile;
            }
        }
	}
}
