/*
 * Direction of a reference: Referenced has value 0 and Referencing has value 1.
 */
namespace ZalriLio.Oracle.SchemaCompare.Actions.Ordering.References
{
	internal enum ReferenceType
	{
		Referenced,
		Referencing
	}
}
