using System.Windows.Forms;
using ZalriLio.Shared.Controls;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.SQLToolsUI.Projects;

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

        /// <summary>
        /// A comparison is open when the current project's controller holds one.
        /// </summary>
        internal bool HasComparison()
        {
            return ApplicationConfiguration.Controller != null && ApplicationConfiguration.Controller.Comparison != null;
        }

        /// <summary>
        /// Enables or disables the tool bar buttons, which act on the open project.
        /// </summary>
        internal void ChangeButtonStates(bool enabled)
        {
            foreach (Control control in Controls) {
                ToolStrip toolStrip = control as ToolStrip;
                if (toolStrip == null) {
                    continue;
                }
                foreach (ToolStripItem item in toolStrip.Items) {
                    if (item is ToolStripButton) {
                        item.Enabled = enabled;
                    }
                }
            }
        }

        /// <summary>
        /// Hides the comparison content; the menu, tool and status bars stay.
        /// </summary>
        internal void HideContent()
        {
            foreach (Control control in Controls) {
                if (!(control is ToolStrip)) {
                    control.Visible = false;
                }
            }
        }

        /// <summary>
        /// After a cancelled project edit, the window shows the original project again.
        /// </summary>
        internal void RestoreProject(IProject project)
        {
            ChangeButtonStates(project != null);
            foreach (Control control in Controls) {
                control.Visible = true;
            }
        }
    }
}
