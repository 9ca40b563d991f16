/*
 * Contract for a marker over an editor selection: its tooltip, type, auto-delete mode and
 * definition-suppression flag.
 */
using ZalriLio.SqlPrompt.Metadata.Editor;

namespace ZalriLio.SQLPrompt.CommonUI.Editor.Markers {
    public interface ITextMarker {
        Selection Area { get; }
        string Tooltip { get; }
        MarkerAutoDeleteMode AutoDeleteMode { get; }
        MarkerType MarkerType { get; }
        bool ShouldSuppressObjectDefinition { get; }
    }
}
