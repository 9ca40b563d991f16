/*
 * Custom-painted WinForms control that draws a tab header strip across the top of its padded area,
 * with an optional image and text label centred horizontally in the area and vertically in the
 * region below the header. Each appearance property stores its value and calls Invalidate, so
 * every change is drawn on the next paint. OnPaint builds the whole picture from scratch:
 * background, header strip, image, text and an optional one-pixel border.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ZalriLio.SqlServer.SharedGUI.Controls.ObjectDifferences.Data
{
    public class TableViewTab : Control
    {
        private bool m_Bold;
        private Font m_BoldFont;
        private Color m_BorderColor;
        private Image m_Image;
        private int m_ImageIconPadding;
        private Color m_TabColor;
        private int m_TabHeight;

        public TableViewTab()
        {
            // UserPaint with AllPaintingInWmPaint makes OnPaint draw everything without a separate
            // background erase, DoubleBuffer avoids flicker, and ResizeRedraw is needed because
            // the layout depends on Width and Height.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.DoubleBuffer, true);
        }

        /// <summary>
        /// Gets or sets a value indicating whether to display text in bold
        /// </summary>
        [Category("Appearance"), Browsable(true), Description("Specifies whether the text is displayed in bold")]
        public bool Bold
        {
            get { return m_Bold; }
            set
            {
                m_Bold = value;
                Invalidate();
            }
        }

        [Category("Appearance"), Browsable(true), Description("Specifies the font used to display bold text")]
        public Font BoldFont
        {
            get { return m_BoldFont; }
            set
            {
                m_BoldFont = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the height, in pixels, for the tab header
        /// </summary>
        [Category("Appearance"), Browsable(true), Description("Specifies the height of the tab header")]
        public int TabHeight
        {
            get { return m_TabHeight; }
            set
            {
                m_TabHeight = value;
                Invalidate();
            }
        }

        [Category("Appearance"), Browsable(true),
         Description("Specifies the padding between the icon and the label")]
        public int ImageIconPadding
        {
            get { return m_ImageIconPadding; }
            set
            {
                m_ImageIconPadding = value;
                Invalidate();
            }
        }

        [Category("Appearance"), Browsable(true), Description("Specifies the border color of the tab")]
        public Color BorderColor
        {
            get { return m_BorderColor; }
            set
            {
                m_BorderColor = value;
                Invalidate();
            }
        }

        [Category("Appearance"), Browsable(true), Description("Specifies the color of the tab header")]
        public Color TabColor
        {
            get { return m_TabColor; }
            set
            {
                m_TabColor = value;
                Invalidate();
            }
        }

        public Image Image
        {
            get { return m_Image; }
            set
            {
                m_Image = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Client width minus horizontal padding; nothing clamps it, so padding wider than the
        /// control gives a negative width.
        /// </summary>
        private int PaddedWidth
        {
            get { return Width - Padding.Left - Padding.Right; }
        }

        private int PaddedHeight
        {
            get { return Height - Padding.Top - Padding.Bottom; }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            using (var tabBackgroundBrush = new SolidBrush(TabColor))
            using (var backgroundBrush = new SolidBrush(BackColor))
            using (var fontBrush = new SolidBrush(ForeColor))
            {
                var g = e.Graphics;

                // Used to measure text
                var measureFont = BoldFont ?? Font;

                // Used when drawing text.
                var drawingFont = Bold && BoldFont != null ? BoldFont : Font;

                var window = new Rectangle(Padding.Left, Padding.Top, PaddedWidth, PaddedHeight);

                g.FillRectangle(backgroundBrush, window);

                // Draw the tab's background.
                g.FillRectangle(tabBackgroundBrush, Padding.Left, Padding.Top, PaddedWidth, TabHeight);

                // Make sure the text is not null.
                var text = string.IsNullOrWhiteSpace(Text) ? string.Empty : Text;
                // Measuring with BoldFont whenever it is set, even while Bold is false, keeps the
                // computed width and so the horizontal position the same when Bold is toggled.
                var size = g.MeasureString(text, measureFont);

                // The icon's width plus its gap to the label, or zero with no image, so the gap is
                // only reserved when an image exists.
                int imageWidth = Image == null ? 0 : (int)(Image.Width) + ImageIconPadding;

                var textWidth = imageWidth + (int)size.Width;
                // Centres image and text together as one block, e.g. window left 0 and width 200,
                // a 16 px image with 4 px padding and 80 px text give textWidth 100 and left 50.
                var left = window.Left + (window.Width - textWidth) / 2;

                // Draw the image if available
                if (Image != null)
                {
                    // Centres the image between the bottom of the header strip and the bottom of
                    // the window, e.g. top 0, TabHeight 20, height 100 and image height 16 give
                    // imageTop 52, whose midpoint 60 is halfway between 20 and 100.
                    var imageTop = window.Top + (TabHeight + window.Height - (int)Image.Height) / 2;
                    g.DrawImage(Image, new Rectangle(left, imageTop, (int)(Image.Width), (int)Image.Height));
                }

                // Same centring as the image, but based on Font.Height rather than the height of
                // drawingFont.
                var top = window.Top + (TabHeight + window.Height - Font.Height) / 2;
                // Text starts after the image and its padding, or at left when there is no image.
                var textLeft = left + imageWidth;

                // Paint the text.
                var smoothingMode = g.SmoothingMode;
                g.SmoothingMode = SmoothingMode.AntiAlias;

                g.DrawString(text, drawingFont, fontBrush, textLeft, top);

                // Restores the caller's smoothing mode so anti-aliasing is only applied to the
                // text.
                g.SmoothingMode = smoothingMode;

                // A Transparent BorderColor turns the border off.
                if (BorderColor != Color.Transparent)
                {
                    using (var borderPen = new Pen(BorderColor))
                    {
                        // The border surrounds the full client rectangle, ignoring Padding; width
                        // and height are reduced by one because a one-pixel pen draws the right
                        // and bottom edges one pixel outside the rectangle.
                        g.DrawRectangle(borderPen,
                            new Rectangle(ClientRectangle.X, ClientRectangle.Y, ClientRectangle.Width - 1,
                                ClientRectangle.Height - 1));
                    }
                }
            }
        }
    }
}
