/*
 * Keeps a script in memory as a list of lines, each holding its own line-end characters, so
 * joining the lines rebuilds the text. Line/column positions and flat character indexes are
 * converted by summing line lengths, and out-of-range values are clamped toward the end.
 * ApplyChange edits through DeleteSection and then Insert, which split or rejoin lines in place,
 * and then raises ScriptChanged with the start, old end and new end indexes. The line-end mode
 * chosen at construction applies both to the initial text and to every inserted fragment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using ZalriLio.SqlPrompt.Metadata.CompletionFragment;

namespace ZalriLio.SqlPrompt.Metadata.Script
{
    public class StringScriptProvider : IScriptProvider, IDisposable
    {
        readonly List<string> m_Lines;
        private readonly LineEndOptions m_LineEndMode;

        /// <summary>
        /// Preserve original line ends
        /// </summary>
        private const string PreserveLineEnds = "$1$2";

        /// <summary>
        /// Normalise line ends to be CRLF
        /// </summary>
        private const string ReplaceLineEnds = "$1\r\n";

        public enum LineEndOptions
        {
            AlwaysUseCRLF,
            PreserveExisting
        }

        /// <summary>
        /// Matches any number of non-line characters, followed by a mandatory / possible CRLF or CR or LF (in that order)
        /// </summary>
        static readonly Regex s_LineMatch = new Regex(@"^([^\r\n]*)(\r?\n?)", RegexOptions.Multiline);

        public CaretPosition EndPosition
        {
            get
            {
                var len = LineCount;
                var last = len - 1;
                return len == 0 ? new CaretPosition(0, 0) : new CaretPosition(last, GetLineLength(last));
            }
        }

        public int EndIndex {
            get { return IndexFromPosition(EndPosition); }
        }


        /// <summary>
        /// The default mode rewrites every line end as CRLF, so "a\nb" is stored as "a\r\n" and
        /// "b".
        /// </summary>
        public StringScriptProvider(string script, LineEndOptions replaceLineEndMode = LineEndOptions.AlwaysUseCRLF)
        {
            if (script == null)
            {
                throw new ArgumentNullException("script");
            }

            this.m_LineEndMode = replaceLineEndMode;
            m_Lines = new List<string>(SplitByLine(script, this.m_LineEndMode));
        }

        /// <summary>
        /// Each regex match is one line. A match that has a line end is rebuilt from group 1 plus
        /// either the original terminator or CRLF, and a match without one is kept as is. Text that
        /// ends in a line end yields a trailing empty match, so "x\r\n" splits into "x\r\n" and "",
        /// and Insert relies on that trailing entry.
        /// </summary>
        static IEnumerable<string> SplitByLine(string text, LineEndOptions replaceLineEnds)
        {
            // Using Matches rather than a split operator so that we can query for the number of lines containing characters
            var lineEndPattern = replaceLineEnds == LineEndOptions.PreserveExisting ? PreserveLineEnds : ReplaceLineEnds;
            return
                s_LineMatch.Matches(text).Cast<Match>().Select<Match, string>(
                    m => m.Groups[2].Length > 0 ? m.Result(lineEndPattern) : m.ToString());
        }

        /// <summary>
        /// Indexes at or past LineCount read as an empty line rather than throwing.
        /// </summary>
        public virtual string GetLineText(int lineIndex)
        {
            return lineIndex < m_Lines.Count ? m_Lines[lineIndex] : String.Empty;
        }

        public int GetLineLength(int lineIndex)
        {
            return GetLineText(lineIndex).Length;
        }

        public int ReifyPosition(CaretPosition position)
        {
            return IndexFromPosition(position);
        }

        /// <summary>
        /// Sums the lengths of the lines before position.Line, then adds the column clamped to that
        /// line's length. With lines "ab\r\n" and "cd", (1,5) gives 4 + min(5,2) = 6.
        /// </summary>
        public int IndexFromPosition(CaretPosition position)
        {
            if (position.IsEmptyPosition)
            {
                throw new ArgumentOutOfRangeException("position", position, "position parameter must be non-empty");
            }
            var numLines = LineCount;
            int index = 0;
            int line = 0;
            for (; line < position.Line && line < numLines; line++)
            {
                index += GetLineLength(line);
            }
            if (line < numLines)
            {
                index += Math.Min(position.Column, GetLineLength(line));
            }
            return index;
        }

        /// <summary>
        /// Subtracts each line's length until the index falls inside a line, so an index equal to a
        /// line's length maps to column 0 of the next line. With "ab\r\n" and "cd", index 4 gives
        /// (1,0) and index 9 is clamped to (1,2).
        /// </summary>
        public CaretPosition PositionFromIndex(int index)
        {
            // If the index is negative, let us treat it as index 0.
            index = Math.Max(0, index);

            var numLines = LineCount;
            int line = 0;
            while (true)
            {
                int lineLength = GetLineLength(line);
                if (line == numLines - 1)
                {
                    // Special case - last line - index can vary up to and including lineLength
                    return new CaretPosition(line, Math.Min(index, lineLength));
                }
                if (index < lineLength)
                {
                    return new CaretPosition(line, index);
                }
                index -= lineLength;
                line += 1;
            }
        }


        public virtual void ApplyChange(ICompletionFragment fragment)
        {
            if (fragment == null)
            {
                throw new ArgumentNullException("fragment");
            }

            // Deletion must come first, while the end position still refers to the unchanged text.
            // Inserting first would shift the text that end points to. Subscribers are then told
            // of the change, by indexes into the old and new text.
            var startIndex = IndexFromPosition(fragment.InsertionStartPosition);
            var oldEndIndex = IndexFromPosition(fragment.InsertionEndPosition);
            // Counting the characters after the range lets the new end be found from the new total
            // length, even when normalisation stores "a\nb" as the longer "a\r\nb".
            var charsAfterEnd = EndIndex - oldEndIndex;
            DeleteSection(fragment.InsertionStartPosition, fragment.InsertionEndPosition);
            Insert(fragment.InsertionStartPosition, fragment.ScriptFragment);
            var newEndIndex = EndIndex - charsAfterEnd;
            // The text is read back from the buffer. Replacing (0,6)-(0,11) of "hello world" with
            // "there!" gives start 6, old end 11 and new end 12.
            var insertedText = GetText(startIndex, newEndIndex);
            // Every change made here is flagged as automated, and it counts as a deletion only
            // when nothing was inserted.
            OnScriptChanged(new ScriptChangeEventArgs(insertedText, startIndex, oldEndIndex, newEndIndex, true, insertedText.Length == 0));
        }

        /// <summary>
        /// Null or empty text comes back unchanged, and a start past the end gives an empty string
        /// instead of throwing.
        /// </summary>
        static string Substring(string text, int start)
        {
            if (start < 0)
            {
                throw new ArgumentOutOfRangeException("start", start, " ");
            }
            if (String.IsNullOrEmpty(text))
            {
                return text;
            }
            if (start >= text.Length)
            {
                return string.Empty;
            }
            return text.Substring(start);
        }

        /// <summary>
        /// The end is clamped to the text length, and an end at or before start gives an empty
        /// string.
        /// </summary>
        static string Substring(string text, int start, int end)
        {
            if (start < 0)
            {
                throw new ArgumentOutOfRangeException("start", start, " ");
            }
            if (end < 0)
            {
                throw new ArgumentOutOfRangeException("end", end, " ");
            }
            if (String.IsNullOrEmpty(text))
            {
                return text;
            }
            if (end <= start)
            {
                return string.Empty;
            }
            if (start >= text.Length)
            {
                return string.Empty;
            }
            return text.Substring(start, Math.Min(end, text.Length) - start);
        }

        /// <summary>
        /// Joins the start line's text before start.Column with the end line's text after
        /// end.Column, and removes every line after the start line up to and including the end
        /// line. Deleting (0,1)-(2,1) from "ab\r\n", "cd\r\n", "ef" leaves the single line "af".
        /// </summary>
        protected virtual void DeleteSection(CaretPosition start, CaretPosition end)
        {
            if (start.IsEmptyPosition)
            {
                throw new ArgumentNullException("start");
            }
            if (end.IsEmptyPosition)
            {
                throw new ArgumentNullException("end");
            }
            if (end < start)
            {
                throw new ArgumentOutOfRangeException("end", end, "end < start");
            }
            if (start >= EndPosition)
            {
                return;
            }
            // An end on a line past the last one is clamped to EndPosition, which keeps
            // RemoveRange inside the list.
            if (end.Line >= m_Lines.Count)
            {
                end = EndPosition;
            }
            if (end == start)
            {
                return;
            }
            var leftString = Substring(GetLineText(start.Line), 0, start.Column);
            var rightString = Substring(GetLineText(end.Line), end.Column);
            if (start.Line != end.Line)
            {
                m_Lines.RemoveRange(start.Line + 1, end.Line - start.Line);
            }
            m_Lines[start.Line] = leftString + rightString;
        }

        /// <summary>
        /// Splices the split lines in at position.Line, prefixes the first with the text before the
        /// column, appends the rest of the old line to the last, then removes the old line, which
        /// now sits at position.Line + newLines. Inserting "x\r\ny" at (0,1) of "abc" gives
        /// "ax\r\n" and "ybc".
        /// </summary>
        protected virtual void Insert(CaretPosition position, string text)
        {
            if (position.IsEmptyPosition)
            {
                throw new ArgumentNullException("position");
            }
            if (String.IsNullOrEmpty(text))
            {
                return;
            }

            var lineAtStart = Substring(GetLineText(position.Line), 0, position.Column);
            var lineAtEnd = Substring(GetLineText(position.Line), position.Column);

            var lineCountBefore = m_Lines.Count;
            m_Lines.InsertRange(position.Line, SplitByLine(text, this.m_LineEndMode));
            var lineCountAfter = m_Lines.Count;
            var newLines = lineCountAfter - lineCountBefore;

            m_Lines[position.Line] = lineAtStart + m_Lines[position.Line];
            m_Lines[position.Line + newLines - 1] += lineAtEnd;

            m_Lines.RemoveAt(position.Line + newLines);
        }

        public virtual int LineCount
        {
            get { return m_Lines.Count; }
        }

        /// <summary>
        /// Because each line keeps its terminator, plain concatenation rebuilds the whole script.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            foreach (var line in m_Lines)
            {
                sb.Append(line);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Positions on lines past the end are clamped to EndPosition, and an empty or reversed
        /// range returns an empty string. Across several lines, the result is the tail of the start
        /// line, every whole line in between, then the head of the end line.
        /// </summary>
        public virtual string GetText(CaretPosition start, CaretPosition end)
        {
            if (start.IsEmptyPosition)
            {
                throw new ArgumentOutOfRangeException("start");
            }
            if (end.IsEmptyPosition)
            {
                throw new ArgumentOutOfRangeException("end");
            }
            if (start.Line >= LineCount)
            {
                start = EndPosition;
            }
            if (end.Line >= LineCount)
            {
                end = EndPosition;
            }
            if (end <= start)
            {
                return string.Empty;
            }
            if (end.Line == start.Line)
            {
                return m_Lines[start.Line].Substring(start.Column, end.Column - start.Column);
            }
            var result = new StringBuilder();
            result.Append(m_Lines[start.Line].Substring(start.Column));
            for (int i = start.Line + 1; i <= end.Line - 1; i++)
            {
                result.Append(m_Lines[i]);
            }
            result.Append(m_Lines[end.Line].Substring(0, end.Column));
            return result.ToString();
        }


        public event EventHandler<ScriptChangeEventArgs> ScriptChanged;
        /// <summary>
        /// The delegate is copied to a local, so a handler removed between the null check and the
        /// call cannot turn the call into a null invoke.
        /// </summary>
        protected void OnScriptChanged(ScriptChangeEventArgs e)
        {
            var handlers = ScriptChanged;
            if (handlers != null)
            {
                handlers(this, e);
            }
        }

        /// <summary>
        /// Both indexes go through PositionFromIndex, which clamps negatives to 0 and large values
        /// to the end.
        /// </summary>
        public string GetText(int start, int end)
        {
            return GetText(PositionFromIndex(start), PositionFromIndex(end));
        }

        public void Dispose()
        {
            ScriptChanged = null;
        }
    }
}
