/*
 * Declares a text marker that can be registered with a marker container.
 */
namespace ZalriLio.SQLPrompt.CommonUI.Editor.Markers
{
    public interface IRegisterableMarker : ITextMarker
    {
        void RegisterMarker(IMarkerContainer markerContainer);
    }
}
