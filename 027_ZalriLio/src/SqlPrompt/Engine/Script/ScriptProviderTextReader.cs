using System;
using System.IO;

namespace ZalriLio.SqlPrompt.Engine.Script
{
    /// <summary>
    /// An implementation of <see cref="TextReader"/> around an <see cref="IScriptProvider"/>
    /// instance. Not thread-safe.
    /// </summary>
    public class ScriptProviderTextReader : TextReader
    {
        /// <summary>
        /// Provider that this reader is reading from.
        /// </summary>
        private IScriptProvider m_Provider;

        /// <summary>
        /// <see cref="CaretPosition"/> of the next character to read.
        /// </summary>
        private CaretPosition m_Offset;

        /// <summary>
        /// <see cref="CaretPosition"/> of the character just after the last character that can be read.
        /// </summary>
        private CaretPosition m_End;

        /// <summary>
        /// Contains the line that <see cref="Read"/> is up to, or null if we haven't cached any line at all
        /// </summary>
        string m_CurrentLine;

        /// <summary>
        /// Reads the whole script, from the beginning to the end position.
        /// </summary>
        public ScriptProviderTextReader(IScriptProvider provider) : this(provider, CaretPosition.Beginning, CaretPosition.End) {}

        public ScriptProviderTextReader(IScriptProvider provider, CaretPosition start, CaretPosition end)
        {
            if (provider == null)
                throw new ArgumentNullException("provider");

            this.m_Provider = provider;
            this.m_Offset = start;
            this.m_End = end;
        }

        public override int Peek()
        {
            // stop reading at the end
            if (m_Offset >= m_End || m_Offset.Line >= m_Provider.LineCount)
                return -1;

            if (m_CurrentLine == null)
            {
                m_CurrentLine = m_Provider.GetLineText(m_Offset.Line);
            }

            // Returns -1 at the end of a line; Read skips empty lines itself, so this mostly
            // happens on the last line.
            if (m_Offset.Column >= m_CurrentLine.Length)
                return -1;

            return m_CurrentLine[m_Offset.Column];
        }

        public override int Read()
        {
            int result = Peek();
            if (result != -1)
            {
                int line = m_Offset.Line;
                int column = m_Offset.Column + 1;

                // On reaching the end of a line, moves to column 0 of the next non-empty line; the
                // cached line is dropped so Peek fetches the new one.
                if (column >= m_CurrentLine.Length)
                {
                    m_CurrentLine = null;
                    ++line;
                    column = 0;
                    while (line < m_Provider.LineCount && m_Provider.GetLineLength(line) == 0)
                        ++line;
                }

                m_Offset = new CaretPosition(line, column);
            }
            return result;
        }
    }
}
