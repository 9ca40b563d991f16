/*
 * Shows a WPF window as a dialog, parented by default to a zero handle.
 */
using System;
using System.Windows;

namespace ZalriLio.SqlServer.SharedGUI.Services
{
    public interface IWindowLauncherService
    {
        bool? ShowDialog(Window window, IntPtr hwndParent = new IntPtr());
    }
}
