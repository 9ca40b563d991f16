/*
 * Handler signature for the MappedAddressSpace event, carrying MappedRegionEventArgs.
 */
using System;

namespace ZalriLio.Memory.Engine
{
	public delegate void MappedAddressSpaceHandler(object sender, MappedRegionEventArgs e);
}
