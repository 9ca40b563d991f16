using ZalriLio.SqlPrompt.Metadata.Editor;

namespace ZalriLio.SQLPrompt.CommonUI.Editor.Markers
{
    public interface ITextMarker
    {
        Selection Area { get; }

        string Tooltip { get; }

        /// <summary>
        /// Decides which container removal hook discards this marker.
        /// </summary>
        MarkerAutoDeleteMode AutoDeleteMode { get; }

        MarkerType MarkerType { get; }

        bool ShouldSuppressObjectDefinition { get; }
    }
}
