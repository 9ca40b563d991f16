/*
 * Two dependency sides, Source and Target, that the reference resolver takes when looking up
 * groups.
 */
namespace ZalriLio.Oracle.SchemaCompare.Actions.Ordering.References
{
	internal enum DependencyType
	{
		Source,
		Target
	}
}
