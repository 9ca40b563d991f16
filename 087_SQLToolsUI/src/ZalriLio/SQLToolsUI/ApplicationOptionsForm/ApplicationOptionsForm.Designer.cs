using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ZalriLio.Shared.Utils.IO;
using ZalriLio.SQLToolsUI.ApplicationHandling;

namespace ZalriLio.SQLToolsUI.ApplicationOptionsForm {
	public partial class ApplicationOptionsForm
	{
		private IContainer components = null;
		private Panel m_SQLViewerLine;
		private Label m_SQLViewerLabelText;
		private Panel m_ViewerOptionsPanel;
		private RadioButton m_CustomEditor;
		private RadioButton m_SSMS2k8;
		private RadioButton m_SSMS2k5;
		private RadioButton m_QueryAnalyzer;
		private Button m_CustomExecutableBrowse;
		private Label m_PasswordTagLabel;
		private Label m_ServerNameTagLabel;
		private Label m_DBNameTagLabel;
		private Label m_SQLFileTagLabel;
		private Label m_UserNameTagLabel;
		private TextBox m_UserArgs;
		private Label m_UserArgsLabel;
		private TextBox m_UserExe;
		private Label m_UserExeLabel;
		private Panel m_FilterFolderLine;
		private Button m_FilterBrowse;
		private TextBox m_FilterDirectory;
		private Label m_FilterFolderLabelText;
		private Panel m_SyncScriptLine;
		private ComboBox m_Encoding;
		private Label m_EncodingLabel;
		private Label m_SyncScriptDirLabel;
		private Button m_SyncScriptBrowse;
		private TextBox m_SyncScriptDirectory;
		private Button m_Ok;
		private Button m_Cancel;
		private Label m_SyncScriptLblText;
		private TabControl m_OptionTabControl;
		private TabPage m_GeneralTab;
		private TableLayoutPanel m_TableLayoutExecutables;
		private TableLayoutPanel m_TableLayoutFilter;
		private TableLayoutPanel m_TableLayoutDefaultFolder;
		private PanelControl m_BottomPanel;
		private PanelControl m_TabPanel;
		private PanelControl m_MainPanel;
        private Label m_MaximumSizeOfTransactionLabel;
        private Label m_MBLabel;
        private NumericUpDown m_TransactionSize;
        private CheckBox m_MaximumSizeOfTransactions;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.m_Cancel = new System.Windows.Forms.Button();
			this.m_Ok = new System.Windows.Forms.Button();
			this.m_BottomPanel = new DevExpress.XtraEditors.PanelControl();
			this.m_TabPanel = new DevExpress.XtraEditors.PanelControl();
			this.m_MainPanel = new DevExpress.XtraEditors.PanelControl();
			this.m_OptionTabControl = new System.Windows.Forms.TabControl();
			this.m_GeneralTab = new System.Windows.Forms.TabPage();
			this.m_MaximumSizeOfTransactionLabel = new System.Windows.Forms.Label();
			this.m_MBLabel = new System.Windows.Forms.Label();
			this.m_TransactionSize = new System.Windows.Forms.NumericUpDown();
			this.m_MaximumSizeOfTransactions = new System.Windows.Forms.CheckBox();
			this.m_TableLayoutDefaultFolder = new System.Windows.Forms.TableLayoutPanel();
			this.m_SyncScriptDirectory = new System.Windows.Forms.TextBox();
			this.m_SyncScriptBrowse = new System.Windows.Forms.Button();
			this.m_TableLayoutExecutables = new System.Windows.Forms.TableLayoutPanel();
			this.m_UserExeLabel = new System.Windows.Forms.Label();
			this.m_UserArgsLabel = new System.Windows.Forms.Label();
			this.m_CustomExecutableBrowse = new System.Windows.Forms.Button();
			this.m_UserExe = new System.Windows.Forms.TextBox();
			this.m_UserArgs = new System.Windows.Forms.TextBox();
			this.m_DBNameTagLabel = new System.Windows.Forms.Label();
			this.m_ServerNameTagLabel = new System.Windows.Forms.Label();
			this.m_SQLFileTagLabel = new System.Windows.Forms.Label();
			this.m_UserNameTagLabel = new System.Windows.Forms.Label();
			this.m_PasswordTagLabel = new System.Windows.Forms.Label();
			this.m_TableLayoutFilter = new System.Windows.Forms.TableLayoutPanel();
			this.m_FilterBrowse = new System.Windows.Forms.Button();
			this.m_FilterDirectory = new System.Windows.Forms.TextBox();
			this.m_SyncScriptLblText = new System.Windows.Forms.Label();
			this.m_SyncScriptLine = new System.Windows.Forms.Panel();
			this.m_Encoding = new System.Windows.Forms.ComboBox();
			this.m_EncodingLabel = new System.Windows.Forms.Label();
			this.m_SyncScriptDirLabel = new System.Windows.Forms.Label();
			this.m_FilterFolderLabelText = new System.Windows.Forms.Label();
			this.m_FilterFolderLine = new System.Windows.Forms.Panel();
			this.m_SQLViewerLabelText = new System.Windows.Forms.Label();
			this.m_SQLViewerLine = new System.Windows.Forms.Panel();
			this.m_ViewerOptionsPanel = new System.Windows.Forms.Panel();
			this.m_CustomEditor = new System.Windows.Forms.RadioButton();
			this.m_SSMS2k8 = new System.Windows.Forms.RadioButton();
			this.m_SSMS2k5 = new System.Windows.Forms.RadioButton();
			this.m_QueryAnalyzer = new System.Windows.Forms.RadioButton();
			((System.ComponentModel.ISupportInitialize)(this.m_BottomPanel)).BeginInit();
			this.m_BottomPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_TabPanel)).BeginInit();
			this.m_TabPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_MainPanel)).BeginInit();
			this.m_MainPanel.SuspendLayout();
			this.m_OptionTabControl.SuspendLayout();
			this.m_GeneralTab.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_TransactionSize)).BeginInit();
			this.m_TableLayoutDefaultFolder.SuspendLayout();
			this.m_TableLayoutExecutables.SuspendLayout();
			this.m_TableLayoutFilter.SuspendLayout();
			this.m_ViewerOptionsPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_Cancel
			// 
			this.m_Cancel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom
				| System.Windows.Forms.AnchorStyles.Right;
			this.m_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_Cancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_Cancel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_Cancel.Location = new System.Drawing.Point(429, 5);
			this.m_Cancel.Name = "m_Cancel";
			this.m_Cancel.Size = new System.Drawing.Size(74, 23);
			this.m_Cancel.TabIndex = 2;
			this.m_Cancel.Text = "Cancel";
			// 
			// m_Ok
			// 
			this.m_Ok.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom
				| System.Windows.Forms.AnchorStyles.Right;
			this.m_Ok.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_Ok.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_Ok.Location = new System.Drawing.Point(348, 5);
			this.m_Ok.Name = "m_Ok";
			this.m_Ok.Size = new System.Drawing.Size(76, 23);
			this.m_Ok.TabIndex = 1;
			this.m_Ok.Text = "OK";
			this.m_Ok.Click += new System.EventHandler(this.m_Ok_Click);
			// 
			// m_BottomPanel
			// 
			this.m_BottomPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.m_BottomPanel.Controls.Add(this.m_Cancel);
			this.m_BottomPanel.Controls.Add(this.m_Ok);
			this.m_BottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.m_BottomPanel.Location = new System.Drawing.Point(0, 501);
			this.m_BottomPanel.Name = "m_BottomPanel";
			this.m_BottomPanel.Size = new System.Drawing.Size(510, 34);
			this.m_BottomPanel.TabIndex = 1;
			// 
			// m_TabPanel
			// 
			this.m_TabPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.m_TabPanel.Controls.Add(this.m_MainPanel);
			this.m_TabPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_TabPanel.Location = new System.Drawing.Point(0, 0);
			this.m_TabPanel.Name = "TabPanelControl";
			this.m_TabPanel.Padding = new System.Windows.Forms.Padding(5, 5, 5, 0);
			this.m_TabPanel.Size = new System.Drawing.Size(510, 501);
			this.m_TabPanel.TabIndex = 0;
			// 
			// m_MainPanel
			// 
			this.m_MainPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.m_MainPanel.Controls.Add(this.m_OptionTabControl);
			this.m_MainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_MainPanel.Location = new System.Drawing.Point(5, 5);
			this.m_MainPanel.Name = "m_MainPanel";
			this.m_MainPanel.Size = new System.Drawing.Size(500, 496);
			this.m_MainPanel.TabIndex = 0;
			// 
			// m_OptionTabControl
			// 
			this.m_OptionTabControl.Controls.Add(this.m_GeneralTab);
			this.m_OptionTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_OptionTabControl.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_OptionTabControl.Location = new System.Drawing.Point(0, 0);
			this.m_OptionTabControl.Name = "m_OptionTabControl";
			this.m_OptionTabControl.SelectedIndex = 0;
			this.m_OptionTabControl.Size = new System.Drawing.Size(500, 496);
			this.m_OptionTabControl.TabIndex = 100;
			this.m_OptionTabControl.Text = "m_OptionTabControl";
			// 
			// m_GeneralTab
			// 
			this.m_GeneralTab.BackColor = System.Drawing.SystemColors.Window;
			this.m_GeneralTab.Controls.Add(this.m_MaximumSizeOfTransactionLabel);
			this.m_GeneralTab.Controls.Add(this.m_MBLabel);
			this.m_GeneralTab.Controls.Add(this.m_TransactionSize);
			this.m_GeneralTab.Controls.Add(this.m_MaximumSizeOfTransactions);
			this.m_GeneralTab.Controls.Add(this.m_TableLayoutDefaultFolder);
			this.m_GeneralTab.Controls.Add(this.m_TableLayoutExecutables);
			this.m_GeneralTab.Controls.Add(this.m_TableLayoutFilter);
			this.m_GeneralTab.Controls.Add(this.m_SyncScriptLblText);
			this.m_GeneralTab.Controls.Add(this.m_SyncScriptLine);
			this.m_GeneralTab.Controls.Add(this.m_Encoding);
			this.m_GeneralTab.Controls.Add(this.m_EncodingLabel);
			this.m_GeneralTab.Controls.Add(this.m_SyncScriptDirLabel);
			this.m_GeneralTab.Controls.Add(this.m_FilterFolderLabelText);
			this.m_GeneralTab.Controls.Add(this.m_FilterFolderLine);
			this.m_GeneralTab.Controls.Add(this.m_SQLViewerLabelText);
			this.m_GeneralTab.Controls.Add(this.m_SQLViewerLine);
			this.m_GeneralTab.Controls.Add(this.m_ViewerOptionsPanel);
			this.m_GeneralTab.Location = new System.Drawing.Point(4, 22);
			this.m_GeneralTab.Name = "m_GeneralTab";
			this.m_GeneralTab.Padding = new System.Windows.Forms.Padding(4);
			this.m_GeneralTab.Size = new System.Drawing.Size(492, 470);
			this.m_GeneralTab.TabIndex = 0;
			this.m_GeneralTab.Text = "General";
			// 
			// m_MaximumSizeOfTransactionLabel
			// 
			this.m_MaximumSizeOfTransactionLabel.AutoSize = true;
			this.m_MaximumSizeOfTransactionLabel.Location = new System.Drawing.Point(41, 444);
			this.m_MaximumSizeOfTransactionLabel.Name = "m_MaximumSizeOfTransactionLabel";
			this.m_MaximumSizeOfTransactionLabel.Size = new System.Drawing.Size(129, 13);
			this.m_MaximumSizeOfTransactionLabel.TabIndex = 41;
			this.m_MaximumSizeOfTransactionLabel.Text = "Maximum transaction/batch size";
			// 
			// m_MBLabel
			// 
			this.m_MBLabel.AutoSize = true;
			this.m_MBLabel.Location = new System.Drawing.Point(280, 444);
			this.m_MBLabel.Name = "m_MBLabel";
			this.m_MBLabel.Size = new System.Drawing.Size(21, 13);
			this.m_MBLabel.TabIndex = 40;
			this.m_MBLabel.Text = "MB";
			// 
			// m_TransactionSize
			// 
			this.m_TransactionSize.Location = new System.Drawing.Point(206, 442);
			this.m_TransactionSize.Name = "m_TransactionSize";
			this.m_TransactionSize.Size = new System.Drawing.Size(64, 21);
			this.m_TransactionSize.TabIndex = 39;
			// 
			// m_MaximumSizeOfTransactions
			// 
			this.m_MaximumSizeOfTransactions.AutoSize = true;
			this.m_MaximumSizeOfTransactions.Location = new System.Drawing.Point(22, 420);
			this.m_MaximumSizeOfTransactions.Name = "m_MaximumSizeOfTransactions";
			this.m_MaximumSizeOfTransactions.Size = new System.Drawing.Size(111, 17);
			this.m_MaximumSizeOfTransactions.TabIndex = 38;
			this.m_MaximumSizeOfTransactions.Text = "&Split transactions/batch operations";
			this.m_MaximumSizeOfTransactions.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.m_MaximumSizeOfTransactions.UseVisualStyleBackColor = true;
			// 
			// m_TableLayoutDefaultFolder
			// 
			this.m_TableLayoutDefaultFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
							| System.Windows.Forms.AnchorStyles.Right)));
			this.m_TableLayoutDefaultFolder.AutoSize = true;
			this.m_TableLayoutDefaultFolder.ColumnCount = 2;
			this.m_TableLayoutDefaultFolder.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.m_TableLayoutDefaultFolder.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 31F));
			this.m_TableLayoutDefaultFolder.Controls.Add(this.m_SyncScriptDirectory, 0, 0);
			this.m_TableLayoutDefaultFolder.Controls.Add(this.m_SyncScriptBrowse, 1, 0);
			this.m_TableLayoutDefaultFolder.Location = new System.Drawing.Point(22, 384);
			this.m_TableLayoutDefaultFolder.Name = "m_TableLayoutDefaultFolder";
			this.m_TableLayoutDefaultFolder.RowCount = 1;
			this.m_TableLayoutDefaultFolder.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.m_TableLayoutDefaultFolder.Size = new System.Drawing.Size(408, 22);
			this.m_TableLayoutDefaultFolder.TabIndex = 37;
			// 
			// m_SyncScriptDirectory
			// 
			this.m_SyncScriptDirectory.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
							| System.Windows.Forms.AnchorStyles.Right)));
			this.m_SyncScriptDirectory.Location = new System.Drawing.Point(0, 0);
			this.m_SyncScriptDirectory.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
			this.m_SyncScriptDirectory.Name = "m_SyncScriptDirectory";
			this.m_SyncScriptDirectory.Size = new System.Drawing.Size(374, 21);
			this.m_SyncScriptDirectory.TabIndex = 0;
            this.m_SyncScriptDirectory.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
			// 
			// m_SyncScriptBrowse
			// 
			this.m_SyncScriptBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
							| System.Windows.Forms.AnchorStyles.Right)));
			this.m_SyncScriptBrowse.Location = new System.Drawing.Point(378, 0);
			this.m_SyncScriptBrowse.Margin = new System.Windows.Forms.Padding(1, 0, 1, 0);
			this.m_SyncScriptBrowse.Name = "m_SyncScriptBrowse";
			this.m_SyncScriptBrowse.Size = new System.Drawing.Size(29, 21);
			this.m_SyncScriptBrowse.TabIndex = 1;
			this.m_SyncScriptBrowse.Text = "...";
			this.m_SyncScriptBrowse.Click += new System.EventHandler(this.m_SyncScriptBrowse_Click);
			// 
			// m_TableLayoutExecutables
			// 
			this.m_TableLayoutExecutables.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
							| System.Windows.Forms.AnchorStyles.Right)));
			this.m_TableLayoutExecutables.AutoSize = true;
			this.m_TableLayoutExecutables.ColumnCount = 4;
			this.m_TableLayoutExecutables.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 26.31579F));
			this.m_TableLayoutExecutables.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 36.84211F));
			this.m_TableLayoutExecutables.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 36.84211F));
			this.m_TableLayoutExecutables.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 33F));
			this.m_TableLayoutExecutables.Controls.Add(this.m_UserExeLabel, 0, 0);
			this.m_TableLayoutExecutables.Controls.Add(this.m_UserArgsLabel, 0, 1);
			this.m_TableLayoutExecutables.Controls.Add(this.m_CustomExecutableBrowse, 3, 0);
			this.m_TableLayoutExecutables.Controls.Add(this.m_UserExe, 1, 0);
			this.m_TableLayoutExecutables.Controls.Add(this.m_UserArgs, 1, 1);
			this.m_TableLayoutExecutables.Controls.Add(this.m_DBNameTagLabel, 1, 3);
			this.m_TableLayoutExecutables.Controls.Add(this.m_ServerNameTagLabel, 1, 4);
			this.m_TableLayoutExecutables.Controls.Add(this.m_SQLFileTagLabel, 1, 5);
			this.m_TableLayoutExecutables.Controls.Add(this.m_UserNameTagLabel, 2, 3);
			this.m_TableLayoutExecutables.Controls.Add(this.m_PasswordTagLabel, 2, 4);
			this.m_TableLayoutExecutables.Location = new System.Drawing.Point(28, 133);
			this.m_TableLayoutExecutables.Margin = new System.Windows.Forms.Padding(0);
			this.m_TableLayoutExecutables.Name = "m_TableLayoutExecutables";
			this.m_TableLayoutExecutables.RowCount = 6;
			this.m_TableLayoutExecutables.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.m_TableLayoutExecutables.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.m_TableLayoutExecutables.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 2F));
			this.m_TableLayoutExecutables.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 16F));
			this.m_TableLayoutExecutables.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 16F));
			this.m_TableLayoutExecutables.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 16F));
			this.m_TableLayoutExecutables.Size = new System.Drawing.Size(402, 105);
			this.m_TableLayoutExecutables.TabIndex = 2;
			// 
			// m_UserExeLabel
			// 
			this.m_UserExeLabel.AutoSize = true;
			this.m_UserExeLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_UserExeLabel.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.m_UserExeLabel.Location = new System.Drawing.Point(3, 0);
			this.m_UserExeLabel.Name = "m_UserExeLabel";
			this.m_UserExeLabel.Size = new System.Drawing.Size(91, 28);
			this.m_UserExeLabel.TabIndex = 0;
			this.m_UserExeLabel.Text = "&Executable:";
			this.m_UserExeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// m_UserArgsLabel
			// 
			this.m_UserArgsLabel.AutoSize = true;
			this.m_UserArgsLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_UserArgsLabel.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.m_UserArgsLabel.Location = new System.Drawing.Point(3, 28);
			this.m_UserArgsLabel.Name = "m_UserArgsLabel";
			this.m_UserArgsLabel.Size = new System.Drawing.Size(91, 27);
			this.m_UserArgsLabel.TabIndex = 3;
			this.m_UserArgsLabel.Text = "Ar&guments:";
			this.m_UserArgsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// m_CustomExecutableBrowse
			// 
			this.m_CustomExecutableBrowse.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_CustomExecutableBrowse.Location = new System.Drawing.Point(367, 3);
			this.m_CustomExecutableBrowse.Margin = new System.Windows.Forms.Padding(0, 3, 1, 3);
			this.m_CustomExecutableBrowse.Name = "m_CustomExecutableBrowse";
			this.m_CustomExecutableBrowse.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.m_CustomExecutableBrowse.Size = new System.Drawing.Size(34, 22);
			this.m_CustomExecutableBrowse.TabIndex = 2;
			this.m_CustomExecutableBrowse.Text = "...";
			this.m_CustomExecutableBrowse.Click += new System.EventHandler(this.m_CustomExecutableBrowse_Click);
			// 
			// m_UserExe
			// 
			this.m_TableLayoutExecutables.SetColumnSpan(this.m_UserExe, 2);
			this.m_UserExe.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_UserExe.Location = new System.Drawing.Point(100, 3);
			this.m_UserExe.Name = "m_UserExe";
			this.m_UserExe.Size = new System.Drawing.Size(264, 21);
			this.m_UserExe.TabIndex = 1;
			this.m_UserExe.Text = "isqlw.exe";
            this.m_UserExe.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
			// 
			// m_UserArgs
			// 
			this.m_TableLayoutExecutables.SetColumnSpan(this.m_UserArgs, 3);
			this.m_UserArgs.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_UserArgs.Location = new System.Drawing.Point(100, 31);
			this.m_UserArgs.Name = "m_UserArgs";
			this.m_UserArgs.Size = new System.Drawing.Size(299, 21);
			this.m_UserArgs.TabIndex = 4;
			this.m_UserArgs.Text = "-S %SN% -d %DN% -E";
            this.m_UserArgs.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
			// 
			// m_DBNameTagLabel
			// 
			this.m_DBNameTagLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_DBNameTagLabel.Font = new System.Drawing.Font("Tahoma", 7F);
			this.m_DBNameTagLabel.Location = new System.Drawing.Point(97, 57);
			this.m_DBNameTagLabel.Margin = new System.Windows.Forms.Padding(0);
			this.m_DBNameTagLabel.Name = "m_DBNameTagLabel";
			this.m_DBNameTagLabel.Size = new System.Drawing.Size(135, 16);
			this.m_DBNameTagLabel.TabIndex = 5;
			this.m_DBNameTagLabel.Text = "Database Name: %DN%";
			// 
			// m_ServerNameTagLabel
			// 
			this.m_ServerNameTagLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_ServerNameTagLabel.Font = new System.Drawing.Font("Tahoma", 7F);
			this.m_ServerNameTagLabel.Location = new System.Drawing.Point(97, 73);
			this.m_ServerNameTagLabel.Margin = new System.Windows.Forms.Padding(0);
			this.m_ServerNameTagLabel.Name = "m_ServerNameTagLabel";
			this.m_ServerNameTagLabel.Size = new System.Drawing.Size(135, 16);
			this.m_ServerNameTagLabel.TabIndex = 7;
			this.m_ServerNameTagLabel.Text = "Server Name: %SN%";
			// 
			// m_SQLFileTagLabel
			// 
			this.m_SQLFileTagLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_SQLFileTagLabel.Font = new System.Drawing.Font("Tahoma", 7F);
			this.m_SQLFileTagLabel.Location = new System.Drawing.Point(97, 89);
			this.m_SQLFileTagLabel.Margin = new System.Windows.Forms.Padding(0);
			this.m_SQLFileTagLabel.Name = "m_SQLFileTagLabel";
			this.m_SQLFileTagLabel.Size = new System.Drawing.Size(135, 16);
			this.m_SQLFileTagLabel.TabIndex = 9;
			this.m_SQLFileTagLabel.Text = "SQL File: %SF%";
			// 
			// m_UserNameTagLabel
			// 
			this.m_UserNameTagLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_UserNameTagLabel.Font = new System.Drawing.Font("Tahoma", 7F);
			this.m_UserNameTagLabel.Location = new System.Drawing.Point(232, 57);
			this.m_UserNameTagLabel.Margin = new System.Windows.Forms.Padding(0);
			this.m_UserNameTagLabel.Name = "m_UserNameTagLabel";
			this.m_UserNameTagLabel.Size = new System.Drawing.Size(135, 16);
			this.m_UserNameTagLabel.TabIndex = 6;
			this.m_UserNameTagLabel.Text = "User Name: %UN%";
			// 
			// m_PasswordTagLabel
			// 
			this.m_PasswordTagLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_PasswordTagLabel.Font = new System.Drawing.Font("Tahoma", 7F);
			this.m_PasswordTagLabel.Location = new System.Drawing.Point(232, 73);
			this.m_PasswordTagLabel.Margin = new System.Windows.Forms.Padding(0);
			this.m_PasswordTagLabel.Name = "m_PasswordTagLabel";
			this.m_PasswordTagLabel.Size = new System.Drawing.Size(135, 16);
			this.m_PasswordTagLabel.TabIndex = 8;
			this.m_PasswordTagLabel.Text = "Password:   %P%";
			// 
			// m_TableLayoutFilter
			// 
			this.m_TableLayoutFilter.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.m_TableLayoutFilter.AutoSize = true;
			this.m_TableLayoutFilter.ColumnCount = 2;
			this.m_TableLayoutFilter.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.m_TableLayoutFilter.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 31F));
			this.m_TableLayoutFilter.Controls.Add(this.m_FilterBrowse, 1, 0);
			this.m_TableLayoutFilter.Controls.Add(this.m_FilterDirectory, 0, 0);
			this.m_TableLayoutFilter.Location = new System.Drawing.Point(23, 268);
			this.m_TableLayoutFilter.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
			this.m_TableLayoutFilter.Name = "m_TableLayoutFilter";
			this.m_TableLayoutFilter.RowCount = 1;
			this.m_TableLayoutFilter.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.m_TableLayoutFilter.Size = new System.Drawing.Size(407, 27);
			this.m_TableLayoutFilter.TabIndex = 3;
			// 
			// m_FilterBrowse
			// 
			this.m_FilterBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
							| System.Windows.Forms.AnchorStyles.Right)));
			this.m_FilterBrowse.Location = new System.Drawing.Point(377, 2);
			this.m_FilterBrowse.Margin = new System.Windows.Forms.Padding(1, 2, 1, 1);
			this.m_FilterBrowse.Name = "m_FilterBrowse";
			this.m_FilterBrowse.Size = new System.Drawing.Size(29, 21);
			this.m_FilterBrowse.TabIndex = 1;
			this.m_FilterBrowse.Text = "...";
			this.m_FilterBrowse.Click += new System.EventHandler(this.m_FilterBrowse_Click);
			// 
			// m_FilterDirectory
			// 
			this.m_FilterDirectory.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
							| System.Windows.Forms.AnchorStyles.Right)));
			this.m_FilterDirectory.Location = new System.Drawing.Point(0, 3);
			this.m_FilterDirectory.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
			this.m_FilterDirectory.Name = "m_FilterDirectory";
			this.m_FilterDirectory.Size = new System.Drawing.Size(376, 21);
			this.m_FilterDirectory.TabIndex = 0;
            this.m_FilterDirectory.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
			// 
			// m_SyncScriptLblText
			// 
			this.m_SyncScriptLblText.AutoSize = true;
			this.m_SyncScriptLblText.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_SyncScriptLblText.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.m_SyncScriptLblText.Location = new System.Drawing.Point(6, 305);
			this.m_SyncScriptLblText.Name = "m_SyncScriptLabel";
			this.m_SyncScriptLblText.Padding = new System.Windows.Forms.Padding(0, 0, 5, 0);
			this.m_SyncScriptLblText.Size = new System.Drawing.Size(122, 13);
			this.m_SyncScriptLblText.TabIndex = 4;
			this.m_SyncScriptLblText.Text = "Synchronization scripts";
			// 
			// m_SyncScriptLine
			// 
			this.m_SyncScriptLine.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
							| System.Windows.Forms.AnchorStyles.Right)));
			this.m_SyncScriptLine.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.m_SyncScriptLine.Location = new System.Drawing.Point(8, 313);
			this.m_SyncScriptLine.Name = "m_SyncScriptLine";
			this.m_SyncScriptLine.Size = new System.Drawing.Size(516, 1);
			this.m_SyncScriptLine.TabIndex = 4;
			// 
			// m_Encoding
			// 
			this.m_Encoding.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_Encoding.Location = new System.Drawing.Point(103, 334);
			this.m_Encoding.Name = "m_Encoding";
			this.m_Encoding.Size = new System.Drawing.Size(168, 21);
			this.m_Encoding.TabIndex = 5;
			// 
			// m_EncodingLabel
			// 
			this.m_EncodingLabel.AutoSize = true;
			this.m_EncodingLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_EncodingLabel.Location = new System.Drawing.Point(43, 335);
			this.m_EncodingLabel.Name = "m_EncodingLabel";
			this.m_EncodingLabel.Size = new System.Drawing.Size(54, 13);
			this.m_EncodingLabel.TabIndex = 4;
			this.m_EncodingLabel.Text = "E&ncoding:";
			this.m_EncodingLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_SyncScriptDirLabel
			// 
			this.m_SyncScriptDirLabel.AutoSize = true;
			this.m_SyncScriptDirLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_SyncScriptDirLabel.Location = new System.Drawing.Point(20, 368);
			this.m_SyncScriptDirLabel.Name = "m_SyncScriptDirLabel";
			this.m_SyncScriptDirLabel.Size = new System.Drawing.Size(77, 13);
			this.m_SyncScriptDirLabel.TabIndex = 6;
			this.m_SyncScriptDirLabel.Text = "Default &folder:";
			this.m_SyncScriptDirLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_FilterFolderLabelText
			// 
			this.m_FilterFolderLabelText.AutoSize = true;
			this.m_FilterFolderLabelText.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_FilterFolderLabelText.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.m_FilterFolderLabelText.Location = new System.Drawing.Point(5, 242);
			this.m_FilterFolderLabelText.Name = "m_FilterFolderLabel";
			this.m_FilterFolderLabelText.Padding = new System.Windows.Forms.Padding(0, 0, 5, 0);
			this.m_FilterFolderLabelText.Size = new System.Drawing.Size(67, 13);
			this.m_FilterFolderLabelText.TabIndex = 3;
			this.m_FilterFolderLabelText.Text = "Filter folder";
			// 
			// m_FilterFolderLine
			// 
			this.m_FilterFolderLine.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
							| System.Windows.Forms.AnchorStyles.Right)));
			this.m_FilterFolderLine.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.m_FilterFolderLine.Location = new System.Drawing.Point(7, 250);
			this.m_FilterFolderLine.Name = "m_FilterFolderLine";
			this.m_FilterFolderLine.Size = new System.Drawing.Size(516, 1);
			this.m_FilterFolderLine.TabIndex = 4;
			// 
			// m_SQLViewerLabelText
			// 
			this.m_SQLViewerLabelText.AutoSize = true;
			this.m_SQLViewerLabelText.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_SQLViewerLabelText.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.m_SQLViewerLabelText.Location = new System.Drawing.Point(5, 9);
			this.m_SQLViewerLabelText.Name = "m_SQLViewerLabel";
			this.m_SQLViewerLabelText.Padding = new System.Windows.Forms.Padding(0, 0, 5, 0);
			this.m_SQLViewerLabelText.Size = new System.Drawing.Size(62, 13);
			this.m_SQLViewerLabelText.TabIndex = 0;
			this.m_SQLViewerLabelText.Text = "SQL editor";
			// 
			// m_SQLViewerLine
			// 
			this.m_SQLViewerLine.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
							| System.Windows.Forms.AnchorStyles.Right)));
			this.m_SQLViewerLine.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.m_SQLViewerLine.Location = new System.Drawing.Point(7, 17);
			this.m_SQLViewerLine.Name = "m_SQLViewerLine";
			this.m_SQLViewerLine.Size = new System.Drawing.Size(516, 1);
			this.m_SQLViewerLine.TabIndex = 1;
			// 
			// m_ViewerOptionsPanel
			// 
			this.m_ViewerOptionsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
							| System.Windows.Forms.AnchorStyles.Right)));
			this.m_ViewerOptionsPanel.AutoSize = true;
			this.m_ViewerOptionsPanel.Controls.Add(this.m_CustomEditor);
			this.m_ViewerOptionsPanel.Controls.Add(this.m_SSMS2k8);
			this.m_ViewerOptionsPanel.Controls.Add(this.m_SSMS2k5);
			this.m_ViewerOptionsPanel.Controls.Add(this.m_QueryAnalyzer);
			this.m_ViewerOptionsPanel.Location = new System.Drawing.Point(7, 30);
			this.m_ViewerOptionsPanel.Name = "m_ViewerOptionsPanel";
			this.m_ViewerOptionsPanel.Size = new System.Drawing.Size(423, 98);
			this.m_ViewerOptionsPanel.TabIndex = 1;
			// 
			// m_CustomEditor
			// 
			this.m_CustomEditor.AutoSize = true;
			this.m_CustomEditor.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.m_CustomEditor.Location = new System.Drawing.Point(9, 73);
			this.m_CustomEditor.Name = "m_CustomEditor";
			this.m_CustomEditor.Size = new System.Drawing.Size(104, 17);
			this.m_CustomEditor.TabIndex = 3;
			this.m_CustomEditor.Text = "&Custom program";
			this.m_CustomEditor.UseVisualStyleBackColor = true;
			this.m_CustomEditor.CheckedChanged += new System.EventHandler(this.CustomExecutable_CheckedChanged);
			// 
			// m_SSMS2k8
			// 
			this.m_SSMS2k8.AutoSize = true;
			this.m_SSMS2k8.Enabled = false;
			this.m_SSMS2k8.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.m_SSMS2k8.Location = new System.Drawing.Point(9, 50);
			this.m_SSMS2k8.Name = "m_SSMS2k8";
			this.m_SSMS2k8.Size = new System.Drawing.Size(204, 17);
			this.m_SSMS2k8.TabIndex = 2;
			this.m_SSMS2k8.Text = "SQL Server 200&8 Management Studio";
			this.m_SSMS2k8.UseVisualStyleBackColor = true;
			this.m_SSMS2k8.CheckedChanged += new System.EventHandler(this.CustomExecutable_CheckedChanged);
			// 
			// m_SSMS2k5
			// 
			this.m_SSMS2k5.AutoSize = true;
			this.m_SSMS2k5.Enabled = false;
			this.m_SSMS2k5.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.m_SSMS2k5.Location = new System.Drawing.Point(9, 27);
			this.m_SSMS2k5.Name = "m_SSMS2k5";
			this.m_SSMS2k5.Size = new System.Drawing.Size(204, 17);
			this.m_SSMS2k5.TabIndex = 1;
			this.m_SSMS2k5.Text = "SQL Server 200&5 Management Studio";
			this.m_SSMS2k5.UseVisualStyleBackColor = true;
			this.m_SSMS2k5.CheckedChanged += new System.EventHandler(this.CustomExecutable_CheckedChanged);
			// 
			// m_QueryAnalyzer
			// 
			this.m_QueryAnalyzer.AutoSize = true;
			this.m_QueryAnalyzer.Enabled = false;
			this.m_QueryAnalyzer.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.m_QueryAnalyzer.Location = new System.Drawing.Point(9, 4);
			this.m_QueryAnalyzer.Name = "m_QueryAnalyzer";
			this.m_QueryAnalyzer.Size = new System.Drawing.Size(122, 17);
			this.m_QueryAnalyzer.TabIndex = 0;
			this.m_QueryAnalyzer.Text = "SQL &Query Analyzer";
			this.m_QueryAnalyzer.UseVisualStyleBackColor = true;
			this.m_QueryAnalyzer.CheckedChanged += new System.EventHandler(this.CustomExecutable_CheckedChanged);
			// 
			// ApplicationOptionsForm
			// 
			this.AcceptButton = this.m_Ok;
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.CancelButton = this.m_Cancel;
			this.ClientSize = new System.Drawing.Size(510, 535);
			this.Controls.Add(this.m_TabPanel);
			this.Controls.Add(this.m_BottomPanel);
			this.Font = new System.Drawing.Font("Tahoma", 9F);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.IsMdiContainer = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ApplicationOptionsForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Application Options";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.ApplicationOptionsForm_Closing);
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.ApplicationOptionsForm_HelpRequested);
			((System.ComponentModel.ISupportInitialize)(this.m_BottomPanel)).EndInit();
			this.m_BottomPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_TabPanel)).EndInit();
			this.m_TabPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_MainPanel)).EndInit();
			this.m_MainPanel.ResumeLayout(false);
			this.m_OptionTabControl.ResumeLayout(false);
			this.m_GeneralTab.ResumeLayout(false);
			this.m_GeneralTab.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_TransactionSize)).EndInit();
			this.m_TableLayoutDefaultFolder.ResumeLayout(false);
			this.m_TableLayoutDefaultFolder.PerformLayout();
			this.m_TableLayoutExecutables.ResumeLayout(false);
			this.m_TableLayoutExecutables.PerformLayout();
			this.m_TableLayoutFilter.ResumeLayout(false);
			this.m_TableLayoutFilter.PerformLayout();
			this.m_ViewerOptionsPanel.ResumeLayout(false);
			this.m_ViewerOptionsPanel.PerformLayout();
			this.ResumeLayout(false);
		}

		#region IApplicationOptionsForm Members

		DialogResult IApplicationOptionsForm.ShowDialog(IWin32Window owner)
		{
			return ShowDialog(owner);
		}

		#endregion

		protected sealed class EncodingTypeWrapper
		{
			private readonly EncodingType m_EncodingType;
			public EncodingTypeWrapper(EncodingType encoding)
			{
				m_EncodingType = encoding;
			}

			public EncodingType EncodingType
			{
				get { return m_EncodingType; }
			}

			public override string ToString()
			{
				switch (m_EncodingType)
				{
					case EncodingType.ASCII:
						return "ASCII";
					case EncodingType.UTF8:
						return "UTF-8";
					case EncodingType.UTF8WithPreamble:
						return "UTF-8 with preamble";
					case EncodingType.Unicode:
						return "Unicode (UTF-16)";
					default:
						return string.Empty;
				}
			}
		}
	}

}
