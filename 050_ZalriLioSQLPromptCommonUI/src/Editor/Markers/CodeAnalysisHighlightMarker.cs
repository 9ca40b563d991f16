/*
 * Marker that highlights a code analysis area, with no tooltip and auto-delete turned off.
 */
using ZalriLio.SqlPrompt.Metadata.Editor;

namespace ZalriLio.SQLPrompt.CommonUI.Editor.Markers;

internal class CodeAnalysisHighlightMarker : ITextMarker
{
    public Selection Area { get; }

    public string? Tooltip => null;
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
