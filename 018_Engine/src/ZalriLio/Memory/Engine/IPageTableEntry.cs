/*
 * Decoded view of one page table entry: execute, write, user and kernel flags, caching, size,
 * dirty, accessed and global flags, plus a physical address.
 */
namespace ZalriLio.Memory.Engine
{
	public interface IPageTableEntry
	{
		bool IsExecutable
		{
			get;
		}

		bool IsWriteable
		{
			get;
		}

		bool IsUser
		{
			get;
		}

		bool IsKernel
		{
			get;
		}

		bool IsWriteThrough
		{
			get;
		}

		bool IsCacheDisabled
		{
			get;
		}

		bool IsLarge
		{
			get;
		}

		bool IsDirty
		{
			get;
		}

		bool IsAccessed
		{
			get;
		}

		bool IsGlobal
		{
			get;
		}

		AddressValue PhysicalAddress
		{
			get;
		}
	}
}
