using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

using ZalriLio.SQL.Shared;

namespace ZalriLio.Shared.Utils.TextDifferencing
{
    public static class DiffMatchPatchHelper
    {
        private static Regex regexForCharValues = new Regex(@"\'.*?\'", RegexOptions.Compiled);
        private static Regex regexForMultiLineCharValues = new Regex(@"\'", RegexOptions.Compiled);

        public static List<DiffHelper.ComparisonString> CompareStrings(string leftString, string rightString, bool ignoreWhiteSpace, bool caseSensitive)
        {
             var diffTool = new DiffMatchPatch.diff_match_patch();
             // Zero turns off the time limit on diff_main. Large inputs are always diffed in full.
             diffTool.Diff_Timeout = 0;
            // No limiting timeout on the diff's calculation.

            List<DiffMatchPatch.Diff> diffs = diffTool.diff_main(leftString.ToUpperInvariant(), rightString.ToUpperInvariant());

            // align all diffs to complete words where possible, see http://code.google.com/p/google-diff-match-patch/wiki/API
            // and the example usage bundled with the DLL.
            diffTool.diff_cleanupSemanticLossless(diffs);

            // process the diffs into comparison lines
            var lines = new List<Tuple<string, string>>();

            var leftLine = new WeightedDifferenceLine(leftString);
            var rightLine = new WeightedDifferenceLine(rightString);

            foreach (DiffMatchPatch.Diff diff in diffs)
            {
                string diffString = diff.text;
                for (int i = 0; i < diffString.Length; i++)
                {
                    char character = diffString[i];
                    var needToUpdate = false;
                    // if its not in the right string, its "removed"
                    if (diff.operation != DiffMatchPatch.Operation.INSERT)
                    {
                        // Each diff character uses up one character from the side or sides it
                        // belongs to. This keeps both readers in step with the diff text.
                        needToUpdate |= leftLine.ReadChar(lines.Count);
                    }
                    // if its not in the left string, its "inserted"
                    if (diff.operation != DiffMatchPatch.Operation.DELETE)
                    {
                        needToUpdate |= rightLine.ReadChar(lines.Count);
                    }
                    // A newline on either side ends the current row for both sides.
                    if (needToUpdate)
                    {
                        AddLine(lines, diff.operation, leftLine, rightLine);
                        if (diff.operation != DiffMatchPatch.Operation.INSERT)
                        {
                            // Only a side that took part in this diff moves its anchor row. The
                            // other side stays anchored where it was.
                            leftLine.Reset(lines.Count);
                        }
                        if (diff.operation != DiffMatchPatch.Operation.DELETE)
                        {
                            rightLine.Reset(lines.Count);
                        }
                        leftLine.NewLine();
                        rightLine.NewLine();
                    }
                }
            }

            // Flushes a final line that has no newline after it.
            if (!string.IsNullOrEmpty(leftLine.Line) || !string.IsNullOrEmpty(rightLine.Line))
            {
                lines.Add(new Tuple<string, string>(leftLine.Line, rightLine.Line));
            }

            return GetComparisonStrings(lines, ignoreWhiteSpace, caseSensitive);
        }

        private static List<DiffHelper.ComparisonString> GetComparisonStrings(List<Tuple<string, string>> lines, bool ignoreWhiteSpace, bool caseSensitive)
        {
            var output = new List<DiffHelper.ComparisonString>(lines.Count);
            // This carries over from row to row. An odd number of quotes on the left opens or
            // closes a string literal spanning lines. Inside one, whitespace is not ignored.
            bool isInAString = false;

            foreach (var tuple in lines)
            {
                var left = tuple.Item1;
                var right = tuple.Item2;
                bool isDifferent = false;
               
                if (ignoreWhiteSpace)
                {
                    bool dbActuallyIsWhiteSpace = string.IsNullOrWhiteSpace(left);
                    bool compToActuallyIsWhiteSpace = string.IsNullOrWhiteSpace(right);

                    if (dbActuallyIsWhiteSpace && compToActuallyIsWhiteSpace)
                    {
                        left = left ?? string.Empty;
                        right = right ?? string.Empty;
                    }
                    // An empty side facing real text becomes null, which marks it as missing
                    // rather than blank.
                    if (!compToActuallyIsWhiteSpace && string.IsNullOrEmpty(left))
                    {
                        left = null;
                    }

                    if (!dbActuallyIsWhiteSpace && string.IsNullOrEmpty(right))
                    {
                        right = null;
                    }

                    if (left != null && right != null)
                    {
                        var matchesOnLeft = regexForMultiLineCharValues.Matches(left).Cast<Match>().Select(m => m.Value).ToList();
                        if (matchesOnLeft.Count % 2 != 0)
                        {
                            isInAString = !isInAString;
                        }

                        // Quoted literals are compared as sets, even when whitespace is ignored. A
                        // literal found on only one side marks the row as different. A literal
                        // that only repeats more often does not.
                        var leftMatchValues = regexForCharValues.Matches(left).Cast<Match>().Select(m => m.Value).ToList();
                        var rightMatchValues = regexForCharValues.Matches(right).Cast<Match>().Select(m => m.Value).ToList();

                        if (leftMatchValues.ToList().Except(rightMatchValues).Any() || rightMatchValues.Except(leftMatchValues).ToList().Any())
                        {
                            isDifferent = true;
                        }
                    }
                }
                output.Add(new DiffHelper.ComparisonString(left, right, ignoreWhiteSpace && !isInAString, caseSensitive));
                if (isDifferent)
                {
                    output[output.Count - 1].Different = isDifferent;
                }
            }

            return output;
        }

