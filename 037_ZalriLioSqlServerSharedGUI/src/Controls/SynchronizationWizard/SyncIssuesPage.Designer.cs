#pragma warning disable 1591

namespace ZalriLio.SqlServer.SharedGUI.Controls.SynchronizationWizard
{
    partial class SyncIssuesPage
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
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
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			this.m_SyncIssuesGrid = new ZalriLio.SqlServer.SharedGUI.Controls.SynchronizationWizard.SyncIssuesPage.SyncIssuesGrid();
			this.colObject = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colResolution = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.colData = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colWarning = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.m_IssueNumberLabel = new System.Windows.Forms.Label();
			this.m_IssueNumber = new System.Windows.Forms.Label();
			this.m_IssuesHelpAnchor = new ZalriLio.Honeycomb.Winforms.InteractiveHelp.InteractiveHelpAnchor();
			((System.ComponentModel.ISupportInitialize)(this.m_SyncIssuesGrid)).BeginInit();
			this.SuspendLayout();
			// 
			// m_SyncIssuesGrid
			// 
			this.m_SyncIssuesGrid.AllowUserToAddRows = false;
			this.m_SyncIssuesGrid.AllowUserToDeleteRows = false;
			this.m_SyncIssuesGrid.AllowUserToResizeRows = false;
			this.m_SyncIssuesGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_SyncIssuesGrid.BackgroundColor = System.Drawing.SystemColors.Window;
			this.m_SyncIssuesGrid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_SyncIssuesGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.m_SyncIssuesGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colObject,
            this.colResolution,
            this.colData,
            this.colWarning});
			dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle1.Font = new System.Drawing.Font("Segoe UI", 8.25F);
			dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.m_SyncIssuesGrid.DefaultCellStyle = dataGridViewCellStyle1;
			this.m_SyncIssuesGrid.GridColor = System.Drawing.SystemColors.ControlLight;
			this.m_SyncIssuesGrid.Location = new System.Drawing.Point(7, 40);
			this.m_SyncIssuesGrid.MultiSelect = false;
			this.m_SyncIssuesGrid.Name = "m_SyncIssuesGrid";
			this.m_SyncIssuesGrid.RowHeadersVisible = false;
			this.m_SyncIssuesGrid.Size = new System.Drawing.Size(855, 356);
			this.m_SyncIssuesGrid.StandardTab = true;
			this.m_SyncIssuesGrid.TabIndex = 3;
			this.m_SyncIssuesGrid.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.m_SyncIssuesGrid_EditingControlShowing);
			// 
			// colObject
			// 
			this.colObject.HeaderText = "Column";
			this.colObject.MinimumWidth = 150;
			this.colObject.Name = "colObject";
			this.colObject.ReadOnly = true;
			this.colObject.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.colObject.Width = 150;
			// 
			// colResolution
			// 
			this.colResolution.HeaderText = "Action";
			this.colResolution.Name = "colResolution";
			this.colResolution.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.colResolution.Width = 150;
			// 
			// colData
			// 
			this.colData.HeaderText = "Value";
			this.colData.Name = "colData";
			this.colData.ReadOnly = true;
			this.colData.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.colData.Width = 125;
			// 
			// colWarning
			// 
			this.colWarning.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.colWarning.HeaderText = "Warning";
			this.colWarning.MinimumWidth = 200;
			this.colWarning.Name = "colWarning";
			this.colWarning.ReadOnly = true;
			this.colWarning.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// 
			// m_IssueNumberLabel
			// 
			this.m_IssueNumberLabel.AutoSize = true;
			this.m_IssueNumberLabel.Font = new System.Drawing.Font("Segoe UI", 8.25F);
			this.m_IssueNumberLabel.Location = new System.Drawing.Point(17, 13);
			this.m_IssueNumberLabel.Name = "m_IssueNumberLabel";
			this.m_IssueNumberLabel.Size = new System.Drawing.Size(102, 13);
			this.m_IssueNumberLabel.TabIndex = 1;
			this.m_IssueNumberLabel.Text = "deployment issues";
			// 
			// m_IssueNumber
			// 
			this.m_IssueNumber.AutoSize = true;
			this.m_IssueNumber.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
			this.m_IssueNumber.Location = new System.Drawing.Point(4, 11);
			this.m_IssueNumber.Name = "m_IssueNumber";
			this.m_IssueNumber.Size = new System.Drawing.Size(17, 19);
			this.m_IssueNumber.TabIndex = 0;
			this.m_IssueNumber.Text = "0";
			// 
			// m_IssuesHelpAnchor
			// 
			this.m_IssuesHelpAnchor.Cursor = System.Windows.Forms.Cursors.Hand;
			this.m_IssuesHelpAnchor.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_IssuesHelpAnchor.HelpSource = null;
			this.m_IssuesHelpAnchor.Location = new System.Drawing.Point(137, 12);
			this.m_IssuesHelpAnchor.MaximumSize = new System.Drawing.Size(16, 16);
			this.m_IssuesHelpAnchor.MinimumSize = new System.Drawing.Size(16, 16);
			this.m_IssuesHelpAnchor.Name = "m_IssuesHelpAnchor";
			this.m_IssuesHelpAnchor.Size = new System.Drawing.Size(16, 16);
			this.m_IssuesHelpAnchor.TabIndex = 2;
			// 
			// SyncIssuesPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_IssuesHelpAnchor);
			this.Controls.Add(this.m_IssueNumberLabel);
			this.Controls.Add(this.m_IssueNumber);
			this.Controls.Add(this.m_SyncIssuesGrid);
			this.ForeColor = System.Drawing.SystemColors.WindowText;
			this.Name = "SyncIssuesPage";
			this.SyncStepName = "Configure script";
			((System.ComponentModel.ISupportInitialize)(this.m_SyncIssuesGrid)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

        private System.Windows.Forms.Label m_IssueNumberLabel;
        private System.Windows.Forms.Label m_IssueNumber;
        private System.Windows.Forms.DataGridViewTextBoxColumn colObject;
        private System.Windows.Forms.DataGridViewComboBoxColumn colResolution;
        private System.Windows.Forms.DataGridViewTextBoxColumn colData;
        private System.Windows.Forms.DataGridViewTextBoxColumn colWarning;
        private SyncIssuesGrid m_SyncIssuesGrid;
        private ZalriLio.Honeycomb.Winforms.InteractiveHelp.InteractiveHelpAnchor m_IssuesHelpAnchor;
    }
}

#pragma warning restore
