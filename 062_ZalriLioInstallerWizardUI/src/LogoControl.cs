/*
 * Paints a logo image scaled into its top-left corner at its own aspect ratio, optionally inside a
 * one-pixel sunken border and with a tick icon in the bottom-right corner. When the control is
 * disabled, the image is drawn through a greyscale, mostly transparent colour matrix. Each
 * property setter ignores unchanged values; otherwise it repaints and raises Changed.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace ZalriLio.InstallerWizard.UI
{
    class LogoControl : UserControlEx
    {
        private Image m_Image;
        private ImageAttributes m_Attributes;
        private bool m_ShowTick;
        private bool m_Border;

        /// <summary>
        /// Built once and shared by every instance for disabled painting.
        /// </summary>
        private static readonly ImageAttributes s_DisabledImageAttributes = DisabledImageAttributes;


        public LogoControl()
        {
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
        }


        public static ColorMatrix DisabledColourMatrix
        {
            get
            {
                // The first three rows mix red, green and blue into the same grey using luminance
                // weights 0.3, 0.59 and 0.11, and the fourth row scales alpha to 22 percent.
                var mat = new ColorMatrix(new[] {
                    new[] {.3f, .3f, .3f, 0f, 0f},
                    new[] {.59f, .59f, .59f, 0f, 0f},
                    new[] {.11f, .11f, .11f, 0f, 0f},
                    new[] {0f, 0f, 0f, 0.22f, 0f},
                    new[] {0f, 0f, 0f, 0f, 1f}
                });
                return mat;
            }
        }

        public static ColorMatrix InterpolatedMatrix(ColorMatrix a, ColorMatrix b, float lambda)
        {
            var ret = new ColorMatrix();
            for (int i = 0; i < 5; i++)
            {
                for (int j = 0; j < 5; j++)
                {
                    // A linear blend, element by element: lambda 0 returns a and lambda 1 returns
                    // b.
                    ret[j, i] = a[j, i] * (1 - lambda) + b[j, i] * lambda;
                }
            }
            return ret;
        }

        public static ImageAttributes DisabledImageAttributes
        {
            get
            {
                var imgAttrs = new ImageAttributes();
                imgAttrs.SetColorMatrix(DisabledColourMatrix);
                return imgAttrs;
            }
        }

        /// <summary>
        /// A cross-fade between the pseudo-disabled image from DisabledImageAttributes,
        /// and the identity colour matrix.
        /// </summary>
        public static ImageAttributes DisableTickedImageAttributes
        {
            get
            {
                var imgAttrs = new ImageAttributes();
                // With lambda 0.4 each entry is 60 percent disabled and 40 percent identity, so
                // the alpha scale is 0.22 × 0.6 + 1 × 0.4 = 0.532 and the red diagonal is 0.3 ×
                // 0.6 + 1 × 0.4 = 0.58.
                var interpMatrix = InterpolatedMatrix(DisabledColourMatrix, new ColorMatrix(), 0.4f);
                imgAttrs.SetColorMatrix(interpMatrix);

                return imgAttrs;
            }
        }

        public Image Image
        {
            get { return m_Image; }
            set
            {
                if (m_Image != value)
                {
                    m_Image = value;
                    OnChanged();
                }
            }
        }

        public ImageAttributes Attributes
        {
            get { return m_Attributes; }
            set
            {
                if (m_Attributes != value)
                {
                    m_Attributes = value;
                    OnChanged();
                }
            }
        }

        public bool ShowTick
        {
            get { return m_ShowTick; }
            set
            {
                if (m_ShowTick != value)
                {
                    m_ShowTick = value;
                    OnChanged();
                }
            }
        }

        public bool Border
        {
            get { return m_Border; }
            set
            {
                if (m_Border != value)
                {
                    m_Border = value;
                    OnChanged();
                }
            }
        }

        public event EventHandler Changed;
        protected virtual void OnChanged()
        {
            Invalidate();
            // Copying the delegate to a local keeps the null check and the call on the same
            // handler list.
            EventHandler e = Changed;
            if (e != null) { e(this, EventArgs.Empty); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Set quality
            e.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;

            // Draw border
            Padding borderThickness;
            if (Border)
            {
                borderThickness = new Padding(1);
                Brush darkBrush = SystemBrushes.ControlDark;
                Brush lightBrush = SystemBrushes.ControlLight;
                Brush backBrush = SystemBrushes.Control;

                // The top and left edges are dark and the bottom and right edges light, which
                // gives a sunken look. The top-right and bottom-left corner pixels get the plain
                // control colour.
                e.Graphics.FillRectangle(darkBrush, 0, 0, Width - borderThickness.Right, borderThickness.Top);
                e.Graphics.FillRectangle(darkBrush, 0, 0, borderThickness.Left, Height - borderThickness.Bottom);
                e.Graphics.FillRectangle(backBrush, Width - borderThickness.Right, 0, borderThickness.Right, borderThickness.Top);
                e.Graphics.FillRectangle(backBrush, 0, Height - borderThickness.Bottom, borderThickness.Left, borderThickness.Bottom);
                e.Graphics.FillRectangle(lightBrush, Width - borderThickness.Right, borderThickness.Top, borderThickness.Right, Height - borderThickness.Top);
                e.Graphics.FillRectangle(lightBrush, borderThickness.Left, Height - borderThickness.Bottom, Width - borderThickness.Left, borderThickness.Bottom);
            }
            else
            {
                borderThickness = new Padding(0);
            }

            // Draw logo image
            Rectangle availableRect = PaddingUtils.SubtractPadding(ClientRectangle, borderThickness);
            // The image fills whichever dimension limits it first and is anchored top-left. A
            // 200×100 image (ratio 2) in a 100×100 area gets width min(100, 200) = 100 and height
            // min(100, 50) = 50.
            if (Image != null)
            {
                double ar = (double)Image.Width / (double)Image.Height;
                Rectangle imgRect = new Rectangle(availableRect.Left, availableRect.Top,
                    (int)Math.Min(availableRect.Width, availableRect.Height * ar), (int)Math.Min(availableRect.Height, availableRect.Width / ar));

                if (Enabled)
                {
                    e.Graphics.DrawImage(Image, imgRect);
                }
                else
                {
                    var ia = s_DisabledImageAttributes;
                    // The source rectangle is the whole image in pixels, which this DrawImage
                    // overload needs before it accepts image attributes.
                    e.Graphics.DrawImage(Image, imgRect, 0, 0, Image.Width, Image.Height, GraphicsUnit.Pixel, ia);
                }
            }

            //Draw tick
            if (ShowTick)
            {
                Image tickImg = Resources.Tick16;
                // The tick is drawn at its natural size in the bottom-right corner inside the
                // border.
                Rectangle tickRect = new Rectangle(availableRect.Right - tickImg.Width, availableRect.Bottom - tickImg.Height,
                    tickImg.Width, tickImg.Height);
                e.Graphics.DrawImage(tickImg, tickRect);
            }

            base.OnPaint(e);
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            // Update paints any invalidated area at once instead of waiting for the message queue.
            this.Update();
        }
    }
}
