/*
 * Highlights a parenthesis-matching selection. It has no tooltip, so it never suppresses object
 * definitions, and any edit deletes it.
 */
using ZalriLio.SqlPrompt.Metadata.Editor;

namespace ZalriLio.SQLPrompt.CommonUI.Editor.Markers
{
    internal class ParenthesisMarker : ITextMarker
    {
        public Selection Area { get; }

        public string Tooltip => null;

        public MarkerAutoDeleteMode AutoDeleteMode => MarkerAutoDeleteMode.DeleteOnAnyEdit;

        public MarkerType MarkerType => MarkerType.ParenthesisMatching;

        public bool ShouldSuppressObjectDefinition => !string.IsNullOrEmpty(Tooltip);

        public ParenthesisMarker(Selection area)
        {
            Area = area;
        }
    }
}
