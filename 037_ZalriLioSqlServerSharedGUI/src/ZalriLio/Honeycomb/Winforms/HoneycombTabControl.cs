using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Honeycomb.Winforms.Drawing;

namespace ZalriLio.Honeycomb.Winforms
{
    /// <summary>
    /// A tab control whose tab headers are drawn flat in the honeycomb colours when its DrawMode is
    /// OwnerDrawFixed: the selected tab on white with blue text, the others on light gray.
    /// </summary>
    public class HoneycombTabControl : TabControl
    {
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            base.OnDrawItem(e);
            bool selected = e.Index == SelectedIndex;
            using (var brush = new SolidBrush(selected ? HoneycombColors.White : HoneycombColors.Gray2))
            {
                e.Graphics.FillRectangle(brush, e.Bounds);
            }
            TextRenderer.DrawText(e.Graphics, TabPages[e.Index].Text, Font, e.Bounds,
                selected ? HoneycombColors.Blue5 : HoneycombColors.Gray6,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }
}
