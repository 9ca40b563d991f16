namespace ZalriLio.SqlServer.SharedGUI.Controls.Messages
{
	partial class WarningMessagesControl
	{
		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.TableLayoutPanel m_TableLayoutPanel;
		private Honeycomb.Winforms.HoneycombButton m_Close;
		private Honeycomb.Winforms.HoneycombButton m_MoveRight;
		private Honeycomb.Winforms.HoneycombButton m_MoveLeft;
		private System.Windows.Forms.Label m_WarningCounts;
		private System.Windows.Forms.LinkLabel m_MoreDetails;
		private System.Windows.Forms.Label m_WarningMessage;
		private System.Windows.Forms.PictureBox m_Divider2;
		private System.Windows.Forms.PictureBox m_IconMessage;
		private System.Windows.Forms.Panel m_WarningBar;
		private System.Windows.Forms.PictureBox m_Divider1;
		private System.Windows.Forms.FlowLayoutPanel m_AutoMapMessage;
		private System.Windows.Forms.Label m_AutomappedFirstLabel;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label label2;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.m_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.m_Divider2 = new System.Windows.Forms.PictureBox();
			this.m_Close = new Honeycomb.Winforms.HoneycombButton();
			this.m_MoveRight = new Honeycomb.Winforms.HoneycombButton();
			this.m_MoveLeft = new Honeycomb.Winforms.HoneycombButton();
			this.m_WarningCounts = new System.Windows.Forms.Label();
			this.m_MoreDetails = new System.Windows.Forms.LinkLabel();
			this.m_WarningMessage = new System.Windows.Forms.Label();
			this.m_IconMessage = new System.Windows.Forms.PictureBox();
			this.m_WarningBar = new System.Windows.Forms.Panel();
			this.m_Divider1 = new System.Windows.Forms.PictureBox();
			this.m_AutoMapMessage = new System.Windows.Forms.FlowLayoutPanel();
			this.m_AutomappedFirstLabel = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.label2 = new System.Windows.Forms.Label();
			this.m_TableLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_Divider2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_IconMessage)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_Divider1)).BeginInit();
			this.m_AutoMapMessage.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// m_TableLayoutPanel
			// 
			this.m_TableLayoutPanel.ColumnCount = 11;
			this.m_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 5F));
			this.m_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.m_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.m_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.m_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.m_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.m_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.m_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.m_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.m_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.m_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.m_TableLayoutPanel.Controls.Add(this.m_Divider2, 9, 0);
			this.m_TableLayoutPanel.Controls.Add(this.m_Close, 10, 0);
			this.m_TableLayoutPanel.Controls.Add(this.m_MoveRight, 8, 0);
			this.m_TableLayoutPanel.Controls.Add(this.m_MoveLeft, 6, 0);
			this.m_TableLayoutPanel.Controls.Add(this.m_WarningCounts, 7, 0);
			this.m_TableLayoutPanel.Controls.Add(this.m_MoreDetails, 4, 0);
			this.m_TableLayoutPanel.Controls.Add(this.m_WarningMessage, 3, 0);
			this.m_TableLayoutPanel.Controls.Add(this.m_IconMessage, 1, 0);
			this.m_TableLayoutPanel.Controls.Add(this.m_WarningBar, 0, 0);
			this.m_TableLayoutPanel.Controls.Add(this.m_Divider1, 5, 0);
			this.m_TableLayoutPanel.Controls.Add(this.m_AutoMapMessage, 2, 0);
			this.m_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			this.m_TableLayoutPanel.Name = "m_TableLayoutPanel";
			this.m_TableLayoutPanel.RowCount = 1;
			this.m_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.m_TableLayoutPanel.Size = new System.Drawing.Size(1209, 30);
			this.m_TableLayoutPanel.TabIndex = 0;
			// 
			// m_Divider2
			// 
			this.m_Divider2.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.m_Divider2.Image = global::ZalriLio.SqlServer.SharedGUI.Properties.Resources.WarningDivider;
			this.m_Divider2.Location = new System.Drawing.Point(1170, 3);
			this.m_Divider2.Name = "m_Divider2";
			this.m_Divider2.Size = new System.Drawing.Size(6, 24);
			this.m_Divider2.TabIndex = 9;
			this.m_Divider2.TabStop = false;
			// 
			// m_Close
			// 
			this.m_Close.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_Close.ButtonStyle = Honeycomb.Winforms.HoneycombButtonStyle.Link;
			this.m_Close.Image = global::ZalriLio.SqlServer.SharedGUI.Properties.Resources.clear_cross_16x16;
			this.m_Close.ImageColor = new System.Drawing.Color?(System.Drawing.Color.FromArgb(((int)(((byte)(53)))), ((int)(((byte)(118)))), ((int)(((byte)(198))))));
			this.m_Close.Location = new System.Drawing.Point(1182, 3);
			this.m_Close.Name = "m_Close";
			this.m_Close.Size = new System.Drawing.Size(24, 24);
			this.m_Close.TabIndex = 0;
			this.m_Close.Click += new System.EventHandler(this.m_Close_Click);
			// 
			// m_MoveRight
			// 
			this.m_MoveRight.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_MoveRight.ButtonStyle = Honeycomb.Winforms.HoneycombButtonStyle.Link;
			this.m_MoveRight.Image = global::ZalriLio.SqlServer.SharedGUI.Properties.Resources.WarningArrowRight;
			this.m_MoveRight.ImageColor = new System.Drawing.Color?(System.Drawing.Color.FromArgb(((int)(((byte)(53)))), ((int)(((byte)(118)))), ((int)(((byte)(198))))));
			this.m_MoveRight.Location = new System.Drawing.Point(1140, 3);
			this.m_MoveRight.Name = "m_MoveRight";
			this.m_MoveRight.Size = new System.Drawing.Size(24, 24);
			this.m_MoveRight.TabIndex = 1;
			this.m_MoveRight.Click += new System.EventHandler(this.m_MoveRight_Click);
			// 
			// m_MoveLeft
			// 
			this.m_MoveLeft.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_MoveLeft.ButtonStyle = Honeycomb.Winforms.HoneycombButtonStyle.Link;
			this.m_MoveLeft.Image = global::ZalriLio.SqlServer.SharedGUI.Properties.Resources.WarningArrowLeft;
			this.m_MoveLeft.ImageColor = new System.Drawing.Color?(System.Drawing.Color.FromArgb(((int)(((byte)(53)))), ((int)(((byte)(118)))), ((int)(((byte)(198))))));
			this.m_MoveLeft.Location = new System.Drawing.Point(1025, 3);
			this.m_MoveLeft.Name = "m_MoveLeft";
			this.m_MoveLeft.Size = new System.Drawing.Size(24, 24);
			this.m_MoveLeft.TabIndex = 2;
			this.m_MoveLeft.Click += new System.EventHandler(this.m_MoveLeft_Click);
			// 
			// m_WarningCounts
			// 
			this.m_WarningCounts.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.m_WarningCounts.AutoSize = true;
			this.m_WarningCounts.Location = new System.Drawing.Point(1055, 8);
			this.m_WarningCounts.Name = "m_WarningCounts";
			this.m_WarningCounts.Size = new System.Drawing.Size(79, 13);
			this.m_WarningCounts.TabIndex = 3;
			this.m_WarningCounts.Text = "1 of 3 warnings";
			// 
			// m_MoreDetails
			// 
			this.m_MoreDetails.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.m_MoreDetails.AutoSize = true;
			this.m_MoreDetails.Location = new System.Drawing.Point(840, 8);
			this.m_MoreDetails.Name = "m_MoreDetails";
			this.m_MoreDetails.Size = new System.Drawing.Size(76, 13);
			this.m_MoreDetails.TabIndex = 4;
			this.m_MoreDetails.TabStop = true;
			this.m_MoreDetails.Text = "More details ...";
			this.m_MoreDetails.Click += new System.EventHandler(this.m_MoreDetails_Click);
			// 
			// m_WarningMessage
			// 
			this.m_WarningMessage.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.m_WarningMessage.AutoSize = true;
			this.m_WarningMessage.Location = new System.Drawing.Point(703, 8);
			this.m_WarningMessage.Name = "m_WarningMessage";
			this.m_WarningMessage.Size = new System.Drawing.Size(131, 13);
			this.m_WarningMessage.TabIndex = 5;
			this.m_WarningMessage.Text = "This is a warning message";
			// 
			// m_IconMessage
			// 
			this.m_IconMessage.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.m_IconMessage.Image = Honeycomb.Winforms.ScreenResolution.DpiConversions.Scale(ZalriLio.SqlServer.SharedGUI.Properties.Resources.WarningIcon); ;
			this.m_IconMessage.Location = new System.Drawing.Point(12, 7);
			this.m_IconMessage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.m_IconMessage.Name = "m_IconMessage";
			this.m_IconMessage.TabIndex = 6;
			this.m_IconMessage.TabStop = false;
			// 
			// m_WarningBar
			// 
			this.m_WarningBar.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(227)))), ((int)(((byte)(53)))));
			this.m_WarningBar.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_WarningBar.Location = new System.Drawing.Point(0, 0);
			this.m_WarningBar.Margin = new System.Windows.Forms.Padding(0);
			this.m_WarningBar.Name = "m_WarningBar";
			this.m_WarningBar.Size = new System.Drawing.Size(5, 30);
			this.m_WarningBar.TabIndex = 7;
			// 
			// m_Divider1
			// 
			this.m_Divider1.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.m_Divider1.Image = global::ZalriLio.SqlServer.SharedGUI.Properties.Resources.WarningDivider;
			this.m_Divider1.Location = new System.Drawing.Point(1013, 3);
			this.m_Divider1.Name = "m_Divider1";
			this.m_Divider1.Size = new System.Drawing.Size(6, 24);
			this.m_Divider1.TabIndex = 8;
			this.m_Divider1.TabStop = false;
			// 
			// m_AutoMapMessage
			// 
			this.m_AutoMapMessage.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.m_AutoMapMessage.AutoSize = true;
			this.m_AutoMapMessage.Controls.Add(this.m_AutomappedFirstLabel);
			this.m_AutoMapMessage.Controls.Add(this.pictureBox1);
			this.m_AutoMapMessage.Controls.Add(this.label2);
			this.m_AutoMapMessage.Location = new System.Drawing.Point(38, 5);
			this.m_AutoMapMessage.Name = "m_AutoMapMessage";
			this.m_AutoMapMessage.Size = new System.Drawing.Size(659, 20);
			this.m_AutoMapMessage.TabIndex = 10;
			this.m_AutoMapMessage.WrapContents = false;
			// 
			// m_AutomappedFirstLabel
			// 
			this.m_AutomappedFirstLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.m_AutomappedFirstLabel.AutoSize = true;
			this.m_AutomappedFirstLabel.Location = new System.Drawing.Point(0, 3);
			this.m_AutomappedFirstLabel.Margin = new System.Windows.Forms.Padding(0);
			this.m_AutomappedFirstLabel.Name = "m_AutomappedFirstLabel";
			this.m_AutomappedFirstLabel.Size = new System.Drawing.Size(419, 13);
			this.m_AutomappedFirstLabel.TabIndex = 0;
			this.m_AutomappedFirstLabel.Text = "SQL Compare has automatically mapped columns in some tables. These tables have an" +
    "";
			// 
			// pictureBox1
			// 
			this.pictureBox1.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.pictureBox1.Image = Honeycomb.Winforms.ScreenResolution.DpiConversions.Scale(ZalriLio.SqlServer.SharedGUI.Properties.Resources.AutoMap); ;
			this.pictureBox1.Location = new System.Drawing.Point(422, 3);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(50, 14);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBox1.TabIndex = 1;
			this.pictureBox1.TabStop = false;
			// 
			// label2
			// 
			this.label2.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(475, 3);
			this.label2.Margin = new System.Windows.Forms.Padding(0);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(184, 13);
			this.label2.TabIndex = 2;
			this.label2.Text = "icon next to them in the results below.";
			// 
			// WarningMessagesControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.m_TableLayoutPanel);
			this.Name = "WarningMessagesControl";
			this.Size = new System.Drawing.Size(1209, 30);
			this.m_TableLayoutPanel.ResumeLayout(false);
			this.m_TableLayoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_Divider2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_IconMessage)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_Divider1)).EndInit();
			this.m_AutoMapMessage.ResumeLayout(false);
			this.m_AutoMapMessage.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion
	}
}
