using System;
using System.IO;
using ZalriLio.Memory.Engine;

/// <summary>
/// The engine the memory tool holds: a process session for the attached process, with its map
/// given to the tool as a MemoryRegionCollection. The session is made at the first attach, so the
/// tool can start and list processes before any driver is loaded.
/// </summary>
public class MemoryEngine : IDisposable
{
	private ProcessSession m_Session = null;
	private VirtualMemoryMap m_VirtualMemory = null;
	private IProcessList m_RunningProcesses = null;
	private bool m_Disposed = false;

	public bool IsAttached
	{
		get { return m_Session != null && m_Session.IsAttached; }
	}

	/// <summary>
	/// False when the process cannot be attached, including when the driver or the native helpers
	/// the session needs are missing from this machine.
	/// </summary>
	public bool Attach(int processID)
	{
		try
		{
			return Session.Attach(processID);
		}
		catch (DllNotFoundException ex)
		{
			Console.WriteLine(ex.Message);
		}
		catch (EntryPointNotFoundException ex)
		{
			Console.WriteLine(ex.Message);
		}
		catch (FileNotFoundException ex)
		{
			Console.WriteLine(ex.Message);
		}
		return false;
	}

	public void Detach()
	{
		if (m_Session != null)
			m_Session.Detach();
	}

	/// <summary>
	/// Read afresh on every enumeration.
	/// </summary>
	public IProcessList RunningProcesses
	{
		get
		{
			if (m_RunningProcesses == null)
				m_RunningProcesses = m_Session != null ? m_Session.RunningProcesses : new ProcessList();
			return m_RunningProcesses;
		}
	}

	public IMemoryConfiguration MemoryConfiguration
	{
		get { return Session.MemoryConfiguration; }
	}

	public VirtualMemoryMap VirtualMemory
	{
		get
		{
			if (m_VirtualMemory == null)
				m_VirtualMemory = new VirtualMemoryMap(Session.VirtualMemory);
			return m_VirtualMemory;
		}
	}

	public void Dispose()
	{
		if (!m_Disposed)
		{
			if (m_Session != null)
				m_Session.Dispose();
			m_Disposed = true;
		}
	}

	private ProcessSession Session
	{
		get
		{
			if (m_Session == null)
				m_Session = new ProcessSession();
			return m_Session;
		}
	}
}

/// <summary>
/// The attached process's virtual memory, with the map read as MemoryRegionInfo items.
/// </summary>
public class VirtualMemoryMap
{
	private IVirtualMemory m_VirtualMemory;

	public VirtualMemoryMap(IVirtualMemory virtualMemory)
	{
		m_VirtualMemory = virtualMemory;
	}

	public bool MapProcessMemory()
	{
		return m_VirtualMemory.MapProcessMemory();
	}

	public MemoryRegionCollection MemoryRegions
	{
		get { return new MemoryRegionCollection(m_VirtualMemory.MemoryRegions); }
	}

	public MemoryRegionCollection MemoryRegionsByType
	{
		get { return new MemoryRegionCollection(m_VirtualMemory.MemoryRegionsByType); }
	}
}

/// <summary>
/// A view of an engine region list; it reads the live list, so a new mapping shows through.
/// </summary>
public class MemoryRegionCollection
{
	private IMemoryRegionCollection m_Regions;

	public MemoryRegionCollection(IMemoryRegionCollection regions)
	{
		m_Regions = regions;
	}

	public int Count
	{
		get { return m_Regions.Count; }
	}

	public MemoryRegionInfo this[int index]
	{
		get { return new MemoryRegionInfo(m_Regions[index]); }
	}
}

/// <summary>
/// One region of the map as the tool shows it. Kind and subtype come from the engine's
/// MemoryRegion; other regions read as Unknown and None.
/// </summary>
public class MemoryRegionInfo
{
	private IMemoryRegion m_Region;

	public MemoryRegionInfo(IMemoryRegion region)
	{
		m_Region = region;
	}

	public MemoryAddress BaseAddress { get { return m_Region.BaseAddress; } }
	public MemoryAddress EndAddress { get { return m_Region.EndAddress; } }
	public long Extent { get { return m_Region.Extent; } }
	public string DisplayName { get { return m_Region.DisplayName; } }
	public string Description { get { return m_Region.Description; } }
	public bool IsSystem { get { return m_Region.IsSystem; } }
	public bool IsReadable { get { return m_Region.IsReadable; } }
	public bool IsWriteable { get { return m_Region.IsWriteable; } }
	public bool IsExecutable { get { return m_Region.IsExecutable; } }

	public ContentKind ContentType
	{
		get
		{
			MemoryRegion region = m_Region as MemoryRegion;
			return region != null ? region.ContentType : ContentKind.Unknown;
		}
	}

	public ContentSubType ContentSubType
	{
		get
		{
			MemoryRegion region = m_Region as MemoryRegion;
			return region != null ? region.ContentSubType : ContentSubType.None;
		}
	}
}
