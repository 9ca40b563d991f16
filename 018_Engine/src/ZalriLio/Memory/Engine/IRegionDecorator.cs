/*
 * Attachable target whose Decorate pass works over a region collection and reports success as a
 * bool.
 */
using System;

namespace ZalriLio.Memory.Engine
{
	public interface IRegionDecorator : IDebugTarget, IDisposable
	{
		bool Decorate(IMemoryRegionCollection regions);
	}
}
