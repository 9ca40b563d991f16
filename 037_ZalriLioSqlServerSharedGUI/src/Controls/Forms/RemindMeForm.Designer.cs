using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.SqlServer.SharedGUI.Controls.Forms
{
	internal class RemindMeForm : PopUpForm
	{
		private System.ComponentModel.IContainer components = null;
		private TableLayoutPanel m_TableLayoutPanel;
        private Button m_Later;
        private Button m_Never;
		private Label m_Line1;
		private Label m_Line2;
		
		public RemindMeForm(int remindMeWidth, int remindMeHeight)
		{
		    this.InitializeComponent();

            this.m_Later.Width = remindMeWidth;
            this.m_Never.Width = remindMeWidth;
            this.m_Later.Height = remindMeHeight;
            this.m_Never.Height = remindMeHeight;
		}

	    public event EventHandler<RemindMeArgs> RemindMeSet;

	    private void RemindMeFormDeactivate(object sender, EventArgs e)
		{
			Hide();
		}

		private void LaterClicked(object sender, EventArgs e)
		{
			Hide();

		    var handler = RemindMeSet;
		    if (handler != null)
		    {
		        handler(this, new RemindMeArgs(RemindMeResult.Later));
		    }
		}

		private void NeverClicked(object sender, EventArgs e)
		{
			Hide();

            var handler = RemindMeSet;
		    if (handler != null)
		    {
                handler(this, new RemindMeArgs(RemindMeResult.Never));
		    }
		}
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		
		private void InitializeComponent()
		{
			this.m_Later = new System.Windows.Forms.Button();
            this.m_Never = new System.Windows.Forms.Button();
            this.m_Line1 = new System.Windows.Forms.Label();
			this.m_Line2 = new System.Windows.Forms.Label();
			this.m_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.m_TableLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_TableLayoutPanel
			// 
			this.m_TableLayoutPanel.Dock = DockStyle.Fill;
			this.m_TableLayoutPanel.ColumnCount = 1;
			this.m_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.m_TableLayoutPanel.RowCount = 4;
			this.m_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.m_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(SizeType.Percent, 100F));
			this.m_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.m_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(SizeType.Percent, 100F));
            this.m_TableLayoutPanel.Controls.Add(this.m_Line1, 0, 0);
            this.m_TableLayoutPanel.Controls.Add(this.m_Later, 0, 1);
            this.m_TableLayoutPanel.Controls.Add(this.m_Line2, 0, 2);
            this.m_TableLayoutPanel.Controls.Add(this.m_Never, 0, 3);
			this.m_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			this.m_TableLayoutPanel.Name = "m_TableLayoutPanel";
            this.m_TableLayoutPanel.AutoSize = true;
            this.m_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.m_TableLayoutPanel.TabIndex = 0;
            //
            // m_Line1
            // 
            this.m_Line1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_Line1.Height = 1;
            this.m_Line1.BackColor = System.Drawing.Color.Black;
            // 
			// m_Later
			// 
            this.m_Later.Dock = DockStyle.Fill;
            this.m_Later.BackColor = Color.FromArgb(254, 209, 0);
            this.m_Later.FlatAppearance.MouseDownBackColor = Honeycomb.Winforms.Drawing.HoneycombColors.Yellow3;
			this.m_Later.FlatAppearance.MouseOverBackColor = Honeycomb.Winforms.Drawing.HoneycombColors.Yellow3;
			this.m_Later.FlatAppearance.BorderSize = 0;
			this.m_Later.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.m_Later.ForeColor = Color.Black;
			this.m_Later.Padding = new Padding(5, 0, 5, 0);
			this.m_Later.Name = "m_Later";
			this.m_Later.Text = "LATER";
			this.m_Later.Margin = new Padding(0);
			this.m_Later.TextAlign = ContentAlignment.MiddleLeft;
			this.m_Later.UseVisualStyleBackColor = false;
			this.m_Later.TabIndex = 1;
			this.m_Later.Click += new System.EventHandler(this.LaterClicked);
			// 
            // m_Line2
            // 
            this.m_Line2.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_Line2.Height = 1;
            this.m_Line2.BackColor = System.Drawing.Color.Black;
            // 
			// m_Never
			// 
            this.m_Never.Dock = DockStyle.Fill;
            this.m_Never.BackColor = Color.FromArgb(254, 209, 0);
            this.m_Never.FlatAppearance.MouseDownBackColor = Honeycomb.Winforms.Drawing.HoneycombColors.Yellow3;
			this.m_Never.FlatAppearance.MouseOverBackColor = Honeycomb.Winforms.Drawing.HoneycombColors.Yellow3;
			this.m_Never.FlatAppearance.BorderSize = 0;
			this.m_Never.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.m_Never.ForeColor = Color.Black;
			this.m_Never.Padding = new Padding(5, 0, 5, 0);
			this.m_Never.Name = "m_Never";
			this.m_Never.Text = "NEVER";
			this.m_Never.Margin = new Padding(0);
			this.m_Never.TextAlign = ContentAlignment.MiddleLeft;
			this.m_Never.UseVisualStyleBackColor = false;
			this.m_Never.TabIndex = 2;
			this.m_Never.Click += new System.EventHandler(this.NeverClicked);
			// 
			// RemindMeForm
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			Size = m_TableLayoutPanel.Size;
			this.Controls.Add(this.m_TableLayoutPanel);
			this.BackColor = Color.Black;
			FormBorderStyle = FormBorderStyle.None;
			this.Name = "RemindMeForm";
			this.AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
			Deactivate += new EventHandler(this.RemindMeFormDeactivate);
			m_TableLayoutPanel.ResumeLayout(false);
			m_TableLayoutPanel.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

        internal class RemindMeArgs : EventArgs
        {
            public RemindMeArgs(RemindMeResult result)
            {
                RemindMeResult = result;
            }

            public RemindMeResult RemindMeResult { get; private set; }
        }

        internal enum RemindMeResult
        {
            Later,
            Never
        }
	}
}
