using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Security.Permissions;

/// <summary>
/// Prompts the user to select a folder. This class cannot be inherited.
/// </summary>
internal sealed partial class FolderBrowseDialog
{
    /// <summary>
    /// Shell allocator, used to free the ID lists the shell returns.
    /// </summary>
    static NativeMethods.IMalloc GetSHMalloc()
    {
        NativeMethods.IMalloc malloc;
        NativeMethods.ShellNativeMethods.SHGetMalloc(out malloc);
        return malloc;
    }

    /// <summary>
    /// Shows the <see cref='FolderBrowseDialog'/> with a default owner.
    /// </summary>
    /// <returns>Returns <see cref="DialogResult.OK"/> if the user clicks OK button in the dialog box, <see cref="DialogResult.Cancel"/> otherwise.</returns>
    public DialogResult ShowDialog()
    {
        return ShowDialog(null);
    }

    /// <summary>
    /// Shows the <see cref='FolderBrowseDialog'/> with a specified owner.
    /// </summary>
    /// <param name="owner">Any object that implements <see cref="IWin32Window"/> that represents the top-level window that will own the modal dialog box.</param>
    /// <remarks>
    ///  <para>To prevent any windows from stealing the focus from the folder browser dialog box while it's running, we use the GetActiveWindow method
    ///  to get the foreground window to be enforced as the owner of the folder browser dialog box.</para>
    /// </remarks>
    /// <returns>Returns <see cref="DialogResult.OK"/> if the user clicks OK button in the dialog box, <see cref="DialogResult.Cancel"/> otherwise.</returns>
    public DialogResult ShowDialog(IWin32Window owner)
    {
        IntPtr pidlRoot = IntPtr.Zero;
        IntPtr hWndOwner;
        if( owner != null)
            hWndOwner = owner.Handle;
        else 
        {
            hWndOwner = NativeMethods.GetActiveWindow();
        }
        // rootFolder is passed as the shell folder id. When no ID list comes back, the dialog is
        // not shown and nothing needs freeing.
        NativeMethods.ShellNativeMethods.SHGetSpecialFolderLocation(hWndOwner, (int) rootFolder, out pidlRoot);
        if (pidlRoot == IntPtr.Zero)
            return DialogResult.Cancel;

        // With the defaults, userOptions 3 sets bits 1 and 2 and updateUSInternal adds 64 for the
        // new style, giving 67. Application.OleRequired also initializes OLE on this thread.
        int options = userOptions | updateUSInternal;
        // the new dialog style needs an STA thread
        if((options & 64) != 0 && System.Threading.ApartmentState.MTA == Application.OleRequired())
            options &= ~ 64;

        IntPtr pidl = IntPtr.Zero;
        try 
        {
            NativeMethods.ShellNativeMethods.BrowseInfo win32bi = new NativeMethods.ShellNativeMethods.BrowseInfo();
            // Room for maxPath characters, which is 520 bytes when the system character size is 2.
            // It is released right after the call because the display name is never read.
            IntPtr ptrpszDisplayName = Marshal.AllocHGlobal(maxPath * Marshal.SystemDefaultCharSize);
            win32bi.RootPidl = pidlRoot;
            win32bi.Owner = hWndOwner;
            win32bi.DisplayNameBuffer = ptrpszDisplayName;
            win32bi.Title = descriptionText;
            win32bi.Flags = options;
            // Blocks until the user closes the dialog. A zero result means the user cancelled.
            pidl = NativeMethods.ShellNativeMethods.SHBrowseForFolder(ref win32bi);
            Marshal.FreeHGlobal(ptrpszDisplayName);
            if( pidl == IntPtr.Zero) 
                return DialogResult.Cancel;

            // SHGetPathFromIDList needs a buffer of at least maxPath characters. It returns 0 for
            // items with no file system path.
            StringBuilder dirPath = new StringBuilder(maxPath);
            if (NativeMethods.ShellNativeMethods.SHGetPathFromIDList(pidl, dirPath) == 0) 
                return DialogResult.Cancel;
            // On every Cancel path, selectedPath keeps its previous value.
            selectedPath = dirPath.ToString();
        }
        finally 
        {
            // Runs on every path after pidlRoot was obtained, including the early returns, so each
            // shell ID list is freed once.
            NativeMethods.IMalloc pMalloc10 = GetSHMalloc();
            pMalloc10.Free(pidlRoot);
            if (pidl != IntPtr.Zero)
                pMalloc10.Free(pidl);
        }
        return DialogResult.OK;
    }

