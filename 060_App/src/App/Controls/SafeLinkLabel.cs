/*
 * A LinkLabel that skips both painting passes whenever its width or height is zero. Any other size
 * paints through the base LinkLabel as usual.
 */
using System.Windows.Forms;

namespace App.Controls
{
	internal class SafeLinkLabel : LinkLabel
	{
        protected override void OnPaint(PaintEventArgs e)
        {
            // For example, width 0 and height 20 returns here without drawing anything.
            if ((base.Width == 0) || (base.Height == 0))
            {
                return;
            }
            else
            {
                base.OnPaint(e);
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if ((base.Width == 0) || (base.Height == 0))
            {
                return;
            }
            else
            {
                base.OnPaintBackground(e);
            }
        }
    }
}
