/*
 * Loaded module view: base address, an int extent, file name and name.
 */
namespace ZalriLio.Memory.Engine
{
	public interface IModuleInfo
	{
		MemoryAddress BaseAddress
		{
			get;
		}

		int Extent
		{
			get;
		}

		string FileName
		{
			get;
		}

		string Name
		{
			get;
		}
	}
}
