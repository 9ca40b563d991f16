namespace ZalriLio.SQLToolsUI.ApplicationHandling
{
	using System;
	using System.Runtime.InteropServices;
	using System.Drawing.Imaging;
	using System.Windows.Forms;
	using DevExpress.XtraEditors;

	using ZalriLio.SQLToolsUI.Common;

	/// <summary>
	/// Win32 interop helpers for simulating Enter on controls and for reading screen metrics.
	/// </summary>
	public static class NativeUtils
	{
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		internal static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, UIntPtr lParam);

		/// <summary>
		/// Invokes the click event on the control, or acceptButton if the
		/// control is null.
		/// </summary>
		/// <param name="c">Control that has said it will accept the button.</param>
		/// <param name="acceptButton">Form's default button for control exit.</param>
		public static void InvokeButton(Control c, IButtonControl acceptButton)
		{
			// A focused control takes priority over the form's accept button.
			if (c != null)
			{
				if (c is IButtonControl)
				{
					((IButtonControl)c).PerformClick();
				}
				else if (c is ComboBoxEdit)
				{
					((ComboBoxEdit)c).SendKey(new KeyEventArgs(Keys.Return));
				}
				else if (c is ComboBox || c is TextBox)
				{
					// Send a Return key press to the control
					SendMessage(c.Handle, (int)Native.WM.WM_KEYDOWN, new IntPtr(13), new UIntPtr(3223453697));
					// Virtual-key 13 is Return. The same lParam is sent for both key-down and
					// key-up.
					SendMessage(c.Handle, (int)Native.WM.WM_KEYUP, new IntPtr(13), new UIntPtr(3223453697));
				}

			}
			else if (acceptButton != null)
			{
				acceptButton.PerformClick();
			}
		}

		/// <summary>
		/// Recursively searches for a control of the specified type that has focus.
		/// If a control is found, return that control, else if a button is found return the button.
		/// </summary>
		/// <param name="c">Control Collection.</param>
		/// <returns>Control that should be clicked to simulate an enter.</returns>
		public static Control ActiveControlIsButton(Control.ControlCollection c)
		{
			// Depth-first: a match inside a child container wins over its parent, and the first
			// match in collection order is returned.
			foreach (Control con in c)
			{
				Control button = ActiveControlIsButton(con.Controls);
				if (button != null)
				{
					return button;
				}
				else if ((con is ComboBoxEdit) && ((ComboBoxEdit)con).IsPopupOpen)
				{
					return con;
				}
				else if ((con is ComboBox) && ((ComboBox)con).DroppedDown)
				{
					return con;
				}
				else if ((con is IButtonControl) && con.Focused && con.Visible && con.Enabled)
				{
					return con;
				}
				else if (con is TextBox)
				{
					TextBox tb = (TextBox)con;
					// Only multi-line text boxes that accept Return are returned, so a single-line
					// box lets Enter reach the accept button.
					if (tb.AcceptsReturn && tb.Focused && tb.Visible && tb.Enabled)
					{
						return con;
					}
				}
			}
			return null;
		}

		#region Greyscale

		internal static ColorMatrix CreateGrayscaleMatrix()
		{
			// Each of R, G and B becomes 0.3R + 0.59G + 0.11B, and alpha is kept.
			float[][] matrixItems = {
										   new float[] {0.3f, 0.3f, 0.3f, 0, 0},
										   new float[] {0.59f, 0.59f, 0.59f, 0, 0},
										   new float[] {.11f, .11f, .11f, 0, 0},
										   new float[] {0, 0, 0, 1, 0, 0},
										   new float[] {0, 0, 0, 0, 1, 0},
										   new float[] {0, 0, 0, 0, 0, 1}};
			return new ColorMatrix(matrixItems);
		}

		#endregion

		#region LogicalDpiX

		private static int logPixels = -1;

		/// <summary>
		/// Gets the horizontal logical pixels per inch of the screen.
		/// </summary>
		internal static int LogicalDpiX
		{
			get
			{
				// -1 means "not yet read". If the device context cannot be obtained, -1 is cached
				// again, so the next access retries.
				if (logPixels == -1)
				{
					logPixels = CheckLogPixels();
				}

				return logPixels;
			}
		}

		#endregion

		#region LogPixels

		/// <summary>
		/// Check the logpixel of the system.
		/// </summary>
		/// <returns>Returns the log pixels of the system.</returns>
		private static int CheckLogPixels()
		{
			const int DEVICECAPS_LOGPIXELSX = 88;

			// A zero window handle asks for the device context of the whole screen.
			IntPtr desktop = IntPtr.Zero;
			IntPtr screenCapture;
			try
			{
				screenCapture = Native.GetDC(desktop);
			}
			catch (EntryPointNotFoundException)
			{
				// Where user32 has no GetDC (Windows Forms under Mono) the screen's DPI is unknown, as
				// when no device context is obtained.
				return -1;
			}

			int dpix = -1;

			if (screenCapture != IntPtr.Zero)
			{
				dpix = Native.GetDeviceCaps(screenCapture, DEVICECAPS_LOGPIXELSX);
				// Released only when it was obtained, and always with the same window handle it
				// was taken for.
				Native.ReleaseDC(desktop, screenCapture);
			}

			return dpix;
		}
		#endregion
	}
}
