/*
 * Panel that draws a grip image in its bottom-right corner, inset by ImagePadding. It reports that
 * corner to Windows as the bottom-right sizing border. A null GripImage turns off both the drawing
 * and the hit test.
 */
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.SqlServer.SharedGUI.Properties;

namespace ZalriLio.SqlServer.SharedGUI.Controls
{
    public class SizeGripPanel : Panel
    {
        public SizeGripPanel()
        {
            GripImage = Resources.size_grip_8;
            ImagePadding = new Padding(6);

            // Repaints on every resize so the grip follows the corner.
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        public Image GripImage { get; set; }

        public Padding ImagePadding { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Paint the resize grip.
            if (GripImage != null)
            {
                var loc = GetImageLocation();
                e.Graphics.DrawImage(GripImage, loc);
            }
            base.OnPaint(e);
        }

        protected override void WndProc(ref Message m)
        {
            if (GripImage == null)
            {
                base.WndProc(ref m);
                return;
            }

            const int WM_NCHITTEST = 0x0084;
            const int HTBOTTOMRIGHT = 17;

            if (m.Msg == WM_NCHITTEST)
            {
                // Report the grip image area as the bottom-right sizing border.
                var lParam = unchecked((int) m.LParam.ToInt64());
                // The low and high 16 bits are the signed screen x and y; the short casts keep
                // negative coordinates, as on monitors left of or above the primary one.
                var screenPt = new Point((short) (lParam & 0xFFFF), (short) (lParam >> 16));
                var clientPt = PointToClient(screenPt);

                var imageLoc = GetImageLocation();

                // Everything right of and below the image's top-left corner counts, padding
                // included. For example, a 200x100 panel, an 8x8 image and padding 6 put that
                // corner at (186, 86).
                if (clientPt.X >= imageLoc.X && clientPt.Y >= imageLoc.Y)
                {
                    m.Result = new System.IntPtr(HTBOTTOMRIGHT);
                    return;
                }
            }

            base.WndProc(ref m);
        }

        private Point GetImageLocation()
        {
            return new Point(Width - GripImage.Width - ImagePadding.Right,
                             Height - GripImage.Height - ImagePadding.Bottom);
        }
    }
}
