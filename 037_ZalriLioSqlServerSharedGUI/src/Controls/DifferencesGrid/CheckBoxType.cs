/*
 * Three check box styles a grid row can draw: normal, arrow or deletion.
 */
namespace ZalriLio.SqlServer.SharedGUI.Controls.DifferencesGrid
{
	public enum CheckBoxType
	{
		Normal,
		Arrow,
		Deletion
	}
}
