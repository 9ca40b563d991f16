using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace ZalriLio.SqlPrompt.Engine.Script
{
    /// <summary>
    /// Implements an <see cref="IScriptProvider"/> that manages a string as its script.
    /// </summary>
    /// <seealso cref="IScriptProvider"/>
    /// <seealso cref="AbstractScriptProvider"/>
    public sealed class StringScriptProvider : AbstractScriptProvider
    {
        /// <summary>
        /// Regex to match a single line break.
        /// </summary>
        private static readonly Regex lineRegex = new Regex(@"\r\n|\r|\n");

        /// <summary>
        /// Every batch passed to ApplyChanges is kept in order; the text itself is never altered.
        /// </summary>
        private readonly List<ICompletionFragments> changeBatches;
        /// <summary>
        /// Every element except possibly the last ends with its own line break, so concatenating
        /// them gives the script back.
        /// </summary>
        private string[] lines;

        /// <summary>
        /// Wraps the specified script for use as an <see cref="IScriptProvider"/>.
        /// </summary>
        /// <param name="script">The script to be wrapped and managed by this class.</param>
        /// <exception cref="ArgumentNullException">If <paramref name="script"/> is <see langword="null"/>.</exception>
        public StringScriptProvider(string script)
            : base()
        {
            // Checked here as well as in SetScript so the throw happens before any state is set.
            if(script == null)
            {
                throw new ArgumentNullException("script");
            }
            // Make sure we're setup properly to handle changes before _we_ start setting things :)
            changeBatches = new List<ICompletionFragments>();
            // Now, split up the string to manage correctly
            SetScript(script);
        }

        /// <summary>
        /// Splits the contents of the string into lines, such that each
        /// line ends with a line break except for possibly the last element in <see cref="lines"/>.
        /// </summary>
        /// <param name="script">The script to be split into line representation.</param>
        /// <exception cref="ArgumentNullException">If <paramref name="script"/> is <see langword="null"/>.</exception>
        private void SetScript(string script)
        {
            if(script == null)
            {
                throw new ArgumentNullException("script");
            }
            // Now, execute the regex
            List<string> lines = new List<string>();
            // Scan offset; each step moves it to just past the matched break.
            int start = 0;
            // The regex tries CRLF first, so "\r\n" is one break, while "\r\r" makes two lines.
            while(true)
            {
                // If we've matched EOF, break out of the loop.
                if (start >= script.Length)
                {
                    // Add an empty string to build in support for a trailing new line.
                    lines.Add(string.Empty);
                    // A script ending in a break, or an empty script, gets a final empty line, so
                    // "a\n" gives ["a\n", ""] and "" gives [""].
                    break;
                }
                // In case there is no line break, add the 'line'
                Match match = lineRegex.Match(script, start);
                // With no break left, the rest becomes the last line and has no terminator.
                if (!match.Success)
                {
                    lines.Add(script.Substring(start));
                    break;
                }
                // Capture the start of the next line searching for line breaks after start point
                int next = match.Index + match.Length;
                // Add the fragment of the script maintaining the line breaks
                lines.Add(script.Substring(start, next - start));
                // Now set to our next point to search.
                start = next;
            }
            // Replaces the array in one step, so readers never see a half-built list.
            this.lines = lines.ToArray();
        }

        /// <summary>
        /// Gets the line at (n-based) lineIndex.
        /// </summary>
        /// <param name="lineIndex">The n-based line index.</param>
        /// <returns><see cref="string"/> representing the text of the line specified.</returns>
        public override string GetLineText(int lineIndex)
        {
            // Lines are 0-based; an index outside the array throws IndexOutOfRangeException.
            return lines[lineIndex];
        }

        /// <inheritdoc />
        public override void ApplyChanges(ICompletionFragments fragments)
        {
            if(fragments == null)
            {
                throw new ArgumentNullException("fragments");
            }
            // Fragments are only recorded for later inspection through GetChangesBatch and
            // LastChanges; the script text stays the same.
            changeBatches.Add(fragments);
        }

        /// <summary>
        /// Gets how many <see cref="ICompletionFragments"/> instances were applied to this provider.
        /// </summary>
        public int ChangeBatchesCount
        {
            get { return changeBatches.Count; }
        }

        /// <summary>
        /// Returns the <paramref name="index"/>'th changes batches applied to this provider.
        /// </summary>
        /// <param name="index">The 0-based index of changes batch to return.</param>
        /// <returns>An <see cref="ICompletionFragments"/> object.</returns>
        public ICompletionFragments GetChangesBatch(int index)
        {
            return changeBatches[index];
        }

        /// <summary>
        /// Returns the last <see cref="ICompletionFragments"/> applied to this provider.
        /// </summary>
        /// <returns>A non-<see langword="null"/> <see cref="ICompletionFragments"/> if once was applied; otherwise,
        /// <see langword="null"/>.</returns>
        public ICompletionFragments LastChanges
        {
            get
            {
                if (changeBatches.Count == 0)
                {
                    return null;
                }
                return changeBatches[changeBatches.Count - 1];
            }
        }

        /// <summary>
        /// How many lines of text are covered by this provider?
        /// </summary>
        /// <value>A non-negative integer count of lines of text.</value>
        public override int LineCount {
            get { return lines.Length; }
        }

        /// <summary>
        /// Converts this to a string.
        /// </summary>
        /// <returns>A non-<see langword="null"/> string.</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (string line in lines)
            {
                sb.Append(line);
            }
            return sb.ToString();
        }

        /// <inheritdoc />
        public override string GetText(CaretPosition start, CaretPosition end)
        {
            if (start.IsEmptyPosition)
            {
                throw new ArgumentOutOfRangeException("start");
            }
            if (end.IsEmptyPosition)
            {
                throw new ArgumentOutOfRangeException("end");
            }
            // A start or end past the last line is clamped to EndPosition rather than throwing.
            if (start.Line >= LineCount)
            {
                start = EndPosition;
            }
            if (end.Line >= LineCount)
            {
                end = EndPosition;
            }
            // Degenerate case: start == end
            if (end <= start)
            {
                // Reversed or equal positions give an empty string instead of throwing.
                return string.Empty;
            }
            // Degenerate case: Only get text on one line
            if (end.Line == start.Line)
            {
                // Columns are used as is; a column beyond the line length makes Substring throw.
                return lines[start.Line].Substring(start.Column, end.Column - start.Column);
            }
            // Otherwise, combine the lines into a string and substring the first and last
            StringBuilder builder = new StringBuilder();
            // The tail of the first line, full middle lines and the head of the last line are
            // joined, with break characters kept.
            builder.Append(lines[start.Line].Substring(start.Column));
            for (int line = start.Line + 1; line <= end.Line - 1; line++)
            {
                builder.Append(lines[line]);
            }
            builder.Append(lines[end.Line].Substring(0, end.Column));
            return builder.ToString();
        }

        /// <inheritdoc />
        public override IEnumerable<int> GetStringLineBreaks(string text)
        {
            // Splits on CR and LF, with CRLF counted once by the base helper.
            return GetStringLineBreaks(text, new char[] { '\n', '\r' });
        }
    }
}
