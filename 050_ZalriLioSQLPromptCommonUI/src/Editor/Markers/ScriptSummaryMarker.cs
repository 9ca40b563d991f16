/*
 * Highlights a selection with no tooltip, so it never suppresses object definitions, and any edit
 * removes it.
 */
using ZalriLio.SqlPrompt.Metadata.Editor;

namespace ZalriLio.SQLPrompt.CommonUI.Editor.Markers
{
    internal class ScriptSummaryMarker : ITextMarker
    {
        public Selection Area { get; }

        public string Tooltip => null;

        public MarkerAutoDeleteMode AutoDeleteMode => MarkerAutoDeleteMode.DeleteOnAnyEdit;

        public MarkerType MarkerType => MarkerType.Highlight;

        public bool ShouldSuppressObjectDefinition => !string.IsNullOrEmpty(Tooltip);

        public ScriptSummaryMarker(Selection area)
        {
            Area = area;
        }
    }
}
