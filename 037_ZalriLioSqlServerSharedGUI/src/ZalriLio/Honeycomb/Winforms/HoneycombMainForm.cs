using System;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Honeycomb.Switcher;
using ZalriLio.Honeycomb.Winforms.Drawing;

namespace ZalriLio.Honeycomb.Winforms
{
    /// <summary>
    /// A main window in the Honeycomb look: a dark band above the form's top padding holds the
    /// product image and MenuPanel, where the form puts its menu. The window title is the open
    /// project's title, if any, then the product's, as in "a.scp - Product".
    /// </summary>
    public class HoneycombMainForm : Form
    {
        private string m_ProductTitle;
        private string m_ProjectTitle;

        public HoneycombMainForm()
        {
            MenuPanel = new Panel { BackColor = HoneycombColors.Gray7 };
            Controls.Add(MenuPanel);
        }

        public Panel MenuPanel { get; }

        public Image ProductImage { get; set; }

        public Func<ShowSwitcherDelegate> SwitcherConstructor { get; set; }

        public string ProductTitle
        {
            get { return m_ProductTitle; }
            set
            {
                m_ProductTitle = value;
                UpdateTitle();
            }
        }

        public string ProjectTitle
        {
            get { return m_ProjectTitle; }
            set
            {
                m_ProjectTitle = value;
                UpdateTitle();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.FillRectangle(HoneycombBrushes.Gray7, 0, 0, ClientSize.Width, Padding.Top);
            if (ProductImage != null)
                e.Graphics.DrawImage(ProductImage, 8, (Padding.Top - ProductImage.Height) / 2, ProductImage.Width, ProductImage.Height);
        }

        private void UpdateTitle()
        {
            Text = string.IsNullOrEmpty(m_ProjectTitle) ? m_ProductTitle : m_ProjectTitle + " - " + m_ProductTitle;
        }
    }
}
