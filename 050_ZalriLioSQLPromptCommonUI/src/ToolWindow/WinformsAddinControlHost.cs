/*
 * Hosts a WinForms control by docking it to fill this UserControl, which then serves as the tool
 * window's content.
 */
using System.Windows.Forms;
using ZalriLio.SqlPrompt.Core.ToolWindow;

namespace ZalriLio.SQLPrompt.CommonUI.ToolWindow
{
    internal sealed class WinformsAddinControlHost : AddinControlHost, IAddInControl
    {
        public WinformsAddinControlHost(Control control)
        {
            control.Dock = DockStyle.Fill;
            Controls.Add(control);
        }
    }
}
