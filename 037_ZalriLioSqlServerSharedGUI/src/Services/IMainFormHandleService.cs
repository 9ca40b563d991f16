/*
 * Exposes the main window's native handle and the window that dialogs are parented to.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using ZalriLio.Compare.CommonUI.Shared;

namespace ZalriLio.SqlServer.SharedGUI.Services
{
    public interface IMainFormHandleService
    {
        IntPtr Handle { get; }

        IWin32Window DialogParent { get; }

    }
}
