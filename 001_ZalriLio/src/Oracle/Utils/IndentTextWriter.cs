using System;
using System.IO;

namespace ZalriLio.Oracle.Utils
{
    /// <summary>
    /// A subclass of <see cref="IndentWriter"/>, which writes to a <see cref="TextWriter"/>
    /// </summary>
    public sealed class IndentTextWriter : IndentWriter, IDisposable
    {
        /// <summary>
        /// The wrapped writer is owned by this object and is disposed along with it.
        /// </summary>
        private readonly TextWriter m_Writer;

        /// <summary>
        /// Create a new <see cref="IndentTextWriter"/>
        /// </summary>
        /// <param name="writer">The <see cref="TextWriter"/> to be wrapped</param>
        public IndentTextWriter(TextWriter writer)
        {
            m_Writer = writer;
        }
        
        /// <summary>
        /// Receives text with indentation already applied, so it writes it unchanged.
        /// </summary>
        protected override void AppendText(string text)
        {
            m_Writer.Write(text);
        }

        /// <summary>
        /// Disposing this wrapper also disposes the wrapped writer, so it must not be used
        /// elsewhere afterwards.
        /// </summary>
        public void Dispose()
        {
            m_Writer?.Dispose();
        }
    }
}
