/*
 * A syntax-type marker over a selection that carries caller-supplied tooltip text and is removed
 * on any edit.
 */
using ZalriLio.SqlPrompt.Metadata.Editor;

namespace ZalriLio.SQLPrompt.CommonUI.Editor.Markers
{
    // 027 also has an older CommonUI.Editor.Selection, which this namespace would find first.
    using Selection = ZalriLio.SqlPrompt.Metadata.Editor.Selection;

    public class RefactorErrorMarker : ITextMarker
    {
        public Selection Area { get; }

        public string Tooltip { get; }

        public MarkerAutoDeleteMode AutoDeleteMode => MarkerAutoDeleteMode.DeleteOnAnyEdit;

        public MarkerType MarkerType => MarkerType.Syntax;
        /// <summary>
        /// True whenever a non-empty tooltip was passed in; a null or empty tooltip leaves the
        /// object definition unsuppressed.
        /// </summary>
        public bool ShouldSuppressObjectDefinition => !string.IsNullOrEmpty(Tooltip);

        public RefactorErrorMarker(Selection area, string tooltip)
        {
            Area = area;
            Tooltip = tooltip;
        }
    }
}
