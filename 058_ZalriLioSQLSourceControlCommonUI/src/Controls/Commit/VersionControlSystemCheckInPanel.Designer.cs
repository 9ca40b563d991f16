namespace ZalriLio.SQLSourceControl.CommonUI.Controls.Commit
{
	partial class VersionControlSystemCheckInPanel
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VersionControlSystemCheckInPanel));
			m_RecentlyUsedMessagesButton = new System.Windows.Forms.Button();
			m_RecentlyUsedMessagesComboBox = new System.Windows.Forms.ComboBox();
			m_ToolTipController = new System.Windows.Forms.ToolTip(components);
			m_SplitContainer = new System.Windows.Forms.SplitContainer();
			m_CommitCommentTextBox = new ZalriLio.SQLSourceControl.CommonUI.Controls.Commit.CueBannerTextBox();
			m_CommitButton = new ZalriLio.Honeycomb.Winforms.HoneycombButton();
			((System.ComponentModel.ISupportInitialize)m_SplitContainer).BeginInit();
			m_SplitContainer.Panel1.SuspendLayout();
			m_SplitContainer.Panel2.SuspendLayout();
			m_SplitContainer.SuspendLayout();
			SuspendLayout();
			// 
			// m_RecentlyUsedMessagesButton
			// 
			m_RecentlyUsedMessagesButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			m_RecentlyUsedMessagesButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			m_RecentlyUsedMessagesButton.ForeColor = System.Drawing.SystemColors.ActiveBorder;
			m_RecentlyUsedMessagesButton.Image = ((System.Drawing.Image)(resources.GetObject("m_RecentlyUsedMessagesButton.Image")));
			m_RecentlyUsedMessagesButton.Location = new System.Drawing.Point(377, 0);
			m_RecentlyUsedMessagesButton.Name = "m_RecentlyUsedMessagesButton";
			m_RecentlyUsedMessagesButton.Padding = new System.Windows.Forms.Padding(2);
			m_RecentlyUsedMessagesButton.Size = new System.Drawing.Size(25, 24);
			m_RecentlyUsedMessagesButton.TabIndex = 1;
			m_RecentlyUsedMessagesButton.UseVisualStyleBackColor = true;
			m_RecentlyUsedMessagesButton.Click += OnRecentlyUsedMessagesButtonClick;
			// 
			// m_RecentlyUsedMessagesComboBox
			// 
			m_RecentlyUsedMessagesComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			m_RecentlyUsedMessagesComboBox.Location = new System.Drawing.Point(0, 24);
			m_RecentlyUsedMessagesComboBox.Name = "m_RecentlyUsedMessagesComboBox";
			m_RecentlyUsedMessagesComboBox.Size = new System.Drawing.Size(378, 21);
			m_RecentlyUsedMessagesComboBox.TabIndex = 2;
			m_RecentlyUsedMessagesComboBox.SelectedIndexChanged += OnRecentlyUsedMessagesComboBoxSelectedIndexChanged;
			// 
			// m_SplitContainer
			// 
			m_SplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			m_SplitContainer.IsSplitterFixed = true;
			m_SplitContainer.Location = new System.Drawing.Point(0, 0);
			m_SplitContainer.Name = "m_SplitContainer";
			// 
			// m_SplitContainer.Panel1
			// 
			m_SplitContainer.Panel1.Controls.Add(m_CommitCommentTextBox);
			m_SplitContainer.Panel1.Controls.Add(m_RecentlyUsedMessagesButton);
			m_SplitContainer.Panel1.Controls.Add(m_RecentlyUsedMessagesComboBox);
			m_SplitContainer.Panel1MinSize = 0;
			// 
			// m_SplitContainer.Panel2
			// 
			m_SplitContainer.Panel2.Controls.Add(m_CommitButton);
			m_SplitContainer.Panel2MinSize = 0;
			m_SplitContainer.Size = new System.Drawing.Size(600, 50);
			m_SplitContainer.SplitterDistance = 405;
			m_SplitContainer.TabIndex = 6;
			// 
			// m_CommitCommentTextBox
			// 
			m_CommitCommentTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			m_CommitCommentTextBox.Location = new System.Drawing.Point(0, 0);
			m_CommitCommentTextBox.Multiline = true;
			m_CommitCommentTextBox.Name = "m_CommitCommentTextBox";
			m_CommitCommentTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			m_CommitCommentTextBox.Size = new System.Drawing.Size(378, 47);
			m_CommitCommentTextBox.TabIndex = 0;
			m_CommitCommentTextBox.KeyDown += OnCommitCommentTextBoxKeyDown;
			// 
			// m_CommitButton
			// 
			m_CommitButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			m_CommitButton.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			m_CommitButton.Image = ((System.Drawing.Bitmap)(resources.GetObject("m_CommitButton.Image")));
			m_CommitButton.Location = new System.Drawing.Point(91, 0);
			m_CommitButton.Name = "m_CommitButton";
			m_CommitButton.Padding = new System.Windows.Forms.Padding(5, 0, 5, 0);
			m_CommitButton.Size = new System.Drawing.Size(97, 35);
			m_CommitButton.TabIndex = 2;
			m_CommitButton.Text = "C&ommit";
			m_CommitButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			m_CommitButton.UseVisualStyleBackColor = true;
			m_CommitButton.Click += OnCommitButtonClick;
			m_CommitButton.KeyDown += OnCommitButtonKeyDown;
			// 
			// VersionControlSystemCheckInPanel
			// 
			Controls.Add(m_SplitContainer);
			Name = "VersionControlSystemCheckInPanel";
			Size = new System.Drawing.Size(600, 50);
			m_SplitContainer.Panel1.ResumeLayout(false);
			m_SplitContainer.Panel1.PerformLayout();
			m_SplitContainer.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)m_SplitContainer).EndInit();
			m_SplitContainer.ResumeLayout(false);
			ResumeLayout(false);
			PerformLayout();
		}
		#endregion

		private System.Windows.Forms.Button m_RecentlyUsedMessagesButton;
		private System.Windows.Forms.ComboBox m_RecentlyUsedMessagesComboBox;
		private CueBannerTextBox m_CommitCommentTextBox;
		private System.Windows.Forms.ToolTip m_ToolTipController;
		private System.Windows.Forms.SplitContainer m_SplitContainer;
		private ZalriLio.Honeycomb.Winforms.HoneycombButton m_CommitButton;
	}
}
