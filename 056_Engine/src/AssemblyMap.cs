using System.Collections.Generic;

/// <summary>
/// Keyed by assembly (module) id; Add throws on a duplicate id.
/// </summary>
internal class AssemblyMap : Dictionary<ulong, AssemblyRecord>
{
	internal void AddAssembly(AssemblyRecord ai)
	{
		this.Add(ai.GetId(), ai);
	}
}
