/*
 * A TextBox that answers the erase-background message itself with a zero result and does not pass
 * it to the base handler; every other message goes through normally.
 */
using System;
using System.Windows.Forms;

namespace ZalriLio.SQLDataGenerator.Generators.Utilities
{
    class TextBoxEx : TextBox
    {
        private static class Win32Interop
        {
            public enum WindowMessages
            {
                WM_PAINT = 0x0F,
                WM_ERASEBKGND = 0x14
            }
        }
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == (int)Win32Interop.WindowMessages.WM_ERASEBKGND)
            {
                m.Result = IntPtr.Zero;
                return;
            }
            base.WndProc(ref m);
        } 
    }
}
