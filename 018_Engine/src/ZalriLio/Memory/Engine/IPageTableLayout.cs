/*
 * Page table shape: entries per page, entry size, and 32-bit or 64-bit entry flags.
 */
namespace ZalriLio.Memory.Engine
{
	public interface IPageTableLayout
	{
		int EntriesPerPage
		{
			get;
		}

		int EntrySize
		{
			get;
		}

		bool Is32BitEntries
		{
			get;
		}

		bool Is64BitEntries
		{
			get;
		}
	}
}
