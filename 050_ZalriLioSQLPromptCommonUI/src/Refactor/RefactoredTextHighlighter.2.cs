/*
 * Tracks text changed by refactorings and highlights it in the editor when the HighlightChanges
 * option is on. Each batch of rewrites adds ranges for its replacement text to those kept from
 * earlier batches. Every range is then shifted by the net length change of the rewrites before it.
 * All ranges are redrawn unless there are c_HighlightLimit or more of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SqlPrompt.Metadata.Editor;
using ZalriLio.SqlPrompt.Metadata.Options;
using ZalriLio.SqlPrompt.Metadata.Utils;
using ZalriLio.SqlPrompt.Refactor;

namespace ZalriLio.SQLPrompt.CommonUI.Refactor
{
    public class RefactoredTextHighlighter : IRefactoredTextHighlighter
    {
        /// <summary>
        /// At or above this many ranges, the editor's highlights are cleared and none are drawn.
        /// </summary>
        private const int c_HighlightLimit = 5000;

        /// <summary>
        /// Orders ranges by start only, so two ranges with the same start compare equal.
        /// </summary>
        private class RangeComparer : IComparer<Range>
        {
            public int Compare(Range x, Range y)
            {
                return x.Start - y.Start;
            }
        }

        private readonly IEditor _editor;
        private readonly IUIOptions _uiOptions;

        /// <summary>
        /// Holds positions in the text after the latest batch, and grows across calls on the same
        /// instance.
        /// </summary>
        private List<Range> _highlights = new List<Range>();

        public RefactoredTextHighlighter(IEditor editor)
        {
            _editor = editor;
            _uiOptions = _editor.Options.IUIOptions;
        }

        public void HighlightRewrites(IEnumerable<IRewrite> rewrites)
        {
            // With the option off, the call returns before clearing, so the editor's existing
            // highlights are left as they are.
            if (!_uiOptions.HighlightChanges) return;
            
            if (rewrites.Any())
            {
                var orderedRewrites = rewrites.OrderBy(x => x.Start).ToList();
                // Each non-empty replacement gives a range of its new length at the rewrite's
                // original start; pure deletions give no range.
                var rangesToHighlight = from rewrite in orderedRewrites
                                        where !String.IsNullOrEmpty(rewrite.Replacement)
                                        select new Range(rewrite.Start, rewrite.Start + rewrite.Replacement.Length);
                
                _highlights = _highlights.Merge(rangesToHighlight, new RangeComparer()).ToList();

                OffsetHighlights(orderedRewrites);
            }

            _editor.ClearHighlights();
            if (_highlights.Count < c_HighlightLimit)
            {
                foreach (Range range in _highlights)
                {
                    _editor.HightlightText(new Selection(range.Start, range.End, _editor.ScriptProvider));
                }
            }
        }

        /// <summary>
        /// Moves each highlight by the sum of Replacement.Length minus Length over the rewrites
        /// that start strictly before it. Example: one rewrite at 5 turns 2 characters into 4 (+2)
        /// and another at 20 turns 3 into 1 (-2). A highlight at 5 stays put, one at 20 moves to
        /// 22, and one at 30 gets +2-2 and stays at 30.
        /// </summary>
        private void OffsetHighlights(List<IRewrite> orderedRewrites)
        {
            var reqEnum = orderedRewrites.GetEnumerator();
            var highlightEnum = _highlights.GetEnumerator();
            reqEnum.MoveNext();
            int offset = 0;

            while (highlightEnum.MoveNext())
            {
                IRewrite current = reqEnum.Current;

                // Once the rewrites run out, the list enumerator's Current is null, which ends
                // this loop.
                while (current != null && current.Start < highlightEnum.Current.Start)
                {
                    offset += current.Replacement.Length - current.Length;
                    reqEnum.MoveNext();
                    current = reqEnum.Current;
                }

                highlightEnum.Current.Shift(offset);
            }
        }
    }
}
