using System;
using System.Collections.Generic;
using System.IO;

namespace ZalriLio.SqlPrompt.Engine.Script
{
    /// <summary>
    /// This class provides helper methods common to all <see cref="IScriptProvider"/> implementations
    /// </summary>
    /// <remarks>
    /// As it is anticipated that these helper methods will be quite useful, all implementors of
    /// <see cref="IScriptProvider"/> are strongly encouraged to derive from <see cref="AbstractScriptProvider"/>.
    /// </remarks>
    /// <seealso cref="IScriptProvider"/>
    /// <seealso cref="StringScriptProvider"/>
    public abstract class AbstractScriptProvider : IScriptProvider
    {
        /// <summary>
        /// How many lines of text are covered by this provider?
        /// </summary>
        /// <returns>A non-negative integer count of lines of text</returns>
        public abstract int LineCount { get; }

        /// <summary>
        /// Returns the text of the (n-based) line <paramref name="lineIndex"/>.
        /// </summary>
        /// <param name="lineIndex">The (n-based) index of the line to obtain</param>
        public abstract string GetLineText(int lineIndex);

        /// <summary>
        /// Applies a <see cref="ICompletionFragments"/> item to the text contained within this editor.
        /// </summary>
        /// <param name="fragments">
        /// The change batch to apply to this provider.
        /// </param>
        public abstract void ApplyChanges(ICompletionFragments fragments);

        /// <summary>
        /// Gets a range from the editor as a single text string. May include line breaks
        /// if the specified range traverses multiple lines.
        /// </summary>
        /// <param name="start">The starting position (caret) for the range</param>
        /// <param name="end">The ending position (caret) for the range</param>
        /// <returns>A string representing the text occurring within the range</returns>
        public abstract string GetText(CaretPosition start, CaretPosition end);

        /// <inheritdoc />
        public CaretPosition EndPosition
        {
            // With no lines the end collapses to the origin; otherwise it is the column just past
            // the last character of the last line.
            get
            {
                int lineCount = LineCount;
                int lastLine = lineCount - 1 + LineIndexBase;
                if (lineCount != 0)
                {
                    return new CaretPosition(lastLine, GetLineLength(lastLine) + ColumnIndexBase);
                }
                return new CaretPosition(LineIndexBase, ColumnIndexBase);
            }
        }

        /// <inheritdoc />
        public int LineIndexBase => 0;

        /// <inheritdoc />
        public int ColumnIndexBase => 0;

        /// <summary>
        /// Enumerates over a string and produces successive integers indicating the start of each
        /// new line in the string.
        /// </summary>
        /// <param name="text">The string to parse</param>
        /// <returns>An enumeration offering the start of each new line in order</returns>
        /// <seealso cref="StringScriptProvider.GetStringLineBreaks"/>
        public abstract IEnumerable<int> GetStringLineBreaks(string text);

        /// <summary>
        /// Enumerates over a string and produces successive integers indicating the start of each
        /// new line in the string.
        /// </summary>
        /// <param name="text">The string to parse or <see langword="null"/></param>
        /// <param name="lineBreakChars">Characters to break line on.</param>
        /// <returns>An enumeration offering the start of each new line in order, or empty if text is <see langword="null"/> or <see cref="string.Empty"/>.</returns>
        /// <seealso cref="StringScriptProvider.GetStringLineBreaks"/>
        /// <exception cref="ArgumentNullException">If <paramref name="lineBreakChars"/> is <see langword="null"/>.</exception>
        protected IEnumerable<int> GetStringLineBreaks(string text, char[] lineBreakChars) {
            // The separator array is checked before the null-or-empty text check, so a null array
            // throws even for empty text.
            if (lineBreakChars == null)
            {
                throw new ArgumentNullException("lineBreakChars");
            }
            if (string.IsNullOrEmpty(text))
                yield break;

            int offset = 0;
            int found;
            // Each yielded value is the index of the break character itself, not of the first
            // character on the following line.
            while (offset < text.Length)
            {
                found = text.IndexOfAny(lineBreakChars, offset);
                if (found < 0)
                    yield break;

                yield return found;

                // A CRLF pair counts as one break, so "a\r\nb" yields only 1; a lone CR or LF
                // yields its own index.
                if (text.Length > found + 1 &&
                    text[found] == '\r' && text[found + 1] == '\n')
                {
                    offset = found + 2;
                }
                else
                {
                    offset = found + 1;
                }
            }
            yield break;
        }

        /// <summary>
        /// Gets the text of the line referenced by <paramref name="position"/> occurring before the caret
        /// itself.
        /// </summary>
        /// <param name="position">The line and column index of the caret [n-based]</param>
        /// <returns>The string preceding <paramref name="position"/></returns>
        public string GetLineTextToPosition(CaretPosition position)
        {
            string text = GetLineText(position.Line);
            // Column is converted to a 0-based offset into the line text.
            int znak = position.Column - ColumnIndexBase;
            // A caret past the end of the line gives an empty string rather than throwing.
            if (znak > text.Length)
            {
                return "";
            }
            if (znak != 0)
            {
                return text.Substring(0, znak);
            }
            return "";
        }

