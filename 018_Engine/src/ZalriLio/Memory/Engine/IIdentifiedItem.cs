/*
 * Contract for items that carry both a Name and an integer ID.
 */
namespace ZalriLio.Memory.Engine
{
	public interface IIdentifiedItem
	{
		string Name
		{
			get;
		}

		int ID
		{
			get;
		}
	}
}
