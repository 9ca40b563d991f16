using System.Windows.Forms;
using ZalriLio.Shared.Controls;

namespace ZalriLio.SQLToolsUI.MainForm
{
    /// <summary>
    /// The program's main window: it shows the current project's comparison.
    /// </summary>
    public class MainForm : Form
    {
        /// <summary>
        /// The window's size, place and state now, to be saved on exit.
        /// </summary>
        internal FormLayout FormLayout
        {
            get { return new FormLayout(this); }
        }
    }
}
