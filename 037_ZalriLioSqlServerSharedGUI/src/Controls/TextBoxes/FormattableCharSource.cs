/*
 * Feeds a lexer the characters of one side of a list of comparison strings, one character at a
 * time, and writes each token's formatting back to the matching line and character. Two cursors
 * walk the same lines. The current cursor reads one character ahead, so Next sits one position
 * past Current, while the format cursor trails at the start of the token being read. Lines absent
 * on the chosen side are skipped, and each present line ends with a synthetic newline. MoveNext
 * must run before Current means anything. FoundNextToken is called after each token so that the
 * characters between the two cursors receive its type.
 */
using System.Collections.Generic;
using ZalriLio.Compare.CommonUI.Interfaces.LexerService;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.Shared.Controls.SQL.SQLLexer;
using ZalriLio.SqlServer.SharedGUI.Services;

namespace ZalriLio.SqlServer.SharedGUI.Controls.TextBoxes
{
    public class FormattableCharSource : IFormattableCharSource
    {
        /// <summary>
        /// Both cursors start before the first line, and one step places each on the first
        /// character of the first present line. If no line is present on this side, the step fails,
        /// m_Finished stays true, and MoveNext returns false at once.
        /// </summary>
        public FormattableCharSource(ISettableCharFormat settableCharFormat, List<ComparisonString> comparisonStrings, bool left)
        {
            m_SettableCharFormat = settableCharFormat;
            m_ComparisonStrings = comparisonStrings;
            m_Left = left;
            m_LastFormat = new ComparisonStringIndex(m_ComparisonStrings, m_Left);
            m_CurrentIndex = new ComparisonStringIndex(m_ComparisonStrings, m_Left);

            if (m_CurrentIndex.Increment() == false)
            {
                return;
            }

            m_LastFormat.Increment();
            Next = m_CurrentIndex.GetChar();
            m_Finished = false;
        }

        public bool MoveNext()
        {
            if (m_Finished)
            {
                return false;
            }

            // Current takes the character read ahead last time, and then the cursor advances to
            // load a new lookahead. On the final character, Next keeps its previous value while
            // m_Finished is set.
            Current = Next;

            if (m_CurrentIndex.Increment() == false)
            {
                m_Finished = true;
            }
            else
            {
                Next = m_CurrentIndex.GetChar();
            }
            return true;
        }


        public char Current { get; private set; }
        public char Next { get; private set; }

        /// <summary>
        /// Applies ft to every position from the format cursor up to, but not including, the
        /// current cursor, then moves the format cursor onto the current cursor so the next token
        /// starts there. Example: after reading "AB" with Next = 'C' at (0,2) and the format cursor
        /// at (0,0), it formats (0,0) and (0,1). Once the source is exhausted, the current cursor
        /// lies past the last line, so the loop runs until Increment fails.
        /// </summary>
        public void FoundNextToken(FormattingType ft)
        {
            while (m_LastFormat.LessThan(m_CurrentIndex))
            {
                m_SettableCharFormat.SetCharFormat(m_LastFormat.Line, m_LastFormat.CharIndex, ft);

                if (!m_LastFormat.Increment())
                {
                    break;
                }
            }

            m_LastFormat.Line = m_CurrentIndex.Line;
            m_LastFormat.CharIndex = m_CurrentIndex.CharIndex;
        }

        private class ComparisonStringIndex
        {
            public ComparisonStringIndex(List<ComparisonString> comparisonStrings, bool left)
            {
                m_ComparisonStrings = comparisonStrings;
                m_Left = left;
            }

            /// <summary>
            /// Advances one position. A present line of length n yields positions 0..n, where n is
            /// the newline that GetChar fabricates. Past that, or on an absent (null) line, it
            /// moves to the next line at index 0 and repeats, returning false once Line reaches the
            /// list count. Example: left lines "ab", absent, "c" yield (0,0), (0,1), (0,2), (2,0),
            /// (2,1), then false.
            /// </summary>
            public bool Increment()
            {
                CharIndex++;

                while (m_CurrentLine == null || CharIndex >= m_CurrentLine.Length + 1)
                {
                    CharIndex = 0;
                    ++Line;
                    if (Line >= m_ComparisonStrings.Count)
                    {
                        return false;
                    }
                    if (m_Left)
                    {
                        if (m_ComparisonStrings[Line].LeftStringPresent)
                        {
                            m_CurrentLine = m_ComparisonStrings[Line].LeftString;
                        }
                        else
                        {
                            m_CurrentLine = null;
                        }
                    }
                    else
                    {
                        if (m_ComparisonStrings[Line].RightStringPresent)
                        {
                            m_CurrentLine = m_ComparisonStrings[Line].RightString;
                        }
                        else
                        {
                            // line is not present, skip line
                            m_CurrentLine = null;
                        }
                    }
                }
                return true;
            }

            public char GetChar()
            {
                // An index equal to the line length is the end-of-line position. Call this only
                // after Increment has returned true, since m_CurrentLine is null before the first
                // line is loaded.
                if (CharIndex >= m_CurrentLine.Length)
                {
                    return '\n'; // faking the end of line just to give syntax highlighting something to munch on.
                }
                return m_CurrentLine[CharIndex];
            }

            public bool LessThan(ComparisonStringIndex index)
            {
                // Orders positions by line first, then by character.
                return (Line < index.Line || (Line == index.Line && CharIndex < index.CharIndex));
            }
            public int Line { get; set; } = -1;
            public int CharIndex { get; set; } = -1;
            private readonly List<ComparisonString> m_ComparisonStrings;
            private readonly bool m_Left;
            private string m_CurrentLine;       // null indicates not present in one of the comparands
        }

        private readonly List<ComparisonString> m_ComparisonStrings;
        /// <summary>
        /// Starts true so that a source with no present characters reports finished; the
        /// constructor clears it after the first successful read.
        /// </summary>
        private bool m_Finished = true;
        private readonly ComparisonStringIndex m_CurrentIndex;
        private readonly ComparisonStringIndex m_LastFormat;
        private readonly bool m_Left;
        private readonly ISettableCharFormat m_SettableCharFormat;
    }
}
