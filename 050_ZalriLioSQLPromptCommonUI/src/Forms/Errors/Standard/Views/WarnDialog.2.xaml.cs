/*
 * Code-behind for the warning dialog window, which centers itself on the active window once its
 * components are initialized.
 */
using System.Diagnostics.CodeAnalysis;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.Errors.Standard.Views
{
    [SuppressMessage("ReSharper", "FieldCanBeMadeReadOnly.Global")]
    public partial class WarnDialog
    {
        public WarnDialog(IWindowPositionService windowPositionService)
        {
            InitializeComponent();
            windowPositionService.CenterToActiveWindow(this);
        }
    }
}
