/*
 * Shows a busy indicator: a square spinner image with an optional word-wrapped caption centred
 * beneath it, redrawn on every paint. The animation comes from a Spinner object, which receives
 * this control, the Graphics and a target rectangle. With no Spinner, when Spin is false, or in
 * the designer, a still image is drawn instead. When CoverControl is set, this widget takes that
 * control's place and hides it while spinning, then hides itself and shows it again once Spin is
 * false. Setting Spin or CoverControl, and every layout pass, re-run that swap.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace ZalriLio.Shared.Controls.Spinner
{
    [ToolboxBitmap(typeof(SpinnyWidget), "SpinnyWidget.png")]
    public partial class SpinnyWidget : UserControl
    {
        /// <summary>
        /// While spinning, this widget copies this control's location, size, anchor and dock and
        /// hides it; when spinning stops, this control is made visible again.
        /// </summary>
        private Control m_CoverControl;
        private Spinner m_SpinnerDrawer;
        private string m_SpinText = "";
        private bool m_Spin = true;
        private int m_MaxSpinnerDimension = 32;
        /// <summary>
        /// Divisor applied to the free vertical space above the spinner. At 2 the spinner and
        /// caption are centred together; larger values move them towards the top.
        /// </summary>
        private int m_FractionalPosition = 2;

        public SpinnyWidget()
        {
            InitializeComponent();
            // The spinner repaints often, so double buffering keeps it from flickering.
            DoubleBuffered = true;
        }

        [Category("Appearance")]
        [DefaultValue(true)]
        [Description("Set to true in order to spin, false to stop spinning.")]
        public bool Spin
        {
            get { return m_Spin; }
            set
            {
                m_Spin = value;
                // The Spinner is told to stop only when spinning is turned off. Turning it back on
                // just repaints, and the next paint calls DrawSpinner again.
                if (!m_Spin && m_SpinnerDrawer != null)
                {
                    m_SpinnerDrawer.StopSpinning(this);
                }
                MaybeCoverControl();
                Invalidate();
            }
        }

        [Category("Appearance")]
        [DefaultValue(null)]
        [Description("Control over which the spin control is placed when spinning.")]
        public Control CoverControl
        {
            get { return m_CoverControl; }
            set
            {
                m_CoverControl = value;
                MaybeCoverControl();
            }
        }

        [Category("Appearance")]
        [DefaultValue("")]
        [Description("This text is displayed below the spinner, center aligned.")]
        public string SpinText
        {
            get { return m_SpinText; }
            set
            {
                m_SpinText = value;
                Invalidate();
            }
        }

        [Category("Appearance")]
        [DefaultValue(null)]
        [Description("This is the spinner required to spin that sends invalidate messages to the " +
                     "control, without this it won't spin.")]
        public Spinner SpinnerDrawer
        {
            get { return m_SpinnerDrawer; }
            set
            {
                m_SpinnerDrawer = value;
            }
        }

        [DefaultValue(32)]
        [Category("Appearance")]
        [Description("This sets the maximum size at which the spinner image will be drawn, even if there is space for a bigger one.")]
        public int MaxSpinnerDimension
        {
            get { return m_MaxSpinnerDimension; }
            set
            {
                m_MaxSpinnerDimension = value;
                Invalidate();
            }
        }

        [DefaultValue(2)]
        [Category("Appearance")]
        [Description("This sets the fraction of the form (measured from the top) to leave before beginning to draw the spinner")]
        public int FractionalPositionOfSpinner
        {
            get { return m_FractionalPosition; }
            set
            {
                m_FractionalPosition = value;
            }
        }

        private void SpinnyWidget_Paint(object sender, PaintEventArgs e)
        {
            var contentWidth = Width - Padding.Horizontal;
            var contentHeight = Height - Padding.Vertical;

            // The spinner is the largest square that fits the padded area, capped at
            // MaxSpinnerDimension. For example, 200x60 with the default cap gives 32, and 20x60
            // gives 20.
            var spinnerDimension = Math.Min(Math.Min(contentHeight, contentWidth), MaxSpinnerDimension);
            
            Size spinTextSize;
            // The caption may wrap across the full content width but is limited to half the
            // content height, so it always leaves room for the spinner.
            if (!string.IsNullOrEmpty(SpinText))
                spinTextSize = TextRenderer.MeasureText(SpinText, Font, new Size(contentWidth, contentHeight / 2), TextFormatFlags.HorizontalCenter | TextFormatFlags.WordBreak);
            else
                spinTextSize = new Size(0, 0);

            // Integer division places the spinner and caption as one block. For example, with
            // height 100, a 32px spinner and a 20px caption at fraction 2, the top is 50-16-10 =
            // 24, so the block spans rows 24 to 76.
            var spinnerRectangle = new Rectangle(contentWidth / 2 - spinnerDimension / 2 + Padding.Left, contentHeight / m_FractionalPosition - spinnerDimension / m_FractionalPosition - spinTextSize.Height / m_FractionalPosition + Padding.Top, spinnerDimension, spinnerDimension);
            if (m_SpinnerDrawer != null && m_Spin && !DesignMode)
            {
                m_SpinnerDrawer.DrawSpinner(this, e.Graphics, spinnerRectangle);
            }
            else
            {
                // When no Spinner is set, the image drawn here is disposed straight after use. A
                // Spinner's StoppedImage is left undisposed.
                var img = (m_SpinnerDrawer == null) ? SpinnerImages.Spinner0 : m_SpinnerDrawer.StoppedImage;
                e.Graphics.DrawImage(img, spinnerRectangle);
                if (m_SpinnerDrawer == null)
                    img.Dispose();
            }

            if (!string.IsNullOrEmpty(SpinText))
            {
                // The caption rectangle starts at the spinner's bottom edge and is centred
                // horizontally on its measured width.
                var textRect = new Rectangle(contentWidth / 2 - spinTextSize.Width / 2 + Padding.Left, spinnerRectangle.Bottom, spinTextSize.Width, spinTextSize.Height);
                TextRenderer.DrawText(e.Graphics, SpinText, Font, textRect, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.WordBreak);
            }
        }

        private void SpinnyWidget_Layout(object sender, LayoutEventArgs e)
        {
            // Each layout pass copies the covered control's bounds again, so the widget follows it
            // when the parent resizes.
            MaybeCoverControl();
            Invalidate();
        }

        private void MaybeCoverControl()
        {
            if (m_CoverControl != null && !DesignMode)
            {
                if (m_Spin)
                {
                    Location = m_CoverControl.Location;
                    Size = m_CoverControl.Size;
                    Anchor = m_CoverControl.Anchor;
                    Dock = m_CoverControl.Dock;
                    // The widget is brought to the front so it draws over sibling controls in the
                    // same parent.
                    BringToFront();
                    m_CoverControl.Visible = false;
                    Visible = true;
                }
                else
                {
                    // The widget hides itself before this control is shown again, so the two are
                    // never both visible.
                    Visible = false;
                    m_CoverControl.Visible = true;
                }
            }
        }
    }
}
