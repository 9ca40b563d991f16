/*
 * Placement relative to another item: Before has value 0 and After has value 1.
 */
namespace ZalriLio.Oracle.SchemaCompare.Actions
{
	internal enum Position
	{
		Before,
		After
	}
}
