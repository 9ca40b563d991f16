using System;
using System.Collections;

namespace ZalriLio.Memory.Engine
{
	/// <summary>
	/// The heaps of one process; each item is an IHeapDescriptor. Every kind of snapshot lists
	/// IEnumerable again and supplies its own GetEnumerator, which is the one enumeration uses.
	/// </summary>
	public abstract class HeapSnapshotBase : IEnumerable
	{
		IEnumerator IEnumerable.GetEnumerator()
		{
			throw new NotSupportedException();
		}
	}
}