        /// <summary>
        /// Gets the length of a line including the ending line break character.
        /// </summary>
        /// <param name="lineIndex">0-based index of the line to get the length of</param>
        /// <returns>Length of the line including line break characters</returns>
        /// <exception cref="ArgumentOutOfRangeException">If <paramref name="lineIndex"/> is not between start and <see cref="LineCount"/> inclusive</exception>
        public virtual int GetLineLength(int lineIndex)
        {
            // Line text keeps its break characters, so this length counts them too; "ab\r\n" has
            // length 4.
            return GetLineText(lineIndex).Length;
        }

        /// <summary>
        /// Gets a <see cref="TextReader"/> instance that can be used to read from the editor's content.
        /// </summary>
        /// <param name="start">The starting point to read from in the editor (inclusive)</param>
        /// <param name="end">The ending point to read from in the editor (exclusive)</param>
        /// <seealso cref="ScriptProviderTextReader"/>
        public virtual TextReader GetReader(CaretPosition start, CaretPosition end) {
            return new ScriptProviderTextReader(this, start, end);
        }

        /// <summary>
        /// Gets a <see cref="TextReader"/> instance that can be used to read from the editor's content.
        /// </summary>
        /// <param name="start">The starting point to read from in the editor (inclusive)</param>
        /// <remarks>The provided <paramref name="start"/> value will typically be acquired from the back of a
        /// <see cref="ICandidate"/> implementation.</remarks>
        /// <returns>A <see cref="TextReader"/> instance initialized to the position given. The reader will continue to the end of script.</returns>
        /// <seealso cref="ScriptProviderTextReader"/>
        public virtual TextReader GetReader(CaretPosition start)
        {
            // With zero lines this is -1, and the reader then spans from start to the origin.
            int lastLineIndex = LineCount - 1 + LineIndexBase;
            return new ScriptProviderTextReader(this, start,
                new CaretPosition(lastLineIndex < LineIndexBase ? LineIndexBase : lastLineIndex,
                lastLineIndex < LineIndexBase
                    ? LineIndexBase : Math.Max(0, GetLineLength(lastLineIndex) + ColumnIndexBase)));
        }

        /// <summary>
        /// Gets a <see cref="TextReader"/> instance that can be used to read from the editor's content.
        /// </summary>
        /// <returns>A <see cref="TextReader"/> instance that reads from the beginning of the script to the end.</returns>
        /// <seealso cref="ScriptProviderTextReader"/>
        public virtual TextReader GetReader()
        {
            return GetReader(new CaretPosition(LineIndexBase, ColumnIndexBase));
        }

        /// <summary>
        /// Returns an integer [0-based] index of <paramref name="position"/> within the overall script managed
        /// by this provider.
        /// </summary>
        /// <param name="position">The location to locate within the text</param>
        /// <returns>A non-negative integer representing the position of <paramref name="position"/> in the script</returns>
        /// <exception cref="ArgumentOutOfRangeException">If location is an EmptyPosition or is otherwise outside of range</exception>
        /// <seealso cref="CaretPosition.EmptyPosition"/>
        public virtual int IndexFromPosition(CaretPosition position)
        {
            // An empty position has no place in the text, so it is rejected here.
            if (position.IsEmptyPosition) {
                throw new ArgumentOutOfRangeException(nameof(position), position, "position parameter must be non-empty");
            }
            int linie = LineCount;
            int value = 0;
            int i;
            // Lines beyond LineCount are not summed, so a line past the end maps to the total
            // script length.
            for (i = 0; i < position.Line && i < linie; i++)
            {
                value += GetLineLength(i);
            }
            if (i < linie)
            {
                // The column is clamped to the line length; with lines "ab\n" and "cd", (1, 9)
                // gives 3 + 2 = 5.
                value += Math.Min(position.Column, GetLineLength(i));
            }
            return value;
        }

        /// <summary>
        /// Given an integer index into the script, returns the <see cref="CaretPosition"/> where
        /// that location is in the editor.
        /// </summary>
        /// <param name="index">The 0-based position within the text to return the caret for</param>
        /// <returns>A non-empty <see cref="CaretPosition"/> that represents where <paramref name="index"/> is within the editor</returns>
        /// <exception cref="ArgumentOutOfRangeException">If <paramref name="index"/> is out of range</exception>
        public virtual CaretPosition PositionFromIndex(int index)
        {
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(index), index, "index parameter must be non-negative");
            }

            int lines = LineCount;
            int currentLine = 0;
            if (lines == 0)
            {
                return new CaretPosition(LineIndexBase, ColumnIndexBase);
            }

            // Walks line by line subtracting lengths; with lines "ab\n" and "cd", index 4 maps to
            // (1, 1).
            while (true)
            {
                int length = GetLineLength(currentLine);
                // On the last line the column is clamped, so any oversized index lands at the end
                // of the script.
                if (currentLine == lines - 1)
                {
                    return new CaretPosition(currentLine, Math.Min(index, length));
                }
                if (index < length)
                {
                    return new CaretPosition(currentLine, index);
                }
                index -= length;
                currentLine++;
            }
        }
    }
}
