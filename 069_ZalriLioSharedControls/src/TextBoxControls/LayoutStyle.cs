/*
 * Layout choices, with TableLayout fixed at zero as the default.
 */
namespace ZalriLio.Shared.Controls.TextBoxControls
{
    public enum LayoutStyle
    {
        TableLayout = 0,
        FlowLayout,
        Single,
        LeftToRight,
        RightToLeft
    }
}
