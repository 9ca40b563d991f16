/*
 * Plain highlight marker over a selection, with no tooltip, set to the DeleteOnCaretChange mode.
 */
using ZalriLio.SqlPrompt.Metadata.Editor;

namespace ZalriLio.SQLPrompt.CommonUI.Editor.Markers
{
    public class HighlightMarker : ITextMarker
    {
        public Selection Area { get; }

        public string Tooltip => null;
        public MarkerAutoDeleteMode AutoDeleteMode => MarkerAutoDeleteMode.DeleteOnCaretChange;
        public MarkerType MarkerType => MarkerType.Highlight;
        /// <summary>
        /// Tooltip is always null, so object definitions are never suppressed.
        /// </summary>
        public bool ShouldSuppressObjectDefinition => !string.IsNullOrEmpty(Tooltip);

        public HighlightMarker(Selection area)
        {
            Area = area;
        }
    }
}
