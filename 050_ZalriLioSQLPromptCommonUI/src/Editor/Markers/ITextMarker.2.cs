using ZalriLio.SqlPrompt.Metadata.Editor;

namespace ZalriLio.SQLPrompt.CommonUI.Editor.Markers
{
    // 027 also has an older CommonUI.Editor.Selection, which this namespace would find first.
    using Selection = ZalriLio.SqlPrompt.Metadata.Editor.Selection;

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
