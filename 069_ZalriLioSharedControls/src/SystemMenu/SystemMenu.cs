using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.Shared.Controls.SystemMenu
{
	/// <summary>
	/// Wraps a window's existing system menu, not a new menu.
	/// </summary>
	public class SystemMenu : ContextMenu
	{
		private readonly IWin32Window m_Form;

		public SystemMenu(IWin32Window form)
		{
			m_Form = form;
		}

		/// <summary>
		/// Creates the System Menu's windows handle.
		/// </summary>
		/// <returns>A handle to the System Menu.</returns>
		protected override IntPtr CreateMenuHandle()
		{
			// With false, GetSystemMenu returns the window's own menu for change instead of
			// resetting it to the default.
			return Win32SystemMenu.GetSystemMenu(m_Form.Handle, false);
		}

		/// <summary>
		/// Causes the System Menu to be dynamically updated.
		/// Call before showing.
		/// </summary>
		public void Update()
		{
			// Briefly opening the menu through the hidden helper form makes Windows refresh its
			// items.
			Show(new InitSystemMenuForm(), new Point(1, 1));
		}
	}
}
