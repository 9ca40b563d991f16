/*
 * Sends mouse wheel messages to the window under the cursor instead of the focused control. It
 * finds that window from the screen point, resends the message there, and consumes the original.
 * It works only after it is added with Application.AddMessageFilter.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace ZalriLio.SQLDataGenerator.UI.Common
{
	public class MouseWheelMessageFilter : IMessageFilter
	{
		private const int WM_MOUSEWHEEL = 0x020A;

		[DllImport("user32.dll")]
		public static extern int SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll")]
		private static extern IntPtr WindowFromPoint([In] POINT point);

		public bool PreFilterMessage(ref Message m)
		{
			bool filtered;

			if (m.Msg == WM_MOUSEWHEEL)
			{
				// The low word of lParam holds x and the high word holds y. The short cast keeps
				// negative coordinates, so 0xFFF6 becomes -10.
				POINT p = new POINT { x = (short)LOWORD(m.LParam), y = (short)HIWORD(m.LParam) };

				IntPtr hWnd = WindowFromPoint(p);

				if (hWnd != IntPtr.Zero)
				{
					SendMessage(hWnd, (uint)m.Msg, m.WParam, m.LParam);
				}

				filtered = true;
			}
			else
			{
				filtered = false;
			}

			return filtered;
		}


		struct POINT
		{
			public int x;
			public int y;
		}

		private uint LOWORD(IntPtr value)
		{
			return (uint)(value.ToInt64() & 0xffff);
		}

		private uint HIWORD(IntPtr value)
		{
			return (uint)((value.ToInt64() & 0xffff0000) >> 16);
		}
	}
}
