/*
 * Tooltip-free highlight over an area, set to the DeleteOnAnyEdit mode.
 */
using ZalriLio.SqlPrompt.Metadata.Editor;

namespace ZalriLio.SQLPrompt.CommonUI.Editor.Markers;

internal class EncapsulateSpMarker : ITextMarker
{
    public Selection Area { get; }
    public string? Tooltip => null;
    public MarkerAutoDeleteMode AutoDeleteMode => MarkerAutoDeleteMode.DeleteOnAnyEdit;
    public MarkerType MarkerType => MarkerType.Highlight;
    /// <summary>
    /// Tooltip is fixed at null, so this is always false.
    /// </summary>
    public bool ShouldSuppressObjectDefinition => !string.IsNullOrEmpty(Tooltip);

    public EncapsulateSpMarker(Selection area)
    {
        Area = area;
    }
}
