/*
 * Marker categories with implicit values 0 to 11 in declaration order, so inserting a member
 * shifts every later value.
 */
namespace ZalriLio.SQLPrompt.CommonUI.Editor.Markers
{
    public enum MarkerType
    {
        Syntax,
        Identifier,
        Warning,
        Highlight,
        ParenthesisMatching,
        ActiveHotSpot,
        ActiveHotSpotDependancy,
        InactiveHotSpot,
        InactiveHotSpotBorder,
        Invisible,
        ActiveHotSpotBorder,
        ActiveHotSpotDependancyBorder
    }
}
