/*
 * Option sets for a styled button: whether it acts as a plain or a check button, how its border is
 * drawn, and numbered visual states, with the toolbar variants numbered after Default.
 */
namespace ZalriLio.Shared.Controls.TextBoxControls
{
    public enum StyledButtonButtonStyle { Default, Check };

    public enum StyledButtonBorderStyle { None, Solid, Raised, Sunken };

    public enum StyledButtonVisualStyle
    {
        None = 0,
        Normal = 1,
        Disabled = 2,
        Hot = 3,
        Pressed = 4,
        Default = 5,
        ToolbarChecked = 6,
        ToolbarDisabled = 7,
        ToolbarHot = 8,
        ToolbarHotChecked = 9,
        ToolbarNormal = 10,
        ToolbarPressed = 11
    }
}
