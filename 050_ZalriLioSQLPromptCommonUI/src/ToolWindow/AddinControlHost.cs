/*
 * A shared WinForms UserControl base for the hosts that wrap tool-window content.
 */
using System.Windows.Forms;

namespace ZalriLio.SQLPrompt.CommonUI.ToolWindow
{
    internal abstract class AddinControlHost : UserControl
    {
    }
}
