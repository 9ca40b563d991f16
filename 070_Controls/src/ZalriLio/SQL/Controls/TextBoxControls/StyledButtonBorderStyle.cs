/*
 * Border styles for a styled button: none, solid, raised, sunken.
 */
namespace ZalriLio.SQL.Controls.TextBoxControls
{
	public enum StyledButtonBorderStyle
	{
		None,
		Solid,
		Raised,
		Sunken
	}
}
