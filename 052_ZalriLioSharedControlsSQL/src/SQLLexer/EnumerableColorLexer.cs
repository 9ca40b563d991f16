/*
 * Runs the SQL color lexer over a string, a stream or a character enumerator. It hands out each
 * token either as a ColoredToken, with its text and color, or as a ColoredRegion, with its kind,
 * start and length. Each constructor wraps its input in a private source that is both the
 * character source the base lexer reads and a tracker of where the current token began. After
 * LexNextToken returns, the enumerator reads the token's extent or text, then ClearWord moves the
 * start mark to the token's last character. The single source is never rewound, so all enumerators
 * on one instance share one pass over the input.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ZalriLio.Shared.Controls.SQL.SQLLexer
{

    /// <summary>
    /// Provides both token and region enumerators
    /// </summary>    
    public class EnumerableColorLexer
        : ColorLexer, IEnumerable<ColoredToken>
    {
        /// <summary>
        /// Cap, in characters, on the text a streaming source buffers for one token; past it the
        /// token's text is cut short while positions keep counting.
        /// </summary>
        private const int MaxBufferedWordLength = 1048576;

        private readonly ILexerSource m_LexerSource;

        public EnumerableColorLexer(string stringSource)
            : this(new StringLexerSource(stringSource))
        {
        }

        public EnumerableColorLexer(Stream streamSource)
            : this(new StreamLexerSource(streamSource))
        {
        }

        /// <summary>
        /// The enumerator is advanced once here, at construction, to fill the lookahead.
        /// </summary>
        public EnumerableColorLexer(IEnumerator<char> charSource)
            : this(new EnumeratorLexerSource(charSource))
        {
        }

        private EnumerableColorLexer(ILexerSource source)
            : base(source)
        {
            m_LexerSource = source;
        }

        /// <summary>
        /// Enumerates ColoredTokens from the provided reader
        /// </summary>
        ///
        /// <returns>An enumerator that can be used to iterate through the collection.</returns>
        public IEnumerator<ColoredToken> GetTokenEnumerator()
        {
            // Runs only when enumeration starts, because this is an iterator. Turning buffering on
            // before ClearWord makes the streaming sources collect each token's text from its
            // first character.
            m_LexerSource.BufferingEnabled = true;
            m_LexerSource.ClearWord();
            WordType wordType;
            while ((wordType = LexNextToken()) != WordType.EndOfStream)
            {
                // The text is read before the consumer resumes the iterator; only then does
                // ClearWord move the mark past this token.
                yield return new ColoredToken(m_LexerSource.CurrentWord, DefaultColorScheme.GetFormattingColor(wordType));
                m_LexerSource.ClearWord();
            }
        }

        /// <summary>
        /// Enumerates ColoredRegions from the provided text source
        /// </summary>
        /// <returns>An enumerator that can be used to iterate through the collection.</returns>
        public IEnumerator<ColoredRegion> GetRegionEnumerator()
        {
            // With buffering off, the streaming sources append nothing and track positions only.
            // For "SELECT 1", ReadWord stops at position 5, so the first region starts at -1+1=0
            // with length 5-(-1)=6. ClearWord then sets the mark to 5, and the regions that follow
            // are (6, 1) for the space and (7, 1) for the number.
            m_LexerSource.BufferingEnabled = false;
            m_LexerSource.ClearWord();
            WordType wordType;
            while ((wordType = LexNextToken()) != WordType.EndOfStream)
            {
                yield return new ColoredRegion(wordType, m_LexerSource.CurrentWordStart, m_LexerSource.CurrentWordLength);
                m_LexerSource.ClearWord();
            }
        }

        #region Implementation of IEnumerable

        public IEnumerator<ColoredToken> GetEnumerator()
        {
            return GetTokenEnumerator();
        }

        /// <summary>
        /// Non-generic enumeration also yields ColoredTokens.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Adds the token tracking the enumerators need to the character source. A token's start is
        /// one past the position saved by the last ClearWord, and its length is the current
        /// position minus that saved position.
        /// </summary>
        private interface ILexerSource : IFormattableCharSource
        {
            bool BufferingEnabled { get; set; }
            long CurrentWordStart { get; }
            long CurrentWordLength { get; }
            string CurrentWord { get; }
            void ClearWord();
        }

        /// <summary>
        /// Keeps the whole string as an array, so a token's text is sliced from it on demand and
        /// the buffering flag is stored but never read.
        /// </summary>
        private class StringLexerSource : ILexerSource
        {
            private readonly char[] m_CharArray;
            private bool m_Buffering;

            // co-ords of most recently read character
            private long m_CurrentChar = -1;
            // last non-word character, where word ends
            private long m_EndOfLastWord = -1;
            private volatile bool IsEnd;

            public StringLexerSource(string m_String)
            {
                m_CharArray = m_String.ToCharArray();
            }

            public bool MoveNext()
            {
                // At the end the position stays on the last character, so the final token's length
                // still ends there.
                if (m_CurrentChar + 1 >= m_CharArray.Length)
                {
                    IsEnd = true;
                    return false;
                }
                ++m_CurrentChar;
                return true;
            }

            public char Current
            {
                get
                {
                    return m_CharArray[m_CurrentChar];
                }
            }

            public char Next
            {
                get
                {
                    // Past the end, '\n' is returned as the lookahead. It cannot extend a word,
                    // number or comment, and loops that treat it as whitespace still stop because
                    // MoveNext then returns false.
                    if (m_CurrentChar + 1 >= m_CharArray.Length)
                    {
                        return '\n';
                    }
                    return m_CharArray[m_CurrentChar + 1];
                }
            }

            #region ILexerSource Members

            public bool BufferingEnabled
            {
                get { return m_Buffering; }
                set { m_Buffering = value; }
            }

            public long CurrentWordStart
            {
                get { return m_EndOfLastWord + 1; }
            }

            public long CurrentWordLength
            {
                get { return m_CurrentChar - m_EndOfLastWord; }
            }

            public string CurrentWord
            {
                get
                {
                    if (IsEnd)
                    {
                        m_CurrentChar = m_CharArray.Length - 1;
                    }
                    // For "SELECT 1" after the first token, a mark of -1 and a position of 5 give
                    // new String(array, 0, 6).
                    return new String(m_CharArray, (int) m_EndOfLastWord + 1, (int) (m_CurrentChar - m_EndOfLastWord));
                }
            }

            public void ClearWord()
            {
                m_EndOfLastWord = m_CurrentChar;
            }

            /// <summary>This source keeps no formats: a found token only ends the current word.</summary>
            public void FoundNextToken(ZalriLio.Compare.CommonUI.Interfaces.LexerService.FormattingType ft)
            {
                ClearWord();
            }

            #endregion
        }

        /// <summary>
        /// Wraps a character enumerator, reading one character ahead so that Next is known before
        /// MoveNext moves onto it.
        /// </summary>
        private class EnumeratorLexerSource : ILexerSource
        {
            private readonly IEnumerator<char> m_Reader;
            // current character
            private char m_Current;
            // character after current, for lookahead
            private char m_Next;
            private StringBuilder m_CurrentWord = new StringBuilder();
            private bool m_IsEnd;
            private bool m_Buffering;
            // co-ords of most recently read character
            private long m_CurrentChar = -1L;
            // last non-word character, where word ends
            private long m_EndOfLastWord = -1L;

            public EnumeratorLexerSource(IEnumerator<char> m_Reader)
            {
                this.m_Reader = m_Reader;
                // An empty enumerator is marked ended at once, so the first MoveNext returns
                // false.
                if (this.m_Reader.MoveNext())
                {
                    m_Next = this.m_Reader.Current;
                }
                else
                {
                    m_Next = '\n';
                    m_IsEnd = true;
                }
            }

            /// <summary>
            /// Shifts the lookahead into Current and reads a new one. When the enumerator runs out,
            /// the end flag is set, but this call still returns true for the last character; only
            /// the following call returns false.
            /// </summary>
            public bool MoveNext()
            {
                if (m_IsEnd)
                {
                    return false;
                }
                ++m_CurrentChar;
                m_Current = m_Next;
                if (m_Buffering)
                {
                    if (m_CurrentWord.Length < MaxBufferedWordLength)
                    {
                        m_CurrentWord.Append(m_Current);
                    }
                }
                if (!m_Reader.MoveNext())
                {
                    m_IsEnd = true;
                    m_Next = '\n';
                }
                else
                {
                    m_Next = m_Reader.Current;
                }

                return true;
            }

            public char Current
            {
                get { return m_Current; }
            }

            public char Next
            {
                get { return m_Next; }
            }

            #region ILexerSource Members

            public long CurrentWordLength
            {
                get { return m_CurrentChar - m_EndOfLastWord; }
            }

            public string CurrentWord
            {
                get { return m_CurrentWord.ToString(0, m_CurrentWord.Length); }
            }

            /// <summary>
            /// A fresh builder is started only when buffering; in region mode MoveNext appends
            /// nothing, so only the mark moves.
            /// </summary>
            public void ClearWord()
            {
                if (m_Buffering)
                {
                    m_CurrentWord = new StringBuilder();
                }
                m_EndOfLastWord = m_CurrentChar;
            }

            /// <summary>This source keeps no formats: a found token only ends the current word.</summary>
            public void FoundNextToken(ZalriLio.Compare.CommonUI.Interfaces.LexerService.FormattingType ft)
            {
                ClearWord();
            }

            public bool BufferingEnabled
            {
                get { return m_Buffering; }
                set { m_Buffering = value; }
            }

            public long CurrentWordStart
            {
                get { return m_EndOfLastWord + 1L; }
            }

            #endregion
        }

        
        
        // duplicated code is annoying, but we don't want to buffer the string
        // as there is no need (we can just regenerate it) and storing the 
        // whole of the lexed string in memory would defeat part of the purpose 
        // of using an enumerable.
        //
        // NB: that's not to say there will aren't memory/performance implications
        // to this class, merely the constraint has been relaxed in comparison with
        // the other kind of lexer class.
        private class StreamLexerSource : ILexerSource
        {
            private readonly StreamReader m_Reader;
            // current character
            private char m_Current;
            // character after current, for lookahead
            private int m_Next;
            private StringBuilder m_CurrentWord = new StringBuilder();
            private bool m_IsEnd;
            private bool m_Buffering;
            // co-ords of most recently read character
            private long m_CurrentChar = -1L;
            // last non-word character, where word ends
            private long m_EndOfLastWord = -1L;

            /// <summary>
            /// StreamReader decodes the bytes, so starts and lengths count decoded UTF-16
            /// characters, not stream bytes. The first character is read here as the lookahead.
            /// </summary>
            public StreamLexerSource(Stream stream)
            {
                m_Reader = new StreamReader(stream);
                // Read returns -1 at the end, which is why the lookahead is held as an int until
                // it is replaced by '\n'.
                m_Next = m_Reader.Read();
                if (m_Next == -1)
                {
                    m_Next = '\n';
                    m_IsEnd = true;
                }
            }

            public bool MoveNext()
            {
                if (m_IsEnd)
                {
                    return false;
                }
                ++m_CurrentChar;
                m_Current = (char)m_Next;
                if (m_Buffering)
                {
                    if (m_CurrentWord.Length < MaxBufferedWordLength)
                    {
                        m_CurrentWord.Append(m_Current);
                    }
                }
                // At the end of the stream the flag is set here, so this call still returns true
                // for the last character and the next call returns false.
                m_Next = m_Reader.Read();
                if (m_Next == -1)
                {
                    m_IsEnd = true;
                    m_Next = '\n';
                }

                return true;
            }

            public char Current
            {
                get { return m_Current; }
            }

            public char Next
            {
                get { return (char)m_Next; }
            }

            #region ILexerSource Members

            public long CurrentWordLength
            {
                get { return m_CurrentChar - m_EndOfLastWord; }
            }

            public string CurrentWord
            {
                get { return m_CurrentWord.ToString(0, m_CurrentWord.Length); }
            }

            public void ClearWord()
            {
                if (m_Buffering)
                {
                    m_CurrentWord = new StringBuilder();
                }
                m_EndOfLastWord = m_CurrentChar;
            }

            /// <summary>This source keeps no formats: a found token only ends the current word.</summary>
            public void FoundNextToken(ZalriLio.Compare.CommonUI.Interfaces.LexerService.FormattingType ft)
            {
                ClearWord();
            }

            public bool BufferingEnabled
            {
                get { return m_Buffering; }
                set { m_Buffering = value; }
            }

            public long CurrentWordStart
            {
                get { return m_EndOfLastWord + 1; }
            }

            #endregion
        }
    }
}
