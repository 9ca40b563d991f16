/*
 * Kinds of text marker; members are numbered implicitly in order, so inserting one shifts every
 * later value.
 */
namespace ZalriLio.SQLPrompt.CommonUI.Editor.Markers {
    public enum MarkerType {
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
