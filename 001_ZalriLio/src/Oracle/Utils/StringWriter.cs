/*
 * An IndentWriter whose output accumulates in a StringBuilder, with members for editing that text
 * in place: length, indexer, insert, remove and trimming. It also writes comma-separated lists,
 * optionally in parentheses, and removes the trailing separator by shortening Length.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace ZalriLio.Oracle.Utils
{
    public sealed class StringWriter : IndentWriter
    {
        readonly StringBuilder m_Text = new StringBuilder();

        public StringWriter() : base(2)
        {
        }
        public StringWriter(int indentSize) : base(indentSize)
        {
        }
        public StringWriter(string value)
        {
            m_Text = new StringBuilder(value);
        }

        protected override void AppendText(string text)
        {
            m_Text.Append(text);
        }
        public int Length
        {
            get { return m_Text.Length; }
            // Setting a smaller value truncates the text, which is how AppendList drops its
            // trailing comma.
            set { m_Text.Length = value; }
        }
        public char this[int index]
        {
            get
            {
                return m_Text[index];
            }
            set
            {
                m_Text[index] = value;
            }
        }
        public StringWriter AppendParensList(IEnumerable<string> items)
        {
            AppendParensList(items, s => s);
            return this;
        }
        /// <summary>
        /// Items "x" and "y" give "(x,y)"; no items give "()".
        /// </summary>
        public void AppendParensList<T>(IEnumerable<T> items, Converter<T, string> converter)
        {
            this.Append('(');
            this.AppendList(items, converter);
            this.Append(')');
        }
        /// <summary>
        /// Drops the trailing comma by shortening Length; with no items nothing is removed.
        /// </summary>
        public void AppendList<T>(IEnumerable<T> items, Converter<T, string> converter)
        {
            bool any = false;
            foreach (var item in items)
            {
                this.Append(converter(item));
                this.Append(',');
                any = true;
            }
            if (any)
                Length--;
        }
        public void Insert(int index, string text)
        {
            m_Text.Insert(index, text);
        }
        /// <summary>
        /// Needs a non-whitespace character somewhere in the text; once the text is empty, reading
        /// index -1 throws.
        /// </summary>
        public void TrimEnd()
        {
            while (Char.IsWhiteSpace(m_Text[m_Text.Length - 1]))
            {
                m_Text.Length--;
            }
        }
        public void RemoveLastNewline(int extra = 0)
        {
            // Shortens by the newline length plus extra, plus IndentColumn when NeedsIndent is
            // false. A two-character newline, IndentColumn 4 and extra 1 remove 7 characters.
            // NeedsIndent is then cleared.
            this.Length -= (Environment.NewLine.Length + (NeedsIndent ? 0 : IndentColumn) + extra);
            NeedsIndent = false;
        }
        public void Remove(int startIndex, int length)
        {
            m_Text.Remove(startIndex, length);
        }
        public override string ToString()
        {
            return m_Text.ToString();
        }
    }
}
