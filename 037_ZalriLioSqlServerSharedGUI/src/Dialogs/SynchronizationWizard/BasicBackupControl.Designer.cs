using ZalriLio.SqlServer.SharedGUI.Images.Helpers;

namespace ZalriLio.SqlServer.SharedGUI.Dialogs.SynchronizationWizard
{
    partial class BasicBackupControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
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
            this.components = new System.ComponentModel.Container();
            this.m_TLPBackupName = new System.Windows.Forms.TableLayoutPanel();
            this.m_BackupUsing = new System.Windows.Forms.Label();
            this.m_chkOverwriteIfPresent = new System.Windows.Forms.CheckBox();
            this.m_textFolder = new System.Windows.Forms.TextBox();
            this.m_btnBrowse = new ZalriLio.Honeycomb.Winforms.HoneycombButton();
            this.m_DifferentialBackup = new System.Windows.Forms.CheckBox();
            this.m_chkNameAutomatically = new System.Windows.Forms.CheckBox();
            this.m_textFilename = new System.Windows.Forms.TextBox();
            this.m_IHNameFile = new ZalriLio.Honeycomb.Winforms.InteractiveHelp.InteractiveHelpAnchor();
            this.m_FolderErrorPanel = new System.Windows.Forms.Panel();
            this.m_FolderError = new System.Windows.Forms.Label();
            this.m_FolderErrorImage = new System.Windows.Forms.PictureBox();
            this.m_FileErrorPanel = new System.Windows.Forms.Panel();
            this.m_FileNameError = new System.Windows.Forms.Label();
            this.m_FileErrorImage = new System.Windows.Forms.PictureBox();
            this.m_ToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.m_LabelUrl = new System.Windows.Forms.Label();
            this.m_TLPBackupName.SuspendLayout();
            this.m_FolderErrorPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_FolderErrorImage)).BeginInit();
            this.m_FileErrorPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_FileErrorImage)).BeginInit();
            this.SuspendLayout();
            // 
            // m_TLPBackupName
            // 
            this.m_TLPBackupName.ColumnCount = 6;
            this.m_TLPBackupName.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.m_TLPBackupName.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_TLPBackupName.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.m_TLPBackupName.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.m_TLPBackupName.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.m_TLPBackupName.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.m_TLPBackupName.Controls.Add(this.m_LabelUrl, 0, 1);
            this.m_TLPBackupName.Controls.Add(this.m_BackupUsing, 0, 0);
            this.m_TLPBackupName.Controls.Add(this.m_chkOverwriteIfPresent, 1, 3);
            this.m_TLPBackupName.Controls.Add(this.m_textFolder, 1, 1);
            this.m_TLPBackupName.Controls.Add(this.m_btnBrowse, 2, 1);
            this.m_TLPBackupName.Controls.Add(this.m_DifferentialBackup, 1, 4);
            this.m_TLPBackupName.Controls.Add(this.m_chkNameAutomatically, 3, 0);
            this.m_TLPBackupName.Controls.Add(this.m_textFilename, 3, 1);
            this.m_TLPBackupName.Controls.Add(this.m_IHNameFile, 4, 0);
            this.m_TLPBackupName.Controls.Add(this.m_FolderErrorPanel, 1, 2);
            this.m_TLPBackupName.Controls.Add(this.m_FileErrorPanel, 3, 2);
            this.m_TLPBackupName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_TLPBackupName.Location = new System.Drawing.Point(0, 0);
            this.m_TLPBackupName.Margin = new System.Windows.Forms.Padding(0);
            this.m_TLPBackupName.Name = "m_TLPBackupName";
            this.m_TLPBackupName.RowCount = 6;
            this.m_TLPBackupName.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_TLPBackupName.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_TLPBackupName.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.m_TLPBackupName.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_TLPBackupName.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.m_TLPBackupName.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_TLPBackupName.Size = new System.Drawing.Size(847, 178);
            this.m_TLPBackupName.TabIndex = 0;
            // 
            // m_BackupUsing
            // 
            this.m_BackupUsing.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_BackupUsing.AutoSize = true;
            this.m_TLPBackupName.SetColumnSpan(this.m_BackupUsing, 2);
            this.m_BackupUsing.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_BackupUsing.Location = new System.Drawing.Point(3, 7);
            this.m_BackupUsing.Margin = new System.Windows.Forms.Padding(3);
            this.m_BackupUsing.Name = "m_BackupUsing";
            this.m_BackupUsing.Size = new System.Drawing.Size(88, 13);
            this.m_BackupUsing.TabIndex = 1;
            this.m_BackupUsing.Text = "Backup options";
            this.m_BackupUsing.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            // 
            // m_chkOverwriteIfPresent
            // 
            this.m_chkOverwriteIfPresent.AutoSize = true;
            this.m_chkOverwriteIfPresent.Dock = System.Windows.Forms.DockStyle.Left;
            this.m_chkOverwriteIfPresent.Location = new System.Drawing.Point(43, 80);
            this.m_chkOverwriteIfPresent.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.m_chkOverwriteIfPresent.Name = "m_chkOverwriteIfPresent";
            this.m_chkOverwriteIfPresent.Size = new System.Drawing.Size(256, 17);
            this.m_chkOverwriteIfPresent.TabIndex = 11;
            this.m_chkOverwriteIfPresent.Text = "&Overwrite existing backup files of the same name";
            this.m_chkOverwriteIfPresent.UseVisualStyleBackColor = true;
            // 
            // m_textFolder
            // 
            this.m_textFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.m_textFolder.Location = new System.Drawing.Point(40, 25);
            this.m_textFolder.Margin = new System.Windows.Forms.Padding(0);
            this.m_textFolder.Name = "m_textFolder";
            this.m_textFolder.Size = new System.Drawing.Size(503, 20);
            this.m_textFolder.TabIndex = 4;
            this.m_textFolder.TextChanged += new System.EventHandler(this.Validate);
            // 
            // m_btnBrowse
            // 
            this.m_btnBrowse.BackColor = System.Drawing.SystemColors.Control;
            this.m_btnBrowse.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_btnBrowse.Location = new System.Drawing.Point(548, 23);
            this.m_btnBrowse.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.m_btnBrowse.Name = "m_btnBrowse";
            this.m_btnBrowse.Size = new System.Drawing.Size(29, 25);
            this.m_btnBrowse.TabIndex = 5;
            this.m_btnBrowse.Text = "&...";
            this.m_btnBrowse.Click += new System.EventHandler(this.m_btnBrowse_Click);
            // 
            // m_DifferentialBackup
            // 
            this.m_DifferentialBackup.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_DifferentialBackup.AutoSize = true;
            this.m_DifferentialBackup.Location = new System.Drawing.Point(43, 106);
            this.m_DifferentialBackup.Name = "m_DifferentialBackup";
            this.m_DifferentialBackup.Size = new System.Drawing.Size(115, 17);
            this.m_DifferentialBackup.TabIndex = 12;
            this.m_DifferentialBackup.Text = "&Differential backup";
            this.m_DifferentialBackup.UseVisualStyleBackColor = true;
            // 
            // m_chkNameAutomatically
            // 
            this.m_chkNameAutomatically.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_chkNameAutomatically.AutoSize = true;
            this.m_chkNameAutomatically.Location = new System.Drawing.Point(585, 3);
            this.m_chkNameAutomatically.Name = "m_chkNameAutomatically";
            this.m_chkNameAutomatically.Size = new System.Drawing.Size(134, 17);
            this.m_chkNameAutomatically.TabIndex = 2;
            this.m_chkNameAutomatically.Text = "Name fi&le automatically";
            this.m_chkNameAutomatically.UseVisualStyleBackColor = true;
            this.m_chkNameAutomatically.CheckedChanged += new System.EventHandler(this.m_chkNameAutomatically_CheckedChanged);
            // 
            // m_textFilename
            // 
            this.m_textFilename.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.m_TLPBackupName.SetColumnSpan(this.m_textFilename, 2);
            this.m_textFilename.Location = new System.Drawing.Point(582, 25);
            this.m_textFilename.Margin = new System.Windows.Forms.Padding(0);
            this.m_textFilename.Name = "m_textFilename";
            this.m_textFilename.Size = new System.Drawing.Size(225, 20);
            this.m_textFilename.TabIndex = 6;
            this.m_textFilename.TextChanged += new System.EventHandler(this.Validate);
            // 
            // m_IHNameFile
            // 
            this.m_IHNameFile.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_IHNameFile.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_IHNameFile.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_IHNameFile.HelpSource = null;
            this.m_IHNameFile.Location = new System.Drawing.Point(725, 3);
            this.m_IHNameFile.MaximumSize = new System.Drawing.Size(16, 16);
            this.m_IHNameFile.MinimumSize = new System.Drawing.Size(16, 16);
            this.m_IHNameFile.Name = "m_IHNameFile";
            this.m_IHNameFile.Size = new System.Drawing.Size(16, 16);
            this.m_IHNameFile.TabIndex = 3;
            // 
            // m_FolderErrorPanel
            // 
            this.m_FolderErrorPanel.Controls.Add(this.m_FolderError);
            this.m_FolderErrorPanel.Controls.Add(this.m_FolderErrorImage);
            this.m_FolderErrorPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_FolderErrorPanel.Location = new System.Drawing.Point(40, 48);
            this.m_FolderErrorPanel.Margin = new System.Windows.Forms.Padding(0);
            this.m_FolderErrorPanel.Name = "m_FolderErrorPanel";
            this.m_FolderErrorPanel.Size = new System.Drawing.Size(503, 32);
            this.m_FolderErrorPanel.TabIndex = 7;
            this.m_FolderErrorPanel.Visible = false;
            // 
            // m_FolderError
            // 
            this.m_FolderError.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_FolderError.Location = new System.Drawing.Point(16, 0);
            this.m_FolderError.Name = "m_FolderError";
            this.m_FolderError.Size = new System.Drawing.Size(487, 32);
            this.m_FolderError.TabIndex = 8;
            this.m_FolderError.Text = "Folder error";
            this.m_FolderError.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_FolderErrorImage
            // 
            this.m_FolderErrorImage.Dock = System.Windows.Forms.DockStyle.Left;
            this.m_FolderErrorImage.Location = new System.Drawing.Point(0, 0);
            this.m_FolderErrorImage.Name = "m_FolderErrorImage";
            this.m_FolderErrorImage.Size = new System.Drawing.Size(16, 32);
            this.m_FolderErrorImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.m_FolderErrorImage.TabIndex = 0;
            this.m_FolderErrorImage.TabStop = false;
            // 
            // m_FileErrorPanel
            // 
            this.m_TLPBackupName.SetColumnSpan(this.m_FileErrorPanel, 3);
            this.m_FileErrorPanel.Controls.Add(this.m_FileNameError);
            this.m_FileErrorPanel.Controls.Add(this.m_FileErrorImage);
            this.m_FileErrorPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_FileErrorPanel.Location = new System.Drawing.Point(585, 51);
            this.m_FileErrorPanel.Name = "m_FileErrorPanel";
            this.m_FileErrorPanel.Size = new System.Drawing.Size(259, 26);
            this.m_FileErrorPanel.TabIndex = 9;
            this.m_FileErrorPanel.Visible = false;
            // 
            // m_FileNameError
            // 
            this.m_FileNameError.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_FileNameError.Location = new System.Drawing.Point(16, 0);
            this.m_FileNameError.Name = "m_FileNameError";
            this.m_FileNameError.Size = new System.Drawing.Size(243, 26);
            this.m_FileNameError.TabIndex = 10;
            this.m_FileNameError.Text = "File name error";
            this.m_FileNameError.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_FileErrorImage
            // 
            this.m_FileErrorImage.Dock = System.Windows.Forms.DockStyle.Left;
            this.m_FileErrorImage.Location = new System.Drawing.Point(0, 0);
            this.m_FileErrorImage.Name = "m_FileErrorImage";
            this.m_FileErrorImage.Size = new System.Drawing.Size(16, 26);
            this.m_FileErrorImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.m_FileErrorImage.TabIndex = 0;
            this.m_FileErrorImage.TabStop = false;
            // 
            // m_ToolTip
            // 
            this.m_ToolTip.ShowAlways = true;
            // 
            // m_LabelUrl
            // 
            this.m_LabelUrl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_LabelUrl.AutoSize = true;
            this.m_LabelUrl.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_LabelUrl.Location = new System.Drawing.Point(3, 32);
            this.m_LabelUrl.Margin = new System.Windows.Forms.Padding(3);
            this.m_LabelUrl.Name = "m_LabelUrl";
            this.m_LabelUrl.Size = new System.Drawing.Size(28, 13);
            this.m_LabelUrl.TabIndex = 13;
            this.m_LabelUrl.Text = "URL";
            this.m_LabelUrl.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            // 
            // BasicBackupControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.m_TLPBackupName);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "BasicBackupControl";
            this.Size = new System.Drawing.Size(847, 178);
            this.m_TLPBackupName.ResumeLayout(false);
            this.m_TLPBackupName.PerformLayout();
            this.m_FolderErrorPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_FolderErrorImage)).EndInit();
            this.m_FileErrorPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_FileErrorImage)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel m_TLPBackupName;
        private System.Windows.Forms.Label m_BackupUsing;
        private System.Windows.Forms.CheckBox m_chkOverwriteIfPresent;
        private System.Windows.Forms.TextBox m_textFolder;
        private Honeycomb.Winforms.HoneycombButton m_btnBrowse;
        private System.Windows.Forms.CheckBox m_DifferentialBackup;
        private System.Windows.Forms.CheckBox m_chkNameAutomatically;
        private System.Windows.Forms.TextBox m_textFilename;
        private System.Windows.Forms.ToolTip m_ToolTip;
        private Honeycomb.Winforms.InteractiveHelp.InteractiveHelpAnchor m_IHNameFile;
        private System.Windows.Forms.PictureBox m_FolderErrorImage;
        private System.Windows.Forms.Label m_FolderError;
        private System.Windows.Forms.PictureBox m_FileErrorImage;
        private System.Windows.Forms.Label m_FileNameError;
        private System.Windows.Forms.Panel m_FolderErrorPanel;
        private System.Windows.Forms.Panel m_FileErrorPanel;
        private System.Windows.Forms.Label m_LabelUrl;
    }
}
