namespace ZalriLio.SqlServer.SharedGUI.Controls.SynchronizationWizard
{
    partial class SyncDependenciesPage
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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SyncDependenciesPage));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.m_MethodPanel = new System.Windows.Forms.Panel();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.m_SelectedObjectsGrid = new System.Windows.Forms.DataGridView();
            this.colSelectedObjects = new System.Windows.Forms.DataGridViewImageColumn();
            this.m_SelectedNumberLabel = new System.Windows.Forms.Label();
            this.m_SelectedNumber = new System.Windows.Forms.Label();
            this.m_DependentObjectsGrid = new System.Windows.Forms.DataGridView();
            this.colDepSelect = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colDeps = new System.Windows.Forms.DataGridViewLinkColumn();
            this.colReferenced = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_NoDependenciesLabel = new System.Windows.Forms.Label();
            this.m_DependenciesNumber = new System.Windows.Forms.Label();
            this.m_DependenciesNumberLabel = new System.Windows.Forms.Label();
            this.m_OptionsLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.m_SelectDeps = new System.Windows.Forms.CheckBox();
            this.m_InteractiveHelpAnchor = new ZalriLio.Honeycomb.Winforms.InteractiveHelp.InteractiveHelpAnchor();
            this.colGhostDeps = new System.Windows.Forms.DataGridViewLinkColumn();
            this.colGhostReferenced = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_GhostObjectsGrid = new System.Windows.Forms.DataGridView();
            this.m_GhostPanel = new System.Windows.Forms.Panel();
            this.m_GhostNumberLabel = new System.Windows.Forms.Label();
            this.m_GhostNumber = new System.Windows.Forms.Label();
            this.tableLayoutPanel1.SuspendLayout();
            this.m_MethodPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_SelectedObjectsGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_DependentObjectsGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_GhostObjectsGrid)).BeginInit();
            this.m_GhostPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Controls.Add(this.m_MethodPanel, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 39F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(869, 404);
            this.tableLayoutPanel1.TabIndex = 2;
            // 
            // m_MethodPanel
            // 
            this.m_MethodPanel.Controls.Add(this.splitContainer1);
            this.m_MethodPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_MethodPanel.Location = new System.Drawing.Point(3, 42);
            this.m_MethodPanel.Name = "m_MethodPanel";
            this.m_MethodPanel.Size = new System.Drawing.Size(863, 359);
            this.m_MethodPanel.TabIndex = 3;
            // 
            // splitContainer1
            // 
            this.splitContainer1.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.m_SelectedObjectsGrid);
            this.splitContainer1.Panel1.Controls.Add(this.m_SelectedNumberLabel);
            this.splitContainer1.Panel1.Controls.Add(this.m_SelectedNumber);
            this.splitContainer1.Panel1MinSize = 210;
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.m_DependentObjectsGrid);
            this.splitContainer1.Panel2MinSize = 120;
            this.splitContainer1.Size = new System.Drawing.Size(863, 359);
            this.splitContainer1.SplitterDistance = 295;
            this.splitContainer1.TabIndex = 4;
            // 
            // m_SelectedObjectsGrid
            // 
            this.m_SelectedObjectsGrid.AllowUserToAddRows = false;
            this.m_SelectedObjectsGrid.AllowUserToDeleteRows = false;
            this.m_SelectedObjectsGrid.AllowUserToResizeColumns = false;
            this.m_SelectedObjectsGrid.AllowUserToResizeRows = false;
            this.m_SelectedObjectsGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.m_SelectedObjectsGrid.BackgroundColor = System.Drawing.SystemColors.Window;
            this.m_SelectedObjectsGrid.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_SelectedObjectsGrid.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.m_SelectedObjectsGrid.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.m_SelectedObjectsGrid.ColumnHeadersHeight = 35;
            this.m_SelectedObjectsGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.m_SelectedObjectsGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colSelectedObjects});
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.m_SelectedObjectsGrid.DefaultCellStyle = dataGridViewCellStyle1;
            this.m_SelectedObjectsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_SelectedObjectsGrid.EnableHeadersVisualStyles = false;
            this.m_SelectedObjectsGrid.Location = new System.Drawing.Point(0, 0);
            this.m_SelectedObjectsGrid.MultiSelect = false;
            this.m_SelectedObjectsGrid.Name = "m_SelectedObjectsGrid";
            this.m_SelectedObjectsGrid.ReadOnly = true;
            this.m_SelectedObjectsGrid.RowHeadersVisible = false;
            this.m_SelectedObjectsGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.m_SelectedObjectsGrid.Size = new System.Drawing.Size(295, 359);
            this.m_SelectedObjectsGrid.StandardTab = true;
            this.m_SelectedObjectsGrid.TabIndex = 5;
            // 
            // colSelectedObjects
            // 
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle2.NullValue = ((object)(resources.GetObject("dataGridViewCellStyle1.NullValue")));
            this.colSelectedObjects.DefaultCellStyle = dataGridViewCellStyle2;
            this.colSelectedObjects.HeaderText = "Objects selected for deployment";
            this.colSelectedObjects.Name = "colSelectedObjects";
            this.colSelectedObjects.ReadOnly = true;
            this.colSelectedObjects.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // m_SelectedNumberLabel
            // 
            this.m_SelectedNumberLabel.AutoSize = true;
            this.m_SelectedNumberLabel.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.m_SelectedNumberLabel.Location = new System.Drawing.Point(13, 45);
            this.m_SelectedNumberLabel.Name = "m_SelectedNumberLabel";
            this.m_SelectedNumberLabel.Size = new System.Drawing.Size(193, 13);
            this.m_SelectedNumberLabel.TabIndex = 6;
            this.m_SelectedNumberLabel.Text = "objects you selected for deployment";
            // 
            // m_SelectedNumber
            // 
            this.m_SelectedNumber.AutoSize = true;
            this.m_SelectedNumber.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
            this.m_SelectedNumber.Location = new System.Drawing.Point(13, 80);
            this.m_SelectedNumber.Name = "m_SelectedNumber";
            this.m_SelectedNumber.Size = new System.Drawing.Size(17, 19);
            this.m_SelectedNumber.TabIndex = 7;
            this.m_SelectedNumber.Text = "0";
            // 
            // m_DependentObjectsGrid
            // 
            this.m_DependentObjectsGrid.AllowUserToAddRows = false;
            this.m_DependentObjectsGrid.AllowUserToDeleteRows = false;
            this.m_DependentObjectsGrid.AllowUserToResizeRows = false;
            this.m_DependentObjectsGrid.BackgroundColor = System.Drawing.SystemColors.Window;
            this.m_DependentObjectsGrid.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_DependentObjectsGrid.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.m_DependentObjectsGrid.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.m_DependentObjectsGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.m_DependentObjectsGrid.ColumnHeadersHeight = 35;
            this.m_DependentObjectsGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.m_DependentObjectsGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colDepSelect,
            this.colDeps,
            this.colReferenced});
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.m_DependentObjectsGrid.DefaultCellStyle = dataGridViewCellStyle4;
            this.m_DependentObjectsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_DependentObjectsGrid.EnableHeadersVisualStyles = false;
            this.m_DependentObjectsGrid.Location = new System.Drawing.Point(0, 0);
            this.m_DependentObjectsGrid.MultiSelect = false;
            this.m_DependentObjectsGrid.Name = "m_DependentObjectsGrid";
            this.m_DependentObjectsGrid.RowHeadersVisible = false;
            this.m_DependentObjectsGrid.RowTemplate.Height = 24;
            this.m_DependentObjectsGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.m_DependentObjectsGrid.Size = new System.Drawing.Size(564, 359);
            this.m_DependentObjectsGrid.StandardTab = true;
            this.m_DependentObjectsGrid.TabIndex = 7;
            this.m_DependentObjectsGrid.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.m_DependentObjectsGrid_CellContentClick);
            this.m_DependentObjectsGrid.CellContentDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.ForceDepsCellEndEdit);
            this.m_DependentObjectsGrid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.m_DependentObjectsGrid_CellValueChanged);
            this.m_DependentObjectsGrid.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.m_DependentObjectsGrid_RowsAdded);
            // 
            // colDepSelect
            // 
            this.colDepSelect.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.colDepSelect.HeaderText = "";
            this.colDepSelect.Name = "colDepSelect";
            this.colDepSelect.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.colDepSelect.Width = 5;
            // 
            // colDeps
            // 
            this.colDeps.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.colDeps.FillWeight = 110F;
            this.colDeps.HeaderText = "Dependencies";
            this.colDeps.MinimumWidth = 100;
            this.colDeps.Name = "colDeps";
            this.colDeps.ReadOnly = true;
            this.colDeps.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.colDeps.TrackVisitedState = false;
            // 
            // colReferenced
            // 
            this.colReferenced.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colReferenced.HeaderText = "Referencing or referenced by";
            this.colReferenced.Name = "colReferenced";
            this.colReferenced.ReadOnly = true;
            this.colReferenced.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // m_NoDependenciesLabel
            // 
            this.m_NoDependenciesLabel.Location = new System.Drawing.Point(0, 0);
            this.m_NoDependenciesLabel.Name = "m_NoDependenciesLabel";
            this.m_NoDependenciesLabel.Size = new System.Drawing.Size(100, 23);
            this.m_NoDependenciesLabel.TabIndex = 0;
            // 
            // m_DependenciesNumber
            // 
            this.m_DependenciesNumber.Location = new System.Drawing.Point(0, 0);
            this.m_DependenciesNumber.Name = "m_DependenciesNumber";
            this.m_DependenciesNumber.Size = new System.Drawing.Size(100, 23);
            this.m_DependenciesNumber.TabIndex = 0;
            // 
            // m_DependenciesNumberLabel
            // 
            this.m_DependenciesNumberLabel.Location = new System.Drawing.Point(0, 0);
            this.m_DependenciesNumberLabel.Name = "m_DependenciesNumberLabel";
            this.m_DependenciesNumberLabel.Size = new System.Drawing.Size(100, 23);
            this.m_DependenciesNumberLabel.TabIndex = 0;
            // 
            // m_OptionsLayoutPanel
            // 
            this.m_OptionsLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.m_OptionsLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.m_OptionsLayoutPanel.Name = "m_OptionsLayoutPanel";
            this.m_OptionsLayoutPanel.Size = new System.Drawing.Size(200, 100);
            this.m_OptionsLayoutPanel.TabIndex = 2;
            // 
            // m_SelectDeps
            // 
            this.m_SelectDeps.AutoSize = true;
            this.m_SelectDeps.Checked = true;
            this.m_SelectDeps.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_SelectDeps.Location = new System.Drawing.Point(269, 13);
            this.m_SelectDeps.Name = "m_SelectDeps";
            this.m_SelectDeps.Size = new System.Drawing.Size(234, 17);
            this.m_SelectDeps.TabIndex = 0;
            this.m_SelectDeps.Text = "&Deploy all dependencies (recommended)";
            this.m_SelectDeps.UseVisualStyleBackColor = true;
            this.m_SelectDeps.CheckedChanged += new System.EventHandler(this.m_SelectDeps_CheckedChanged);
            // 
            // m_InteractiveHelpAnchor
            // 
            this.m_InteractiveHelpAnchor.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_InteractiveHelpAnchor.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_InteractiveHelpAnchor.HelpSource = null;
            this.m_InteractiveHelpAnchor.Location = new System.Drawing.Point(569, 13);
            this.m_InteractiveHelpAnchor.MaximumSize = new System.Drawing.Size(16, 16);
            this.m_InteractiveHelpAnchor.MinimumSize = new System.Drawing.Size(16, 16);
            this.m_InteractiveHelpAnchor.Name = "m_InteractiveHelpAnchor";
            this.m_InteractiveHelpAnchor.Size = new System.Drawing.Size(16, 16);
            this.m_InteractiveHelpAnchor.TabIndex = 1;
            // 
            // colGhostDeps
            // 
            this.colGhostDeps.Name = "colGhostDeps";
            this.colGhostDeps.ReadOnly = true;
            // 
            // colGhostReferenced
            // 
            this.colGhostReferenced.Name = "colGhostReferenced";
            this.colGhostReferenced.ReadOnly = true;
            // 
            // m_GhostObjectsGrid
            // 
            this.m_GhostObjectsGrid.AllowUserToAddRows = false;
            this.m_GhostObjectsGrid.AllowUserToDeleteRows = false;
            this.m_GhostObjectsGrid.AllowUserToResizeColumns = false;
            this.m_GhostObjectsGrid.AllowUserToResizeRows = false;
            this.m_GhostObjectsGrid.BackgroundColor = System.Drawing.SystemColors.Window;
            this.m_GhostObjectsGrid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_GhostObjectsGrid.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.m_GhostObjectsGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_GhostObjectsGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colGhostDeps,
            this.colGhostReferenced});
            this.m_GhostObjectsGrid.DefaultCellStyle = dataGridViewCellStyle4;
            this.m_GhostObjectsGrid.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_GhostObjectsGrid.Location = new System.Drawing.Point(0, 41);
            this.m_GhostObjectsGrid.MultiSelect = false;
            this.m_GhostObjectsGrid.Name = "m_GhostObjectsGrid";
            this.m_GhostObjectsGrid.ReadOnly = true;
            this.m_GhostObjectsGrid.RowHeadersVisible = false;
            this.m_GhostObjectsGrid.RowTemplate.Height = 24;
            this.m_GhostObjectsGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.m_GhostObjectsGrid.Size = new System.Drawing.Size(601, 115);
            this.m_GhostObjectsGrid.StandardTab = true;
            this.m_GhostObjectsGrid.TabIndex = 9;
            // 
            // m_GhostPanel
            // 
            this.m_GhostPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_GhostPanel.Controls.Add(this.m_GhostNumberLabel);
            this.m_GhostPanel.Controls.Add(this.m_GhostNumber);
            this.m_GhostPanel.Controls.Add(this.m_GhostObjectsGrid);
            this.m_GhostPanel.Location = new System.Drawing.Point(0, 188);
            this.m_GhostPanel.Name = "m_GhostPanel";
            this.m_GhostPanel.Size = new System.Drawing.Size(601, 156);
            this.m_GhostPanel.TabIndex = 10;
            // 
            // m_GhostNumberLabel
            // 
            this.m_GhostNumberLabel.AutoSize = true;
            this.m_GhostNumberLabel.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.m_GhostNumberLabel.Location = new System.Drawing.Point(47, 12);
            this.m_GhostNumberLabel.Name = "m_GhostNumberLabel";
            this.m_GhostNumberLabel.Size = new System.Drawing.Size(249, 13);
            this.m_GhostNumberLabel.TabIndex = 12;
            this.m_GhostNumberLabel.Text = "missing ghost objects that cannot be deployed";
            // 
            // m_GhostNumber
            // 
            this.m_GhostNumber.AutoSize = true;
            this.m_GhostNumber.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
            this.m_GhostNumber.Location = new System.Drawing.Point(34, 10);
            this.m_GhostNumber.Name = "m_GhostNumber";
            this.m_GhostNumber.Size = new System.Drawing.Size(17, 19);
            this.m_GhostNumber.TabIndex = 11;
            this.m_GhostNumber.Text = "0";
            // 
            // SyncDependenciesPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.m_SelectDeps);
            this.Controls.Add(this.m_InteractiveHelpAnchor);
            this.ForeColor = System.Drawing.SystemColors.WindowText;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "SyncDependenciesPage";
            this.SyncStepName = "Dependencies";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.m_MethodPanel.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_SelectedObjectsGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_DependentObjectsGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_GhostObjectsGrid)).EndInit();
            this.m_GhostPanel.ResumeLayout(false);
            this.m_GhostPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label m_SelectedNumber;
        private System.Windows.Forms.DataGridView m_DependentObjectsGrid;
        private System.Windows.Forms.Label m_SelectedNumberLabel;
        private System.Windows.Forms.DataGridView m_SelectedObjectsGrid;
        private System.Windows.Forms.CheckBox m_SelectDeps;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.TableLayoutPanel m_OptionsLayoutPanel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel m_MethodPanel;
        private System.Windows.Forms.Label m_NoDependenciesLabel;
        private System.Windows.Forms.DataGridViewTextBoxColumn colReferenced;
        private System.Windows.Forms.DataGridViewLinkColumn colDeps;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colDepSelect;
        private System.Windows.Forms.DataGridViewImageColumn colSelectedObjects;
        private Honeycomb.Winforms.InteractiveHelp.InteractiveHelpAnchor m_InteractiveHelpAnchor;
        private System.Windows.Forms.DataGridViewLinkColumn colGhostDeps;
        private System.Windows.Forms.DataGridViewTextBoxColumn colGhostReferenced;
        private System.Windows.Forms.DataGridView m_GhostObjectsGrid;
        private System.Windows.Forms.Panel m_GhostPanel;
        private System.Windows.Forms.Label m_GhostNumberLabel;
        private System.Windows.Forms.Label m_GhostNumber;
        private System.Windows.Forms.Label m_DependenciesNumber;
        private System.Windows.Forms.Label m_DependenciesNumberLabel;
    }
}
