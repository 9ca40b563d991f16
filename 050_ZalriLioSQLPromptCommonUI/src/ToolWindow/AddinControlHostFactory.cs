/*
 * Wraps a WinForms or a WPF control in a WinForms host that also implements IAddInControl;
 * overload resolution on the argument's type picks which host.
 */
using System.Windows.Forms;
using ZalriLio.SqlPrompt.Core.ToolWindow;

namespace ZalriLio.SQLPrompt.CommonUI.ToolWindow
{
    public sealed class AddinControlHostFactory
    {
        public IAddInControl CreateHostFor(Control control)
        {
            return new WinformsAddinControlHost(control);
        }

        public IAddInControl CreateHostFor(System.Windows.Controls.Control control)
        {
            return new WpfAddinControlHost(control);
        }
    }
}
