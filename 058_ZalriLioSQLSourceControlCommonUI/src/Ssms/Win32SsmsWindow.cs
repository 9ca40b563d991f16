/*
 * Exposes the host application's main window handle as an IWin32Window, so it can be passed
 * wherever WinForms needs an owner window. The handle is read from DTE2.MainWindow.HWnd each time
 * it is accessed.
 */
using EnvDTE80;
using ZalriLio.SQLSourceControl.Logging;
using System;
using System.Windows.Forms;

namespace ZalriLio.SQLSourceControl.CommonUI.Ssms
{
    public sealed class Win32SsmsWindow : IWin32Window
    {
        private static readonly ILogger s_Logger = LogManager.GetLogger<Win32SsmsWindow>();
        private readonly DTE2 m_Dte2;

        public Win32SsmsWindow(DTE2 dte2)
        {
            m_Dte2 = dte2;
        }

        public IntPtr Handle
        {
            get
            {
                if (m_Dte2 == null)
                {
                    s_Logger.Error("Attempted to get SSMS window handle before setting m_Dte2");
                }

                var val = m_Dte2.MainWindow.HWnd;
                // A zero handle is still returned after logging, so callers get IntPtr.Zero rather
                // than an exception.
                if (val == IntPtr.Zero)
                {
                    s_Logger.Error("SSMS says its HWnd is zero, expect odd ui results");
                }
                return val;
            }
        }
    }
}
