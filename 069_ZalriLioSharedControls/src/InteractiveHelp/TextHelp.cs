/*
 * Plain-text help content. Display sets the text and applies Font only when it is not null, so a
 * null font leaves the RichTextBox's current font in place.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.Shared.Controls.InteractiveHelp
{
    class TextHelp : FormattedHelp
    {
        private readonly string m_Text;
        private Font m_Font;

        public TextHelp(string text, string title, Size size, Font font) : base(title,size)
        {
            Font = font;
            m_Text = text;
        }

        public Font Font
        {
            get { return m_Font; }
            set { m_Font = value; }
        }

        internal override void Display(RichTextBox richTextBox)
        {
            richTextBox.Text = m_Text;
            if(m_Font != null)
                richTextBox.Font = m_Font;
        }
    }
}
