/*
 * Splits a display string into fragments that mark where a search filter matches, so the matched
 * parts can be drawn highlighted. It first tries a culture-aware, case-insensitive substring
 * search, which yields the text before, the match and the text after. If that finds nothing,
 * WordBoundary.IsWordBoundaryMatch supplies character indices, and each of those characters
 * becomes its own highlighted fragment. Empty fragments are dropped from matched results, and the
 * colour overload recolours the fragments by highlight state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ZalriLio.SqlPrompt.Metadata;

namespace ZalriLio.SQLPrompt.CommonUI.Utils
{
    internal static class TextHighlighter
    {
        /// <summary>
        /// The same fragments, each in highlightColor where it matched and foreColor elsewhere.
        /// </summary>
        public static IEnumerable<TextFragment> GenerateHighlightFragments(string text, string filter, System.Drawing.Color foreColor, System.Drawing.Color highlightColor)
        {
            // Only Text and IsHighlighted of the inner fragments are kept, so any colour they
            // carried is replaced.
            return GenerateHighlightFragments(text, filter)
                .Select(f => new TextFragment(f.Text, f.IsHighlighted, f.IsHighlighted ? highlightColor : foreColor));
        }

        public static IEnumerable<TextFragment> GenerateHighlightFragments(string text, string filter)
        {
            var fragments = new List<TextFragment>();

            // Null or empty text or filter returns one unhighlighted fragment holding text as
            // given, even when it is null. This return bypasses the empty-fragment filter at the
            // end.
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(filter))
            {
                return new[] { new TextFragment(text, false) };
            }

            var firstIndex = text.IndexOf(filter, StringComparison.CurrentCultureIgnoreCase);

            // If an ordinal ignore-case search lands at a different index, the culture match
            // relied on culture-specific equivalences. Its length may then differ from
            // filter.Length.
            var locationIsAmbiguous = CompareInfo.GetCompareInfo("en-us")
                                          .IndexOf(text, filter, CompareOptions.OrdinalIgnoreCase) !=
                                      firstIndex;
            // A match at index 0 has no prefix fragment.
            if (firstIndex > 0)
            {
                var firstHalfText = text.Substring(0, firstIndex);
                fragments.Add(new TextFragment(firstHalfText, false));
            }
            if (firstIndex > -1)
            {
                var filterLength = filter.Length;

                if (locationIsAmbiguous)
                {
                    // IndexOf takes into account ß in a compare culture, so the matched text may differ
                    // in length from the filter. Find the length of text that compares equal to the filter.
                    filterLength = GetCultureMatchLength(text, firstIndex, filter);
                }

                var filterText = text.Substring(firstIndex, filterLength);
                fragments.Add(new TextFragment(filterText, true));

                // Example: text "SELECT name" with filter "name" gives firstIndex 7, prefix
                // "SELECT ", match "name" and suffix "". The empty suffix is removed at the end.
                var secondHalfIndex = firstIndex + filterLength;
                var secondHalfText = text.Substring(secondHalfIndex);

                fragments.Add(new TextFragment(secondHalfText, false));
            }
            else
            {
                var indices = new List<int>();
                // Fills indices with the positions of matched characters, and the loop below
                // expects them in ascending order.
                if (!WordBoundary.IsWordBoundaryMatch(text, filter, indices))
                {
                    //No match
                    fragments.Add(new TextFragment(text, false));
                    return fragments;
                }

                var lastIndex = 0;
                // Each index highlights exactly one character, and a plain gap fragment is emitted
                // only when lastIndex < index. Example: text "SelectTop" with indices 0 and 6
                // gives "S" highlighted, "elect" plain, "T" highlighted and "op" plain.
                foreach (var index in indices)
                {
                    if (lastIndex < index)
                    {
                        var fragment = text.Substring(lastIndex, index - lastIndex);
                        fragments.Add(new TextFragment(fragment, false));
                    }
                    fragments.Add(new TextFragment(text.Substring(index, 1), true));
                    lastIndex = index + 1;
                }
                if (lastIndex < text.Length)
                {
                    var fragment = text.Substring(lastIndex);
                    fragments.Add(new TextFragment(fragment, false));
                }
            }

            // Remove anything empty.
            return fragments.Where(f => !string.IsNullOrEmpty(f.Text));
        }

        /// <summary>
        /// Tries longer and longer substrings from start and returns the first length that equals
        /// the filter under the current culture, ignoring case. If none matches, it returns
        /// filter.Length. Where the culture treats "ß" and "ss" as equal, filter "ss" matching "ß"
        /// gives length 1.
        /// </summary>
        private static int GetCultureMatchLength(string text, int start, string filter)
        {
            for (var length = 1; start + length <= text.Length; length++)
            {
                if (string.Compare(text.Substring(start, length), filter, StringComparison.CurrentCultureIgnoreCase) == 0)
                {
                    return length;
                }
            }
            return filter.Length;
        }
    }
}
