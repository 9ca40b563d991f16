/*
 * Classifies a schema change as an addition, a deletion or a modification.
 */
namespace ZalriLio.SqlServer.SharedGUI.Controls.ObjectDifferences.Schema
{
	public enum ChangeType
	{
		Addition,
		Deletion,
		Modification
	}
}
