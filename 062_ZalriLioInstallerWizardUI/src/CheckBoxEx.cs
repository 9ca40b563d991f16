/*
 * Paints a captionless, disabled checkbox itself when visual styles are available; every other
 * case uses the stock painting. The glyph is rendered into an off-screen bitmap, which is then
 * drawn through the image attributes shared with LogoControl. A focus rectangle covering the whole
 * client area is drawn on both paths.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;


namespace ZalriLio.InstallerWizard.UI {
	internal class CheckBoxEx : CheckBox {
		private static readonly ImageAttributes s_DisabledImageAttributes = LogoControl.DisabledImageAttributes;

		protected override void OnPaint(PaintEventArgs e) {
			if (Enabled || !string.IsNullOrEmpty(base.Text) || !VisualStyleRenderer.IsSupported) {
				base.OnPaint(e);
			} else {
				CheckBoxRenderer.DrawParentBackground(e.Graphics, e.ClipRectangle, this);
				Rectangle clientRectangle = base.ClientRectangle;
				Bitmap val = new Bitmap(clientRectangle.Width, base.ClientRectangle.Height, PixelFormat.Format32bppArgb);
				Graphics val2 = Graphics.FromImage(val);
				CheckBoxState val3 = base.Checked ? CheckBoxState.CheckedNormal : CheckBoxState.UncheckedNormal;
				Size glyphSize = CheckBoxRenderer.GetGlyphSize(e.Graphics, val3);
				// The x offset is half the spare height, so the glyph sits in a square as wide as
				// the control is tall. For example, a 17-pixel-high box with a 13-pixel glyph puts
				// it at x = 2, y = 1.
				CheckBoxRenderer.DrawCheckBox(val2, new Point((base.ClientRectangle.Height - glyphSize.Height) / 2, 1), val3);
				e.Graphics.DrawImage(val, new Rectangle(0, 0, val.Width, val.Height), 0, 0, val.Width, val.Height, GraphicsUnit.Pixel, s_DisabledImageAttributes);
				val2.Dispose();
				val.Dispose();
			}
			if (base.Focused) {
				ControlPaint.DrawFocusRectangle(e.Graphics, base.ClientRectangle);
			}
		}

		public override Size GetPreferredSize(Size proposedSize) {
			Size preferredSize = base.GetPreferredSize(proposedSize);
			if (string.IsNullOrEmpty(base.Text)) {
				// Captionless boxes grow by 1 pixel in width and 2 in height, so 13x13 becomes
				// 14x15.
				preferredSize = new Size(preferredSize.Width + 1, preferredSize.Height + 2);
			}
			return preferredSize;
		}
	}
}
