using ZalriLio.Memory.Engine;
using System;
using System.Diagnostics;

/// <summary>
/// Labels every map region covered by a module loaded in the attached process.
/// </summary>
public class ProcessModuleDecorator : IRegionDecorator, IDebugTarget, IDisposable
{
	#region Fields
	private bool _isAttached = false;
	private bool _isDisposed = false;
	private Process _process = null;
	#endregion

	#region Con/Destruction

	public ProcessModuleDecorator()
	{
	}
	#endregion
	#region IDisposable Members

	public void Dispose()
	{
		if (!_isDisposed)
		{
			Detach();
			_isDisposed = true;
		}
	}

	#endregion

	#region IDebugTarget Members

	public bool Attach(int processID)
	{
		if (_isAttached) return false;

		// GetProcessById throws ArgumentException when no process has that ID. The object then
		// stays detached.
		_process = Process.GetProcessById(processID);

		_isAttached = true;
		return true;
	}

	public bool IsAttached
	{
		get
		{
			return _isAttached;
		}
	}

	public void Detach()
	{
		if (!_isAttached) return;
		// The Process object is disposed here, so a later Attach fetches a fresh one.
		_process.Dispose();
		_isAttached = false;
	}
	#endregion

	#region IRegionDecorator Members

	public bool Decorate(IMemoryRegionCollection map)
	{
		if (!_isAttached) return false;

		bool result = false;
		foreach(ProcessModule module in _process.Modules)
		{
			MemoryAddress baseAddress = new MemoryAddress(module.BaseAddress);
			// Despite its name this is the end address: base 0x400000 plus size 0x5000 gives
			// 0x405000. It is used only in the assert message.
			MemoryAddress extent = new MemoryAddress(module.BaseAddress).Offset(module.ModuleMemorySize);
			// A null company name means not a system module.
			bool isSystem = module.FileVersionInfo.CompanyName != null && module.FileVersionInfo.CompanyName.IndexOf("Microsoft") != -1;

			IMemoryRegionCollection blocks = map.GetRegionsForVirtualAddress(baseAddress, module.ModuleMemorySize);
			Debug.Assert(blocks.Count > 0, 
				String.Format("Could not find blocks for module {0}, located at {1} until {2}.", module.ModuleName, baseAddress, extent));
			// One module without regions makes Decorate return false, but the remaining modules
			// are still decorated.
			if (blocks.Count == 0)
				result = true;
			else
			{
				foreach(IMemoryRegion block in blocks)
				{
					IMemoryRegionWriter block2 = block as IMemoryRegionWriter;
					block2.Set_DisplayName(module.FileName);
					block2.Set_IsSystem(isSystem);

					string description = 
						String.Format("{0}, {1}, {2}, {3}, {4}, {5}",
						module.FileVersionInfo.InternalName, 
						module.FileVersionInfo.FileDescription,
						module.FileVersionInfo.FileVersion,
						module.FileVersionInfo.ProductName,
						module.FileVersionInfo.ProductVersion,
						module.FileVersionInfo.CompanyName
						);

					block2.Set_Description(description);
				}
				Console.WriteLine("Decorated {0}, base {1}.", module.FileName, baseAddress);
			}
		}
		return !result;
	}
	#endregion
}