        private static void AddLine(List<Tuple<string, string>> lines,
            DiffMatchPatch.Operation operation, WeightedDifferenceLine left,
            WeightedDifferenceLine right)
        {
            if (operation == DiffMatchPatch.Operation.EQUAL)
            {
                // HeaviestLineIndex is the row where this side's text has the most non-whitespace
                // characters. Text is placed there so both sides line up on their most substantial
                // content.
                if (left.HeaviestLineIndex != lines.Count)
                {
                    // they are different, fill one and we'll pick up the other next iteration of the loop
                    lines[left.HeaviestLineIndex] = new Tuple<string, string>(left.Line, lines[left.HeaviestLineIndex].Item2);
                    lines.Add(new Tuple<string, string>(null, right.Line));
                }
                else if (right.HeaviestLineIndex != lines.Count)
                {
                    // they are different, fill one and we'll pick up the other next iteration of the loop
                    lines[right.HeaviestLineIndex] = new Tuple<string, string>(lines[right.HeaviestLineIndex].Item1, right.Line);
                    lines.Add(new Tuple<string, string>(left.Line, null));
                }
                else
                {
                    // they are on the same line, so we should have added a line last loop
                    lines.Add(new Tuple<string, string>(left.Line, right.Line));
                }
            }
            else
                if (operation == DiffMatchPatch.Operation.INSERT)
            {
                if (right.HeaviestLineIndex != lines.Count)
                {
                    // fill it now, and we'll pick it up next iteration of the loop
                    lines[right.HeaviestLineIndex] = new Tuple<string, string>(lines[right.HeaviestLineIndex].Item1, right.Line);
                }
                else
                {
                    // we don't have a right string
                    lines.Add(new Tuple<string, string>(null, right.Line));
                }
            }
            else if (operation == DiffMatchPatch.Operation.DELETE)
            {
                if (left.HeaviestLineIndex != lines.Count)
                {
                    // fill it now, and we'll pick it up next iteration of the loop
                    lines[left.HeaviestLineIndex] = new Tuple<string, string>(left.Line, lines[left.HeaviestLineIndex].Item2);
                }
                else
                {
                    // we don't have a left string
                    lines.Add(new Tuple<string, string>(left.Line, null));
                }
            }
        }

        /// <summary>
        /// Reads one side's text in the same order as the diff and builds the current line. It also
        /// tracks which output row that line should be attached to.
        /// </summary>
        private class WeightedDifferenceLine
        {
            private readonly string m_BaseString;
            private readonly StringBuilder m_CurrentLine = new StringBuilder();
            private int m_CharIndex;
            private int m_CurrentLineWeight;
            private int m_HeaviestLineWeight;
            private int m_HeaviestLineIndex;

            /// <summary>
            /// Construct WeightedDifferenceLine with a base string which must be read out
            /// via <see cref="ReadChar"/>, so DiffCheck can build other strings around missing characters.
            /// </summary>
            /// <param name="baseString">The base string</param>
            public WeightedDifferenceLine(string baseString)
            {
                m_BaseString = baseString;
            }

            /// <summary>
            /// The line which has the most non-whitespace characters in this section
            /// </summary>
            public int HeaviestLineIndex
            {
                get { return m_HeaviestLineIndex; }
            }

            /// <summary>
            /// Gets the current line as assembled.
            /// </summary>
            public string Line
            {
                get { return m_CurrentLine.ToString(); }
            }

            /// <summary>
            /// Read the next character from the base string.
            /// The base string must be read character by character so DiffCheck can build other strings around missing characters.
            /// </summary>
            public bool ReadChar(int currentLineIndex)
            {
                // Throws if the diff holds more characters for this side than the base string has.
                return Add(m_BaseString[m_CharIndex++], currentLineIndex);
            }

            /// <summary>
            /// Adds the specified character to the line
            /// </summary>
            /// <param name="character">The character</param>
            /// <param name="currentLineIndex">The line index</param>
            /// <returns>True iff the character is a newline - i.e. a newline needs conveying</returns>
            private bool Add(char character, int currentLineIndex)
            {
                if (character == '\n')
                {
                    // a newline ends the current line
                    return true;
                }
                // carriage returns are skipped and not added to the line
                else if (character == '\r')
                {
                    return false;
                }

                m_CurrentLine.Append(character);
                if (!Char.IsWhiteSpace(character))
                {
                    // only non-whitespace characters add weight to the line
                    m_CurrentLineWeight++;
                    // Because of >=, a later line with equal weight takes the anchor.
                    if (m_CurrentLineWeight >= m_HeaviestLineWeight)
                    {
                        m_HeaviestLineWeight = m_CurrentLineWeight;
                        m_HeaviestLineIndex = currentLineIndex;
                    }
                }
                return false;
            }

            /// <summary>
            /// Starts a new line by resetting the weight of the current line.
            /// </summary>
            public void NewLine()
            {
                m_CurrentLineWeight = 0;
            }

            /// <summary>
            /// Resets the weighted line - clears the assembled text and weights and moves the heaviest line to the given index.
            /// </summary>
            public void Reset(int currentLine)
            {
                m_CurrentLineWeight = 0;
                m_HeaviestLineWeight = 0;
                m_HeaviestLineIndex = currentLine;
                m_CurrentLine.Clear();
            }
        }
    }
}
