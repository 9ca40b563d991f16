/*
 * Read-only view of one memory region: its base, extent and end address, display name and
 * description, a system flag, and read, write and execute flags.
 */
namespace ZalriLio.Memory.Engine
{
	public interface IMemoryRegion
	{
		MemoryAddress BaseAddress
		{
			get;
		}

		long Extent
		{
			get;
		}

		MemoryAddress EndAddress
		{
			get;
		}

		string DisplayName
		{
			get;
		}

		string Description
		{
			get;
		}

		bool IsSystem
		{
			get;
		}

		bool IsReadable
		{
			get;
		}

		bool IsWriteable
		{
			get;
		}

		bool IsExecutable
		{
			get;
		}
	}
}
