/*
 * Content formats for interactive help, valued 0 to 3 in declaration order.
 */
namespace ZalriLio.SQLPrompt.CommonUI.External.SharedControls.Controls.InteractiveHelp
{
    public enum DisplayFormat
    {
        HTML,
        RTF,
        Text,
        Auto
    }
}
