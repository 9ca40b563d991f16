/*
 * Hosts a WPF control inside an ElementHost that fills this UserControl, so the WPF content can go
 * to the tool-window service like WinForms content.
 */
using System.Windows.Forms.Integration;
using ZalriLio.SqlPrompt.Core.ToolWindow;

namespace ZalriLio.SQLPrompt.CommonUI.ToolWindow
{
    internal sealed class WpfAddinControlHost : AddinControlHost, IAddInControl
    {
        public WpfAddinControlHost(System.Windows.Controls.Control control)
        {
            var elementHost = new ElementHost
            {
                Dock = System.Windows.Forms.DockStyle.Fill,
                Child = control
            };

            Controls.Add(elementHost);
        }
    }
}
