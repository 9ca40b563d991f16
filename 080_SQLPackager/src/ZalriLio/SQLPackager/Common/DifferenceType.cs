/*
 * Lists the outcomes of comparing two objects: equal, create, alter or drop.
 */
namespace ZalriLio.SQLPackager.Common
{
	public enum DifferenceType
	{
		Equal,
		Create,
		Alter,
		Drop
	}
}
