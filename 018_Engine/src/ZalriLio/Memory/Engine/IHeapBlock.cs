/*
 * Read-only view of one heap block: a handle, base address, extent and fixed, free or moveable
 * flags.
 */
namespace ZalriLio.Memory.Engine
{
	public interface IHeapBlock
	{
		nint Handle
		{
			get;
		}

		MemoryAddress BaseAddress
		{
			get;
		}

		long Extent
		{
			get;
		}

		bool IsFixed
		{
			get;
		}

		bool IsFree
		{
			get;
		}

		bool IsMoveable
		{
			get;
		}
	}
}
