/*
 * A warning marker for a code-analysis finding that holds the selection and tooltip passed to its
 * constructor and is never deleted automatically.
 */
using ZalriLio.SqlPrompt.Metadata.Editor;

namespace ZalriLio.SQLPrompt.CommonUI.Editor.Markers
{
    // 027 also has an older CommonUI.Editor.Selection, which this namespace would find first.
    using Selection = ZalriLio.SqlPrompt.Metadata.Editor.Selection;

    internal class CodeAnalysisMarker : ITextMarker
    {
        public Selection Area { get; }

        public string Tooltip { get; }

        /// <summary>
        /// Fixed at false whether or not a tooltip was given, unlike the other markers in these
        /// files, which derive it from Tooltip.
        /// </summary>
        public bool ShouldSuppressObjectDefinition => false;

        public MarkerAutoDeleteMode AutoDeleteMode { get; } = MarkerAutoDeleteMode.NoAutoDelete;

        public MarkerType MarkerType { get; } = MarkerType.Warning;

        public CodeAnalysisMarker(Selection area, string tooltip)
        {
            Area = area;
            Tooltip = tooltip;
        }
    }
}
