/*
 * Base form for the application's dialogs. It sets a fixed border, no minimize or maximize box, no
 * taskbar entry and centring on the parent, and it raises VisibleChanged when the window is
 * hidden.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Reflector.Application.UserInterface
{
	internal class Dialog : Form
	{
		private const int WM_SHOWWINDOW = 0x0018;

		public Dialog()
		{
			Text = StringTable.GetString("Application.Name");
			Icon = null;

			try
			{
				// If the font cannot be created, the ArgumentException is ignored and the
				// inherited font stays.
				Font = new Font("FONT_NAME", 8.25f);
			}
			catch (ArgumentException)
			{
			}

			FormBorderStyle = FormBorderStyle.FixedDialog;
			ControlBox = true;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			AutoScale = true;
			AutoScaleBaseSize = new Size(5, 14);
		}

		protected override void WndProc(ref Message msg)
		{
			// WM_SHOWWINDOW with wParam 0 means the window is being hidden; here VisibleChanged is
			// raised and default handling is skipped.
			if (msg.Msg == WM_SHOWWINDOW && msg.WParam.ToInt32() == 0)
			{
				OnVisibleChanged(EventArgs.Empty);
				return;
			}

			base.WndProc(ref msg);
		}
	}
}
