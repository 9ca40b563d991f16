namespace ZalriLio.SQLSourceControl.CommonUI.Controls.Commit
{
	partial class WorkingFolderCheckInPanel
	{
		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WorkingFolderCheckInPanel));
			m_Panel = new System.Windows.Forms.Panel();
			m_SaveChangesButton = new ZalriLio.Honeycomb.Winforms.HoneycombButton();
			m_Panel.SuspendLayout();
			SuspendLayout();
			// 
			// m_Panel
			// 
			m_Panel.AutoSize = true;
			m_Panel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			m_Panel.Controls.Add(m_SaveChangesButton);
			m_Panel.Dock = System.Windows.Forms.DockStyle.Top;
			m_Panel.Location = new System.Drawing.Point(0, 0);
			m_Panel.Margin = new System.Windows.Forms.Padding(0);
			m_Panel.Name = "m_Panel";
			m_Panel.Size = new System.Drawing.Size(600, 41);
			m_Panel.TabIndex = 0;
			// 
			// m_SaveChangesButton
			// 
			m_SaveChangesButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			m_SaveChangesButton.AutoSize = true;
			m_SaveChangesButton.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			m_SaveChangesButton.Image = ((System.Drawing.Bitmap)(resources.GetObject("m_SaveChangesButton.Image")));
			m_SaveChangesButton.Location = new System.Drawing.Point(473, 3);
			m_SaveChangesButton.Name = "m_SaveChangesButton";
			m_SaveChangesButton.Padding = new System.Windows.Forms.Padding(5, 0, 5, 0);
			m_SaveChangesButton.Size = new System.Drawing.Size(124, 35);
			m_SaveChangesButton.TabIndex = 1;
			m_SaveChangesButton.Text = "Save changes";
			m_SaveChangesButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			m_SaveChangesButton.UseVisualStyleBackColor = true;
			m_SaveChangesButton.Click += OnCommitButtonClick;
			m_SaveChangesButton.KeyDown += OnCommitButtonKeyDown;
			// 
			// WorkingFolderCheckInPanel
			// 
			AutoSize = true;
			AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			Controls.Add(m_Panel);
			Margin = new System.Windows.Forms.Padding(3, 3, 3, 7);
			MinimumSize = new System.Drawing.Size(600, 25);
			Name = "WorkingFolderCheckInPanel";
			Size = new System.Drawing.Size(600, 41);
			m_Panel.ResumeLayout(false);
			m_Panel.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}
		#endregion

		private System.Windows.Forms.Panel m_Panel;
		private ZalriLio.Honeycomb.Winforms.HoneycombButton m_SaveChangesButton;
	}
}
