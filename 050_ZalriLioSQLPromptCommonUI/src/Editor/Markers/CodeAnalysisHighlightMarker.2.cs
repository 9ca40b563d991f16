/*
 * A highlight marker for a code-analysis range. It keeps only the selection it is given, has no
 * tooltip and is never deleted automatically, so it stays until whatever holds it removes it.
 */
using ZalriLio.SqlPrompt.Metadata.Editor;

namespace ZalriLio.SQLPrompt.CommonUI.Editor.Markers
{
    // 027 also has an older CommonUI.Editor.Selection, which this namespace would find first.
    using Selection = ZalriLio.SqlPrompt.Metadata.Editor.Selection;

    internal class CodeAnalysisHighlightMarker : ITextMarker
    {
        public Selection Area { get; }
        public string Tooltip => null;
        /// <summary>
        /// Tooltip is always null here, so this is always false.
        /// </summary>
        public bool ShouldSuppressObjectDefinition => !string.IsNullOrEmpty(Tooltip);

        public MarkerAutoDeleteMode AutoDeleteMode { get; } = MarkerAutoDeleteMode.NoAutoDelete;

        public MarkerType MarkerType { get; } = MarkerType.Highlight;

        public CodeAnalysisHighlightMarker(Selection area)
        {
            Area = area;
        }
    }
}
