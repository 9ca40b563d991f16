using System;
using System.IO;

namespace ZalriLio.SqlPrompt.Engine.Script
{
    /// <summary>
    /// An implementation of <see cref="TextReader"/> which uses an <see cref="IScriptProvider"/>
    /// as its base text source.
    /// </summary>
    /// <remarks>
    /// <para>
    /// As an <see cref="IScriptProvider"/> isn't limited by the amount of text it contains, but
    /// only by the editing window size, we have to do some trick to support a text as large as
    /// there is free memory. This class is essentially a .NET-style <see cref="Stream"/> which
    /// is based on an <see cref="IScriptProvider"/>.
    /// </para>
    /// <para>
    /// If the provider is an editor, the reader will act robust in the event that the script is modified within
    /// the editor window during reading, reflecting that change appropriately (so long as the modification happens
    /// immediately after the currently read line).
    /// </para>
    /// <para>
    /// The performance of this stream (esp. in situations involving manipulation of the text)
    /// will be degraded. It is expected and hoped that other classes such as <see cref="ITokenizer"/>
    /// will detect this scenario and handle it seamlessly by copying this stream to a string
    /// and streaming it as usual in this situation.
    /// </para>
    /// </remarks>
    public class ScriptProviderTextReader : TextReader
    {
        // Members

        IScriptProvider provider;
        /// <summary>
        /// Current read position; it advances one character at a time in Read.
        /// </summary>
        CaretPosition currPos;
        /// <summary>
        /// Exclusive end of the range to read.
        /// </summary>
        CaretPosition endPos;
        /// <summary>
        /// Cached text of the current line; null means it must be fetched again, which also lets
        /// edits to the next line show up.
        /// </summary>
        string currentLineText;

        /// <summary>
        /// Initializes a text reader to the POB <paramref name="provider"/>
        /// </summary>
        /// <param name="provider">Provider managing script</param>
        /// <exception cref="ArgumentNullException">If provider is <see langword="null"/></exception>
        public ScriptProviderTextReader(IScriptProvider provider)
            : this(provider, CaretPosition.Beginning, CaretPosition.End)
        {}

        /// <summary>
        /// Initializes a <see cref="ScriptProviderTextReader"/> using the provider, and reading text
        /// from <paramref name="start"/> up to but not including <paramref name="end"/>.
        /// </summary>
        /// <param name="provider">An editor providing the underlying text source</param>
        /// <param name="start">The starting point in the editor to read from</param>
        /// <param name="end">The ending point in the editor to read to (exclusive)</param>
        /// <exception cref="ArgumentNullException">If <paramref name="provider"/> is null</exception>
        public ScriptProviderTextReader(IScriptProvider provider, CaretPosition start, CaretPosition end)
        {
            if(provider == null)
            {
                throw new ArgumentNullException("provider");
            }
            this.provider = provider;
            currPos = start;
            endPos = end;
        }

        // Methods

        /// <summary>
        /// Returns the next available character but does not consume it.
        /// </summary>
        /// <returns>An integer representing the next character to be read, or -1 if no more characters are available.</returns>
        public override int Peek()
        {
            // If we're past the last point we can go, or to infinity on lines, we're EOF.
            if (currPos >= endPos || currPos.Line >= provider.LineCount)
            {
                // Return -1 for characters available.
                return -1;
            }
            // The line is fetched lazily so a line changed in the editor before it is reached is
            // read in its new form.
            if (currentLineText == null)
            {
                // Line changed - fetch new line text
                currentLineText = provider.GetLineText(currPos.Line);
            }
            // Success -- we can read the character now on the current line, but
            // if we're off the end of the line, we're EOF.
            if (currPos.Column >= currentLineText.Length)
            {
                // Reaching the end of a line without moving to the next one means end of input.
                return -1;
            }
            // We've already scrolled to the next line, so we may just return
            // the character now.
            return (int)(currentLineText[currPos.Column]);
        }

        /// <summary>
        /// Reads the next character from the input source and advances the character position by one character.
        /// </summary>
        /// <returns>An integer representing the next character to be read, or -1 if no more characters are available.</returns>
        public override int Read()
        {
            // Peek fills currentLineText, which the length check below depends on.
            int @char = this.Peek();
            if (@char != -1)
            {
                int line = currPos.Line;
                int column = currPos.Column + 1;
                // Stepping past the last character moves to column 0 of the next line and clears
                // the cache.
                if (column >= currentLineText.Length)
                {
                    currentLineText = null;
                    // Scroll forward to next available line
                    ++line;
                    // Empty lines are skipped so Peek does not report end of input at a
                    // zero-length line in the middle of the text.
                    column = 0;
                    // Move forward over any line lengths that are 0
                    while (line < provider.LineCount && provider.GetLineLength(line) == 0)
                    {
                        ++line;
                    }
                }
                // Line breaks stay part of the line text, so they are returned as ordinary
                // characters.
                currPos = new CaretPosition(line, column);
            }
            return @char;
        }
    }
}
