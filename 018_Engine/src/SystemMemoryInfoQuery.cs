using System;
using System.Runtime.InteropServices;
using ZalriLio.Memory.Engine;

public partial class SystemMemoryInfo
{
	private const ushort PROCESSOR_ARCHITECTURE_IA64 = 6;
	private const ushort PROCESSOR_ARCHITECTURE_AMD64 = 9;
	private const uint PF_PAE_ENABLED = 9;

	[DllImport("kernel32.dll")]
	static extern bool IsProcessorFeaturePresent(uint processorFeature);

	/// <summary>
	/// Reads the machine's configuration once, through GetNativeSystemInfo, so a 32-bit process
	/// on a 64-bit system still sees the 64-bit layout.
	/// </summary>
	public SystemMemoryInfo()
	{
		SystemInfo info = new SystemInfo();
		GetNativeSystemInfo(ref info);

		_ia64 = info.ProcessorArchitecture == PROCESSOR_ARCHITECTURE_IA64;
		_x64 = info.ProcessorArchitecture == PROCESSOR_ARCHITECTURE_AMD64;
		_is64Bit = _ia64 || _x64;
		_pae = !_is64Bit && IsProcessorFeaturePresent(PF_PAE_ENABLED);
		_pageSize = (int)info.PageSize2;
		_nrProcs = (int)info.NumberOfProcessors2;
		_userAddressSpaceLowerBound = new MemoryAddress(info.MinimumApplicationAddress);
		_userAddressSpaceUpperBound = new MemoryAddress(info.MaximumApplicationAddress);
	}
}
