/*
 * Declares the Visual Studio automation interface DTE2 as a COM import that extends EnvDTE._DTE.
 * Because it is marked TypeIdentifier, the runtime treats it as equivalent to other declarations
 * with the same GUID. It declares the Name, ActiveWindow, Documents, Debugger and ExecuteCommand
 * members. Each getter is marshalled as a BSTR or a COM interface and is tagged with its dispatch
 * ID, which must match the host's own IDs for late-bound calls to reach the right member.
 */
namespace EnvDTE80 {
    /// <summary>
    /// ComImport and Guid bind this declaration to the existing COM interface. If the GUID did not
    /// match exactly, casting the host object to DTE2 would fail and type equivalence would not
    /// apply.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.Guid("2EE1E9FA-0AFE-4348-A89F-ED9CB45C99CF")]
    [System.Reflection.DefaultMember("Name")]
    [System.Runtime.InteropServices.TypeIdentifier]
    public interface DTE2 : EnvDTE._DTE {
        /// <summary>
        /// Dispatch ID 0 makes Name the default member, which agrees with the DefaultMember
        /// attribute on the interface.
        /// </summary>
        [System.Runtime.InteropServices.DispId(0)]
        string Name {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispId(0)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// InternalCall getters have no managed body; the runtime forwards each call to the
        /// underlying COM object.
        /// </summary>
        [System.Runtime.InteropServices.DispId(205)]
        EnvDTE.Window ActiveWindow {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispId(205)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }

        [System.Runtime.InteropServices.DispId(220)]
        EnvDTE.Documents Documents {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispId(220)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// CommandArgs defaults to an empty string, so callers can pass only the command name; both
        /// strings are passed in as BSTRs.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(222)]
        void ExecuteCommand(
            [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string CommandName,
            [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string CommandArgs = "");

        [System.Runtime.InteropServices.DispId(244)]
        EnvDTE.Debugger Debugger {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispId(244)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }
    }
}
