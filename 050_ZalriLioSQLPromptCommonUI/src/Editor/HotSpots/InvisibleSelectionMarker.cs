/*
 * Holds a final selection with marker type Invisible. It registers with a marker container as the
 * final location, not as a hot spot.
 */
using ZalriLio.SQLPrompt.CommonUI.Editor.Markers;
using ZalriLio.SqlPrompt.Metadata.Editor;

namespace ZalriLio.SQLPrompt.CommonUI.Editor.HotSpots
{
    // 027 also has an older CommonUI.Editor.Selection, which this namespace would find first.
    using Selection = ZalriLio.SqlPrompt.Metadata.Editor.Selection;

    internal class InvisibleSelectionMarker : IRegisterableMarker, IInvisibleSelectionMarker
    {
        public InvisibleSelectionMarker(Selection finalSelection)
        {
            Area = finalSelection;
        }

        public Selection Area { get; private set; }

        /// <summary>
        /// Nothing in this class sets the tooltip, so it stays null and
        /// ShouldSuppressObjectDefinition stays false.
        /// </summary>
        public string Tooltip { get; private set; }

        public MarkerAutoDeleteMode AutoDeleteMode => MarkerAutoDeleteMode.NoAutoDelete;

        public MarkerType MarkerType => MarkerType.Invisible;

        public bool ShouldSuppressObjectDefinition => !string.IsNullOrEmpty(Tooltip);

        public void RegisterMarker(IMarkerContainer markerContainer) => markerContainer.SetFinalLocation(this);
    }
}
