/*
 * Indexed, enumerable collection of page entries with a Count.
 */
using System.Collections;

namespace ZalriLio.Memory.Engine
{
	public interface IPageEntryCollection : IEnumerable
	{
		int Count
		{
			get;
		}

		IPageEntry this[int index]
		{
			get;
		}
	}
}
