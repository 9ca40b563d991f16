/*
 * Styled button kinds: a default button or a check button.
 */
namespace ZalriLio.SQL.Controls.TextBoxControls
{
	public enum StyledButtonButtonStyle
	{
		Default,
		Check
	}
}
