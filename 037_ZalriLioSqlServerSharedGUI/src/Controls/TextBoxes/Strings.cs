namespace ZalriLio.SqlServer.SharedGUI.Controls
{
    /// <summary>
    /// The difference panes' menu and tooltip texts. No resource file of this class is in the
    /// tree, so each text is written from its caller (the wording is this build's own). It stands
    /// in the Controls namespace so that, for the text boxes and the schema viewer frame, the
    /// plain name Strings finds it before the global Strings class.
    /// </summary>
    internal static class Strings
    {
        internal const string ContextMenu_FindThisSide = "&Find in This Pane...";
        internal const string ContextMenu_LineNumbers = "Line &Numbers";
        internal const string ContextMenu_LineDifferences = "Line &Differences";
        internal const string ContextMenu_CollapsibleRegions = "Collapsible &Regions";
        internal const string ContextMenu_ExpandAll = "&Expand All";
        internal const string ContextMenu_CollapseAll = "&Collapse All";
        internal const string ContextMenu_PreviousDifference = "&Previous Difference";
        internal const string ContextMenu_NextDifference = "Ne&xt Difference";
        internal const string ContextMenu_TextTiny = "&Tiny Text";
        internal const string ContextMenu_TextSmall = "&Small Text";
        internal const string ContextMenu_TextMedium = "&Medium Text";
        internal const string Show_LineNumbers = "Show Line &Numbers";
        internal const string Show_LineDifferences = "Show Line &Differences";
        internal const string Show_CollapsibleRegions = "Show Collapsible &Regions";
        internal const string Tooltip_PrevDifference = "Previous difference (Alt+Up)";
        internal const string Tooltip_NextDifference = "Next difference (Alt+Down)";
    }
}
