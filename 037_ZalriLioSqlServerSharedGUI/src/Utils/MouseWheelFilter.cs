using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ZalriLio.SqlServer.SharedGUI
{
    /// <summary>
    /// Sends the mouse wheel to the window under the pointer rather than the one with the focus,
    /// so the DevExpress controls in the tab order scroll when the pointer is over them.
    /// </summary>
    internal class MouseWheelFilter : IMessageFilter
    {
        private const int WM_MOUSEWHEEL = 0x020A;

        [DllImport("user32.dll")]
        private static extern IntPtr WindowFromPoint(Point point);

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        public bool PreFilterMessage(ref Message m)
        {
            if (m.Msg != WM_MOUSEWHEEL)
                return false;
            try
            {
                // lParam holds the pointer's screen position: x in the low word, y in the high.
                var position = new Point((short)(m.LParam.ToInt64() & 0xFFFF), (short)((m.LParam.ToInt64() >> 16) & 0xFFFF));
                var target = WindowFromPoint(position);
                if (target == IntPtr.Zero || target == m.HWnd || Control.FromHandle(target) == null)
                    return false;
                SendMessage(target, m.Msg, m.WParam, m.LParam);
                return true;
            }
            catch (DllNotFoundException)
            {
                // No user32 here (Mono): the focused window keeps the wheel.
                return false;
            }
            catch (EntryPointNotFoundException)
            {
                return false;
            }
        }
    }
}
