/*
 * Abstract base for help content that is ready to show: title and size are fixed at construction,
 * and each subclass writes its own content into a RichTextBox through Display.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.Shared.Controls.InteractiveHelp
{
    abstract class FormattedHelp
    {
        private readonly string m_Title;
        private readonly Size m_Size;

        protected FormattedHelp(string title, Size size)
        {
            m_Title = title;
            m_Size = size;
        }

        public string Title
        {
            get { return m_Title; }
        }

        public Size Size
        {
            get { return m_Size; }
        }

        internal abstract void Display(RichTextBox richTextBox);
    }
}
