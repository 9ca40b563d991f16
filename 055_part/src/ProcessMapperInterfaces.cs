/// <summary>
/// Contracts for selecting and attaching to a process, mapping memory, and displaying memory region
/// collections.
/// </summary>
public interface IProcessMapper {
	bool SelectProcessAndAttach();

	bool MapMemory();
}

public interface IMemoryRegionView {
	void DisplayMemoryRegions(MemoryRegionCollection regions);
}

public interface IProcessSelector {
	int SelectProcess();
}
