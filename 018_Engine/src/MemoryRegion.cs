using ZalriLio.Memory.Engine;

/// <summary>
/// One range of the address-space map with its labels and access flags; the block counters are
/// used by HeapRegionDecorator while it tallies heap blocks per page.
/// </summary>
public class MemoryRegion : IMemoryRegion, IMemoryRegionWriter
{
	private MemoryAddress m_BaseAddress;
	private long m_Extent;
	private string m_DisplayName = string.Empty;
	private string m_Description = string.Empty;
	private bool m_IsSystem;
	private bool m_IsReadable;
	private bool m_IsWriteable;
	private bool m_IsExecutable;
	private ContentKind m_ContentType = ContentKind.Unknown;
	private ContentSubType m_ContentSubType = ContentSubType.None;
	private long m_TotalBlocks;
	private long m_FreeBlocks;
	private string m_BlocksText = string.Empty;

	public MemoryAddress BaseAddress { get { return m_BaseAddress; } }
	public long Extent { get { return m_Extent; } }
	/// <summary>
	/// Inclusive: the last byte of the region.
	/// </summary>
	public MemoryAddress EndAddress { get { return m_BaseAddress.GetEndAddress(m_Extent); } }
	public string DisplayName { get { return m_DisplayName; } }
	public string Description { get { return m_Description; } }
	public bool IsSystem { get { return m_IsSystem; } }
	public bool IsReadable { get { return m_IsReadable; } }
	public bool IsWriteable { get { return m_IsWriteable; } }
	public bool IsExecutable { get { return m_IsExecutable; } }
	public ContentKind ContentType { get { return m_ContentType; } }
	public ContentSubType ContentSubType { get { return m_ContentSubType; } }

	public void Set_BaseAddress(MemoryAddress value) { m_BaseAddress = value; }
	public void Set_Extent(long value) { m_Extent = value; }
	public void Set_DisplayName(string value) { m_DisplayName = value == null ? string.Empty : value; }
	public void Set_Description(string value) { m_Description = value == null ? string.Empty : value; }
	public void Set_IsSystem(bool value) { m_IsSystem = value; }
	public void Set_IsReadable(bool value) { m_IsReadable = value; }
	public void Set_IsWriteable(bool value) { m_IsWriteable = value; }
	public void Set_IsExecutable(bool value) { m_IsExecutable = value; }
	public void Set_ContentType(int value) { m_ContentType = (ContentKind)value; }
	public void Set_ContentSubType(ContentSubType value) { m_ContentSubType = value; }

	public long TotalBlocks { get { return m_TotalBlocks; } set { m_TotalBlocks = value; } }
	public long FreeBlocks { get { return m_FreeBlocks; } set { m_FreeBlocks = value; } }
	public string BlocksText { get { return m_BlocksText; } set { m_BlocksText = value; } }

	/// <summary>
	/// Copies everything but the range, so the pieces of a split region keep its labels.
	/// </summary>
	public void CopyAttributesTo(IMemoryRegion region)
	{
		MemoryRegion other = (MemoryRegion)region;
		other.m_DisplayName = m_DisplayName;
		other.m_Description = m_Description;
		other.m_IsSystem = m_IsSystem;
		other.m_IsReadable = m_IsReadable;
		other.m_IsWriteable = m_IsWriteable;
		other.m_IsExecutable = m_IsExecutable;
		other.m_ContentType = m_ContentType;
		other.m_ContentSubType = m_ContentSubType;
		other.m_TotalBlocks = m_TotalBlocks;
		other.m_FreeBlocks = m_FreeBlocks;
		other.m_BlocksText = m_BlocksText;
	}

	/// <summary>
	/// True when both regions carry the same labels and flags, so they can be shown as one.
	/// </summary>
	internal bool HasSameAttributes(MemoryRegion other)
	{
		return m_DisplayName == other.m_DisplayName && m_Description == other.m_Description
			&& m_IsSystem == other.m_IsSystem && m_IsReadable == other.m_IsReadable
			&& m_IsWriteable == other.m_IsWriteable && m_IsExecutable == other.m_IsExecutable
			&& m_ContentType == other.m_ContentType && m_ContentSubType == other.m_ContentSubType;
	}
}
