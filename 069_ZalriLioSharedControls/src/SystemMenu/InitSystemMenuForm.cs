/*
 * A zero-size, borderless form hidden from the taskbar that SystemMenu.Update shows its menu
 * against. When the menu loop starts, it sends itself WM_CLOSE instead of normal processing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.Shared.Controls.SystemMenu
{
	internal class InitSystemMenuForm : Form
	{
		internal InitSystemMenuForm()
		{
			FormBorderStyle = FormBorderStyle.None;
			Size = new Size(0, 0);
			Visible = true;
			ShowInTaskbar = false;
		}

		protected override void WndProc(ref Message m)
		{
			const int WM_ENTERMENULOOP = 0x0211;
			if (m.Msg == WM_ENTERMENULOOP)
			{
				const int WM_CLOSE = 0x0010;
				Win32SystemMenu.SendMessage(m.HWnd, WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
			}
			else
			{
				base.WndProc(ref m);
			}
		}
	}
}
