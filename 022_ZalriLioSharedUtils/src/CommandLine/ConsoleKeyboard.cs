/*
 * Puts the console's standard input into raw mode for the object's lifetime and checks it for an
 * Escape or Ctrl+C keypress without consuming input. The constructor saves the current input mode
 * and clears every mode flag. Dispose writes the saved mode back, so the instance must be disposed
 * to give the console back its line editing and echo. In between, HasEscapeOrCtrlCBeenHit peeks at
 * pending input events and discards them when none of them match.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace ZalriLio.Shared.Utils.CommandLine {
    [StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey = "0x00240000048000009400000006020000002400005253413100040000010001008FC10F454406BF85568F958675567383EB344EF516BEC3937AAD9239B15EDF1EB663E2501CE211AB47FB6C26554697B487E8CDA6B2D662B42146417D62AA9C74C4719BC5910DB2659584ADC4F07F0687744B038085B76CC6336A7108738CCFD0AABE44760EC94C8DFD29009FC2DEF78455CE1920A2A5696D108734386CE04AD9")]
    internal class ConsoleKeyboard : DisposableBase
    {
        [DllImport("kernel32", SetLastError = true)]
        static extern IntPtr GetStdHandle(IntPtr whichHandle);

        /// <summary>
        /// -10 is the Win32 identifier for the standard input handle, passed to GetStdHandle.
        /// </summary>
        static readonly IntPtr STD_INPUT_HANDLE = new IntPtr(-10);

        [DllImport("kernel32", SetLastError = true)]
        static extern bool GetConsoleMode(IntPtr handle, out uint mode);

        [Flags()]
        public enum ConsoleInputMode : int
        {
            Raw = 0,
            ProcessedInput = 0x1,
            LineInput = 0x2,
            EchoInput = 0x4,
            WindowInput = 0x8,
            MouseInput = 0x10
        }

        [DllImport("kernel32", SetLastError = true)]
        static extern bool SetConsoleMode(IntPtr handle, uint mode);

        [DllImport("kernel32", SetLastError = true)]
        static extern bool FlushConsoleInputBuffer(IntPtr hConsoleInput);

        [DllImport("kernel32.dll")]
        static extern bool PeekConsoleInput(IntPtr hConsoleInput, [Out] INPUT_RECORD[] lpBuffer, uint nLength, out uint lpNumberOfEventsRead);

        public enum EventType : ushort
        {
            KEY_EVENT = 0x0001,
            MENU_EVENT = 0x0008,
            MOUSE_EVENT = 0x0002,
        }

        /// <summary>
        /// Only the key-event member is declared, so the fields are read only for events whose
        /// EventType is KEY_EVENT.
        /// </summary>
        public struct INPUT_RECORD
        {
            public ushort EventType;
            public KEY_EVENT_RECORD KeyEvent;
        }

        public struct KEY_EVENT_RECORD
        {
            public bool bKeyDown;
            public ushort wRepeatCount;
            public ushort wVirtualKeyCode;
            public ushort wVirtualScanCode;
            public char UnicodeChar;
            public UInt32 dwControlKeyState;
        }

        /// <summary>
        /// Bits of KEY_EVENT_RECORD.dwControlKeyState that show which modifier keys were held.
        /// </summary>
        const uint LEFT_CTRL_PRESSED = 0x0008;
        const uint RIGHT_CTRL_PRESSED = 0x0004;
        const uint LEFT_ALT_PRESSED = 0x0002;
        const uint RIGHT_ALT_PRESSED = 0x0001;
        const uint SHIFT_PRESSED = 0x0010;

        IntPtr m_hConsole;
        /// <summary>
        /// The mode read by the constructor and written back by Dispose.
        /// </summary>
        uint m_OldKeyboardMode;

        internal ConsoleKeyboard()
        {
            m_hConsole = GetStdHandle(STD_INPUT_HANDLE);
            // If this fails, for example when standard input is not a console, the constructor
            // throws before the mode is changed, so nothing needs restoring.
            if (!GetConsoleMode(m_hConsole, out m_OldKeyboardMode))
                throw new ApplicationException("GetConsoleMode failed");
            // Clearing processed input makes Ctrl+C arrive as an ordinary key event instead of a
            // signal, which is what lets the check below see it.
            uint newMode = (uint) 0;
            if (!SetConsoleMode(m_hConsole, newMode))
                throw new ApplicationException("SetConsoleMode failed");
        }

        internal bool HasEscapeOrCtrlCBeenHit()
        {
            CheckDisposed();

            uint eventsRead; 
            const int nEventRecords = 1000;
            INPUT_RECORD[] events = new INPUT_RECORD[nEventRecords];
            // Reads up to 128 events and leaves them in the buffer. If the peek fails, the method
            // returns false without flushing.
            if (PeekConsoleInput(m_hConsole, events, 128, out eventsRead))
            {
                for (int n = 0; n < eventsRead; ++n)
                {
                    if (events[n].EventType == (ushort) EventType.KEY_EVENT && events[n].KeyEvent.bKeyDown)
                    {
                        // Escape is detected by character code 27. Ctrl+C is detected as virtual
                        // key 'C' with either Ctrl held and neither Shift nor Alt, so Ctrl+Shift+C
                        // does not count.
                        if (events[n].KeyEvent.UnicodeChar == 27
                            || (events[n].KeyEvent.wVirtualKeyCode == 'C'
                                &&
                                ((events[n].KeyEvent.dwControlKeyState & (RIGHT_CTRL_PRESSED | LEFT_CTRL_PRESSED)) != 0)
                                &&
                                ((events[n].KeyEvent.dwControlKeyState & (SHIFT_PRESSED | RIGHT_ALT_PRESSED | LEFT_ALT_PRESSED)) == 0)))
                        {
                            return true;
                        }
                    }
                }
                // flush any unmatched events
                FlushConsoleInputBuffer(m_hConsole);
            }
            return false;
        }

        protected override void Dispose(bool disposing)
        {
            if (!IsDisposed) {
                if (disposing) {
                    // The mode is restored only on an explicit Dispose, not on the finalizer path.
                    SetConsoleMode(m_hConsole, m_OldKeyboardMode);
                }
            }
            base.Dispose(disposing);
        }
    }
}
