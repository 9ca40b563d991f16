/*
 * Two clustering action kinds: Drop has value 0 and Create has value 1.
 */
namespace ZalriLio.Oracle.SchemaCompare.Actions.ActionGenerators.Table
{
	internal enum ClusteringActionType
	{
		Drop,
		Create
	}
}
