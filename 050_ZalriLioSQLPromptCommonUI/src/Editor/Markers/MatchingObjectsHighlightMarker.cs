/*
 * Highlights a selection using the same marker type as parenthesis matching. It has no tooltip and
 * is deleted on any edit.
 */
using ZalriLio.SqlPrompt.Metadata.Editor;

namespace ZalriLio.SQLPrompt.CommonUI.Editor.Markers
{
    internal class MatchingObjectsHighlightMarker : ITextMarker
    {
        public Selection Area { get; }

        public string Tooltip => null;

        public MarkerAutoDeleteMode AutoDeleteMode => MarkerAutoDeleteMode.DeleteOnAnyEdit;

        public MarkerType MarkerType => MarkerType.ParenthesisMatching;

        public bool ShouldSuppressObjectDefinition => !string.IsNullOrEmpty(Tooltip);

        public MatchingObjectsHighlightMarker(Selection area)
        {
            Area = area;
        }
    }
}
