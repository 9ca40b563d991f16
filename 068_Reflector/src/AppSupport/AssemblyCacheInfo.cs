/*
 * Plain struct passed by reference to QueryAssemblyInfo, which can fill its fields in native code.
 */
using System.Runtime.InteropServices;

namespace AppSupport
{
	internal struct AssemblyCacheInfo
	{
		public int InfoSize;
		public int AssemblyFlags;
		public long AssemblySizeKb;

		[MarshalAs(UnmanagedType.LPWStr)]
		public string CurrentAssemblyPath;

		public int PathBufferLength;
	}
}
