/*
 * Marks one script range as an inactive hot spot tied to a placeholder name, and registers itself
 * with a marker container under that name.
 */
using ZalriLio.SQLPrompt.CommonUI.Editor.Markers;
using ZalriLio.SqlPrompt.Metadata.Editor;

namespace ZalriLio.SQLPrompt.CommonUI.Editor.HotSpots
{
    // 027 also has an older CommonUI.Editor.Selection, which this namespace would find first.
    using Selection = ZalriLio.SqlPrompt.Metadata.Editor.Selection;

    internal class HotSpotMarker : IRegisterableMarker, IHotSpotMarker
    {
        public HotSpotMarker(Selection area, string variableName)
        {
            Area = area;
            VariableName = variableName;
        }

        public Selection Area { get; private set; }

        public string VariableName { get; private set; }

        public string Tooltip => null;

        public MarkerAutoDeleteMode AutoDeleteMode => MarkerAutoDeleteMode.NoAutoDelete;

        public MarkerType MarkerType => MarkerType.InactiveHotSpot;

        /// <summary>
        /// Tooltip is always null, so this is always false.
        /// </summary>
        public bool ShouldSuppressObjectDefinition => !string.IsNullOrEmpty(Tooltip);

        /// <summary>
        /// Passes VariableName as the key along with this marker.
        /// </summary>
        public void RegisterMarker(IMarkerContainer markerContainer)  =>
            markerContainer.RegisterNewHotSpotMarker(VariableName, this);
    }
}
