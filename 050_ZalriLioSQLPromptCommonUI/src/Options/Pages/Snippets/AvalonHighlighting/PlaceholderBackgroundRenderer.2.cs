/*
 * Paints a background and a dashed border behind each user-defined placeholder match visible in an
 * AvalonEdit view, reading the matches from a shared SearchResultsCalculator. The calculator's
 * owner has to recalculate it whenever the text changes, because this renderer only reads its
 * Results. ActivePlaceholderName is set from outside and picks which name gets the highlighted
 * fill. Within one Draw call, the first match of each name gets a red border and later matches of
 * that name get a blue one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Rendering;

namespace ZalriLio.SQLPrompt.CommonUI.Options.Pages.Snippets.AvalonHighlighting
{
    class PlaceholderBackgroundRenderer : IBackgroundRenderer
    {
        private readonly SearchResultsCalculator _searchResultsCalculator;
        public string ActivePlaceholderName { get; set; }

        /// <summary>
        /// Fill for matches whose name equals ActivePlaceholderName; every other match gets the
        /// mint fill below.
        /// </summary>
        private static readonly Brush s_ActivePlaceholderBrush = new SolidColorBrush(Color.FromArgb(255, 220, 224, 255));
        private static readonly Brush s_InactivePlaceholderBrush = new SolidColorBrush(Colors.MintCream);
        private static readonly Pen s_PrimaryPlaceholderPen = new Pen(new SolidColorBrush(Colors.Red), 1) { DashStyle = new DashStyle(new[] { 2d }, 2) };
        private static readonly Pen s_SecondaryPlaceholderPen = new Pen(new SolidColorBrush(Colors.Blue), 1) { DashStyle = new DashStyle(new[] { 2d }, 2) };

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
            // Until layout has produced valid visual lines there is nothing to position against,
            // so this pass draws nothing.
            if (!textView.VisualLinesValid)
            {
                return;
            }
            var visualLines = textView.VisualLines;
            if (visualLines.Count == 0)
                return;
            // The range runs from the start of the first visible document line to the end of the
            // last, so only matches overlapping the visible text are drawn.
            var viewStart = visualLines.First().FirstDocumentLine.Offset;
            var viewEnd = visualLines.Last().LastDocumentLine.EndOffset;

            // Recreated on each Draw, so primary versus secondary border is decided only among the
            // matches inside the visible range, in the order they are returned.
            var processedPlaceholders = new HashSet<string>();

            foreach (var searchResult in _searchResultsCalculator.Results.FindOverlappingSegments(viewStart, viewEnd - viewStart))
            {
                // Group 1 of the placeholder regex holds the name; it decides both the fill and
                // the border.
                var placeholderName = searchResult.Data.Groups[1].Value;
                var geoBuilder = new BackgroundGeometryBuilder { CornerRadius = 0 };
                geoBuilder.AddSegment(textView, searchResult);
                var background = s_ActivePlaceholderBrush;
                if (ActivePlaceholderName != placeholderName)
                {
                    background = s_InactivePlaceholderBrush;
                }
                var borderPen = s_PrimaryPlaceholderPen;
                if (processedPlaceholders.Contains(placeholderName))
                {
                    borderPen = s_SecondaryPlaceholderPen;
                }
                else
                {
                    processedPlaceholders.Add(placeholderName);
                }

                var geometry = geoBuilder.CreateGeometry();
                // A segment that yields no visible rectangles gives a null geometry and is
                // skipped.
                if (geometry != null)
                    drawingContext.DrawGeometry(background, borderPen, geometry);
            }
        }
    }
}
