using System.Windows.Forms;
using ZalriLio.SQLToolsUI.Projects;

namespace ZalriLio.SQLToolsUI.Common
{
    /// <summary>
    /// The comparison title as a dialog shows it (ConfirmSynchronization): the two data sources and
    /// the direction of the loaded project.
    /// </summary>
    internal class SmallComparisonTitleControl : BaseComparisonTitleControl
    {
        internal void LoadProject(IProject project)
        {
            PopulateFromProject(project);
        }

        /// <summary>
        /// Shows or hides the strip that counts the objects the synchronization changes.
        /// </summary>
        internal void SetSyncChangeLabelsVisible(bool visible)
        {
            foreach (Control panel in Controls.Find("m_FilterCountPanel", true))
            {
                panel.Visible = visible;
            }
        }
    }
}
