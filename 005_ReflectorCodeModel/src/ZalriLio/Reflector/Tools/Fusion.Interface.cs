/*
 * Declares the COM interfaces of the native fusion library for enumerating and querying the global
 * assembly cache, plus the record passed to its install and uninstall calls. Method order in each
 * interface fixes the native vtable slot each call lands in, so reordering or removing entries
 * would invoke the wrong native function. Every method carries PreserveSig, so the HRESULT comes
 * back as an int and callers must test it for negative values themselves.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace ZalriLio.Reflector.Tools
{
	/// <remarks>
	/// Interface for a fusion assembly enumerator.
	/// </remarks>
	[ComImport]
	[Guid("21b8916c-f28e-11d2-a473-00c04f8ef448"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface IAssemblyEnum
	{
		/// <summary>
		/// GacLocationFinder passes zero for the pointer and flags, and treats a null ppName with a
		/// non-negative result as the end of the cache.
		/// </summary>
		[PreserveSig]
		int GetNextAssembly(IntPtr pvReserved, out IAssemblyName ppName, int flags);

		[PreserveSig]
		int Reset();

		[PreserveSig]
		int Clone(out IAssemblyEnum ppEnum);
	}

	/// <remarks>
	/// Interface for a fusion assembly name.
	/// </remarks>
	[ComImport]
	[Guid("CD193BC0-B4BC-11d2-9833-00C04FC31D2E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface IAssemblyName
	{
		[PreserveSig]
		int SetProperty(
			int PropertyId,
			IntPtr pvProperty,
			int cbProperty);

		[PreserveSig]
		int GetProperty(
			int PropertyId,
			IntPtr pvProperty,
			ref int pcbProperty);

		[PreserveSig]
		int Finalize();

		/// <summary>
		/// Fills the caller's StringBuilder; pccDisplayName carries the buffer size in, and
		/// displayFlags chooses which identity parts are written.
		/// </summary>
		[PreserveSig]
		int GetDisplayName(
			StringBuilder pDisplayName,
			ref int pccDisplayName,
			AssemblyNameDisplayFlags displayFlags);

		[PreserveSig]
		int Reserved(ref Guid guid, object obj1, object obj2,
			string string1, Int64 llFlags, IntPtr pvReserved, int cbReserved, out IntPtr ppv);

		[PreserveSig]
		int GetName(
			ref int pccBuffer,
			StringBuilder pwzName);

		[PreserveSig]
		int GetVersion(
			out int versionHi,
			out int versionLow);

		[PreserveSig]
		int IsEqual(
			IAssemblyName pAsmName, int cmpFlags);

		[PreserveSig]
		int Clone(
			out IAssemblyName pAsmName);
	}

	internal struct InstallReference
	{
		private int cbSize;
		private int flags;
		private Guid guidScheme;
		[MarshalAs(UnmanagedType.LPWStr)]
		private string identifier;
		[MarshalAs(UnmanagedType.LPWStr)]
		private string description;
	}

	/// <remarks>
	/// Interface for a fusion assembly cache.
	/// </remarks>
	[ComImport]
	[Guid("e707dcde-d1cd-11d2-bab9-00c04f8eceae"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface IAssemblyCache
	{
		[PreserveSig]
		int UninstallAssembly(
			int flags,
			[MarshalAs(UnmanagedType.LPWStr)]
			string assemblyName,
			InstallReference refData,
			out int disposition);

		/// <summary>
		/// Fills assemblyInfo for a display-name identity. The caller presets cchBuf and a path
		/// string of that length, and GacLocationFinder skips the entry when the result is
		/// negative.
		/// </summary>
		[PreserveSig]
		int QueryAssemblyInfo(
			int flags,
			[MarshalAs(UnmanagedType.LPWStr)]
			string assemblyName,
			ref AssemblyInfo assemblyInfo);

		[PreserveSig]
		int Reserved(
			int flags,
			IntPtr pvReserved,
			out Object ppAsmItem,
			[MarshalAs(UnmanagedType.LPWStr)]
			string assemblyName);

		[PreserveSig]
		int Reserved(out Object ppAsmScavenger);

		[PreserveSig]
		int InstallAssembly(
			int flags,
			[MarshalAs(UnmanagedType.LPWStr)]
			string assemblyFilePath,
			InstallReference refData);
	}
}
