/*
 * Paints a background box behind each user placeholder match in the visible part of an AvalonEdit
 * view. The matches come from a SearchResultsCalculator passed in through the constructor, so each
 * paint shows whatever the last RecalculateResults call stored. The document range is taken from
 * the first and last visual lines, and each match in that range gets its own geometry. The fill
 * shows whether the match belongs to ActivePlaceholderName, and the outline tells the first match
 * of a name in this pass apart from its repeats.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Rendering;
using ZalriLio.Honeycomb.Wpf.Editors.TSQL;
using ZalriLio.SqlPrompt.Engine.Snippets;

namespace ZalriLio.SQLPrompt.CommonUI.Options.Pages.Snippets.AvalonHighlighting
{
    class PlaceholderBackgroundRenderer : IBackgroundRenderer
    {
        /// <summary>
        /// Compared with each match's name using string inequality, which is case-sensitive even
        /// though the search ignores case; a null value gives every match the inactive fill.
        /// </summary>
        public string ActivePlaceholderName { get; set; }

        public KnownLayer Layer => KnownLayer.Selection;

        public PlaceholderBackgroundRenderer(SearchResultsCalculator searchResultsCalculator)
        {
            _searchResultsCalculator = searchResultsCalculator;
        }

        public void Draw(TextView textView, DrawingContext drawingContext)
        {
            if (textView == null)
                throw new ArgumentNullException(nameof(textView));

            if (drawingContext == null)
                throw new ArgumentNullException(nameof(drawingContext));

            // Visual lines are read only once the view has laid them out; until then this pass
            // draws nothing.
            if (!textView.VisualLinesValid)
                return;

            var visualLines = textView.VisualLines;
            if (visualLines.Count == 0)
                return;

            // Example: visible lines spanning offsets 100 to 350 give a length of 250, so only
            // matches touching that range are painted.
            var startPosition = visualLines.First().FirstDocumentLine.Offset;
            var endPosition = visualLines.Last().LastDocumentLine.EndOffset;
            var length = endPosition - startPosition;

            var foundPlaceholderNames = new HashSet<string>();

            // Group 1 of each match is read as the placeholder name.
            foreach (var result in _searchResultsCalculator.Results.FindOverlappingSegments(startPosition, length))
            {
                var placeholderName = result.Data.Groups[1].Value;

                var backgroundGeometryBuilder = new BackgroundGeometryBuilder { CornerRadius = 0 };
                backgroundGeometryBuilder.AddSegment(textView, result);

                var brush = _activePlaceholderBrush;
                if (ActivePlaceholderName != placeholderName)
                {
                    brush = _inactivePlaceholderBrush;
                }

                var pen = _primaryPlaceholderPen;
                // The first match of a name returned in this pass gets the red pen and later
                // matches of the same name get the blue pen, so names a, a, b are outlined red,
                // blue, red.
                if (foundPlaceholderNames.Contains(placeholderName))
                {
                    pen = _secondaryPlaceholderPen;
                }
                else
                {
                    foundPlaceholderNames.Add(placeholderName);
                }

                var geometry = backgroundGeometryBuilder.CreateGeometry();

                // CreateGeometry can return null when the segment yields no rectangles, so such
                // matches are skipped.
                if (geometry != null)
                    drawingContext.DrawGeometry(brush, pen, geometry);
            }
        }

        private readonly SearchResultsCalculator _searchResultsCalculator;

        private static readonly Brush _activePlaceholderBrush = new SolidColorBrush(Color.FromArgb(255, 220, 224, 255));
        private static readonly Brush _inactivePlaceholderBrush = new SolidColorBrush(Colors.MintCream);
        private static readonly Pen _primaryPlaceholderPen = new Pen(new SolidColorBrush(Colors.Red), 1) { DashStyle = new DashStyle(new double[] { 2 }, 2) };
        private static readonly Pen _secondaryPlaceholderPen = new Pen(new SolidColorBrush(Colors.Blue), 1) { DashStyle = new DashStyle(new double[] { 2 }, 2) };
    }
}
