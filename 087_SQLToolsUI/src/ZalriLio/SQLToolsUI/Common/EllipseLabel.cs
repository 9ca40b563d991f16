/*
 * Label that draws its own text on a single line with a chosen trimming style. It records whether
 * the text is wider than the control width, or than TrimWidth when that is nonzero. Both text
 * changes and painting refresh that flag, which TextTruncated exposes. Static helpers turn a
 * ContentAlignment into the horizontal and vertical StringAlignment of a StringFormat.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.SQLToolsUI.Common
{
    public sealed class EllipseLabel : Label
    {
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Each mask ORs the three alignments of one column or row, so a bitwise AND with any
        /// single ContentAlignment value tests membership.
        /// </summary>
        public static ContentAlignment anyRight = ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight;
        public static ContentAlignment anyBottom = ContentAlignment.BottomLeft | ContentAlignment.BottomCenter | ContentAlignment.BottomRight;
        public static ContentAlignment anyCenter = ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter;
        public static ContentAlignment anyMiddle = ContentAlignment.MiddleLeft | ContentAlignment.MiddleCenter | ContentAlignment.MiddleRight;

        private StringTrimming m_Trimming = StringTrimming.EllipsisCharacter;

        private int m_TrimWidth;
        private bool m_TextTruncated;

        public EllipseLabel() : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Right is tested before centre, and anything else is Near. For example, MiddleCenter
        /// gives Center, and BottomLeft gives Near here and Far vertically.
        /// </summary>
        internal static StringAlignment ToHorizontalAlignment(ContentAlignment textAlignment)
        {
            if ((textAlignment & anyRight) != 0)
                return StringAlignment.Far;
            if ((textAlignment & anyCenter) != 0)
                return StringAlignment.Center;
            return StringAlignment.Near;
        }

        internal static StringAlignment ToVerticalAlignment(ContentAlignment textAlignment)
        {
            if ((textAlignment & anyBottom) != 0)
                return StringAlignment.Far;
            if ((textAlignment & anyMiddle) != 0)
                return StringAlignment.Center;
            return StringAlignment.Near;
        }

        internal static StringFormat ToStringFormat(ContentAlignment textAlign)
        {
            return new StringFormat
            {
                Alignment = ToHorizontalAlignment(textAlign),
                LineAlignment = ToVerticalAlignment(textAlign)
            };
        }

        #region Designer

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.TextChanged += new System.EventHandler(this.OnTextChanged);
        }
        #endregion

        #endregion
        #region Additional functionality
        [DefaultValue(StringTrimming.EllipsisCharacter)]
        public StringTrimming Trimming
        {
            get { return m_Trimming; }
            set { m_Trimming = value; }
        }

        /// <summary>
        /// Zero means use the control width. Any other value replaces the width both in the
        /// truncation test and in the drawing rectangle.
        /// </summary>
        [DefaultValue(0)]
        public int TrimWidth
        {
            get { return m_TrimWidth; }
            set { m_TrimWidth = value; }
        }

        /// <summary>
        /// NoWrap keeps the text on one line, so Trimming cuts it at the right edge. The truncation
        /// test uses the full width, but drawing subtracts padding. For example, TrimWidth 100 with
        /// left and right padding of 2 draws into 96.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            StringFormat sf = ToStringFormat(TextAlign);
            sf.Trimming = m_Trimming;
            sf.FormatFlags = StringFormatFlags.NoWrap;

            float textWidth = e.Graphics.MeasureString(Text, Font).Width;
            m_TextTruncated = textWidth > (m_TrimWidth == 0 ? Width : m_TrimWidth);

            Brush brush = new SolidBrush(ForeColor);

            try
            {
                Rectangle crect = ClientRectangle;
                Rectangle rect = new Rectangle(
                    crect.Left + Padding.Left,
                    ClientRectangle.Top + Padding.Top,
                    (m_TrimWidth == 0 ? ClientRectangle.Width : m_TrimWidth) - (Padding.Left + Padding.Right),
                    ClientRectangle.Height - (Padding.Top + Padding.Bottom));

                e.Graphics.DrawString(Text, Font, brush, rect, sf);
            }
            finally
            {
                if (brush != null)
                    brush.Dispose();
            }
            sf.Dispose();
        }

        /// <summary>
        /// Updates the flag as soon as the text changes, without waiting for a paint. A resize or a
        /// TrimWidth change alone is reflected only after the next paint.
        /// </summary>
        private void OnTextChanged(object sender, EventArgs eventArgs)
        {
            using (Graphics graphics = CreateGraphics())
            {
                float textWidth = graphics.MeasureString(Text, Font).Width;
                m_TextTruncated = textWidth > (m_TrimWidth == 0 ? Width : m_TrimWidth);
            }
        }

        /// <summary>
        /// Holds the result of the last text change or paint, whichever ran most recently.
        /// </summary>
        public bool TextTruncated
        {
            get { return m_TextTruncated; }
        }

        #endregion
    }
}
