/*
 * Designer-built user control: a window-coloured panel filling the control, holding one bold,
 * centred title label docked to its top, with text taken from the string table.
 */
using App.Resources;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ns32
{
	internal class MessageControl : UserControl
	{
		private IContainer components;
		private Panel panel;
		private Label titleLabel;

		internal MessageControl()
		{
			this.InitializeComponent();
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
			this.titleLabel = new Label();
			this.panel.SuspendLayout();
			base.SuspendLayout();
			this.panel.BackColor = SystemColors.Window;
			this.panel.Controls.Add(this.titleLabel);
			this.panel.Dock = DockStyle.Fill;
			this.panel.Font = new Font(StringTable2.TextAt86548Len12(), 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.panel.Location = new Point(0, 0);
			this.panel.Name = StringTable2.TextAt5128Len12();
			this.panel.Size = new Size(639, 155);
			this.panel.TabIndex = 4;
			this.titleLabel.BackColor = SystemColors.Window;
			this.titleLabel.Dock = DockStyle.Top;
			this.titleLabel.Font = new Font(StringTable2.TextAt21504Len40(), 10f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.titleLabel.Location = new Point(0, 0);
			this.titleLabel.Margin = new Padding(3, 0, 10, 10);
			this.titleLabel.Name = StringTable2.StringSegment007();
			this.titleLabel.Padding = new Padding(0, 15, 0, 0);
			this.titleLabel.Size = new Size(639, 36);
			this.titleLabel.TabIndex = 7;
			this.titleLabel.Text = StringTable2.StringSegment008();
			this.titleLabel.TextAlign = ContentAlignment.MiddleCenter;
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = Color.White;
			base.Controls.Add(this.panel);
			base.Name = StringTable2.StringSegment009();
			base.Size = new Size(639, 155);
			this.panel.ResumeLayout(false);
			base.ResumeLayout(false);
		}
	}
}
