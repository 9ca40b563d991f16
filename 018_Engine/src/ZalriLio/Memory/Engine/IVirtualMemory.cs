/*
 * Attachable view of process memory: MapProcessMemory reports success as a bool, two region
 * collections are exposed, one of them by type, and a MappedAddressSpace event is raised.
 */
using System;

namespace ZalriLio.Memory.Engine
{
	public interface IVirtualMemory : IDebugTarget, IDisposable
	{
		bool MapProcessMemory();

		IMemoryRegionCollection MemoryRegions
		{
			get;
		}

		IMemoryRegionCollection MemoryRegionsByType
		{
			get;
		}

		event MappedAddressSpaceHandler MappedAddressSpace;
	}
}
