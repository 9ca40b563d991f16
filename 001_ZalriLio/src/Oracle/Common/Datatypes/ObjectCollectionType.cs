/*
 * Collection kind of an object type: none, VARRAY or nested table, with fixed numeric values.
 */
namespace ZalriLio.Oracle.Common.Datatypes
{
	public enum ObjectCollectionType
	{
		None = 0,
		Varray = 1,
		NestedTable = 2
	};
}
