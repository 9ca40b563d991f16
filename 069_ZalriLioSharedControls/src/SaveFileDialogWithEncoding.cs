/*
 * Shows the Win32 save-as dialog with an extra encoding drop-down added by a hook procedure.
 * ShowDialog fills an OPENFILENAME from the properties, records the active form's screen and calls
 * GetSaveFileName. While the dialog runs, the native dialog calls HookProc. On WM_INITDIALOG the
 * hook centres and enlarges the dialog and creates a label and a combo box. On the CDN_FILEOK
 * notification it copies the combo selection into m_EncodingType, and on WM_DESTROY it destroys
 * the two windows. After OK, FileName and EncodingType hold what the user chose.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.IO;
using ZalriLio.Shared.Controls.Utils.IO;

namespace ZalriLio.Shared.Controls
{
    public class SaveFileDialogWithEncoding
    {
        public string DefaultExt
        {
            set { m_DefaultExt = value; }
            get { return m_DefaultExt; }
        }

        public string InitialDirectory
        {
            set { m_InitialDirectory = value; }
            get { return m_InitialDirectory; }
        }

        public string Filter
        {
            set { m_Filter = value; }
            get { return m_Filter; }
        }

        public string FileName
        {
            set { m_FileName = value; }
            get { return m_FileName; }
        }

        /// <summary>
        /// Set this before ShowDialog to preselect a combo item. After OK it holds the chosen item,
        /// and after Cancel it keeps its old value.
        /// </summary>
        public EncodingType EncodingType
        {
            set { m_EncodingType = value; }
            get { return m_EncodingType; }
        }

        public SaveFileDialogWithEncoding()
        {
            NMHDR nmhdr = new NMHDR();
            nmhdr.HwndFrom = IntPtr.Zero;
            nmhdr.Code = 0;
            nmhdr.IdFrom = IntPtr.Zero;
        }

        /// <summary>
        /// Returns OK with FileName updated, or Cancel when the user dismissed the dialog. Any
        /// other failure throws ApplicationException carrying the CommDlgExtendedError code.
        /// </summary>
        public DialogResult ShowDialog()
        {
            OPENFILENAME ofn = new OPENFILENAME();
            ofn.lStructSize = Marshal.SizeOf(ofn);
            // The filter is '|'-separated, so "Text|*.txt|All|*.*" becomes
            // "Text\0*.txt\0All\0*.*\0". Marshaling then adds the final null, which gives the
            // double-null end the API needs.
            ofn.lpstrFilter = m_Filter.Replace('|', '\0') + "\0";
            // The 512 padding characters give the dialog room to write the chosen path. nMaxFile
            // is the whole length, so a 20-character name gives 532.
            ofn.lpstrFile = m_FileName + new String('\0', 512);
            ofn.nMaxFile = ofn.lpstrFile.Length;
            ofn.lpstrFileTitle = Path.GetFileName(m_FileName) + new String(' ', 512);
            ofn.nMaxFileTitle = ofn.lpstrFileTitle.Length;
            ofn.lpstrTitle = Resources.Get("LBL_SAVEAS");
            ofn.lpstrDefExt = m_DefaultExt;
            ofn.lpstrInitialDir = m_InitialDirectory;

            // Cleared so that a screen from an earlier call is not reused. With no active form,
            // HookProc falls back to the primary screen.
            m_ActiveScreen = null;
            if (Form.ActiveForm != null)
            {
                ofn.hwndOwner = Form.ActiveForm.Handle;
                m_ActiveScreen = Screen.FromControl(Form.ActiveForm);
            }

            // OFN_ENABLEHOOK makes the dialog call lpfnHook. Under OFN_EXPLORER the hook receives
            // messages for a child dialog, which is why HookProc works on GetParent(hdlg).
            ofn.Flags = OFN_ENABLEHOOK | OFN_EXPLORER | OFN_HIDEREADONLY | OFN_NOTESTFILECREATE | OFN_OVERWRITEPROMPT | OFN_PATHMUSTEXIST;
            ofn.lpfnHook = HookProc;


            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                // 12 bytes is the size of the three trailing int fields pvReserved, dwReserved and
                // FlagsEx, so they are left out of the size reported.
                ofn.lStructSize -= 12;
            }

            if (!GetSaveFileName(ref ofn))
            {
                // GetSaveFileName returns false both on cancel and on error. An extended error of
                // 0 means the user cancelled.
                int ret = CommDlgExtendedError();
                if (ret != 0)
                {
                    throw new ApplicationException("Couldn't show file open dialog - " + ret.ToString());
                }

                return DialogResult.Cancel;
            }

            // The marshaled-back buffer now holds the selected path.
            m_FileName = ofn.lpstrFile;
            return DialogResult.OK;
        }

        [DllImport("Comdlg32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        static private extern bool GetSaveFileName([In, Out] ref OPENFILENAME lpofn);

        [DllImport("Comdlg32.dll")]
        static private extern int CommDlgExtendedError();

        [DllImport("user32.dll")]
        static private extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);

        [DllImport("user32.dll")]
        static private extern bool GetWindowRect(IntPtr hWnd, ref RECT lpRect);

        [DllImport("user32.dll")]
        static private extern IntPtr GetParent(IntPtr hWnd);

        [DllImport("user32.dll", EntryPoint = "SetWindowText", CharSet = CharSet.Auto)]
        static private extern bool SetWindowText(IntPtr hWnd, string lpString);

        [DllImport("user32.dll", SetLastError = false)]
        static private extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = false)]
        static private extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, string lParam);

        [DllImport("user32.dll")]
        static private extern bool DestroyWindow(IntPtr hwnd);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static private extern IntPtr GetDlgItem(IntPtr hDlg, int nIDDlgItem);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static private extern IntPtr CreateWindowEx(int dwExStyle, string lpClassName, string lpWindowName, uint dwStyle, int x, int y, int nWidth, int nHeight, IntPtr hWndParent, IntPtr hMenu, IntPtr hInstance, IntPtr lpParam);

        [DllImport("user32.dll")]
        static private extern bool ScreenToClient(IntPtr hWnd, ref POINT lpPoint);

        const int OFN_ENABLEHOOK = 32;
        const int OFN_EXPLORER = 0x00080000;
        const int OFN_HIDEREADONLY = 0x00000004;
        const int OFN_NOTESTFILECREATE = 0x00010000;
        const int OFN_OVERWRITEPROMPT = 0x00000002;
        const int OFN_PATHMUSTEXIST = 0x00000800;

        const int SWP_NOZORDER = 0x4;

        const int WM_INITDIALOG = 0x0110;
        const int WM_DESTROY = 0x2;
        const int WM_SETFONT = 0x0030;
        const int WM_GETFONT = 0x0031;

        const int CBS_DROPDOWNLIST = 0x0003;
        const int CBS_HASSTRINGS = 0x0200;
        const int CB_ADDSTRING = 0x0143;
        const int CB_SETCURSEL = 0x014E;
        const int CB_GETCURSEL = 0x0147;

        const uint WS_VISIBLE = 0x10000000;
        const uint WS_CHILD = 0x40000000;
        const uint WS_TABSTOP = 0x00010000;

        const int CDN_FILEOK = (-606);
        const int WM_NOTIFY = 0x004E;

        /// <summary>
        /// Hook signature for lpfnHook. HookProc returns zero for every message.
        /// </summary>
        private delegate IntPtr OFNHookProcDelegate(
            IntPtr hdlg, // handle to child dialog box window
            int msg, // message identifier
            int wParam, // message parameter
            IntPtr lParam // message parameter
        );

        /// <summary>
        /// Sequential layout means the field order must match the native structure exactly.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
            private struct OPENFILENAME
        {
            public int lStructSize;
            public IntPtr hwndOwner;

            public int hInstance;
            [MarshalAs(UnmanagedType.LPTStr)] public string lpstrFilter;
            [MarshalAs(UnmanagedType.LPTStr)] public string lpstrCustomFilter;
            public int nMaxCustFilter;
            public int nFilterIndex;
            [MarshalAs(UnmanagedType.LPTStr)] public string lpstrFile;
            public int nMaxFile;
            [MarshalAs(UnmanagedType.LPTStr)] public string lpstrFileTitle;
            public int nMaxFileTitle;
            [MarshalAs(UnmanagedType.LPTStr)] public string lpstrInitialDir;
            [MarshalAs(UnmanagedType.LPTStr)] public string lpstrTitle;
            public int Flags;
            public short nFileOffset;
            public short nFileExtension;
            [MarshalAs(UnmanagedType.LPTStr)] public string lpstrDefExt;
            public int lCustData;
            public OFNHookProcDelegate lpfnHook;
            [MarshalAs(UnmanagedType.LPTStr)] public string lpTemplateName;
            public int pvReserved;
            public int dwReserved;
            public int FlagsEx;
        }

        private struct POINT
        {
            public int X;
            public int Y;
        }

        private struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        /// <summary>
        /// Header read from lParam of WM_NOTIFY so that its Code can be compared with CDN_FILEOK.
        /// </summary>
        private struct NMHDR
        {
            public IntPtr HwndFrom;
            public IntPtr IdFrom;
            public int Code;
        }

        /// <summary>
        /// Runs inside GetSaveFileName and shares state with ShowDialog through m_ActiveScreen,
        /// m_EncodingType and the two handle fields.
        /// </summary>
        IntPtr HookProc(IntPtr hdlg, int msg, int wParam, IntPtr lParam)
        {
            switch (msg)
            {
                case WM_INITDIALOG:
                {
                    // Centres on the screen in its own coordinates. With bounds Left 0 and Right
                    // 1920 and a dialog 600 wide, newX = (1920 + 0 - 600) / 2 = 660.
                    Rectangle scrArea = (m_ActiveScreen ?? Screen.PrimaryScreen).Bounds;

                    RECT fileDialogBox = new RECT();
                    IntPtr hwndPoint = GetParent(hdlg);
                    GetWindowRect(hwndPoint, ref fileDialogBox);

                    int newX = (scrArea.Right + scrArea.Left - (fileDialogBox.Right - fileDialogBox.Left)) / 2;
                    int newY = (scrArea.Bottom + scrArea.Top - (fileDialogBox.Bottom - fileDialogBox.Top)) / 2;

                    // The height grows by 32 pixels to leave room under the existing controls for
                    // the added label and combo.
                    SetWindowPos(hwndPoint, new IntPtr(0), newX, newY, fileDialogBox.Right - fileDialogBox.Left,
                                 fileDialogBox.Bottom - fileDialogBox.Top + 32, SWP_NOZORDER);

                    // The control with ID 0x441 is the anchor for the label. Its bottom-left
                    // corner is converted from screen to dialog client coordinates, because
                    // CreateWindowEx positions child windows in client coordinates.
                    IntPtr hwOriginalControlPoint = GetDlgItem(hwndPoint, 0x441);
                    RECT origControlLocation = new RECT();
                    GetWindowRect(hwOriginalControlPoint, ref origControlLocation);
                    POINT origLocationInParent = new POINT();
                    origLocationInParent.X = origControlLocation.Left;
                    origLocationInParent.Y = origControlLocation.Bottom;
                    ScreenToClient(hwndPoint, ref origLocationInParent);

                    // The label sits 12 pixels below the anchor control.
                    IntPtr hwLabel = CreateWindowEx(0, "STATIC", "mylabel", WS_CHILD | WS_VISIBLE | WS_TABSTOP, origLocationInParent.X, origLocationInParent.Y + 12, 200, 100, hwndPoint, new IntPtr(0), new IntPtr(0), new IntPtr(0));
                    SetWindowText(hwLabel, Resources.Get("LBL_ENCODING"));
                    // The anchor control's font is copied onto the new controls so that they match
                    // the dialog's text.
                    IntPtr hFont = SendMessage(hwOriginalControlPoint, WM_GETFONT, new IntPtr(0), new IntPtr(0));
                    SendMessage(hwLabel, WM_SETFONT, hFont, new IntPtr(0));

                    // The combo is anchored to the control with ID 0x470. Both its bottom-left and
                    // top-right corners are converted, so the new combo spans the same width.
                    IntPtr hwOriginalCombo = GetDlgItem(hwndPoint, 0x470);
                    origControlLocation = new RECT();
                    GetWindowRect(hwOriginalCombo, ref origControlLocation);
                    origLocationInParent = new POINT();
                    origLocationInParent.X = origControlLocation.Left;
                    origLocationInParent.Y = origControlLocation.Bottom;
                    ScreenToClient(hwndPoint, ref origLocationInParent);
                    POINT endPoint = new POINT();
                    endPoint.X = origControlLocation.Right;
                    endPoint.Y = origControlLocation.Top;
                    ScreenToClient(hwndPoint, ref endPoint);

                    // The combo sits 8 pixels below the anchor. For a CBS_DROPDOWNLIST combo the
                    // height of 100 covers the dropped list as well.
                    IntPtr hwCombo = CreateWindowEx(0, "ComboBox", "mycombobox", WS_CHILD | WS_VISIBLE | WS_TABSTOP | CBS_DROPDOWNLIST | CBS_HASSTRINGS, origLocationInParent.X, origLocationInParent.Y + 8, endPoint.X - origLocationInParent.X, 100, hwndPoint, new IntPtr(0), new IntPtr(0), new IntPtr(0));
                    SendMessage(hwCombo, WM_SETFONT, hFont, new IntPtr(0));

                    string strUTF8 = Resources.Get("ENCODING_UTF8");
                    string strUTF8Preamble = Resources.Get("ENCODING_UTF8PREAMBLE");
                    string strUnicode = Resources.Get("ENCODING_UNICODE");
                    string strAscii = Resources.Get("ENCODING_ASCII");

                    // The order of the adds fixes the item indexes as 0 to 3. Those indexes are
                    // cast to and from EncodingType, so the order must match the enum's values.
                    SendMessage(hwCombo, CB_ADDSTRING, new IntPtr(0), strUTF8);
                    SendMessage(hwCombo, CB_ADDSTRING, new IntPtr(0), strUTF8Preamble);
                    SendMessage(hwCombo, CB_ADDSTRING, new IntPtr(0), strUnicode);
                    SendMessage(hwCombo, CB_ADDSTRING, new IntPtr(0), strAscii);
                    // Preselects the item whose index equals the current EncodingType value.
                    SendMessage(hwCombo, CB_SETCURSEL, new IntPtr((int)m_EncodingType), new IntPtr(0));

                    m_LabelHandle = hwLabel;
                    m_ComboHandle = hwCombo;
                    break;
                }

                case WM_NOTIFY:
                {
                    NMHDR nm = ((NMHDR)Marshal.PtrToStructure(lParam, typeof(NMHDR)));
                    // The selection is read only when the user confirms, so a cancelled dialog
                    // leaves m_EncodingType unchanged.
                    if (nm.Code == CDN_FILEOK)
                    {
                        int line = (int)SendMessage(m_ComboHandle, CB_GETCURSEL, new IntPtr(0), new IntPtr(0));
                        m_EncodingType = (EncodingType)line;
                    }

                    break;
                }

                case WM_DESTROY:
                {
                    // The handles stay zero unless WM_INITDIALOG ran, so there is nothing to
                    // destroy then.
                    if (!m_ComboHandle.Equals(new IntPtr(0)))
                    {
                        DestroyWindow(m_ComboHandle);
                    }

                    if (!m_LabelHandle.Equals(new IntPtr(0)))
                    {
                        DestroyWindow(m_LabelHandle);
                    }

                    break;
                }
            }

            // Returning zero lets the dialog carry on with its default handling of every message.
            return new IntPtr(0);
        }

        private IntPtr m_LabelHandle = new IntPtr(0);
        private IntPtr m_ComboHandle = new IntPtr(0);
        private EncodingType m_EncodingType;

        private string m_Filter = "";
        private string m_DefaultExt = "";
        private string m_InitialDirectory = "";
        private string m_FileName = "";
        private Screen m_ActiveScreen;
    }
}
