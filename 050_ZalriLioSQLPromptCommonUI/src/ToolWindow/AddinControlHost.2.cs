/*
 * Abstract WinForms UserControl base shared by the add-in control hosts.
 */
using System.Windows.Forms;

namespace ZalriLio.SQLPrompt.CommonUI.ToolWindow
{
    internal abstract class AddinControlHost : UserControl
    {
        protected AddinControlHost()
        {
        }
    }
}
