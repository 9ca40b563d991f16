/*
 * Represents a caret-to-caret range in a script and can break it into one range per line. The
 * per-line ranges are clamped to the real line lengths that an IScriptProvider reports.
 * SplitOnLines first orders the two ends through Normalised. It then yields a partial first line,
 * whole middle lines and a partial last line, skipping any line at or past the provider's
 * LineCount.
 */
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Engine.Script;

namespace ZalriLio.SQLPrompt.CommonUI.Editor
{
    public class Selection
    {
        private readonly CaretPosition start;
        private readonly CaretPosition end;

        public CaretPosition Start { get { return start; } }
        public CaretPosition End{get { return end; }}

        public Selection(CaretPosition start, CaretPosition end)
        {
            this.start = start;
            this.end = end;
        }

        /// <returns> True if the start and end are the same position</returns>
        public bool IsEmpty
        {
            get
            {
                return start == end;
            }
        }

        /// <summary>
        /// Returns this instance when start already sorts at or before end, otherwise a new
        /// Selection with the ends swapped; CaretPosition orders by line, then column.
        /// </summary>
        public Selection Normalised
        {
            get
            {
                if (start <= end) return this;
                return new Selection(end, start);
            }
        }

        /// <summary>
        /// Worked example: ends (2,5) and (0,3) over lines of length 10, 4 and 8 yield
        /// (0,3)-(0,10), (1,0)-(1,4) and (2,0)-(2,5). Columns past a line's end are cut to its
        /// length, so an end at CaretPosition.End covers the rest of the script as whole lines.
        /// </summary>
        public IEnumerable<Selection> SplitOnLines(IScriptProvider scriptProvider)
        {
            var normalisedSelection = Normalised;
            int lineCount = scriptProvider.LineCount;
            if (normalisedSelection.Start.Line < lineCount)
            {
                var startLineLength = scriptProvider.GetLineLength(normalisedSelection.Start.Line);
                // A single-line selection yields one clamped segment and stops, so the middle loop
                // and the last-line step never run.
                if (normalisedSelection.Start.Line == normalisedSelection.End.Line)
                {
                    yield return new Selection(new CaretPosition(normalisedSelection.Start.Line, System.Math.Min(normalisedSelection.Start.Column, startLineLength)),
                                               new CaretPosition(normalisedSelection.Start.Line, System.Math.Min(normalisedSelection.End.Column, startLineLength)));
                    yield break;
                }
                yield return new Selection(new CaretPosition(normalisedSelection.Start.Line, System.Math.Min(normalisedSelection.Start.Column, startLineLength)),
                                           new CaretPosition(normalisedSelection.Start.Line, startLineLength));
            }
            
            // Middle lines are taken whole from column 0; the lineCount bound stops the loop at
            // the script's last line when the end lies beyond it.
            for (int middleLine = normalisedSelection.Start.Line + 1; middleLine <= normalisedSelection.End.Line - 1 && middleLine < lineCount; middleLine++)
            {
                var lineLength = scriptProvider.GetLineLength(middleLine);
                yield return new Selection(new CaretPosition(middleLine, 0),
                                           new CaretPosition(middleLine, lineLength));
            }

            // The end line is skipped when it lies past the script, since the middle loop has
            // already yielded the script's last line in full.
            if (normalisedSelection.End.Line < lineCount)
            {
                var endLineLength = scriptProvider.GetLineLength(normalisedSelection.End.Line);
                yield return new Selection(new CaretPosition(normalisedSelection.End.Line, 0),
                                           new CaretPosition(normalisedSelection.End.Line, System.Math.Min(normalisedSelection.End.Column, endLineLength)));
            }
        }
    }
}
