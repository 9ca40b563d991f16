using ZalriLio.SQLPrompt.CommonUI.Editor.Markers;

namespace ZalriLio.SQLPrompt.CommonUI.Editor.HotSpots
{
    /// <summary>
    /// A marker that IMarkerContainer.RegisterNewHotSpotMarker takes (HotSpotMarker).
    /// </summary>
    public interface IHotSpotMarker : ITextMarker
    {
    }

    /// <summary>
    /// The marker of a hot spot session's final selection, which IMarkerContainer.SetFinalLocation takes.
    /// </summary>
    public interface IInvisibleSelectionMarker : ITextMarker
    {
    }
}
