/*
 * Shows a syntax-type marker over a selection with a tooltip given by the caller. A non-empty
 * tooltip suppresses object definitions, and any edit deletes the marker.
 */
using ZalriLio.SqlPrompt.Metadata.Editor;

namespace ZalriLio.SQLPrompt.CommonUI.Editor.Markers
{
    public class RefactorErrorMarker : ITextMarker
    {
        public Selection Area { get; }

        public string Tooltip { get; }

        public MarkerAutoDeleteMode AutoDeleteMode => MarkerAutoDeleteMode.DeleteOnAnyEdit;

        public MarkerType MarkerType => MarkerType.Syntax;

        public bool ShouldSuppressObjectDefinition => !string.IsNullOrEmpty(Tooltip);

        public RefactorErrorMarker(Selection area, string tooltip)
        {
            Area = area;
            Tooltip = tooltip;
        }
    }
}
