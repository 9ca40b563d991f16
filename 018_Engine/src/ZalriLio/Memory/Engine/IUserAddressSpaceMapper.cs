/*
 * Attachable target whose MapUserAddressSpace takes a region collection and reports success as a
 * bool.
 */
using System;

namespace ZalriLio.Memory.Engine
{
	public interface IUserAddressSpaceMapper : IDebugTarget, IDisposable
	{
		bool MapUserAddressSpace(IMemoryRegionCollection map);
	}
}
