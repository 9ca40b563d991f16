using System;
using System.ComponentModel;
using System.Text;

namespace ZalriLio.Oracle.Utils
{
    /// <summary>
    /// Provides an indent-aware equivalent to a <see cref="System.IO.TextWriter"/>
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class IndentWriter
    {
        private const int c_DefaultIndentSpaces = 4;
        private readonly StringBuilder m_Indent = new StringBuilder();
        private readonly int m_IndentSize;

        /// <summary>
        /// Create a new <see cref="IndentWriter"/>
        /// </summary>
        protected IndentWriter() : this(c_DefaultIndentSpaces)
        {
        }

        /// <summary>
        /// Create a new <see cref="IndentWriter"/>
        /// </summary>
        /// <param name="indentSize">The number of spaces by which to indent this IndentWriter</param>
        protected IndentWriter(int indentSize)
        {
            m_IndentSize = indentSize;
        }

        /// <summary>
        /// The current indent level.
        /// </summary>
        /// <remarks>The amount that lines will be indented when appended to this indent writer from a new line</remarks>
        public int Indent {
            // The level is derived from the width of the stored spaces, so with the default size
            // of 4 a width of 12 reads back as level 3.
            get { return m_Indent.Length / m_IndentSize; }
            set {
                // Setting a level grows or trims the cached run of spaces to match, for example
                // level 2 at size 4 gives 8 spaces; a negative value would make the length
                // negative and throw.
                var indentWidth = value * m_IndentSize;
                if (indentWidth > m_Indent.Length) {
                    m_Indent.Append(' ', (indentWidth - m_Indent.Length));
                } else {
                    m_Indent.Length = indentWidth;
                }
            }
        }

        /// <summary>
        /// This is the width in characters, not the level; for example level 2 at size 4 gives 8.
        /// </summary>
        public int IndentColumn => m_Indent.Length;

        protected bool NeedsIndent { get; set; }

        public void Append(string text) {
            // Indentation is written lazily, just before the first text that follows a newline, so
            // a trailing AppendLine never leaves dangling spaces.
            if (NeedsIndent) {
                AppendText(m_Indent.ToString());
                NeedsIndent = false;
            }
            AppendText(text);
        }

        public void Append(char c) {
            Append(c.ToString());
        }

        public void Append(short s) {
            Append(s.ToString());
        }

        /// <summary>
        /// Indent writers autmoatically indent text after appending a new line.
        /// </summary>
        public void AppendLine() {
            AppendText(Environment.NewLine);
            // The flag is set after the newline is written, so the newline itself is never
            // indented.
            NeedsIndent = true;
        }

        public void AppendLine(string text) {
            Append(text);
            AppendLine();
        }

        public void AppendFormat(string text, object arg0) {
            Append(string.Format(text, arg0));
        }

        public void AppendFormat(string text, object arg0, object arg1) {
            Append(string.Format(text, arg0, arg1));
        }

        public void AppendFormat(string text, object arg0, object arg1, object arg2) {
            Append(string.Format(text, arg0, arg1, arg2));
        }

        public void AppendFormat(string text, params object[] args) {
            Append(string.Format(text, args));
        }

        protected abstract void AppendText(string text);
    }
}
