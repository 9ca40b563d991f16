/*
 * Highlights a given selection with no tooltip, and the marker is removed on any edit of the text.
 */
using ZalriLio.SqlPrompt.Metadata.Editor;

namespace ZalriLio.SQLPrompt.CommonUI.Editor.Markers
{
    // 027 also has an older CommonUI.Editor.Selection, which this namespace would find first.
    using Selection = ZalriLio.SqlPrompt.Metadata.Editor.Selection;

    internal class ScriptSummaryMarker : ITextMarker
    {
        public Selection Area { get; }
        public string Tooltip => null;
        public MarkerAutoDeleteMode AutoDeleteMode => MarkerAutoDeleteMode.DeleteOnAnyEdit;
        public MarkerType MarkerType => MarkerType.Highlight;

        /// <summary>
        /// Tooltip is always null, so this is always false.
        /// </summary>
        public bool ShouldSuppressObjectDefinition => !string.IsNullOrEmpty(Tooltip);

        public ScriptSummaryMarker(Selection area)
        {
            Area = area;
        }
    }
}
