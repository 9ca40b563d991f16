namespace ZalriLio.SQLSourceControl.CommonUI.Forms
{
    partial class ShowHistoryForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_CancelButton = new System.Windows.Forms.Button();
            this.m_InteractiveHelpAnchor = new ZalriLio.SQLSourceControl.CommonUI.Controls.InteractiveHelpAnchor();
            this.m_HistoryGridControl = new ZalriLio.SQLSourceControl.CommonUI.Controls.CancellableHistoryGridControl();
            this.databaseContextNameLabel = new ZalriLio.SQLSourceControl.CommonUI.Controls.DatabaseContextNameLabel();
            this.m_InstructionsLabel = new System.Windows.Forms.LinkLabel();
            this.m_HistoryForLabel = new System.Windows.Forms.Label();
            this.m_HistoryForNameLabel = new DevExpress.XtraEditors.LabelControl();
            this.m_SelectButton = new System.Windows.Forms.Button();
            this.m_RevertSchemaButton = new System.Windows.Forms.Button();
            this.m_ReinstateHelpAnchor = new ZalriLio.SQLSourceControl.CommonUI.Controls.InteractiveHelpAnchor();
            this.m_ReinstateLabel = new System.Windows.Forms.Label();
            this.m_RevertDataButton = new System.Windows.Forms.Button();
            this.m_Line = new System.Windows.Forms.Label();
            this.m_ButtonPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_ButtonPanel
            // 
            this.m_ButtonPanel.Controls.Add(this.m_Line);
            this.m_ButtonPanel.Controls.Add(this.m_RevertDataButton);
            this.m_ButtonPanel.Controls.Add(this.m_ReinstateLabel);
            this.m_ButtonPanel.Controls.Add(this.m_ReinstateHelpAnchor);
            this.m_ButtonPanel.Controls.Add(this.m_RevertSchemaButton);
            this.m_ButtonPanel.Controls.Add(this.m_SelectButton);
            this.m_ButtonPanel.Controls.Add(this.m_CancelButton);
            this.m_ButtonPanel.Location = new System.Drawing.Point(0, 663);
            this.m_ButtonPanel.Margin = new System.Windows.Forms.Padding(2);
            this.m_ButtonPanel.Size = new System.Drawing.Size(1000, 69);
            this.m_ButtonPanel.TabIndex = 0;
            // 
            // m_CancelButton
            // 
            this.m_CancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_CancelButton.Location = new System.Drawing.Point(923, 34);
            this.m_CancelButton.Margin = new System.Windows.Forms.Padding(2);
            this.m_CancelButton.Name = "m_CancelButton";
            this.m_CancelButton.Size = new System.Drawing.Size(68, 23);
            this.m_CancelButton.TabIndex = 1;
            this.m_CancelButton.Text = "Close";
            this.m_CancelButton.UseVisualStyleBackColor = true;
            // 
            // m_InteractiveHelpAnchor
            // 
            this.m_InteractiveHelpAnchor.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_InteractiveHelpAnchor.Location = new System.Drawing.Point(500, 9);
            this.m_InteractiveHelpAnchor.Margin = new System.Windows.Forms.Padding(2);
            this.m_InteractiveHelpAnchor.MaximumSize = new System.Drawing.Size(24, 24);
            this.m_InteractiveHelpAnchor.MinimumSize = new System.Drawing.Size(12, 12);
            this.m_InteractiveHelpAnchor.Name = "m_InteractiveHelpAnchor";
            this.m_InteractiveHelpAnchor.ResourceName = "SOC_IH_ShowHistoryForm";
            this.m_InteractiveHelpAnchor.Size = new System.Drawing.Size(16, 16);
            this.m_InteractiveHelpAnchor.TabIndex = 19;
            // 
            // m_HistoryGridControl
            // 
            this.m_HistoryGridControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_HistoryGridControl.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_HistoryGridControl.Location = new System.Drawing.Point(0, 50);
            this.m_HistoryGridControl.Margin = new System.Windows.Forms.Padding(2);
            this.m_HistoryGridControl.Name = "m_HistoryGridControl";
            this.m_HistoryGridControl.Size = new System.Drawing.Size(1000, 614);
            this.m_HistoryGridControl.TabIndex = 0;
            // 
            // databaseContextNameLabel
            // 
            this.databaseContextNameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.databaseContextNameLabel.BackColor = System.Drawing.Color.White;
            this.databaseContextNameLabel.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.databaseContextNameLabel.ForeColor = System.Drawing.Color.Silver;
            this.databaseContextNameLabel.Dock = System.Windows.Forms.DockStyle.None;
            this.databaseContextNameLabel.Location = new System.Drawing.Point(0, 0);
            this.databaseContextNameLabel.Margin = new System.Windows.Forms.Padding(2);
            this.databaseContextNameLabel.Name = "databaseContextNameLabel";
            this.databaseContextNameLabel.Size = new System.Drawing.Size(300, 28);
            this.databaseContextNameLabel.TabIndex = 20;
            this.databaseContextNameLabel.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            // 
            // m_InstructionsLabel
            // 
            this.m_InstructionsLabel.AutoSize = true;
            this.m_InstructionsLabel.Location = new System.Drawing.Point(11, 11);
            this.m_InstructionsLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.m_InstructionsLabel.Name = "m_InstructionsLabel";
            this.m_InstructionsLabel.Size = new System.Drawing.Size(103, 13);
            this.m_InstructionsLabel.TabIndex = 21;
            this.m_InstructionsLabel.Text = "m_InstructionsLabel";
            // 
            // m_HistoryForLabel
            // 
            this.m_HistoryForLabel.AutoSize = true;
            this.m_HistoryForLabel.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_HistoryForLabel.Location = new System.Drawing.Point(11, 31);
            this.m_HistoryForLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.m_HistoryForLabel.Name = "m_HistoryForLabel";
            this.m_HistoryForLabel.Size = new System.Drawing.Size(70, 13);
            this.m_HistoryForLabel.TabIndex = 22;
            this.m_HistoryForLabel.Text = "History for:";
            // 
            // m_HistoryForNameLabel
            // 
            this.m_HistoryForNameLabel.AllowHtmlString = true;
            this.m_HistoryForNameLabel.Location = new System.Drawing.Point(81, 31);
            this.m_HistoryForNameLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.m_HistoryForNameLabel.Name = "m_HistoryForNameLabel";
            this.m_HistoryForNameLabel.Size = new System.Drawing.Size(137, 14);
            this.m_HistoryForNameLabel.TabIndex = 23;
            this.m_HistoryForNameLabel.Text = "m_HistoryForDatabaseName";
            // 
            // m_SelectButton
            // 
            this.m_SelectButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_SelectButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_SelectButton.Location = new System.Drawing.Point(846, 34);
            this.m_SelectButton.Name = "m_SelectButton";
            this.m_SelectButton.Size = new System.Drawing.Size(68, 23);
            this.m_SelectButton.TabIndex = 4;
            this.m_SelectButton.Text = "Select";
            this.m_SelectButton.UseVisualStyleBackColor = true;
            // 
            // m_RevertSchemaButton
            // 
            this.m_RevertSchemaButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_RevertSchemaButton.Image = global::ZalriLio.SQLSourceControl.Resources.CommonUI.RGEUI.RGEUIArtworks.DalbeBex;
            this.m_RevertSchemaButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_RevertSchemaButton.Location = new System.Drawing.Point(12, 34);
            this.m_RevertSchemaButton.Name = "m_RevertSchemaButton";
            this.m_RevertSchemaButton.Size = new System.Drawing.Size(130, 23);
            this.m_RevertSchemaButton.TabIndex = 3;
            this.m_RevertSchemaButton.Text = "SQL Compare Pro...";
            this.m_RevertSchemaButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.m_RevertSchemaButton.UseVisualStyleBackColor = true;
            this.m_RevertSchemaButton.Visible = false;
            // 
            // m_ReinstateHelpAnchor
            // 
            this.m_ReinstateHelpAnchor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_ReinstateHelpAnchor.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_ReinstateHelpAnchor.Location = new System.Drawing.Point(272, 11);
            this.m_ReinstateHelpAnchor.MaximumSize = new System.Drawing.Size(16, 16);
            this.m_ReinstateHelpAnchor.MinimumSize = new System.Drawing.Size(16, 16);
            this.m_ReinstateHelpAnchor.Name = "m_ReinstateHelpAnchor";
            this.m_ReinstateHelpAnchor.ResourceName = "SOC_IH_ReinstateButton";
            this.m_ReinstateHelpAnchor.Size = new System.Drawing.Size(16, 16);
            this.m_ReinstateHelpAnchor.TabIndex = 2;
            // 
            // m_ReinstateLabel
            // 
            this.m_ReinstateLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_ReinstateLabel.AutoSize = true;
            this.m_ReinstateLabel.Location = new System.Drawing.Point(11, 11);
            this.m_ReinstateLabel.Name = "m_ReinstateLabel";
            this.m_ReinstateLabel.Size = new System.Drawing.Size(260, 13);
            this.m_ReinstateLabel.TabIndex = 5;
            this.m_ReinstateLabel.Text = "Update your database to the selected version using:";
            // 
            // m_RevertDataButton
            // 
            this.m_RevertDataButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_RevertDataButton.Image = global::ZalriLio.SQLSourceControl.Resources.CommonUI.RGEUI.RGEUIArtworks.SQLDataCompare;
            this.m_RevertDataButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_RevertDataButton.Location = new System.Drawing.Point(148, 34);
            this.m_RevertDataButton.Name = "m_RevertDataButton";
            this.m_RevertDataButton.Size = new System.Drawing.Size(156, 23);
            this.m_RevertDataButton.TabIndex = 6;
            this.m_RevertDataButton.Text = "SQL Data Compare Pro...";
            this.m_RevertDataButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.m_RevertDataButton.UseVisualStyleBackColor = true;
            this.m_RevertDataButton.Visible = false;
            // 
            // m_Line
            // 
            this.m_Line.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_Line.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_Line.Location = new System.Drawing.Point(344, 0);
            this.m_Line.Name = "m_Line";
            this.m_Line.Size = new System.Drawing.Size(1, 69);
            this.m_Line.TabIndex = 7;
            // 
            // ShowHistoryForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.m_CancelButton;
            this.ClientSize = new System.Drawing.Size(1000, 732);
            this.Controls.Add(this.m_InstructionsLabel);
            this.Controls.Add(this.m_HistoryForLabel);
            this.Controls.Add(this.m_HistoryGridControl);
            this.Controls.Add(this.databaseContextNameLabel);
            this.Controls.Add(this.m_InteractiveHelpAnchor);
            this.Controls.Add(this.m_HistoryForNameLabel);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MaximizeBox = true;
            this.MinimumSize = new System.Drawing.Size(840, 450);
            this.Name = "ShowHistoryForm";
            this.RememberPosition = true;
            this.Text = "ShowHistoryForm";
            this.Controls.SetChildIndex(this.m_HistoryForNameLabel, 0);
            this.Controls.SetChildIndex(this.m_InteractiveHelpAnchor, 0);
            this.Controls.SetChildIndex(this.databaseContextNameLabel, 0);
            this.Controls.SetChildIndex(this.m_HistoryGridControl, 0);
            this.Controls.SetChildIndex(this.m_HistoryForLabel, 0);
            this.Controls.SetChildIndex(this.m_InstructionsLabel, 0);
            this.Controls.SetChildIndex(this.m_ButtonPanel, 0);
            this.m_ButtonPanel.ResumeLayout(false);
            this.m_ButtonPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button m_CancelButton;
        private CommonUI.Controls.InteractiveHelpAnchor m_InteractiveHelpAnchor;
        private ZalriLio.SQLSourceControl.CommonUI.Controls.DatabaseContextNameLabel databaseContextNameLabel;
        private System.Windows.Forms.LinkLabel m_InstructionsLabel;
        private System.Windows.Forms.Label m_HistoryForLabel;
        private DevExpress.XtraEditors.LabelControl m_HistoryForNameLabel;
        private ZalriLio.SQLSourceControl.CommonUI.Controls.CancellableHistoryGridControl m_HistoryGridControl;
        private System.Windows.Forms.Button m_SelectButton;
        private System.Windows.Forms.Button m_RevertSchemaButton;
        private Controls.InteractiveHelpAnchor m_ReinstateHelpAnchor;
        private System.Windows.Forms.Button m_RevertDataButton;
        private System.Windows.Forms.Label m_ReinstateLabel;
        private System.Windows.Forms.Label m_Line;
    }
}
