/*
 * Contract for any object that exposes a collection of page entries.
 */
namespace ZalriLio.Memory.Engine
{
	public interface IPageEntryContainer
	{
		IPageEntryCollection Entries
		{
			get;
		}
	}
}
