/*
 * Reports as the panel's preferred size the visible child controls' preferred sizes, folded
 * together with DrawingUtils.Max.
 */
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.SQLPrompt.CommonUI.Utils;

namespace ZalriLio.SQLPrompt.CommonUI.Options
{
    internal class MyPanel : Panel
    {
        public override Size GetPreferredSize(Size proposedSize)
        {
            var preferredSize = Size.Empty;
            foreach (Control control in Controls)
            {
                if (control.Visible)
                    preferredSize = DrawingUtils.Max(preferredSize, control.GetPreferredSize(proposedSize));
            }

            // Stays Size.Empty when the panel has no controls or none are visible.
            return preferredSize;
        }
    }
}
