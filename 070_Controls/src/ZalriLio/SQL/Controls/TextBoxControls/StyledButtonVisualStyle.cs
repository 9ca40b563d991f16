/*
 * Drawing states for a styled button, in a plain set and a toolbar set.
 */
namespace ZalriLio.SQL.Controls.TextBoxControls
{
	public enum StyledButtonVisualStyle
	{
		None,
		Normal,
		Disabled,
		Hot,
		Pressed,
		Default,
		ToolbarChecked,
		ToolbarDisabled,
		ToolbarHot,
		ToolbarHotChecked,
		ToolbarNormal,
		ToolbarPressed
	}
}
