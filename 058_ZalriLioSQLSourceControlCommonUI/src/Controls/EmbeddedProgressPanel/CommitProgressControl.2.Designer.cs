using System.Windows.Forms;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.EmbeddedProgressPanel
{
    partial class CommitProgressControl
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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.m_TaskProgressBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.m_FooterPanel = new System.Windows.Forms.Panel();
            this.m_TaskProgressPanel = new System.Windows.Forms.Panel();
            this.m_ProgressGrid = new System.Windows.Forms.DataGridView();
            this.taskStateDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewImageColumn();
            this.progressDataGridViewTextBoxColumn = new DataGridViewProgressColumn();
            this.taskDescriptionDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_TopPanel = new System.Windows.Forms.Panel();
            this.m_CommitHeaderControl = new ZalriLio.SQLSourceControl.CommonUI.Controls.EmbeddedProgressPanel.CommitHeaderControl();
            this.m_CommitFooterControl = new ZalriLio.SQLSourceControl.CommonUI.Controls.EmbeddedProgressPanel.CommitFooterControl();
            ((System.ComponentModel.ISupportInitialize)(this.m_TaskProgressBindingSource)).BeginInit();
            this.m_FooterPanel.SuspendLayout();
            this.m_TaskProgressPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_ProgressGrid)).BeginInit();
            this.m_TopPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_TaskProgressBindingSource
            // 
            this.m_TaskProgressBindingSource.DataSource = typeof(ZalriLio.SQLSourceControl.CommonUI.Controls.EmbeddedProgressPanel.OperationView);
            // 
            // m_FooterPanel
            // 
            this.m_FooterPanel.BackColor = System.Drawing.Color.Transparent;
            this.m_FooterPanel.Controls.Add(this.m_CommitFooterControl);
            this.m_FooterPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_FooterPanel.Location = new System.Drawing.Point(0, 480);
            this.m_FooterPanel.Margin = new System.Windows.Forms.Padding(6);
            this.m_FooterPanel.Name = "m_FooterPanel";
            this.m_FooterPanel.Padding = new System.Windows.Forms.Padding(6);
            this.m_FooterPanel.Size = new System.Drawing.Size(638, 85);
            this.m_FooterPanel.TabIndex = 1;
            // 
            // m_TaskProgressPanel
            // 
            this.m_TaskProgressPanel.BackColor = System.Drawing.Color.White;
            this.m_TaskProgressPanel.Controls.Add(this.m_ProgressGrid);
            this.m_TaskProgressPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_TaskProgressPanel.Location = new System.Drawing.Point(0, 104);
            this.m_TaskProgressPanel.Name = "m_TaskProgressPanel";
            this.m_TaskProgressPanel.Padding = new System.Windows.Forms.Padding(24, 21, 0, 0);
            this.m_TaskProgressPanel.Size = new System.Drawing.Size(638, 376);
            this.m_TaskProgressPanel.TabIndex = 2;
            // 
            // m_ProgressGrid
            // 
            this.m_ProgressGrid.AllowUserToAddRows = false;
            this.m_ProgressGrid.AllowUserToDeleteRows = false;
            this.m_ProgressGrid.AutoGenerateColumns = false;
            this.m_ProgressGrid.BackgroundColor = System.Drawing.Color.White;
            this.m_ProgressGrid.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_ProgressGrid.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.m_ProgressGrid.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.m_ProgressGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_ProgressGrid.ColumnHeadersVisible = false;
            this.m_ProgressGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.taskStateDataGridViewTextBoxColumn,
            this.progressDataGridViewTextBoxColumn,
            this.taskDescriptionDataGridViewTextBoxColumn});
            this.m_ProgressGrid.DataSource = this.m_TaskProgressBindingSource;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.m_ProgressGrid.DefaultCellStyle = dataGridViewCellStyle1;
            this.m_ProgressGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_ProgressGrid.EnableHeadersVisualStyles = false;
            this.m_ProgressGrid.GridColor = System.Drawing.Color.White;
            this.m_ProgressGrid.Location = new System.Drawing.Point(24, 21);
            this.m_ProgressGrid.Margin = new System.Windows.Forms.Padding(10, 10, 3, 3);
            this.m_ProgressGrid.MultiSelect = false;
            this.m_ProgressGrid.Name = "m_ProgressGrid";
            this.m_ProgressGrid.ReadOnly = true;
            this.m_ProgressGrid.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.Color.White;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.m_ProgressGrid.RowHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.m_ProgressGrid.RowHeadersVisible = false;
            this.m_ProgressGrid.RowHeadersWidth = 64;
            this.m_ProgressGrid.RowTemplate.Height = 32;
            this.m_ProgressGrid.RowTemplate.ReadOnly = true;
            this.m_ProgressGrid.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.m_ProgressGrid.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.m_ProgressGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.m_ProgressGrid.ShowCellErrors = false;
            this.m_ProgressGrid.ShowEditingIcon = false;
            this.m_ProgressGrid.ShowRowErrors = false;
            this.m_ProgressGrid.Size = new System.Drawing.Size(614, 355);
            this.m_ProgressGrid.TabIndex = 0;
            // 
            // taskStateDataGridViewTextBoxColumn
            // 
            this.taskStateDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.taskStateDataGridViewTextBoxColumn.DataPropertyName = "TaskState";
            this.taskStateDataGridViewTextBoxColumn.HeaderText = "TaskState";
            this.taskStateDataGridViewTextBoxColumn.Name = "taskStateDataGridViewTextBoxColumn";
            this.taskStateDataGridViewTextBoxColumn.ReadOnly = true;
            this.taskStateDataGridViewTextBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.taskStateDataGridViewTextBoxColumn.Width = 64;
            // 
            // progressDataGridViewTextBoxColumn
            // 
            this.progressDataGridViewTextBoxColumn.DataPropertyName = "Progress";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle3.NullValue = null;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.progressDataGridViewTextBoxColumn.DefaultCellStyle = dataGridViewCellStyle3;
            this.progressDataGridViewTextBoxColumn.HeaderText = "Progress";
            this.progressDataGridViewTextBoxColumn.Name = "progressDataGridViewTextBoxColumn";
            this.progressDataGridViewTextBoxColumn.ReadOnly = true;
            this.progressDataGridViewTextBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.progressDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // taskDescriptionDataGridViewTextBoxColumn
            // 
            this.taskDescriptionDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.taskDescriptionDataGridViewTextBoxColumn.DataPropertyName = "TaskDescription";
            this.taskDescriptionDataGridViewTextBoxColumn.HeaderText = "TaskDescription";
            this.taskDescriptionDataGridViewTextBoxColumn.Name = "taskDescriptionDataGridViewTextBoxColumn";
            this.taskDescriptionDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // m_TopPanel
            // 
            this.m_TopPanel.AutoSize = false;
            this.m_TopPanel.BackColor = System.Drawing.Color.Transparent;
            this.m_TopPanel.Controls.Add(this.m_CommitHeaderControl);
            this.m_TopPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_TopPanel.Location = new System.Drawing.Point(0, 0);
            this.m_TopPanel.Name = "m_TopPanel";
            this.m_TopPanel.Padding = new System.Windows.Forms.Padding(6);
            this.m_TopPanel.Size = new System.Drawing.Size(638, 104);
            this.m_TopPanel.TabIndex = 0;
            // 
            // m_CommitHeaderControl
            // 
            this.m_CommitHeaderControl.AutoSize = true;
            this.m_CommitHeaderControl.BackColor = System.Drawing.Color.Transparent;
            this.m_CommitHeaderControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_CommitHeaderControl.Location = new System.Drawing.Point(6, 6);
            this.m_CommitHeaderControl.Margin = new System.Windows.Forms.Padding(0);
            this.m_CommitHeaderControl.Name = "m_CommitHeaderControl";
            this.m_CommitHeaderControl.Padding = new System.Windows.Forms.Padding(6);
            this.m_CommitHeaderControl.Size = new System.Drawing.Size(626, 92);
            this.m_CommitHeaderControl.TabIndex = 1;
            // 
            // m_CommitFooterControl
            // 
            this.m_CommitFooterControl.AutoSize = true;
            this.m_CommitFooterControl.BackColor = System.Drawing.Color.Transparent;
            this.m_CommitFooterControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_CommitFooterControl.Location = new System.Drawing.Point(6, 6);
            this.m_CommitFooterControl.Name = "m_CommitFooterControl";
            this.m_CommitFooterControl.Size = new System.Drawing.Size(626, 60);
            this.m_CommitFooterControl.TabIndex = 0;
            this.m_CommitFooterControl.OkButtonClicked += new System.EventHandler<System.EventArgs>(this.OkClicked);
            this.m_CommitFooterControl.CancelButtonClicked += new System.EventHandler<System.EventArgs>(this.CancelClicked);
            // 
            // CommitProgressControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.m_TaskProgressPanel);
            this.Controls.Add(this.m_FooterPanel);
            this.Controls.Add(this.m_TopPanel);
            this.Name = "CommitProgressControl";
            this.Size = new System.Drawing.Size(638, 584);
            ((System.ComponentModel.ISupportInitialize)(this.m_TaskProgressBindingSource)).EndInit();
            this.m_FooterPanel.ResumeLayout(false);
            this.m_TaskProgressPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_ProgressGrid)).EndInit();
            this.m_TopPanel.ResumeLayout(false);
            this.m_TopPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private Panel m_FooterPanel;
        private Panel m_TaskProgressPanel;
        private BindingSource m_TaskProgressBindingSource;
        private Panel m_TopPanel;
        private DataGridView m_ProgressGrid;
        private DataGridViewImageColumn taskStateDataGridViewTextBoxColumn;
        private DataGridViewProgressColumn progressDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn taskDescriptionDataGridViewTextBoxColumn;
        protected CommitHeaderControl m_CommitHeaderControl;
        private CommitFooterControl m_CommitFooterControl;
    }
}
