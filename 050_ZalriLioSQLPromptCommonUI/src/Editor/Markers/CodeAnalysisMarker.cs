/*
 * Warning marker for a code analysis finding: it puts its tooltip message over a selection and is
 * never auto-deleted.
 */
using ZalriLio.SqlPrompt.Metadata.Editor;

namespace ZalriLio.SQLPrompt.CommonUI.Editor.Markers;

internal class CodeAnalysisMarker : ITextMarker
{
    public Selection Area { get; }

    public string Tooltip { get; }
    /// <summary>
    /// Unlike the highlight markers, this stays false even when a tooltip is present.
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
