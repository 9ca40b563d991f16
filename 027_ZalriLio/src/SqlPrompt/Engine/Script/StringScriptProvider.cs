using System;
using System.Collections.Generic;
using System.Text;

namespace ZalriLio.SqlPrompt.Engine.Script
{
    /// <summary>
    /// Exposes the specified string as a sequence of lines.
    /// The script can be modified using <see cref="DeleteSection"/> and <see cref="Insert"/>.
    /// 
    /// The script is stored in memory for the purpose of making minor script modifications.
    /// This class is unsuitable for use with large scripts.
    /// </summary>
    public partial class StringScriptProvider : ScriptProviderBase
    {
        /// <summary>
        /// Lines of the script.
        /// The purpose of this field is to allow small modifications to be made to the script,
        /// such as during command line update.
        /// 
        /// This class will not be suitable in its current form for large scripts.
        /// </summary>
        private readonly List<string> lines;

        public StringScriptProvider(string script)
        {
            if (script == null)
                throw new ArgumentNullException("script");
            // Each stored line keeps its own line-break characters, which ToString relies on to
            // rebuild the script by concatenation.
            lines = new List<string>(splitIntoLines(script));
        }

        public override string GetLineText(int lineIndex)
        {
            if (lineIndex >= lines.Count)
                return string.Empty;
            return lines[lineIndex];
        }

        public override void ApplyChange(ICompletionFragment fragment)
        {
            if (fragment == null)
                throw new ArgumentNullException("fragment");
            // The deletion happens first, so the insertion position still means the start of the
            // replaced range. Subscribers are then told of the change, by indexes into the old and
            // new text.
            var startIndex = IndexFromPosition(fragment.InsertionStartPosition);
            var oldEndIndex = IndexFromPosition(fragment.InsertionEndPosition);
            var charsAfterEnd = IndexFromPosition(EndPosition) - oldEndIndex;
            DeleteSection(fragment.InsertionStartPosition, fragment.InsertionEndPosition);
            Insert(fragment.InsertionStartPosition, fragment.ScriptFragment);
            var newEndIndex = IndexFromPosition(EndPosition) - charsAfterEnd;
            var insertedText = GetText(startIndex, newEndIndex);
            OnScriptChanged(new ScriptChangeEventArgs(insertedText, startIndex, oldEndIndex, newEndIndex, true, insertedText.Length == 0));
        }

        /// <summary>
        /// "\r\n" is listed first so the pair is taken as one break rather than two.
        /// </summary>
        private static readonly string[] newLines = {"\r\n", "\r", "\n"};

        private static string SafeSubstring(string s, int start)
        {
            if (start < 0)
                throw new ArgumentOutOfRangeException("start", start, @" ");
            if (string.IsNullOrEmpty(s)) return s;
            if (start >= s.Length) return string.Empty;
            return s.Substring(start);
        }

        private static string SafeSubstring(string s, int start, int end)
        {
            if (start < 0)
                throw new ArgumentOutOfRangeException("start", start, @" ");
            if (end < 0)
                throw new ArgumentOutOfRangeException("end", end, @" ");
            if (string.IsNullOrEmpty(s)) return s;
            // The end is clamped to the string length, e.g. ("abc", 1, 10) gives "bc".
            if (end <= start) return string.Empty;
            if (start >= s.Length) return string.Empty;
            return s.Substring(start, Math.Min(end, s.Length) - start);
        }

        /// <summary>
        /// Deletes the specified range of characters.
        /// </summary>
        /// <param name="start">position of start of range to delete, inclusive</param>
        /// <param name="end">position of end of range to delete, exclusive.
        /// If <c>end</c> equals <c>start</c>, no further processing occurs.</param>
        /// <exception cref="ArgumentNullException">If <c>start</c> or <c>end</c> is null.</exception>
        /// <exception cref="ArgumentOutOfRangeException">If <c>end</c> is before <c>start</c>.</exception>
        protected void DeleteSection(CaretPosition start, CaretPosition end)
        {
            if (start.IsEmptyPosition)
                throw new ArgumentNullException("start");
            if (end.IsEmptyPosition)
                throw new ArgumentNullException("end");
            if (end < start)
                throw new ArgumentOutOfRangeException("end", end, "end < start");

            // A start at or past the end of the script deletes nothing.
            if (start >= EndPosition)
                return;

            // An end beyond the last line is clamped to the end of the script.
            if (end.Line >= lines.Count)
                end = EndPosition;

            if (end == start)
                return;

            string beggining = SafeSubstring(GetLineText(start.Line), 0, start.Column);
            // Taken before lines are removed, because RemoveRange shifts the lines that follow.
            string end_ = SafeSubstring(GetLineText(end.Line), end.Column);

            // Removes the lines after the start line, up to and including the end line; their tail
            // is kept in end_.
            if (start.Line != end.Line)
                lines.RemoveRange(start.Line + 1, end.Line - start.Line);

            lines[start.Line] = beggining + end_;

        }

        /// <summary>
        /// Inserts the given string at the given <see cref="CaretPosition"/>.
        /// </summary>
        /// <param name="position">position in script to insert the given string</param>
        /// <param name="text">text to insert; if null or empty no further processing is done</param>
        /// <exception cref="ArgumentNullException">if <c>position</c> is null</exception>
        protected void Insert(CaretPosition position, string text)
        {
            if (position.IsEmptyPosition)
                throw new ArgumentNullException("position");

            if (String.IsNullOrEmpty(text))
                return;

            string[] linesToInsert = splitIntoLines(text);

            // Both halves of the target line are read before InsertRange shifts it down.
            string firstLinesToPreserve = SafeSubstring(GetLineText(position.Line), 0, position.Column);
            string remainingLineToPreserve = SafeSubstring(GetLineText(position.Line), position.Column);

            lines.InsertRange(position.Line, linesToInsert);

            // The first inserted line gets the text before the caret, and the last gets the text
            // after it.
            lines[position.Line] = firstLinesToPreserve + lines[position.Line];
            lines[position.Line + linesToInsert.Length - 1] += remainingLineToPreserve;

            // to avoid adding another blank line in case that when the 
            // text was split it added a blank as the final `line'
            lines.RemoveAt(position.Line + linesToInsert.Length);
        }

        public override int LineCount
        {
            get { return lines.Count; }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (string line in lines)
                sb.Append(line);
            return sb.ToString();
        }

        public override string GetText(CaretPosition start, CaretPosition end)
        {
            if (start.IsEmptyPosition)
                throw new ArgumentOutOfRangeException("start");
            if (end.IsEmptyPosition)
                throw new ArgumentOutOfRangeException("end");

            // Positions beyond the last line are clamped to the script end, so an out-of-range
            // request returns the rest or nothing.
            if (start.Line >= LineCount)
                start = EndPosition;
            if (end.Line >= LineCount)
                end = EndPosition;

            if (end <= start)
                return string.Empty;

            if (end.Line == start.Line)
                return lines[start.Line].Substring(start.Column, end.Column - start.Column);

            StringBuilder result = new StringBuilder();
            result.Append(lines[start.Line].Substring(start.Column));
            for (int lineIndex = start.Line + 1; lineIndex <= end.Line - 1; lineIndex++)
                result.Append(lines[lineIndex]);
            result.Append(lines[end.Line].Substring(0, end.Column));
            return result.ToString();
        }

        public override IEnumerable<int> GetStringLineBreaks(string text)
        {
            return GetStringLineBreaks(text, new[] {'\n', '\r'});
        }
    }
}
