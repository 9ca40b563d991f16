/*
 * Wraps a form's window menu so callers can append or insert items and route clicks to
 * EventHandler delegates. FromForm gets the menu handle, and the constructor picks a starting ID
 * above any custom items already present. Each AppendMenu or InsertMenu call then takes the next
 * ID, adds the item through user32 and records the handler under that ID. The form must forward
 * its messages to HandleWndProc, which looks up the chosen command ID in that table.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ZalriLio.SQLDataGenerator.UI.Common
{
    public class SystemMenu
    {
        /// <summary>
        /// Handle returned by GetSystemMenu; every insert and append targets it.
        /// </summary>
        private readonly IntPtr m_SysMenu;
        /// <summary>
        /// Highest command ID found or issued so far; GetNextID advances it.
        /// </summary>
        private int m_MaxId;
        /// <summary>
        /// Maps each issued command ID to its handler, which may be null, as for separators.
        /// </summary>
        private readonly Dictionary<int, EventHandler> m_MenuEventHandlers = new Dictionary<int, EventHandler>();
        private static class Win32Interop
        {
            public enum WindowMessages
            {
                wmSysCommand = 0x0112 // 274
            }

            [DllImport("USER32", EntryPoint = "GetSystemMenu", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = true)]
            public static extern IntPtr apiGetSystemMenu(IntPtr WindowHandle, int bReset);

            [DllImport("user32.dll", CharSet = CharSet.Auto)]
            public static extern int GetMenuItemCount(IntPtr hMenu);

            [DllImport("user32.dll", CharSet = CharSet.Auto)]
            public static extern int GetMenuItemID(IntPtr hMenu, int nPos);

            [DllImport("USER32", EntryPoint = "AppendMenuW", CharSet = CharSet.Unicode, ExactSpelling = true, SetLastError = true)]
            private static extern int apiAppendMenu(IntPtr MenuHandle, int Flags, int NewID, string Item);

            public static void AppendMenu(IntPtr menuHandle, ItemFlags flags, int newId, string text)
            {
                // A zero result means failure; since the import sets SetLastError,
                // GetLastWin32Error supplies the code wrapped in the exception.
                var result = apiAppendMenu(menuHandle, (int)flags, newId, text);
                if (result == 0)
                    throw new Win32Exception(Marshal.GetLastWin32Error());
            }

            [DllImport("USER32", EntryPoint = "InsertMenuW", CharSet = CharSet.Unicode, ExactSpelling = true, SetLastError = true)]
            private static extern int apiInsertMenu(IntPtr hMenu, int Position, int Flags, int NewId, string Item);

            public static void InsertMenu(IntPtr menuHandle, int position, ItemFlags flags, int newId, string text)
            {
                var result = apiInsertMenu(menuHandle, position, (int)flags, newId, text);
                if (result == 0)
                    throw new Win32Exception(Marshal.GetLastWin32Error());
            }
        }

        /// <summary>
        /// Starts IDs at 0x100 or the highest existing item ID below the standard command range, so new items never reuse an ID
        /// already on the menu.
        /// </summary>
        private SystemMenu(IntPtr menuHandle)
        {
            m_SysMenu = menuHandle;

            //  Calculate the next ID based on the existing ID's used
            //  on the system menu.
            m_MaxId = 0x100;
            var count = Win32Interop.GetMenuItemCount(m_SysMenu);
            for (var i = 0; i < count; i++)
            {
                var id = Win32Interop.GetMenuItemID(m_SysMenu, i);
                // IDs of zero or below and standard commands at 0xF000 and above fail
                // VerifyItemId, so only custom IDs can raise the start.
                if (id > m_MaxId && VerifyItemId(id))
                    m_MaxId = id;
            }
        }

        public static SystemMenu FromForm(Form form)
        {
            if (form == null)
                throw new ArgumentNullException("form");

            // Passing 0 asks for the window's modifiable menu copy; reading form.Handle creates
            // the window handle if it does not exist yet.
            var menuHandle = Win32Interop.apiGetSystemMenu(form.Handle, 0);
            if (menuHandle == IntPtr.Zero)
                throw new NoSystemMenuException();

            return new SystemMenu(menuHandle);
        }

        public static void ResetSystemMenu(Form form)
        {
            if (form == null)
                throw new ArgumentNullException("form");

            // Passing 1 restores the default window menu; the returned handle is not used.
            Win32Interop.apiGetSystemMenu(form.Handle, 1);
        }

        public static bool VerifyItemId(int id)
        {
            return id > 0 && id < 0xF000;
        }

        [Flags]
        public enum ItemFlags
        {
            /// <summary>
            /// Unchecked, String and ByCommand are zero, so they only name defaults; combine the
            /// other flags with bitwise OR.
            /// </summary>
            Unchecked = 0x00000000,
            Checked = 0x00000008,

            Popup = 0x00000010,
            BarBreak = 0x00000020,
            Break = 0x00000040,

            String = 0x00000000,
            Separator = 0x00000800,
            Grayed = 0x00000001,
            Disabled = 0x00000002,

            ByPosition = 0x00000400,
            ByCommand = 0x00000000
        }

        /// <summary>
        /// Call this method from the parent form's WndProc method.
        /// </summary>
        /// <param name="message">The window message to handle.</param>
        public void HandleWndProc(ref Message message)
        {
            if (message.Msg != (int)Win32Interop.WindowMessages.wmSysCommand) return;

            // For WM_SYSCOMMAND, WParam carries the chosen command ID.
            var desiredCommandId = message.WParam.ToInt32();
            EventHandler desiredCommand;
            // IDs this instance did not issue, such as Close or Move, return without action and
            // leave the message unchanged for the form to process.
            if (!m_MenuEventHandlers.TryGetValue(desiredCommandId, out desiredCommand)) return;

            if (desiredCommand != null)
                desiredCommand(this, EventArgs.Empty);
        }

        public void InsertSeparator(int position)
        {
            InsertMenu(position, String.Empty, ItemFlags.Separator | ItemFlags.ByPosition, null);
        }

        public void InsertMenu(int position, string text, EventHandler handler)
        {
            InsertMenu(position, text, ItemFlags.ByPosition, handler);
        }

        /// <summary>
        /// Without ByPosition in flags, Windows reads position as the command ID of an existing
        /// item rather than a zero-based index.
        /// </summary>
        public void InsertMenu(int position, string text, ItemFlags flags, EventHandler handler)
        {
            // The ID is taken before the native call, so a failed insert still uses one up but
            // registers no handler.
            var newId = GetNextID();

            Win32Interop.InsertMenu(m_SysMenu, position, flags, newId, text);
            m_MenuEventHandlers[newId] = handler;
        }

        public void AppendSeparator()
        {
            AppendMenu("", ItemFlags.Separator, null);
        }

        public void AppendMenu(string item, EventHandler handler)
        {
            AppendMenu(item, ItemFlags.Unchecked, handler);
        }

        public void AppendMenu(string item, ItemFlags flags, EventHandler handler)
        {
            var newId = GetNextID();

            Win32Interop.AppendMenu(m_SysMenu, flags, newId, item);
            m_MenuEventHandlers[newId] = handler;
        }

        private int GetNextID()
        {
            // Steps by 100; on a menu with only standard commands the first item gets 0x100 + 100
            // = 356 and the next 456.
            var id = m_MaxId + 100;
            m_MaxId = id;
            return id;
        }
    }

    /// <summary>
    /// Raised by FromForm when GetSystemMenu returns a zero handle.
    /// </summary>
    public class NoSystemMenuException : Exception
    {
    }
}
