/*
 * Finds the screen top of the native window that hosts a popup's content by asking Win32 for that
 * HWND's bounding rectangle. It returns 0 when the child is not hosted in an HwndSource or when
 * the call fails.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using ZalriLio.Win32;
using static ZalriLio.Win32.Winuser;

namespace ZalriLio.Honeycomb.Wpf.Helpers
{
    static class PopupHelpers
    {
        public static int GetTopPosition(Popup popup)
        {
            var hwndSource = PresentationSource.FromVisual(popup.Child) as HwndSource;
            var handle = hwndSource?.Handle;

            Windef.RECT windowRect;
            if (handle.HasValue && User32.GetWindowRect(handle.Value, out windowRect))
                return windowRect.Top;

            return 0;
        }
    }
}
