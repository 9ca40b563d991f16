/*
 * A plain highlight over a given selection, without a tooltip, that is cleared when the caret
 * changes.
 */
using ZalriLio.SqlPrompt.Metadata.Editor;

namespace ZalriLio.SQLPrompt.CommonUI.Editor.Markers
{
    // 027 also has an older CommonUI.Editor.Selection, which this namespace would find first.
    using Selection = ZalriLio.SqlPrompt.Metadata.Editor.Selection;

    public class HighlightMarker : ITextMarker
    {
        public Selection Area { get; }
        public string Tooltip => null;
        public MarkerAutoDeleteMode AutoDeleteMode => MarkerAutoDeleteMode.DeleteOnCaretChange;
        public MarkerType MarkerType => MarkerType.Highlight;
        /// <summary>
        /// Tooltip is always null, so this is always false.
        /// </summary>
        public bool ShouldSuppressObjectDefinition => !string.IsNullOrEmpty(Tooltip);

        public HighlightMarker(Selection area)
        {
            Area = area;
        }
    }
}
