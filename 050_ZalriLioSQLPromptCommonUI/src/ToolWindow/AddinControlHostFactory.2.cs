/*
 * Wraps a WinForms or WPF control in the matching host, so either kind can be handed on as an
 * IAddInControl.
 */
using System.Windows.Forms;
using ZalriLio.SqlPrompt.Core.ToolWindow;
using WFControl = System.Windows.Controls.Control;

namespace ZalriLio.SQLPrompt.CommonUI.ToolWindow
{
    public sealed class AddinControlHostFactory
    {
        public IAddInControl CreateHostFor(Control control)
        {
            return new WinformsAddinControlHost(control);
        }
        public IAddInControl CreateHostFor(WFControl control)
        {
            return new WpfAddinControlHost(control);
        }
    }
}
