/*
 * Code-behind for the error dialog window, which centres itself on the active window when built;
 * WindowOnLeftMouseDown calls DragMove so the user can drag the window.
 */
using System.Windows;
using System.Windows.Input;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.Errors.Standard.Views
{
	public partial class ErrorDialog
	{
		public ErrorDialog(IWindowPositionService windowPositionService)
		{
			InitializeComponent();
			windowPositionService.CenterToActiveWindow(this);
		}

		private void WindowOnLeftMouseDown(object sender, MouseButtonEventArgs e)
		{
			DragMove();
		}
	}
}
