/*
 * One page entry: a validity flag and its virtual address.
 */
namespace ZalriLio.Memory.Engine
{
	public interface IPageEntry
	{
		bool IsValid
		{
			get;
		}

		MemoryAddress VirtualAddress
		{
			get;
		}
	}
}
