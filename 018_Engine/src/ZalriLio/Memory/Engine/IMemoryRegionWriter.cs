/*
 * Internal write side of a memory region: setters for the same values the public IMemoryRegion
 * only reads, plus a content subtype. It also copies attributes onto another region and holds
 * settable total and free block counts and block text.
 */
namespace ZalriLio.Memory.Engine
{
	internal interface IMemoryRegionWriter
	{
		void Set_BaseAddress(MemoryAddress value);

		void Set_Extent(long value);

		void Set_DisplayName(string value);

		void Set_Description(string value);

		void Set_IsSystem(bool value);

		void Set_IsReadable(bool value);

		void Set_IsWriteable(bool value);

		void Set_IsExecutable(bool value);

		void Set_ContentSubType(ContentSubType value);

		void CopyAttributesTo(IMemoryRegion region);

		long TotalBlocks
		{
			get;
			set;
		}

		long FreeBlocks
		{
			get;
			set;
		}

		string BlocksText
		{
			get;
			set;
		}
	}
}
