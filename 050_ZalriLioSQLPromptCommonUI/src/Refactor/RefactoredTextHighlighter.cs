/*
 * Tracks where refactoring rewrites put new text and repaints those spans in the editor. Each
 * batch of rewrites is sorted by start, and their replacement texts become ranges that are merged
 * into the stored list. Every stored range is then shifted by the size change of the rewrites
 * before it, and the editor's highlights are cleared and redrawn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SqlPrompt.Metadata.Editor;
using ZalriLio.SqlPrompt.Engine.Refactor;
using ZalriLio.SqlPrompt.Metadata.Utils;

namespace ZalriLio.SQLPrompt.CommonUI.Refactor
{
    public class RefactoredTextHighlighter : IRefactoredTextHighlighter
    {
        private readonly IEditor _editor;

        public RefactoredTextHighlighter(IEditor editor)
        {
            _editor = editor;
        }

        /// <summary>
        /// Kept across calls, so ranges from earlier batches are shifted again by later batches.
        /// </summary>
        private List<Range> _highlights = new List<Range>();

        public void HighlightRewrites(IEnumerable<IRewrite> rewrites)
        {
            if (rewrites.Any())
            {
                var orderedRewrites = rewrites.OrderBy(x => x.Start).ToList();
                // Rewrites with an empty replacement add no range; a rewrite at 10 with a
                // five-character replacement gives the range 10 to 15.
                var rewriteHighlights = orderedRewrites
                    .Where(x => !string.IsNullOrEmpty(x.Replacement))
                    .Select(x => new Range(x.Start, x.Start + x.Replacement.Length));
                _highlights = _highlights.Merge(rewriteHighlights, new RangeComparer()).ToList();
                
                OffsetHighlights(orderedRewrites);
            }
            
            _editor.ClearHighlights();
            // Highlights are cleared even for an empty batch; at 5000 or more stored ranges none
            // are redrawn, though the list is kept.
            if (_highlights.Count < _highlightLimit)
            {
                foreach (var highlight in _highlights)
                {
                    _editor.HightlightText(new Selection(highlight.Start, highlight.End, _editor.ScriptProvider));
                }
            }
        }

        /// <summary>
        /// Both lists are walked once in step, so both must be ordered by Start. Each highlight is
        /// shifted by a running sum of replacement length minus replaced length over the rewrites
        /// that start before it. A rewrite at 10 turning 3 characters into 5 adds 2, which moves a
        /// highlight at 20 to 22 but leaves the new highlight at 10 in place.
        /// </summary>
        private void OffsetHighlights(List<IRewrite> orderedRewrites)
        {
            List<IRewrite>.Enumerator rewriteEnumerator = orderedRewrites.GetEnumerator();
            List<Range>.Enumerator highlightEnumerator = _highlights.GetEnumerator();
            rewriteEnumerator.MoveNext();
            var totalOffset = 0;
            while (highlightEnumerator.MoveNext())
            {
                var rewrite = rewriteEnumerator.Current;
                while (rewrite != null)
                {
                    if (rewrite.Start >= highlightEnumerator.Current.Start)
                        break;
                    totalOffset += rewrite.Replacement.Length - rewrite.Length;
                    rewriteEnumerator.MoveNext();
                    rewrite = rewriteEnumerator.Current;
                }
                highlightEnumerator.Current.Shift(totalOffset);
            }
        }

        private const int _highlightLimit = 5000;

        private class RangeComparer : IComparer<Range>
        {
            public int Compare(Range x, Range y)
            {
                return x.Start - y.Start;
            }
        }
    }
}
