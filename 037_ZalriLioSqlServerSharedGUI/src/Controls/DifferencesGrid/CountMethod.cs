/*
 * Chooses what is counted: selected rows, all rows except equal ones, or all rows.
 */
namespace ZalriLio.SqlServer.SharedGUI.Controls.DifferencesGrid
{
	public enum CountMethod
	{
		Selected,
		TotalExcludingEquals,
		Total
	}
}
