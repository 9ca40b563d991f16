using System;

namespace ZalriLio.Memory.Engine
{
	/// <summary>
	/// Carries the region list just filled by MapProcessMemory, so handlers can decorate it.
	/// </summary>
	public class MappedRegionEventArgs : EventArgs
	{
		private IMemoryRegionCollection regions;

		public MappedRegionEventArgs(IMemoryRegionCollection regions)
		{
			this.regions = regions;
		}

		public IMemoryRegionCollection Regions
		{
			get
			{
				return regions;
			}
		}
	}
}
