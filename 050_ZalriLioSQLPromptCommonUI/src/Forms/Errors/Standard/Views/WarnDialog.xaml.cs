/*
 * Code-behind for the warning dialog window, which centres itself on the active window once its
 * components are initialised.
 */
using System.Windows;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.Errors.Standard.Views
{
	public partial class WarnDialog
	{
		public WarnDialog(IWindowPositionService windowPositionService)
		{
			InitializeComponent();
			windowPositionService.CenterToActiveWindow(this);
		}
	}
}
