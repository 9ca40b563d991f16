/*
 * Turns lists of text ranges into hot-spot markers in a marker container: one marker per range,
 * labelled with its collection's placeholder name, then one invisible marker for the final range.
 * Any open hot-spot session is closed first. Every selection is built against the script provider
 * given to the constructor.
 */
using System.Collections.Generic;
using ZalriLio.SQLPrompt.CommonUI.Editor.Markers;
using ZalriLio.SqlPrompt.Metadata.Editor;
using ZalriLio.SqlPrompt.Metadata.Script;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Engine.Snippets;
using ZalriLio.SqlPrompt.Metadata.Utils;

namespace ZalriLio.SQLPrompt.CommonUI.Editor.HotSpots
{
    // 027 also has an older CommonUI.Editor.Selection, which this namespace would find first.
    using Selection = ZalriLio.SqlPrompt.Metadata.Editor.Selection;

    internal class HotSpotMarkerFactory
    {
        private readonly IScriptProvider _scriptProvider;
        private readonly IMarkerContainer _markerContainer;

        public HotSpotMarkerFactory(IScriptProvider scriptProvider, IMarkerContainer markerContainer)
        {
            _scriptProvider = scriptProvider;
            _markerContainer = markerContainer;
        }

        public void CreateHotSpotsForReferences(IList<Range> references)
        {
            // Needs at least one range, because an empty list throws here. All ranges go into one
            // collection with an empty placeholder name. The final range is the empty range at the
            // end of the first reference, so a first range of 10-14 gives 14-14.
            var referenceRange = references[0];
            CreateHotSpotsForReferences(new[] { new HotSpotCollectionReferences(string.Empty, references) },
                                        new Range(referenceRange.End, referenceRange.End));
        }

        public void CreateHotSpotsForReferences(IEnumerable<HotSpotCollectionReferences> references, Range finalRange)
        {
            if (_markerContainer.IsHotSpotSessionOpen)
            {
                _markerContainer.CloseCurrentHotSpotSession();
            }

            bool createdHotSpot = false;

            foreach (var reference in references)
            {
                foreach (var location in reference.References)
                {
                    var selection = new Selection(location.Start, location.End, _scriptProvider);
                    _markerContainer.AddMarker(new HotSpotMarker(selection, reference.PlaceholderName));
                }
                // Set once for each collection, even one with no ranges.
                createdHotSpot = true;
            }

            if (createdHotSpot)
            {
                _markerContainer.AddMarker(new InvisibleSelectionMarker(new Selection(finalRange.Start, finalRange.End, _scriptProvider)));
            }
        }
    }
}
