/*
 * Describes the target machine's memory setup: addressing mode and width, processor count and
 * architecture, page sizes, and user address space bounds. MemoryAddress reads PageSize and the
 * two bounds for its page arithmetic and range checks.
 */
namespace ZalriLio.Memory.Engine
{
	public interface IMemoryConfiguration
	{
		bool IsPaeMode
		{
			get;
		}

		bool Is64Bit
		{
			get;
		}

		bool IsMultiprocessor
		{
			get;
		}

		int PageSize
		{
			get;
		}

		int LargePageSize
		{
			get;
		}

		int NumberOfProcessors
		{
			get;
		}

		bool IsX64
		{
			get;
		}

		bool IsIA64
		{
			get;
		}

		MemoryAddress UserAddressSpaceLowerBound
		{
			get;
		}

		MemoryAddress UserAddressSpaceUpperBound
		{
			get;
		}

		long UserAddressSpaceExtent
		{
			get;
		}
	}
}
