/*
 * Reads screen DPI values on Windows: one system-wide value from a Graphics object, and three
 * per-monitor kinds through the native GetDpiForMonitor call. The three public per-screen methods
 * all go through GetDpi. GetDpi finds the monitor handle for a Screen and returns an anonymous
 * object with x and y, or null when the value cannot be read. Whether Shcore.dll can be loaded is
 * checked once per process and cached.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ZalriLio.Usage.Client.Payload.SessionStarted.DotNetFramework
{
    /// <summary>
    /// Methods to retrieve the different DPI for each screen because of the limited .NET Framework APIs retrieving "the" DPI without <see cref="Control"/>'s.
    /// </summary>
    internal static class MonitorDpiInfoHelper
    {
        /// <summary>
        /// Evaluated only on first use. A zero handle from LoadLibrary means the library is
        /// unavailable, and GetDpi then returns null without touching the Shcore import.
        /// </summary>
        private static readonly Lazy<bool> s_SystemHasShcore = new Lazy<bool>(() => LoadLibrary("Shcore.dll") != IntPtr.Zero);

        public static object GetBasicDpi()
        {
            // The zero window handle gives a Graphics for the whole screen. DpiX and DpiY are
            // floats truncated to int, e.g. 96.0 becomes 96.
            using (var graphics = Graphics.FromHwnd(IntPtr.Zero))
            {
                return new
                {
                    x = (int)graphics.DpiX,
                    y = (int)graphics.DpiY
                };
            }
        }

        public static object GetAngularDpi(Screen screen)
        {
            return GetDpi(screen, MonitorDpiType.MDT_ANGULAR_DPI);
        }

        public static object GetEffectiveDpi(Screen screen)
        {
            return GetDpi(screen, MonitorDpiType.MDT_EFFECTIVE_DPI);
        }

        public static object GetRawDpi(Screen screen)
        {
            return GetDpi(screen, MonitorDpiType.MDT_RAW_DPI);
        }

        private static object GetDpi(Screen screen, MonitorDpiType dpiType)
        {
            if (!s_SystemHasShcore.Value)
            {
                return null;
            }

            try
            {
                var handle = GetMonitorHandle(screen);

                // GetDpiForMonitor returns an HRESULT where 0 means success; any other result, or
                // a zero monitor handle, falls through to null.
                if (handle != IntPtr.Zero &&
                    GetDpiForMonitor(handle, (int)dpiType, out var dpiX, out var dpiY) == 0)
                {
                    return new { x = dpiX, y = dpiY };
                }
            }
            catch (EntryPointNotFoundException)
            {
            }
            catch (ArgumentException)
            {
            }

            return null;
        }

        private static IntPtr GetMonitorHandle(Screen screen)
        {
            // The point one pixel inside the top-left corner lies on this screen, e.g. bounds at
            // (1920,0) give (1921,1). If it does not, MONITOR_DEFAULTTONEAREST returns the closest
            // monitor instead of zero.
            return MonitorFromPoint(new Point(screen.Bounds.Left + 1, screen.Bounds.Top + 1), MONITOR_DEFAULTTONEAREST);
        }

        private const int MONITOR_DEFAULTTONEAREST = 2;

        /// <summary>
        /// Values are cast to int and passed straight to GetDpiForMonitor, so they must match the
        /// native enumeration values.
        /// </summary>
        private enum MonitorDpiType
        {
            MDT_EFFECTIVE_DPI = 0,
            MDT_ANGULAR_DPI = 1,
            MDT_RAW_DPI = 2
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern IntPtr LoadLibrary(string lpFileName);

        [DllImport("user32.dll")]
        private static extern IntPtr MonitorFromPoint([In] Point pt, uint dwFlags);

        [DllImport("Shcore.dll")]
        private static extern int GetDpiForMonitor([In] IntPtr hmonitor, [In] int dpiType, [Out] out int dpiX, [Out] out int dpiY);
    }
}
