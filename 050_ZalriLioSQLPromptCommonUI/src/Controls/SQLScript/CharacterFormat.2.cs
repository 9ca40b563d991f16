/*
 * A value type that pairs a character start position with foreground and background colours and a
 * bold flag. The colours and the bold flag are fixed at construction, and only Start can change
 * later. Being a struct, changing Start on a copy leaves the original unchanged.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.SQLPrompt.CommonUI.Controls.SQLScript
{
    public struct CharacterFormat
    {
        private int _start;
        public readonly Color ForeColor;
        public readonly Color BackColor;
        public readonly bool Bold;

        public CharacterFormat(int start, Color foreColor, Color backColor)
            : this(start, foreColor, backColor, false)
        {
        }

        public CharacterFormat(int start, Color foreColor, Color backColor, bool bold)
        {
            _start = start;
            ForeColor = foreColor;
            BackColor = backColor;
            Bold = bold;
        }

        public int Start
        {
            get => _start;
            set => _start = value;
        }
    }
}
