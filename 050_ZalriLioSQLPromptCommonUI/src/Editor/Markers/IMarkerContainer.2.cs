/*
 * Disposable holder of text markers that also runs hot-spot sessions: markers are added, hot spots
 * are registered under variable names, markers are removed by type or on edit and caret triggers,
 * and a session is activated at a caret, then cancelled, closed, or closed once a caret leaves the
 * primary hot spot.
 */
using System;
using ZalriLio.SQLPrompt.CommonUI.Editor.HotSpots;
using ZalriLio.SqlPrompt.Metadata;

namespace ZalriLio.SQLPrompt.CommonUI.Editor.Markers
{
    public interface IMarkerContainer : IDisposable
    {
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
