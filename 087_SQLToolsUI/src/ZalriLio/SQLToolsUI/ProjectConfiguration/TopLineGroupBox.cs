using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.SQLToolsUI.ProjectConfiguration
{
	/// <summary>
	/// Like a normal group box but puts the line at the top of the
	/// group box.
	/// </summary>
	public class TopLineGroupBox : GroupBox
	{
		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			g.SetClip(e.ClipRectangle);

			Rectangle bounds = this.Bounds;
			// The measured text width places the line after the caption, with 5 pixels of gap.
			SizeF box = g.MeasureString(this.Text, this.Font);

            g.DrawString(this.Text, this.Font, SystemBrushes.ActiveCaption, 0.0F, 0.0F);
            // The line sits at half the text height, e.g. a 13-pixel-high caption draws it at y =
            // 6.5, running to the control's full width.
            g.DrawLine(SystemPens.ActiveBorder, box.Width + 5.0F, box.Height / 2.0F, bounds.Width, box.Height / 2.0F);

			g.ResetClip();
		}
	}
}
