/*
 * Hosts a WPF control in a WinForms ElementHost docked to fill this host, so WPF content can sit
 * in the same WinForms-based tool window.
 */
using System.Windows;
using System.Windows.Forms.Integration;
using System.Windows.Forms;
using ZalriLio.SqlPrompt.Core.ToolWindow;

namespace ZalriLio.SQLPrompt.CommonUI.ToolWindow
{
    internal sealed class WpfAddinControlHost : AddinControlHost, IAddInControl
    {
        public WpfAddinControlHost(System.Windows.Controls.Control control)
        {
            var host = new ElementHost
            {
                Dock = DockStyle.Fill,
                Child = (UIElement) control
            };

            Controls.Add(host);
        }
    }
}