    /// <summary>
    /// Sets or clears the given bits in userOptions and leaves the other bits unchanged.
    /// </summary>
    private void SetOption(int field, bool val) 
    {
        if(val)
        {
            userOptions |= field;
            return;
        }
        userOptions &= ~field;
    }

    /// <summary>
    /// Gets or sets a value indicating whether the dialog box only returns file system directories.
    /// </summary>
    public bool ReturnOnlyFileSystemDirectories
    {
        get{return (userOptions & 1) != 0;}
        set{SetOption(1, value);}
    }

    /// <summary>
    /// The initial location of the dialog is set to the folder specified by this property.
    /// </summary>
    public FolderId RootFolder 
    {
        get{ return rootFolder; } 
        set
        {
            // Throws a SecurityException when the caller lacks permission for all windows, and
            // rootFolder then stays unchanged.
            new UIPermission(UIPermissionWindow.AllWindows).Demand();
            rootFolder = value;
        } 
    }

    /// <summary>
    /// The path to the selected folder.
    /// </summary>
    public string SelectedPath
    {
        get
        {
            return selectedPath;
        }
    }

    static readonly int maxPath = 260;

    /// <summary>
    /// Bit 1 is what ReturnOnlyFileSystemDirectories reads. Bit 2 is also on by default.
    /// </summary>
    int userOptions = 3;
    private int updateUSInternal = 64; // 0x40 new dialog style
    string descriptionText = "Please select a folder below:";
    string selectedPath = string.Empty;

    internal sealed class NativeMethods
    {
        [DllImport("User32.DLL", EntryPoint = "GetActiveWindow")]
        public static extern IntPtr GetActiveWindow();

        internal sealed class ShellNativeMethods
        {
            [DllImport("Shell32.DLL", EntryPoint = "SHGetMalloc")]
            public static extern int SHGetMalloc(out IMalloc ppMalloc);

            [DllImport("Shell32.DLL", EntryPoint = "SHGetSpecialFolderLocation")]
            public static extern int SHGetSpecialFolderLocation(IntPtr hwndOwner, int nFolder, out IntPtr ppidl);

            [DllImport("Shell32.DLL", EntryPoint = "SHGetPathFromIDList", CharSet = CharSet.Auto)]
            public static extern int SHGetPathFromIDList(IntPtr pidl, StringBuilder pszPath);

            [DllImport("Shell32.DLL", EntryPoint = "SHBrowseForFolder", CharSet = CharSet.Auto)]
            public static extern IntPtr SHBrowseForFolder(ref BrowseInfo lpbi);

            public delegate int BrowseCallback(IntPtr hwnd, uint uMsg, IntPtr lParam, IntPtr lpData);

            /// <summary>
            /// Field order must match the native BROWSEINFO structure. Leaving Callback null means
            /// no callback.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, Pack = 8)]
            public struct BrowseInfo
            {
                public IntPtr Owner;
                public IntPtr RootPidl;
                public IntPtr DisplayNameBuffer;
                [MarshalAs(UnmanagedType.LPTStr)]
                public string Title;
                public int Flags;
                [MarshalAs(UnmanagedType.FunctionPtr)]
                public BrowseCallback Callback;
                public IntPtr LParam;
                public int Image;
            }
        }

        /// <summary>
        /// The GUID is the IID of the COM IMalloc interface, and the methods must stay in its
        /// vtable order.
        /// </summary>
        [ComImport, Guid("00000002-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IMalloc 
        {
            [PreserveSig]
            IntPtr Alloc([In] int cb);
            [PreserveSig]
            IntPtr Realloc([In] IntPtr pv, [In] int cb);
            [PreserveSig]
            void Free([In] IntPtr pv);
            [PreserveSig]
            int GetSize([In] IntPtr pv);
            [PreserveSig]
            int DidAlloc(IntPtr pv);
            [PreserveSig]
            void HeapMinimize();
        }
    }
}
