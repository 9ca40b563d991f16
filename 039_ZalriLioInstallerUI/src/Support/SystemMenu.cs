/*
 * Takes over a WPF window's system menu. The constructor fetches the menu, deletes the standard
 * commands not requested and hooks the window's message procedure. AppendItem adds custom entries,
 * each with a command id from 1000 upward and a stored action. Show pops the menu at the window's
 * top-left corner and posts the chosen id back as WM_SYSCOMMAND, where WndProc runs the matching
 * custom action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using ZalriLio.Win32;

namespace ZalriLio.Installer.UI.Support
{
    /// <summary>
    /// Wraps one of six standard system-command ids. Default struct equality compares Value, so
    /// separately created instances of one command are equal, which Except in ConfigureSystemMenu
    /// relies on.
    /// </summary>
    public struct SystemMenuItem
    {
        private SystemMenuItem(Winuser.SC value)
        {
            Value = (uint) value;
        }

        public uint Value { get; }

        public static SystemMenuItem Size => new SystemMenuItem(Winuser.SC.SIZE);
        public static SystemMenuItem Move => new SystemMenuItem(Winuser.SC.MOVE);
        public static SystemMenuItem Minimize => new SystemMenuItem(Winuser.SC.MINIMIZE);
        public static SystemMenuItem Maximize => new SystemMenuItem(Winuser.SC.MAXIMIZE);
        public static SystemMenuItem Close => new SystemMenuItem(Winuser.SC.CLOSE);
        public static SystemMenuItem Restore => new SystemMenuItem(Winuser.SC.RESTORE);

        public static IList<SystemMenuItem> All => new List<SystemMenuItem>
        {
            Size,
            Move,
            Minimize,
            Maximize,
            Close,
            Restore
        };
    }

    class SystemMenu
    {
        [DllImport("user32.dll")]
        private static extern bool DeleteMenu(IntPtr hMenu, uint uPosition, uint uFlags);

        [DllImport("user32.dll")]
        private static extern bool AppendMenu(IntPtr hMenu, uint uFlags, uint uIDNewItem, string lpNewItem);

        private readonly Action nullAction = () => { };

        /// <summary>
        /// CheckMarkOnItem is a uFlags value for AppendItem equal to the Win32 MF_CHECKED bit.
        /// </summary>
        private const uint MF_SEPARATOR = 0x00000800;
        public const uint CheckMarkOnItem = 0x00000008;

        /// <summary>
        /// Held per instance, so each window keeps its own ids and actions; the constructor
        /// clears it before any items are added.
        /// </summary>
        private readonly Dictionary<uint, Action> s_MenuActions = new Dictionary<uint, Action>();

        private readonly IntPtr m_ParentWindowHandle;
        private readonly IntPtr m_SystemMenu;

        public SystemMenu(IntPtr parentWindowHandle, IEnumerable<SystemMenuItem> items)
        {
            m_ParentWindowHandle = parentWindowHandle;
            // Passing false returns the menu for editing rather than resetting it to the default.
            m_SystemMenu = User32.GetSystemMenu(m_ParentWindowHandle, false);

            ConfigureSystemMenu(items);

            // If the handle has no WPF HwndSource, no hook is added and custom items never run
            // their actions.
            HwndSource.FromHwnd(m_ParentWindowHandle)?.AddHook(WndProc);
        }

        public void AppendItem(string text, Action action, uint uFlags)
        {
            // The first custom item is preceded by a separator that takes id 1000 with a no-op
            // action, so the first item gets 1001 and the next 1002.
            if (s_MenuActions.Count == 0)
            {
                AppendSeparator();
            }

            // Ids follow the dictionary count, which shrinks only during construction, so each id
            // is unique.
            var id = 1000u + (uint)s_MenuActions.Count;
            AppendMenu(m_SystemMenu, uFlags, id, text);
            s_MenuActions.Add(id, action);
        }

        public void AppendItem(string text, Action action)
        {
            AppendItem(text, action, 0);
        }    

        public void AppendSeparator()
        {
            var id = 1000u + (uint)s_MenuActions.Count;
            AppendMenu(m_SystemMenu, MF_SEPARATOR, id, "");
            s_MenuActions.Add(id, nullAction);
        }

        public void Show()
        {
            User32.GetWindowRect(m_ParentWindowHandle, out var position);
            // RETURNCMD makes the call return the chosen command id instead of sending it, and
            // zero means the menu was dismissed.
            var id = User32.TrackPopupMenuEx(m_SystemMenu, Winuser.TPM.RETURNCMD, position.Left, position.Top, m_ParentWindowHandle, IntPtr.Zero);

            if (id != IntPtr.Zero)
            {
                User32.PostMessage(m_ParentWindowHandle, Winuser.WM.SYSCOMMAND, id, IntPtr.Zero);
            }
        }

        private void ConfigureSystemMenu(IEnumerable<SystemMenuItem> items)
        {
            var toDelete = SystemMenuItem.All.Except(items);
            foreach (var item in toDelete)
            {
                // Flag 0 is MF_BYCOMMAND, so Value is read as a command id, not a position.
                DeleteMenu(m_SystemMenu, item.Value, 0);
            }

            foreach (var menuActionId in s_MenuActions.Keys.ToList())
            {
                DeleteMenu(m_SystemMenu, menuActionId, 0);
                s_MenuActions.Remove(menuActionId);
            }
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam, ref bool handled)
        {
            // Setting handled keeps the default procedure from opening its own menu as well.
            if (msg == (int) Winuser.WM.SYSCOMMAND && wparam == (IntPtr) (int) Winuser.SC.KEYMENU)
            {
                handled = true;
                Show();
            }
            else if (msg == (int) Winuser.WM.SYSCOMMAND && s_MenuActions.ContainsKey((uint)(int)wparam))
            {
                // Standard command ids are not in the dictionary, so they pass through unhandled
                // to default processing.
                handled = true;
                s_MenuActions[(uint)(int)wparam]();
            }

            return IntPtr.Zero;
        }
    }
}
