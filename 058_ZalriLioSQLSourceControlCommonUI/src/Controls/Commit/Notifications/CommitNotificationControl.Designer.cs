using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Honeycomb.Winforms.Drawing;
using ZalriLio.SQLSourceControl.CommonUI.Controls.Commit.Notifications.HoneycombStyling;


namespace ZalriLio.SQLSourceControl.CommonUI.Controls.Commit.Notifications
{
	public partial class CommitNotificationControl : UserControl
	{
		private System.ComponentModel.IContainer components = null;

		public CommitNotificationControl()
		{
			InitializeComponent();

			Height = 22;
			BackColor = HoneycombColors.Gray1;
			ForeColor = HoneycombColors.Gray6;
		}

		public virtual HoneycombNotificationType NotificationType => HoneycombNotificationType.Default;

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground(e);
			PaintHoneycombLeftEdge(e);
		}

		void PaintHoneycombLeftEdge(PaintEventArgs e)
		{
			using (var brush = new SolidBrush(HoneycombStyle.GetColor(NotificationType)))
			{
				e.Graphics.FillRectangle(brush, 0, 0, 10, Bounds.Height);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				components?.Dispose();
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
			SuspendLayout();
			AutoScaleDimensions = new SizeF(96F, 96F);
			AutoScaleMode = AutoScaleMode.Dpi;
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
			MinimumSize = new Size(100, 20);
			Name = "CommitNotificationControl";
			Size = new Size(100, 20);
			ResumeLayout(false);
		}

		#endregion
	}
}
