/*
 * Declares a COM interface reached through IUnknown; because of PreserveSig, each method returns
 * the native status code as an int instead of throwing.
 */
using System; 
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace AppSupport
{
	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("e707dcde-d1cd-11d2-bab9-00c04f8eceae")]
	internal interface IAssemblyCacheStore
	{
		/// <summary>
		/// Member order sets each method's vtable slot, so reordering or inserting methods would
		/// send calls to the wrong native entry.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int InstallAssembly([In] int flags, [In, MarshalAs(UnmanagedType.LPWStr)] string assemblyName, [In] InstallReference refData, [Out] out int disposition);
		/// <summary>
		/// The info struct travels both ways: fields set by the caller go in, and native writes
		/// come back.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int QueryAssemblyInfo([In] int flags, [In, MarshalAs(UnmanagedType.LPWStr)] string assemblyName, [In, Out] ref AssemblyCacheInfo assemblyInfo);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int CreateAssemblyCacheItem([In] int flags, [In] nint pvReserved, [Out] out object ppAsmItem, [In, MarshalAs(UnmanagedType.LPWStr)] string assemblyName);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int CreateAssemblyScavenger([Out] out object ppAsmScavenger);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int UninstallAssembly([In] int flags, [In, MarshalAs(UnmanagedType.LPWStr)] string assemblyFilePath, [In] InstallReference refData);
	}
}
