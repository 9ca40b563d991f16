/*
 * A syntax-type marker over a selection with the fixed tooltip "SQL syntax error", removed on any
 * edit.
 */
using ZalriLio.SqlPrompt.Metadata.Editor;

namespace ZalriLio.SQLPrompt.CommonUI.Editor.Markers
{
    // 027 also has an older CommonUI.Editor.Selection, which this namespace would find first.
    using Selection = ZalriLio.SqlPrompt.Metadata.Editor.Selection;

    internal class SyntaxErrorMarker : ITextMarker
    {
        public Selection Area { get; }
        public string Tooltip => "SQL syntax error";
        public MarkerAutoDeleteMode AutoDeleteMode => MarkerAutoDeleteMode.DeleteOnAnyEdit;
        public MarkerType MarkerType => MarkerType.Syntax;
        /// <summary>
        /// The fixed tooltip is non-empty, so this is always true.
        /// </summary>
        public bool ShouldSuppressObjectDefinition => !string.IsNullOrEmpty(Tooltip);

        public SyntaxErrorMarker(Selection area)
        {
            Area = area;
        }
    }
}
