namespace ZalriLio.SQLSourceControl.CommonUI.Forms
{
	partial class DalbeBexWarningsForm
	{	/// <summary>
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
		private void InitializeComponent() {
            this.m_AcceptButton = new System.Windows.Forms.Button();
            this.m_CancelButton = new System.Windows.Forms.Button();
            this.m_SyncReviewPage = new ZalriLio.SQLSourceControl.CommonUI.Controls.FromSQLToolsUI.SyncReviewPage();
            this.m_ButtonPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_ButtonPanel
            // 
            this.m_ButtonPanel.Controls.Add(this.m_CancelButton);
            this.m_ButtonPanel.Controls.Add(this.m_AcceptButton);
            this.m_ButtonPanel.Location = new System.Drawing.Point(0, 321);
            this.m_ButtonPanel.Size = new System.Drawing.Size(850, 37);
            // 
            // m_AcceptButton
            // 
            this.m_AcceptButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_AcceptButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_AcceptButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_AcceptButton.Location = new System.Drawing.Point(670, 7);
            this.m_AcceptButton.Name = "m_AcceptButton";
            this.m_AcceptButton.Size = new System.Drawing.Size(87, 23);
            this.m_AcceptButton.TabIndex = 1;
            this.m_AcceptButton.UseVisualStyleBackColor = true;
            // 
            // m_CancelButton
            // 
            this.m_CancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_CancelButton.Location = new System.Drawing.Point(763, 7);
            this.m_CancelButton.Name = "m_CancelButton";
            this.m_CancelButton.Size = new System.Drawing.Size(75, 23);
            this.m_CancelButton.TabIndex = 2;
            this.m_CancelButton.UseVisualStyleBackColor = true;
            // 
            // m_SyncReviewPage
            // 
            this.m_SyncReviewPage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_SyncReviewPage.Location = new System.Drawing.Point(0, 0);
            this.m_SyncReviewPage.Margin = new System.Windows.Forms.Padding(4);
            this.m_SyncReviewPage.Name = "m_SyncReviewPage";
            this.m_SyncReviewPage.Size = new System.Drawing.Size(850, 321);
            this.m_SyncReviewPage.TabIndex = 1;
            // 
            // DalbeBexWarningsForm
            // 
            this.AcceptButton = this.m_AcceptButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.m_CancelButton;
            this.ClientSize = new System.Drawing.Size(850, 358);
            this.Controls.Add(this.m_SyncReviewPage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.MaximizeBox = true;
            this.MinimumSize = new System.Drawing.Size(866, 396);
            this.Name = "DalbeBexWarningsForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Controls.SetChildIndex(this.m_ButtonPanel, 0);
            this.Controls.SetChildIndex(this.m_SyncReviewPage, 0);
            this.m_ButtonPanel.ResumeLayout(false);
            this.ResumeLayout(false);

		}

		#endregion

        private System.Windows.Forms.Button m_AcceptButton;
        private System.Windows.Forms.Button m_CancelButton;
        private ZalriLio.SQLSourceControl.CommonUI.Controls.FromSQLToolsUI.SyncReviewPage m_SyncReviewPage;
    }
}
