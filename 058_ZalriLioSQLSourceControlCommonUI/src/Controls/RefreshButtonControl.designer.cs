namespace ZalriLio.SQLSourceControl.CommonUI.Controls
{
	partial class RefreshButtonControl
	{
		
		private System.ComponentModel.IContainer components = null;
		
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RefreshButtonControl));
			this.m_RefreshButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_RefreshButton
			// 
			this.m_RefreshButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.m_RefreshButton.BackColor = System.Drawing.Color.Transparent;
			this.m_RefreshButton.Cursor = System.Windows.Forms.Cursors.Hand;
			this.m_RefreshButton.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
			this.m_RefreshButton.FlatAppearance.BorderSize = 0;
			this.m_RefreshButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
			this.m_RefreshButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
			this.m_RefreshButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.m_RefreshButton.Image = ((System.Drawing.Image)(resources.GetObject("m_RefreshButton.Image")));
			this.m_RefreshButton.Location = new System.Drawing.Point(72, 3);
			this.m_RefreshButton.Name = "m_RefreshButton";
			this.m_RefreshButton.Size = new System.Drawing.Size(75, 23);
			this.m_RefreshButton.TabIndex = 0;
			this.m_RefreshButton.Text = " Refresh";
			this.m_RefreshButton.TextAlign = System.Drawing.ContentAlignment.BottomRight;
			this.m_RefreshButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.m_RefreshButton.UseVisualStyleBackColor = false;
			this.m_RefreshButton.Click += new System.EventHandler(OnRefreshButtonClick);
			this.m_RefreshButton.MouseEnter += new System.EventHandler(OnRefreshButtonMouseEnter);
			this.m_RefreshButton.MouseLeave += new System.EventHandler(OnRefreshButtonMouseLeave);
			// 
			// RefreshButtonControl
			// 
			this.Controls.Add(this.m_RefreshButton);
			this.Margin = new System.Windows.Forms.Padding(0);
			this.Name = "RefreshButtonControl";
			this.Size = new System.Drawing.Size(150, 29);
			this.ResumeLayout(false);
		}
		
		#endregion
		
		private System.Windows.Forms.Button m_RefreshButton;
	}
}
