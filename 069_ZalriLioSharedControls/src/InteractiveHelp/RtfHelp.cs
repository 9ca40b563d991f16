/*
 * Help content already in RTF, with a title and size supplied by the caller. Display replaces the
 * RichTextBox's whole content with that RTF.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.Shared.Controls.InteractiveHelp
{
    class RtfHelp : FormattedHelp
    {
        private readonly string m_Rtf;

        public RtfHelp(string rtf, string title, Size size)
            : base(title, size)
        {
            m_Rtf = rtf;
        }

        internal override void Display(RichTextBox richTextBox)
        {
            richTextBox.Rtf = m_Rtf;
        }
    }
}
