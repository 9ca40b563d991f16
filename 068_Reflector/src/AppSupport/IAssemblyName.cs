/*
 * Declares an IUnknown-based COM interface, identified by its GUID, for setting and reading
 * assembly-name properties, building display names, reading name and version, and comparing and
 * cloning names. COM calls bind by declaration order, so the members must keep this order.
 */
namespace AppSupport
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using System.Text;
	
	[ComImport]
	[Guid("CD193BC0-B4BC-11d2-9833-00C04FC31D2E")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface IAssemblyName
	{
		/// <summary>
		/// PreserveSig on every method hands back the native HRESULT as an int instead of raising
		/// an exception, so callers must check each result themselves.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int SetProperty(int PropertyId, IntPtr pvProperty, int cbProperty);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetProperty(int PropertyId, IntPtr pvProperty, ref int pcbProperty);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int Finalize();
		/// <summary>
		/// displayFlags picks which AssemblyNameParts appear in the text; pccDisplayName is passed
		/// by ref, so the callee can change the count the caller passed in.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetDisplayName(StringBuilder pDisplayName, ref int pccDisplayName, AssemblyNameParts displayFlags);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int ReserveAssembly(ref Guid guid, object obj1, object obj2, string string1, long llFlags, IntPtr pvReserved, int cbReserved, out IntPtr ppv);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetName(ref int pccBuffer, StringBuilder pwzName);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetVersion(out int versionHi, out int versionLow);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int IsEqual(IAssemblyName pAsmName, int cmpFlags);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int Clone(out IAssemblyName pAsmName);
	}
}
