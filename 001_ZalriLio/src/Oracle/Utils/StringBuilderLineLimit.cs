/*
 * Builds script text in which lines break only at points the caller marks, keeping each line
 * within a length limit where the chunks allow. Appended text waits in a pending buffer. Each
 * AppendLineBreak moves it onto the current line if both fit together; otherwise it finishes the
 * current line into the completed-lines buffer and starts a new line with the pending text. The
 * first ToString, CollapseString, Replace, Insert or Remove joins the buffers once into a final
 * builder, after which the append methods throw and the editing methods work on the final text.
 */
using System;
using System.Diagnostics;
using System.Text;

namespace ZalriLio.Oracle.Utils
{
    /// <summary>
    /// StringBuilderLineLimit allows you to build up scripts but ensure that no single line is too long
    /// (for example - some tools split in a dodgy way if a line is over 2000 characters)
    /// </summary>
    [DebuggerDisplay("Up to last line break is {m_CurrentLineBuilder?.ToString()}; currently appending to {m_SinceLastBreakBuilder?.ToString()}")]
    public class StringBuilderLineLimit
    {
        public const int DefaultLineLength = 2000;

        private readonly int m_LineLength;
        /// <summary>
        /// Finished lines joined by newlines; null until the first overflow, when the current-line
        /// builder itself becomes this buffer.
        /// </summary>
        private StringBuilder m_AllLinesBuilder;
        private StringBuilder m_CurrentLineBuilder;
        private StringBuilder m_SinceLastBreakBuilder;
        /// <summary>
        /// Set once by CollapseString; while it is non-null, Append, AppendLineBreak and RemoveLast
        /// throw.
        /// </summary>
        private StringBuilder m_FinalStringBuilder;

        public StringBuilderLineLimit(string value) : this(DefaultLineLength, value)
        {
        }

        public StringBuilderLineLimit()
            : this(DefaultLineLength, string.Empty)
        {
        }

        public StringBuilderLineLimit(int lineLength = DefaultLineLength)
            : this(lineLength, string.Empty)
        {
        }

        public StringBuilderLineLimit(int lineLength, string value)
        {
            m_LineLength = lineLength;
            m_SinceLastBreakBuilder = new StringBuilder(value);
            NodeCount = 1;
        }

        /// <summary>
        /// Starts at 1; AppendBreak adds 2 for every break it inserts.
        /// </summary>
        public int NodeCount { get; private set; }

        public void Append<T>(T value)
        {
            if (m_FinalStringBuilder != null)
                throw new InvalidOperationException("Append no longer allowed once ToString() or CollapseString() has been called");
            m_SinceLastBreakBuilder.Append(value);
        }

        public void AppendLineBreak<T>(T value)
        {
            if (m_FinalStringBuilder != null)
                throw new InvalidOperationException("AppendLineBreak no longer allowed once ToString() or CollapseString() has been called");
            Append(value);
            AppendLineBreak();
        }

        /// <summary>
        /// Trims from the first buffer, in the order pending, current line, finished lines, that
        /// alone holds at least count characters; the removal is never split across buffers.
        /// </summary>
        public void RemoveLast(int count)
        {
            if (m_FinalStringBuilder != null)
                throw new InvalidOperationException("RemoveLast no longer allowed once ToString() or CollapseString() has been called");
            if (m_SinceLastBreakBuilder.Length >= count)
                m_SinceLastBreakBuilder.Length -= count;
            else if (m_CurrentLineBuilder != null && m_CurrentLineBuilder.Length >= count)
                m_CurrentLineBuilder.Length -= count;
            else if (m_AllLinesBuilder != null && m_AllLinesBuilder.Length >= count)
                m_AllLinesBuilder.Length -= count;
            else
                throw new InvalidOperationException("Attempt to removelast from string with not enough data");
        }

