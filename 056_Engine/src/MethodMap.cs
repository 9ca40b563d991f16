/*
 * Dictionary of method records keyed by each record's own id.
 */
using System.Collections.Generic;

internal class MethodMap : Dictionary<ulong, MethodRecord>
{
	internal void AddMethod(MethodRecord mi)
	{
		this.Add(mi.GetId(), mi);
	}
}
