using ZalriLio.Memory.Engine;
using NUnit.Framework;

[TestFixture]
public class HeapSegmentTests
{
	const int AddressMapContentTypeExe = 3;
	const int AddressMapContentSubTypeExeNormal = 0;

	#region Operations

	/// <summary>
	/// Builds one 0x1000-byte block at 0x1000 and adds it to a fresh map. Nothing is asserted
	/// afterwards.
	/// </summary>
	public void AddsSampleSegment()
	{
		MemoryRegionList map = new MemoryRegionList();
		MemoryRegion block = new MemoryRegion();
		block.Set_BaseAddress(MemoryAddress.FromInt32(0x1000));
		block.Set_Extent(0x1000);
		block.Set_ContentType(AddressMapContentTypeExe);
		block.Set_ContentSubType(AddressMapContentSubTypeExeNormal);
		map.Add(block);
	}

	#endregion
}
