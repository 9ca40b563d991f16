using System.Collections;

namespace ZalriLio.Memory.Engine
{
	/// <summary>
	/// The blocks of one heap; each item is an IHeapBlock.
	/// </summary>
	public interface IHeapEntries : IEnumerable
	{
	}
}
