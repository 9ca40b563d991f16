/*
 * Sort state of a column. None is the zero value, followed by the ascending and descending states.
 */
namespace ZalriLio.SqlServer.SharedGUI.Controls.ObjectDifferences.Data
{
	internal enum SortType
	{
		None,
		Ascending,
		Decending
	}
}
