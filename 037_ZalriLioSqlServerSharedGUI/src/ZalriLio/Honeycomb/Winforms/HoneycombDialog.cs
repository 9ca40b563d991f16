using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Honeycomb.Winforms.Drawing;

namespace ZalriLio.Honeycomb.Winforms
{
    /// <summary>
    /// A fixed-size dialog in the Honeycomb look: white, centred on its owner, out of the task bar,
    /// with the product's image drawn in its top right corner.
    /// </summary>
    public class HoneycombDialog : Form
    {
        private Image m_ProductImage;

        public HoneycombDialog()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            BackColor = HoneycombColors.White;
            Font = HoneycombFonts.NormalFont;
        }

        public Image ProductImage
        {
            get { return m_ProductImage; }
            set
            {
                m_ProductImage = value;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (m_ProductImage != null)
                e.Graphics.DrawImage(m_ProductImage, ClientSize.Width - m_ProductImage.Width - 12, 12, m_ProductImage.Width, m_ProductImage.Height);
        }
    }
}
