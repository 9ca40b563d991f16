using System.Windows.Forms;

namespace ZalriLio.SQLToolsUI.MainForm
{
    /// <summary>
    /// The program's main window: it shows the current project's comparison.
    /// </summary>
    public class MainForm : Form
    {
    }
}
