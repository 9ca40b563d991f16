using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Honeycomb.Winforms.Drawing;

namespace ZalriLio.Honeycomb.Winforms
{
    /// <summary>
    /// Draws a menu strip on the dark title area: white text on a dark ground, the hovered or open
    /// item a shade lighter. Drop-downs keep the system look.
    /// </summary>
    public class DarkToolStripRenderer : ToolStripProfessionalRenderer
    {
        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
        {
            if (e.ToolStrip is ToolStripDropDown)
                base.OnRenderToolStripBackground(e);
            else
                e.Graphics.FillRectangle(HoneycombBrushes.Gray7, e.AffectedBounds);
        }

        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
            if (e.ToolStrip is ToolStripDropDown)
                base.OnRenderToolStripBorder(e);
        }

        protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
        {
            if (e.Item.IsOnDropDown || !(e.Item.Selected || e.Item.Pressed))
                base.OnRenderMenuItemBackground(e);
            else
                e.Graphics.FillRectangle(HoneycombBrushes.Gray6, new Rectangle(Point.Empty, e.Item.Size));
        }

        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
        {
            if (!e.Item.IsOnDropDown)
                e.TextColor = HoneycombColors.White;
            base.OnRenderItemText(e);
        }
    }
}
