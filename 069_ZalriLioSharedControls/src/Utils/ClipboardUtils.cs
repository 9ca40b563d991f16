/*
 * Puts data on the clipboard using the framework's retry loop. If that still fails, it shows a
 * warning naming the window holding the clipboard open, when Win32 can report one.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace ZalriLio.Shared.Controls.Utils
{
	public class ClipboardUtils
	{
		[DllImport("user32.dll")]
		private static extern IntPtr GetOpenClipboardWindow();

		[DllImport("user32.dll")]
		private static extern int GetWindowTextLength(IntPtr hWnd);

		[DllImport("user32.dll")]
		private static extern int GetWindowText(IntPtr hwnd, StringBuilder text, int bufferLength);

		private static bool TryGetOpenClipboardWindowName(out string result)
		{
			IntPtr clipboardHandle = GetOpenClipboardWindow();
			// A zero handle means no window currently has the clipboard open.
			if (clipboardHandle == IntPtr.Zero)
			{
				result = null;
				return false;
			}

			// The extra character leaves room for the terminating null that GetWindowText writes.
			// An untitled window makes the method return false.
			var buffer = new StringBuilder(GetWindowTextLength(clipboardHandle) + 1);
			int characterCount = GetWindowText(clipboardHandle, buffer, buffer.Capacity);
			result = buffer.ToString();
			return characterCount > 0;
		}

		/// <summary>
		/// Null data throws before any clipboard access. After a clipboard failure the warning box
		/// is shown and the method returns normally.
		/// </summary>
		public static void TrySetDataObject(object data, bool persist = false, int retryTimes = 10, int retryDelay = 100)
		{
			if (data == null)
			{
				throw new System.ArgumentNullException("data");
			}

			try
			{
				Clipboard.SetDataObject(data, persist, retryTimes, retryDelay);
			}
			catch (System.Runtime.InteropServices.ExternalException cannotCopyToClipboardException)
			{
				string message = string.Format("Error copying data to the clipboard: {0}",
																			 cannotCopyToClipboardException.Message);

				string openClipboardWindowName;
				if (TryGetOpenClipboardWindowName(out openClipboardWindowName))
				{
					message += string.Format("\nThe clipboard appears to be locked by: {0}", openClipboardWindowName);
				}
				else
				{
					message += string.Format("\nThe clipboard may be locked by another application");
				}

				MessageBox.Show(message, "Clipboard Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}
	}
}
