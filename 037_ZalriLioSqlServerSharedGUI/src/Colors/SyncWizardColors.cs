using System.Windows.Forms;
using ZalriLio.Honeycomb.Winforms.Drawing;

namespace ZalriLio.SqlServer.SharedGUI.Colors
{
    /// <summary>Colours of the synchronization wizard's pages.</summary>
    public static class SyncWizardColors
    {
        /// <summary>Gives a page's navigation panel the flat Honeycomb back colour.</summary>
        public static void SkinNavPanel(Panel panel)
        {
            panel.BackColor = HoneycombColors.Gray1;
        }
    }
}
