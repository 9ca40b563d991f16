/*
 * Declares an IUnknown-based COM interface that resets a binder and returns a reader, as a raw
 * IUnknown object, for a scope string, open flags and an interface id.
 */
namespace Binary.Images
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("809c652e-7396-11d2-9771-00a0c9b4d50c"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface ISymbolBinder
    {
        void ResetBinder();
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetReader([In, MarshalAs(UnmanagedType.LPWStr)] string scope, uint openFlags, [In, MarshalAs(UnmanagedType.LPStruct)] Guid riid);
    }
}
