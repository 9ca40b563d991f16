/*
 * Contract for the store of an editor's text markers that also runs hot spot sessions. Markers are
 * added, or removed by type, on edit or on caret change. Hot spot markers are registered under a
 * variable name, and a session can be cancelled, closed, or closed when the caret leaves the
 * primary hot spot.
 */
using System;

using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SQLPrompt.CommonUI.Editor.HotSpots;

namespace ZalriLio.SQLPrompt.CommonUI.Editor.Markers {
    public interface IMarkerContainer : IDisposable {
        bool IsHotSpotSessionOpen { get; }

        void AddMarker(ITextMarker marker);
        void RegisterNewHotSpotMarker(string variableName, IHotSpotMarker hotSpotMarker);
        void RemoveMarkers<T>() where T : ITextMarker;
        void RemoveMarkersOnEdit();
        void RemoveMarkersOnCaretChange();
        void ActivatePrimaryHotSpotAtCaret(CaretPosition caretPosition);

        void SetFinalLocation(IInvisibleSelectionMarker invisibleSelectionMarker);

        void CancelCurrentHotSpotSession();
        void CloseCurrentHotSpotSession();
        void CloseIfOutsidePrimaryHotSpot(CaretPosition caretPosition);
    }
}
