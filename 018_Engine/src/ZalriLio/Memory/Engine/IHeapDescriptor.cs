/*
 * Describes a heap by its default and shared flags and exposes its entries.
 */
namespace ZalriLio.Memory.Engine
{
	public interface IHeapDescriptor
	{
		bool IsDefault
		{
			get;
		}

		bool IsShared
		{
			get;
		}

		IHeapEntries Entries
		{
			get;
		}
	}
}
