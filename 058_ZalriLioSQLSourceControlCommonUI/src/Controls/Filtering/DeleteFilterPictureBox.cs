/*
 * A right-docked, hand-cursor picture box that shows the delete-filter image, starts hidden, and
 * keeps the given filter type in its Tag.
 */
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiArtwork;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.Filtering
{
    sealed class DeleteFilterPictureBox : PictureBox
    {
        /// <summary>
        /// Loaded once and shared by every instance.
        /// </summary>
        private static readonly Image s_DeleteImageNormal = UiArtwork.FilterDelete16x16;

        internal DeleteFilterPictureBox(IFilterType filterType)
        {
            // Starts hidden, so callers must show it.
            Visible = false;
            Dock = DockStyle.Right;
            Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right);
            Image = s_DeleteImageNormal;
            Size = s_DeleteImageNormal.Size;
            Cursor = Cursors.Hand;
            Margin = new Padding(0, 0, 0, 0);
            Enabled = true;
            Name = "DeleteFilterBox";
            // Tag is the only per-instance value and ties the box to its filter type.
            Tag = filterType;
            AutoSize = true;
        }
    }
}
