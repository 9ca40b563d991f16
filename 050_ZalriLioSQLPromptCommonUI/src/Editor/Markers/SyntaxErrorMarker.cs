/*
 * Marks a selection as a syntax error with a fixed tooltip, which makes
 * ShouldSuppressObjectDefinition always true; any edit deletes it.
 */
using ZalriLio.SqlPrompt.Metadata.Editor;

namespace ZalriLio.SQLPrompt.CommonUI.Editor.Markers
{
    internal class SyntaxErrorMarker : ITextMarker
    {
        public Selection Area { get; }

        public string Tooltip => "SQL syntax error";

        public MarkerAutoDeleteMode AutoDeleteMode => MarkerAutoDeleteMode.DeleteOnAnyEdit;

        public MarkerType MarkerType => MarkerType.Syntax;

        public bool ShouldSuppressObjectDefinition => !string.IsNullOrEmpty(Tooltip);

        public SyntaxErrorMarker(Selection area)
        {
            Area = area;
        }
    }
}
