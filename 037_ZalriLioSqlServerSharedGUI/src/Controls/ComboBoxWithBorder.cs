using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.SqlServer.SharedGUI.Controls
{
    /// <summary>
    /// A combo box that draws a border of its own colour and style round itself after each paint.
    /// </summary>
    public class ComboBoxWithBorder : ComboBox
    {
        private const int WM_PAINT = 0x000F;

        private Color m_BorderColor = Color.Black;
        private ButtonBorderStyle m_BorderStyle = ButtonBorderStyle.Solid;

        public Color BorderColor
        {
            get { return m_BorderColor; }
            set { m_BorderColor = value; Invalidate(); }
        }

        public ButtonBorderStyle BorderStyle
        {
            get { return m_BorderStyle; }
            set { m_BorderStyle = value; Invalidate(); }
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if (m.Msg == WM_PAINT)
            {
                using (var graphics = Graphics.FromHwnd(Handle))
                {
                    ControlPaint.DrawBorder(graphics, ClientRectangle, m_BorderColor, m_BorderStyle);
                }
            }
        }
    }
}
