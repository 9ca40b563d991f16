/*
 * Dictionary of module records keyed by each record's own module id.
 */
using System.Collections.Generic;

internal class ModuleMap : Dictionary<ulong, ModuleRecord>
{
	internal void AddModule(ModuleRecord mi)
	{
		this.Add(mi.GetModuleId(), mi);
	}
}
