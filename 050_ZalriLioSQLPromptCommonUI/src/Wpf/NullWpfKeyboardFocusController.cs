/*
 * Focus controller whose take and release calls do nothing.
 */
namespace ZalriLio.SQLPrompt.CommonUI.Wpf
{
	public class NullWpfKeyboardFocusController : IWpfKeyboardFocusController
	{
		public void TakeFocus(nint windowHwnd)
		{
		}

		public void ReleaseFocus()
		{
		}
	}
}
