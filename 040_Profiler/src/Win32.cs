using System;
using System.Runtime.InteropServices;

    [System.Runtime.InteropServices.GuidAttribute("B1AB3125-0744-4B46-AA7A-8902E36D2E15")]
    internal abstract class LauncherComBase { }

    /// <summary>
    /// Contains helper methods for handling Win32 interop.
    /// </summary>
    internal class WindowFlasher
    {
        #region Nested structures

        /// <summary>
        /// Sequential layout, so the fields are marshalled in this order, matching the FLASHWINFO
        /// structure used by FlashWindowEx.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct FlashWindowInfo
        {
            public UInt32 cbSize;
            public IntPtr hwnd;
            public UInt32 flags;
            public UInt32 count;
            public UInt32 timeout;
        }
        #endregion

        #region Member methods / Imports

        [DllImport("user32.dll")]
        public static extern Int32 FlashWindowEx(ref FlashWindowInfo pwfi);

        /// <summary>
        /// Flashes the specified window (in the Windows UI this is effectively the equivalent of flashing
        /// the task bar entry).
        /// </summary>
        /// <param name="hWnd">The HWND of the window to flash.</param>
        /// <param name="dwFlags">The number of times the window should flash.</param>
        public static void FlashWindow( IntPtr hWnd, int dwFlags )
        {
            FlashWindowInfo flashWindow = new FlashWindowInfo();
            // FlashWindowEx uses cbSize to check the structure size, so it must be the marshalled
            // size.
            flashWindow.cbSize = Convert.ToUInt32( Marshal.SizeOf( flashWindow ) );
            flashWindow.hwnd = hWnd;
            // 3 combines the caption and taskbar flags, and FLASHW_TIMERNOFG is not set, so the
            // flashing stops after count cycles.
            flashWindow.flags = 3; // Flash caption & taskbar icon
            // Despite its name, dwFlags is the flash count. Zero or a negative value falls back to
            // 3.
            flashWindow.count = ( dwFlags > 0 ) ? (uint)dwFlags : 3;
            // A timeout of zero uses the system's default cursor blink rate.
            flashWindow.timeout = 0;
            FlashWindowEx( ref flashWindow );
        }

        /// <summary>
        /// Flashes the specified window (in the Windows UI this is effectively the equivalent of flashing
        /// the task bar entry).
        /// </summary>
        /// <param name="hWnd">The HWND of the window to flash.</param>
        /// <param name="dwFlags">The number of times the window should flash.</param>
        public static void FlashWindow( int hWnd, int dwFlags )
        {
            FlashWindow( new IntPtr( hWnd ), dwFlags );
        }

        /// <summary>
        /// Flashes the specified window (in the Windows UI this is effectively the equivalent of flashing
        /// the task bar entry).
        /// </summary>
        /// <param name="hWnd">The HWND of the window to flash.</param>
        public static void FlashWindow( int hWnd )
        {
            FlashWindow( hWnd, 3 );
        }
        #endregion
    }
