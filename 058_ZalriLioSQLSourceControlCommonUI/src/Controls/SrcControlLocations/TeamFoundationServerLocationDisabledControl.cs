using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.SrcControlLocations
{
    /// <summary>
    /// Shown in the Team Foundation Server panel when no Team Foundation client is installed
    /// (written from the callers).
    /// </summary>
    internal sealed class TeamFoundationServerLocationDisabledControl : UserControl
    {
        public TeamFoundationServerLocationDisabledControl()
        {
            Controls.Add(new Label
            {
                Location = new Point(20, 0),
                Size = new Size(330, 40),
                Text = "To link to Team Foundation Server, install the Team Foundation client on this computer."
            });
            Font = new Font("Segoe UI", 9F);
        }
    }
}
