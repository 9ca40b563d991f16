using System.Collections;

namespace ZalriLio.Memory.Engine
{
	/// <summary>
	/// The running processes of the machine; each item is an IIdentifiedItem.
	/// </summary>
	public interface IProcessList : IEnumerable
	{
	}
}
