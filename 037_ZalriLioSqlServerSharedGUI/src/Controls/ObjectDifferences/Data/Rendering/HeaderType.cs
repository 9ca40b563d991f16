/*
 * Header kinds for a rendered grid. Numbering starts at 1, so the default value 0 matches no
 * member.
 */
namespace ZalriLio.SqlServer.SharedGUI.Controls.ObjectDifferences.Data.Rendering
{
	internal enum HeaderType
	{
		Include = 1,
		Icon,
		Column
	}
}
