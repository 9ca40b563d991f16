using System;
using ZalriLio.Memory.Engine;

public partial class PageTableEntry
{
	/// <summary>
	/// What a page table entry says about its page.
	/// </summary>
	public enum PageState
	{
		Valid,
		Empty,
		DemandZero,
		PagedOut,
		Transition,
		Prototype,
		Unknown
	}

	/// <summary>
	/// The low 32 bits of the entry, the page it maps and the configuration that decides how its
	/// bits are read.
	/// </summary>
	public PageTableEntry ( UInt32 value, MemoryAddress virtualAddress, IMemoryConfiguration memoryConfiguration )
	{
		m_Value = value;
		m_VirtualAddress = virtualAddress;
		memoryConfig = memoryConfiguration;
	}

	public string Dump ( )
	{
		return String.Format ( "{0} {1:X8} {2}{3}{4} {5}", m_VirtualAddress, m_Value, IsValid ? "V" : "-", IsWriteable ? "W" : "-", IsUser ? "U" : "K", State );
	}
}

public partial class X64PageEntry
{
	/// <summary>
	/// Bit 0 is the present bit of an x64 entry.
	/// </summary>
	public bool IsValid
	{
		get { return ( m_Value & 0x1 ) != 0; }
	}

	/// <summary>
	/// Not recorded for x64 entries: always address 0.
	/// </summary>
	public MemoryAddress VirtualAddress
	{
		get { return MemoryAddress.FromInt32 ( 0 ); }
	}
}

public partial class Ia64PageEntry
{
	/// <summary>
	/// Bit 0 is the present bit of an IA-64 entry.
	/// </summary>
	public bool IsValid
	{
		get { return ( m_Value & 0x1 ) != 0; }
	}

	/// <summary>
	/// Not recorded for IA-64 entries: always address 0.
	/// </summary>
	public MemoryAddress VirtualAddress
	{
		get { return MemoryAddress.FromInt32 ( 0 ); }
	}
}