        public void AppendLineBreak()
        {
            if (m_FinalStringBuilder != null)
                throw new InvalidOperationException("AppendLineBreak no longer allowed once ToString() or CollapseString() has been called");
            if (m_CurrentLineBuilder == null)
                m_CurrentLineBuilder = new StringBuilder();
            // With a limit of 10, current "abcdef" and pending "ghij" give 6 + 4 = 10, which fits.
            // Pending "kl" then gives 12, so "abcdefghij" is finished and "kl" starts the next
            // line. A pending chunk longer than the limit is never split.
            if (m_CurrentLineBuilder.Length + m_SinceLastBreakBuilder.Length <= m_LineLength)
            {
                m_CurrentLineBuilder.Append(m_SinceLastBreakBuilder);
                m_SinceLastBreakBuilder.Length = 0;
            }
            else
            {
                if (m_AllLinesBuilder == null)
                {
                    m_AllLinesBuilder = m_CurrentLineBuilder;
                    m_CurrentLineBuilder = m_SinceLastBreakBuilder;
                    m_SinceLastBreakBuilder = new StringBuilder();
                }
                else
                {
                    // Skipping the separator while nothing is finished avoids a leading newline
                    // when the first finished line was empty.
                    if (m_AllLinesBuilder.Length > 0)
                        m_AllLinesBuilder.AppendLine();
                    m_AllLinesBuilder.Append(m_CurrentLineBuilder);
                    var temp = m_CurrentLineBuilder;
                    m_CurrentLineBuilder = m_SinceLastBreakBuilder;
                    m_SinceLastBreakBuilder = temp;
                    m_SinceLastBreakBuilder.Length = 0;
                }
            }
        }

        public override string ToString()
        {
            CollapseString();
            return m_FinalStringBuilder.ToString();
        }

        public void CollapseString()
        {
            if (m_FinalStringBuilder == null)
                m_FinalStringBuilder = FinalString();
        }

        /// <summary>
        /// Flushes the pending text through AppendLineBreak, so the last chunk follows the same
        /// fit-or-wrap rule, then appends the current line to the finished ones. It returns an
        /// internal builder and alters the buffers; CollapseString keeps its result, so on that
        /// path this runs once.
        /// </summary>
        public StringBuilder FinalString()
        {
            if (m_AllLinesBuilder == null)
            {
                // No break point was ever marked, so all the text is in the pending buffer and
                // comes back as a single line.
                if (m_CurrentLineBuilder == null)
                    return m_SinceLastBreakBuilder;
                AppendLineBreak();
                if (m_AllLinesBuilder == null)
                    return m_CurrentLineBuilder.Append(m_SinceLastBreakBuilder);
            }
            else
                AppendLineBreak();
            if (m_AllLinesBuilder.Length > 0)
                m_AllLinesBuilder.AppendLine();
            return m_AllLinesBuilder.Append(m_CurrentLineBuilder);
        }

        public void Replace(string oldValue, string newValue)
        {
            CollapseString();
            m_FinalStringBuilder.Replace(oldValue, newValue);
        }

        public void Insert<T>(int index, T value)
        {
            CollapseString();
            m_FinalStringBuilder.Insert(index, value);
        }

        public void Remove(int startIndex, int length)
        {
            CollapseString();
            m_FinalStringBuilder.Remove(startIndex, length);
        }

        public void AppendFormat(string format, params object[] args)
        {
            Append(string.Format(format, args));
        }

        public void AppendFormat(string format, object arg0)
        {
            Append(string.Format(format, arg0));
        }

        public void AppendFormat(string format, object arg0, object arg1)
        {
            Append(string.Format(format, arg0, arg1));
        }

        /// <summary>
        /// Appends <paramref name="value"/> to the end of the current line.
        /// If the added value would put the current line over the limit (or higher than <paramref name="endLine"/> length),
        /// adds <paramref name="endLine"/> and a line break before appending <paramref name="value"/>.
        /// If the limit has been exceeded, adds <paramref name="nextLine"/> after the line break,
        /// before appending <paramref name="value"/>.
        /// </summary>
        /// <remarks>
        /// Example outcomes of AppendBreak('aaa', '---', '+++') depending on current line length:
        /// 51 : 51aaa
        /// 60 : 60aaa
        /// 61 : 61---+++aaa
        /// 70 : 70---+++aaa
        /// 71 : 71---+++aaa
        /// </remarks>
        public void AppendBreak<T>(T value, string endLine, string nextLine)
        {
            if (m_CurrentLineBuilder == null)
                m_CurrentLineBuilder = new StringBuilder();
            var add = value.ToString();
            // Measures the pending text plus the value against the limit less endLine's length.
            // With 2000 and "---", 1990 pending characters plus a 9-character value give 1999 >
            // 1997, so a break goes in. An empty pending buffer takes the value even if it alone
            // is too long.
            if (m_SinceLastBreakBuilder.Length + add.Length <= m_LineLength - endLine.Length
                || m_SinceLastBreakBuilder.Length == 0)
            {
                Append(add);
            }
            else
            {
                // endLine stays with the text before the break point, and nextLine begins the text
                // after it.
                Append(endLine);
                NodeCount++;
                AppendLineBreak();
                Append(nextLine);
                NodeCount++;
                Append(add);
            }
        }
    }
}
