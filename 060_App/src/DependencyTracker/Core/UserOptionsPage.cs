/*
 * Base page that docks a bold caption bar across the top and exposes its text through Caption.
 * Subclasses such as ProjectOptionsPage add their own controls below it.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DependencyTracker.Core
{
	internal class UserOptionsPage : MultiPanePage
	{
		public UserOptionsPage()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Reads and writes the label directly, so the setter takes effect on screen right away.
		/// </summary>
		public string Caption
		{
			get
			{
				return this.caption.Text;
			}
			set
			{
				this.caption.Text = value;
			}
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
			this.caption = new Label();
			base.SuspendLayout();
			this.caption.BackColor = SystemColors.ControlDark;
			this.caption.Dock = DockStyle.Top;
			this.caption.Font = new Font("Tahoma", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.caption.ForeColor = SystemColors.ControlLightLight;
			this.caption.Location = new Point(0, 0);
			this.caption.Name = "caption";
			this.caption.Size = new Size(408, 34);
			this.caption.TabIndex = 1;
			this.caption.Text = "UserOptionsPage";
			this.caption.TextAlign = ContentAlignment.MiddleLeft;
			this.BackColor = SystemColors.Control;
			base.Controls.Add(this.caption);
			base.Name = "UserOptionsPage";
			base.Size = new Size(408, 400);
			base.Paint += UserOptionsPage_Paint;
			base.ResumeLayout(false);
		}

		private void UserOptionsPage_Paint(object sender, PaintEventArgs e)
		{
		}

		private Label caption;

		private readonly IContainer components;
	}
}
