using System;

namespace ZalriLio.SQLSourceControl.CommonUI
{
	/// <summary>
	/// Encapsulates a parent window handle. Supports SSMS's habit of referring to windows through handles (its parent, the current activation window)
	/// </summary>
	public class ParentWindow : System.Windows.Forms.NativeWindow
	{
		/// <summary>
		/// Attaches to an existing native handle without creating a window, so the wrapper does not
		/// own the window's lifetime.
		/// </summary>
		public ParentWindow(IntPtr handle)
		{
			AssignHandle(handle);
		}
	}
}
