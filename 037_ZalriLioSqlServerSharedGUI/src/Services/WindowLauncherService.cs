using System;
using System.Windows;
using System.Windows.Interop;

namespace ZalriLio.SqlServer.SharedGUI.Services
{
    /// <summary>Shows a window modally, owned by a native window when one is given.</summary>
    public class WindowLauncherService : IWindowLauncherService
    {
        public bool? ShowDialog(Window window, IntPtr hwndParent = new IntPtr())
        {
            if (hwndParent != IntPtr.Zero)
                new WindowInteropHelper(window).Owner = hwndParent;
            return window.ShowDialog();
        }
    }
}
