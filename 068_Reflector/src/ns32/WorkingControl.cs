/*
 * Designer-built user control stacking a bold centred title label above a Control2 instance at the
 * top of a panel that fills it; on Load it docks itself to fill its parent.
 */
using App.Resources;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ns32
{
	internal class WorkingControl : UserControl
	{
		private IContainer components;
		private Panel panel;
		private Control2 busyIndicator;
		private Label titleLabel;

		internal WorkingControl()
		{
			this.InitializeComponent();
		}

		private void HandleLoad(object sender, EventArgs e)
		{
			base.Dock = DockStyle.Fill;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.panel = new Panel();
			this.busyIndicator = new Control2();
			this.titleLabel = new Label();
			this.panel.SuspendLayout();
			base.SuspendLayout();
			this.panel.BackColor = SystemColors.Window;
			this.panel.Controls.Add(this.busyIndicator);
			this.panel.Controls.Add(this.titleLabel);
			this.panel.Dock = DockStyle.Fill;
			this.panel.Location = new Point(0, 0);
			this.panel.Name = StringTable2.TextAt5128Len12();
			this.panel.Size = new Size(405, 103);
			this.panel.TabIndex = 3;
			this.busyIndicator.BackColor = SystemColors.Window;
			this.busyIndicator.Dock = DockStyle.Top;
			this.busyIndicator.Location = new Point(0, 36);
			this.busyIndicator.MinimumSize = new Size(32, 32);
			this.busyIndicator.Name = StringTable2.TextAt165972Len26();
			this.busyIndicator.Size = new Size(405, 32);
			this.busyIndicator.TabIndex = 8;
			this.titleLabel.BackColor = SystemColors.Window;
			this.titleLabel.Dock = DockStyle.Top;
			this.titleLabel.Font = new Font(StringTable2.TextAt86548Len12(), 10f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.titleLabel.Location = new Point(0, 0);
			this.titleLabel.Margin = new Padding(3, 0, 10, 10);
			this.titleLabel.Name = StringTable2.StringSegment004();
			this.titleLabel.Padding = new Padding(0, 15, 0, 0);
			this.titleLabel.Size = new Size(405, 36);
			this.titleLabel.TabIndex = 7;
			this.titleLabel.Text = StringTable2.StringSegment005();
			this.titleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = SystemColors.Window;
			base.Controls.Add(this.panel);
			base.Name = StringTable2.StringSegment006();
			base.Size = new Size(405, 103);
			base.Load += new EventHandler(this.HandleLoad);
			this.panel.ResumeLayout(false);
			base.ResumeLayout(false);
		}
	}
}
