namespace ZalriLio.SQLToolsUI.ProjectConfiguration{
	
	partial class BackupPasswordForm
	{
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
			this.m_DataGridBackupFiles = new System.Windows.Forms.DataGridView();
			this.m_OKColumn = new System.Windows.Forms.DataGridViewImageColumn();
			this.m_FilenameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.m_DateColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.m_ButtonPanel = new System.Windows.Forms.Panel();
			this.m_ContinueButton = new System.Windows.Forms.Button();
			this.m_CancelButton = new System.Windows.Forms.Button();
			this.m_PasswordControlPanel = new System.Windows.Forms.FlowLayoutPanel();
			this.m_PasswordLabel = new System.Windows.Forms.Label();
			this.m_PasswordBox = new System.Windows.Forms.TextBox();
			this.m_DecryptButton = new System.Windows.Forms.Button();
			this.m_DescLabel = new System.Windows.Forms.Label();
			this.m_HeaderPanel = new System.Windows.Forms.FlowLayoutPanel();
			this.m_TitleLabel = new System.Windows.Forms.Label();
			this.m_BackupPasswordHelpAnchor = new ZalriLio.Shared.Controls.InteractiveHelp.InteractiveHelpAnchor();
			((System.ComponentModel.ISupportInitialize)(this.m_DataGridBackupFiles)).BeginInit();
			this.m_ButtonPanel.SuspendLayout();
			this.m_PasswordControlPanel.SuspendLayout();
			this.m_HeaderPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_DataGridBackupFiles
			// 
			this.m_DataGridBackupFiles.AllowUserToAddRows = false;
			this.m_DataGridBackupFiles.AllowUserToDeleteRows = false;
			this.m_DataGridBackupFiles.AllowUserToResizeRows = false;
			this.m_DataGridBackupFiles.BackgroundColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.m_DataGridBackupFiles.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
			this.m_DataGridBackupFiles.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.m_DataGridBackupFiles.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.m_OKColumn,
            this.m_FilenameColumn,
            this.m_DateColumn});
			this.m_DataGridBackupFiles.GridColor = System.Drawing.SystemColors.Window;
			this.m_DataGridBackupFiles.Location = new System.Drawing.Point(9, 46);
			this.m_DataGridBackupFiles.Margin = new System.Windows.Forms.Padding(0);
			this.m_DataGridBackupFiles.Name = "m_DataGridBackupFiles";
			dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle3.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.m_DataGridBackupFiles.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
			this.m_DataGridBackupFiles.RowHeadersVisible = false;
			this.m_DataGridBackupFiles.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			this.m_DataGridBackupFiles.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.m_DataGridBackupFiles.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.m_DataGridBackupFiles.Size = new System.Drawing.Size(692, 180);
			this.m_DataGridBackupFiles.TabIndex = 0;
			// 
			// m_OKColumn
			// 
			this.m_OKColumn.HeaderText = "OK";
			this.m_OKColumn.MinimumWidth = 30;
			this.m_OKColumn.Name = "m_OKColumn";
			this.m_OKColumn.ReadOnly = true;
			this.m_OKColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.m_OKColumn.Width = 30;
			this.m_OKColumn.ValuesAreIcons = false;
			this.m_OKColumn.ImageLayout = System.Windows.Forms.DataGridViewImageCellLayout.Normal;
			// 
			// m_FilenameColumn
			// 
			this.m_FilenameColumn.HeaderText = "Filename";
			this.m_FilenameColumn.MinimumWidth = 505;
			this.m_FilenameColumn.Name = "m_FilenameColumn";
			this.m_FilenameColumn.ReadOnly = true;
			this.m_FilenameColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.m_FilenameColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.m_FilenameColumn.Width = 505;
			// 
			// m_DateColumn
			// 
			this.m_DateColumn.HeaderText = "Date";
			this.m_DateColumn.MinimumWidth = 158;
			this.m_DateColumn.Name = "m_DateColumn";
			this.m_DateColumn.ReadOnly = true;
			this.m_DateColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.m_DateColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.m_DateColumn.Width = 158;
			// 
			// m_ButtonPanel
			// 
			this.m_ButtonPanel.BackColor = System.Drawing.SystemColors.Control;
			this.m_ButtonPanel.Controls.Add(this.m_ContinueButton);
			this.m_ButtonPanel.Controls.Add(this.m_CancelButton);
			this.m_ButtonPanel.Location = new System.Drawing.Point(0, 284);
			this.m_ButtonPanel.Name = "m_ButtonPanel";
			this.m_ButtonPanel.Size = new System.Drawing.Size(711, 43);
			this.m_ButtonPanel.TabIndex = 2;
			this.m_ButtonPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.FooterPanelPaint);
			// 
			// m_ContinueButton
			// 
			this.m_ContinueButton.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_ContinueButton.AutoSize = true;
			this.m_ContinueButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_ContinueButton.Location = new System.Drawing.Point(518, 8);
			this.m_ContinueButton.Margin = new System.Windows.Forms.Padding(3, 3, 3, 6);
			this.m_ContinueButton.Name = "m_ContinueButton";
			this.m_ContinueButton.Size = new System.Drawing.Size(96, 24);
			this.m_ContinueButton.TabIndex = 0;
			this.m_ContinueButton.Text = "C&ontinue";
			this.m_ContinueButton.UseVisualStyleBackColor = true;
			// 
			// m_CancelButton
			// 
			this.m_CancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_CancelButton.AutoSize = true;
			this.m_CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_CancelButton.Location = new System.Drawing.Point(620, 8);
			this.m_CancelButton.Margin = new System.Windows.Forms.Padding(3, 3, 3, 6);
			this.m_CancelButton.Name = "m_CancelButton";
			this.m_CancelButton.Size = new System.Drawing.Size(80, 24);
			this.m_CancelButton.TabIndex = 1;
			this.m_CancelButton.Text = "&Cancel";
			this.m_CancelButton.UseVisualStyleBackColor = true;
			// 
			// m_PasswordControlPanel
			// 
			this.m_PasswordControlPanel.Controls.Add(this.m_PasswordLabel);
			this.m_PasswordControlPanel.Controls.Add(this.m_PasswordBox);
			this.m_PasswordControlPanel.Controls.Add(this.m_DecryptButton);
			this.m_PasswordControlPanel.Controls.Add(this.m_DescLabel);
			this.m_PasswordControlPanel.Location = new System.Drawing.Point(9, 232);
			this.m_PasswordControlPanel.Margin = new System.Windows.Forms.Padding(0);
			this.m_PasswordControlPanel.Name = "m_PasswordControlPanel";
			this.m_PasswordControlPanel.Size = new System.Drawing.Size(692, 39);
			this.m_PasswordControlPanel.TabIndex = 1;
			this.m_PasswordControlPanel.AutoSize = true;
			// 
			// m_PasswordLabel
			// 
			this.m_PasswordLabel.AutoSize = true;
			this.m_PasswordLabel.Dock = System.Windows.Forms.DockStyle.Left;
			this.m_PasswordLabel.Location = new System.Drawing.Point(0, 11);
			this.m_PasswordLabel.Margin = new System.Windows.Forms.Padding(0, 11, 0, 0);
			this.m_PasswordLabel.Name = "m_PasswordLabel";
			this.m_PasswordLabel.Size = new System.Drawing.Size(57, 23);
			this.m_PasswordLabel.TabIndex = 0;
			this.m_PasswordLabel.Text = "&Password:";
			// 
			// m_PasswordBox
			// 
			this.m_PasswordBox.Location = new System.Drawing.Point(60, 8);
			this.m_PasswordBox.Margin = new System.Windows.Forms.Padding(3, 8, 3, 3);
			this.m_PasswordBox.Name = "m_PasswordBox";
			this.m_PasswordBox.PasswordChar = '*';
			this.m_PasswordBox.Size = new System.Drawing.Size(236, 21);
			this.m_PasswordBox.TabIndex = 1;
			this.m_PasswordBox.UseSystemPasswordChar = true;
			// 
			// m_DecryptButton
			// 
			this.m_DecryptButton.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_DecryptButton.AutoSize = true;
			this.m_DecryptButton.BackColor = System.Drawing.SystemColors.Control;
			this.m_DecryptButton.Location = new System.Drawing.Point(302, 6);
			this.m_DecryptButton.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
			this.m_DecryptButton.Name = "m_DecryptButton";
			this.m_DecryptButton.Size = new System.Drawing.Size(79, 25);
			this.m_DecryptButton.TabIndex = 2;
			this.m_DecryptButton.Text = "&Decrypt";
			this.m_DecryptButton.UseVisualStyleBackColor = false;
			// 
			// m_DescLabel
			// 
			this.m_DescLabel.AutoSize = true;
			this.m_DescLabel.Dock = System.Windows.Forms.DockStyle.Left;
			this.m_DescLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_DescLabel.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
			this.m_DescLabel.Location = new System.Drawing.Point(387, 12);
			this.m_DescLabel.Margin = new System.Windows.Forms.Padding(3, 12, 0, 0);
			this.m_DescLabel.Name = "m_DescLabel";
			this.m_DescLabel.Size = new System.Drawing.Size(258, 22);
			this.m_DescLabel.TabIndex = 3;
			this.m_DescLabel.Text = "Password will be attempted against all files in this list";
			// 
			// m_HeaderPanel
			// 
			this.m_HeaderPanel.Controls.Add(this.m_TitleLabel);
			this.m_HeaderPanel.Controls.Add(this.m_BackupPasswordHelpAnchor);
			this.m_HeaderPanel.Location = new System.Drawing.Point(9, 11);
			this.m_HeaderPanel.Name = "m_HeaderPanel";
			this.m_HeaderPanel.Size = new System.Drawing.Size(691, 35);
			this.m_HeaderPanel.TabIndex = 0;
			// 
			// m_TitleLabel
			// 
			this.m_TitleLabel.AutoSize = true;
			this.m_TitleLabel.Location = new System.Drawing.Point(0, 7);
			this.m_TitleLabel.Margin = new System.Windows.Forms.Padding(0, 7, 3, 0);
			this.m_TitleLabel.Name = "m_TitleLabel";
			this.m_TitleLabel.Size = new System.Drawing.Size(318, 13);
			this.m_TitleLabel.TabIndex = 0;
			this.m_TitleLabel.Text = "Provide a password to decrypt the files you have chosen to add.";
			// 
			// m_BackupPasswordHelpAnchor
			// 
			this.m_BackupPasswordHelpAnchor.AutoSize = true;
			this.m_BackupPasswordHelpAnchor.Cursor = System.Windows.Forms.Cursors.Hand;
			this.m_BackupPasswordHelpAnchor.Location = new System.Drawing.Point(324, 5);
			this.m_BackupPasswordHelpAnchor.Margin = new System.Windows.Forms.Padding(3, 5, 8, 0);
			this.m_BackupPasswordHelpAnchor.MaximumSize = new System.Drawing.Size(16, 16);
			this.m_BackupPasswordHelpAnchor.MinimumSize = new System.Drawing.Size(16, 16);
			this.m_BackupPasswordHelpAnchor.Name = "m_BackupPasswordHelpAnchor";
			this.m_BackupPasswordHelpAnchor.Size = new System.Drawing.Size(16, 16);
			this.m_BackupPasswordHelpAnchor.TabIndex = 1;
			// 
			// BackupPasswordForm
			// 
			this.AcceptButton = this.m_ContinueButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.CancelButton = this.m_CancelButton;
			this.ClientSize = new System.Drawing.Size(710, 326);
			this.Controls.Add(this.m_HeaderPanel);
			this.Controls.Add(this.m_PasswordControlPanel);
			this.Controls.Add(this.m_ButtonPanel);
			this.Controls.Add(this.m_DataGridBackupFiles);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "BackupPasswordForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Files Need Decrypting";
			((System.ComponentModel.ISupportInitialize)(this.m_DataGridBackupFiles)).EndInit();
			this.m_ButtonPanel.ResumeLayout(false);
			this.m_ButtonPanel.PerformLayout();
			this.m_PasswordControlPanel.ResumeLayout(false);
			this.m_PasswordControlPanel.PerformLayout();
			this.m_HeaderPanel.ResumeLayout(false);
			this.m_HeaderPanel.PerformLayout();
			this.ResumeLayout(false);

		}
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.DataGridView m_DataGridBackupFiles;
		private System.Windows.Forms.Panel m_ButtonPanel;
		private System.Windows.Forms.Button m_ContinueButton;
		private System.Windows.Forms.Button m_CancelButton;
		private System.Windows.Forms.FlowLayoutPanel m_PasswordControlPanel;
		private System.Windows.Forms.Label m_PasswordLabel;
		private System.Windows.Forms.TextBox m_PasswordBox;
		private System.Windows.Forms.Button m_DecryptButton;
		private System.Windows.Forms.FlowLayoutPanel m_HeaderPanel;
		private System.Windows.Forms.Label m_TitleLabel;
		private ZalriLio.Shared.Controls.InteractiveHelp.InteractiveHelpAnchor m_BackupPasswordHelpAnchor;
		private System.Windows.Forms.DataGridViewImageColumn m_OKColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn m_FilenameColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn m_DateColumn;
		private System.Windows.Forms.Label m_DescLabel;
	}

}
