/*
 * A read-only RichTextBox that cannot take focus as a selectable control. It answers
 * WM_MOUSEACTIVATE with MA_NOACTIVATE so a click does not activate its window, and passes every
 * other message to the base handler.
 */
using System.Windows.Forms;
using ZalriLio.SQLPrompt.CommonUI.Utils;

namespace ZalriLio.SQLPrompt.CommonUI.Controls
{
    internal class UnfocusableRichTextBox : RichTextBox
    {
        public UnfocusableRichTextBox()
        {
            SetStyle(ControlStyles.Selectable, false);
            ReadOnly = true;
            Cursor = Cursors.Default;
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == Win32Constants.WM_MOUSEACTIVATE)
            {
                m.Result = new System.IntPtr(Win32Constants.MA_NOACTIVATE);
                return;
            }
            base.WndProc(ref m);
        }
    }
}
