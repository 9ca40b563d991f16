/*
 * A text box that shows watermark text by sending the string to its native window. The text is
 * kept and sent again once the handle exists, because a message needs a window.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ZalriLio.SQLPrompt.CommonUI.Controls
{
	public sealed class WatermarkTextBox : TextBox
	{
		private string _watermark;

		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, string lParam);

		public string Watermark
		{
			get
			{
				return _watermark;
			}
			set
			{
				_watermark = value;
				SetWatermark();
			}
		}

		private void SetWatermark()
		{
			if (IsHandleCreated && _watermark != null)
			{
				// Sends message 5377 with wParam 1 and the watermark; a null watermark sends
				// nothing.
				SendMessage(Handle, 5377, (IntPtr)1, _watermark);
			}
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			SetWatermark();
		}
	}
}
