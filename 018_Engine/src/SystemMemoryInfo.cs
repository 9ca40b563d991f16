using ZalriLio.Memory.Engine;
using System;
using System.Runtime.InteropServices;

public partial class SystemMemoryInfo : IMemoryConfiguration
{
	/// <summary>
	/// Sequential layout mirrors SYSTEM_INFO. Field order and widths must match for the kernel32
	/// calls to fill it. The IntPtr fields make the size differ between 32-bit and 64-bit
	/// processes.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	private struct SystemInfo
	{
		public ushort ProcessorArchitecture;
		public ushort Reserved;
		public uint PageSize2;
		public System.IntPtr MinimumApplicationAddress;
		public System.IntPtr MaximumApplicationAddress;
		public System.IntPtr ActiveProcessorMask;
		public uint NumberOfProcessors2;
		public uint ProcessorType;
		public uint AllocationGranularity;
		public ushort ProcessorLevel;
		public ushort ProcessorRevision;
	} ;

	[DllImport("kernel32.dll")]
	static extern void GetNativeSystemInfo(ref SystemInfo lpSystemInfo);

	[DllImport("kernel32.dll")]
	static extern void GetSystemInfo(ref SystemInfo lpSystemInfo);

	#region Fields

	bool _pae, _is64Bit, _ia64, _x64;
	int _pageSize, _nrProcs;
	MemoryAddress _userAddressSpaceLowerBound;
	MemoryAddress _userAddressSpaceUpperBound;

	#endregion

	#region Properties

	public bool IsPaeMode { get { return _pae; } }
	public bool Is64Bit { get { return _is64Bit; } }
	public bool IsIA64 { get { return _ia64; } }
	public bool IsX64 { get { return _x64; } }
	public bool IsMultiprocessor { get { return _nrProcs > 1; } }
	public int PageSize { get { return _pageSize; } }
	/// <summary>
	/// 64-bit or PAE paging gives 2 MB large pages (2097152 bytes). Other x86 paging gives 4 MB
	/// (4194304 bytes).
	/// </summary>
	public int LargePageSize
	{
		get
		{
			if (this.Is64Bit || this.IsPaeMode)
			{
				return 2097152;
			}
			else
			{
				return 4194304;
			}
		}
	}
	public int NumberOfProcessors { get { return _nrProcs; } }
	public MemoryAddress UserAddressSpaceLowerBound { get { return _userAddressSpaceLowerBound; } }
	public MemoryAddress UserAddressSpaceUpperBound { get { return _userAddressSpaceUpperBound; } }
	/// <summary>
	/// The extent is derived from the two bounds on every read, so it follows whatever values the
	/// bounds hold.
	/// </summary>
	public Int64 UserAddressSpaceExtent { get { return MemoryAddress.Difference(_userAddressSpaceUpperBound, _userAddressSpaceLowerBound);} }

	#endregion
}
