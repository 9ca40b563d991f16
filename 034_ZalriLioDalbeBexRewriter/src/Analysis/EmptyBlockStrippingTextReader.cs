using System;
using System.IO;

namespace ZalriLio.DalbeBex.Rewriter.Analysis
{
    /// <summary>
    /// Passes SQL script text through while dropping batches that hold only whitespace (and, when
    /// m_StripComments is set, comments) before a GO line. Batches with content are emitted
    /// unchanged, including their leading blanks and comments.
    /// </summary>
    public sealed class EmptyBlockStrippingTextReader : TextReader
    {
        /// <summary>
        /// m_State is never set in the constructor, so it starts as the first member. The reader
        /// therefore begins as if just after a newline, and a GO or blank batch at the very start
        /// of the text is found. Keep StartOfBlockNewLine first.
        /// </summary>
        enum State
        {
            StartOfBlockNewLine,    // start of batch, immediately following a newline
            StartOfBlock,           // start of batch, possibly after other statements on the same line
            SingleLineComment,      // other than start of block
            MultiLineComment,       // other than start of block
            SingleLineCommentIgnore,// We are at the start of the block, inside a comment--ignore all contents
            MultiLineCommentIgnore, // We are at the start of the block, inside a comment--ignore all contents
            MiddleOfBlock,          // not start of block and not at start or in a comment
            StartOfLine,
            StartOfLineG,
            StartOfLineGo,
            StartOfLineGoDash,
            Go,
            Slash,
            Dash,
            Star,
        }
        private const int c_BufSize = 16384;	// Buffer size for reading (in chars)
        private const int c_ReadAhead = 8192;	// Keep buffer loaded with this amount of data (in chars)
        private readonly bool m_StripComments;

        private readonly TextReader m_Source;
        /// <summary>
        /// Circular buffer. Live data runs from m_BufStart to m_BufEnd and may wrap past the array
        /// end. m_BufRemaining is Length minus the live count, so an empty buffer has
        /// m_BufRemaining == Length.
        /// </summary>
        private char[] m_Buffer;
        private int m_BufStart;       // where the data starts
        private int m_BufEnd;         // where it ends
        private int m_BufRemaining;   // how much space remains
        private bool m_EndOfSourceFile;

        private State m_State;

        /// <summary>
        /// Count of characters past m_BufStart already classified by SkipBlankGoBlocks. Read emits
        /// them without rerunning the state machine. If the batch turns out to be empty, they are
        /// discarded instead.
        /// </summary>
        private int m_Offset;

        public EmptyBlockStrippingTextReader(TextReader source, bool stripComments)
        {
            m_StripComments = stripComments;
            m_Source = source;
            m_Buffer = new char[c_BufSize];
            m_BufStart = m_BufEnd = 0;
            m_BufRemaining = m_Buffer.Length;
        }

        /// <summary>
        /// Doubles the array until at least minBufSize slots are free, then reads up to minBufSize
        /// characters. Returns false only when the first read yields nothing.
        /// </summary>
        private bool BufferCharacters(int minBufSize)
        {
            while (m_BufRemaining < minBufSize)
            {
                var newArray = new char[m_Buffer.Length * 2];
                // Unwrapped data is one run. Otherwise the tail from m_BufStart to the array end
                // is copied first, then the head from 0 to m_BufEnd. Either way the data begins at
                // index 0 afterwards.
                if (m_BufEnd > m_BufStart)
                {
                    // Single piece of data to shuffle
                    Array.Copy(m_Buffer, m_BufStart, newArray, 0, m_BufEnd - m_BufStart);
                    m_BufEnd -= m_BufStart;
                }
                else
                {
                    // Split data to shuffle
                    Array.Copy(m_Buffer, m_BufStart, newArray, 0, m_Buffer.Length - m_BufStart);
                    Array.Copy(m_Buffer, 0, newArray, m_Buffer.Length - m_BufStart, m_BufEnd);
                    m_BufEnd = m_Buffer.Length - m_BufStart + m_BufEnd;
                }
                m_BufStart = 0;
                // The free space grows by exactly the added length, e.g. 16384 to 32768 adds
                // 16384.
                m_BufRemaining += newArray.Length - m_Buffer.Length;
                m_Buffer = newArray;
            }
            // If we get here, we have enough space in the buffer
            var requested = m_Buffer.Length - m_BufEnd;
            if (requested > minBufSize)
                requested = minBufSize;

            var amt = m_Source.ReadBlock(m_Buffer, m_BufEnd, requested);
            if (amt <= 0)
            {
                m_EndOfSourceFile = true;
                return false;
            }
            // Read a block of data OK
            minBufSize -= amt;
            m_BufEnd += amt;
            m_BufRemaining -= amt;

            // Wrap the end index once the array end is reached.
            if (m_BufEnd >= m_Buffer.Length)
                m_BufEnd = 0;

            if (minBufSize <= 0) return true;

            // Second read for the remainder after the wrap. A short read is accepted; only zero
            // marks the end of the source.
            amt = m_Source.ReadBlock(m_Buffer, m_BufEnd, minBufSize);
            m_BufEnd += amt;
            m_BufRemaining -= amt;
            if (amt <= 0)
                m_EndOfSourceFile = true;

            return true;
        }

        /// <summary>
        /// Runs only at a batch start. It scans ahead over blanks and ignored comments, advancing
        /// m_Offset without consuming anything. When a GO with a valid terminator follows,
        /// everything scanned through GO is dropped. The first other character stops the scan and
        /// the scanned prefix is kept. Returns false once the source is exhausted.
        /// </summary>
        private bool SkipBlankGoBlocks()
        {
            if (m_State != State.StartOfBlock && m_State != State.StartOfBlockNewLine)
                return true;
            var more = true;
            while (more)
            {
                if (m_BufRemaining + m_Offset + 1 >= m_Buffer.Length)
                {
                    var needMore = true;
                    if (m_EndOfSourceFile)
                        needMore = false;
                    else if (!BufferCharacters(c_ReadAhead))
                        needMore = false;
                    // At end of source, an unscanned whitespace character empties the buffer and
                    // drops the blank tail. A non-whitespace one is counted and ends the blank
                    // run.
                    if (!needMore)
                    {
                        var offset = m_BufStart + m_Offset;
                        if (offset >= m_Buffer.Length)
                            offset -= m_Buffer.Length;
                        if (offset != m_BufEnd)
                        {
                            if (!char.IsWhiteSpace(m_Buffer[offset]))
                            {
                                m_Offset++;
                                m_State = State.MiddleOfBlock;
                            }
                            else
                            {
                                m_Offset = 0;
                                m_BufStart = m_BufEnd;
                                m_BufRemaining = m_Buffer.Length;
                            }
                        }
                        return false;
                    }
                }

                // Look at the character in the buffer
                var start = m_BufStart + m_Offset;
                if (start >= m_Buffer.Length)
                    start -= m_Buffer.Length;
                var ch = m_Buffer[start];

                switch (m_State)
                {
                    case State.StartOfBlockNewLine:
                    case State.StartOfBlock:
                        if (m_StripComments && ch == '-')
                        {
                            m_State = State.StartOfBlock;
                            var offset = start + 1;
                            if (offset >= m_Buffer.Length)
                                offset = 0;
                            if (offset != m_BufEnd)
                            {
                                if (m_Buffer[offset] == '-')
                                {
                                    ++m_Offset;
                                    m_State = State.SingleLineCommentIgnore;
                                }
                            }
                        }
                        else if (m_StripComments && ch == '/')
                        {
                            m_State = State.StartOfBlock;
                            var offset = start + 1;
                            if (offset >= m_Buffer.Length)
                                offset = 0;
                            if (offset != m_BufEnd)
                            {
                                if (m_Buffer[offset] == '*')
                                {
                                    ++m_Offset;
                                    m_State = State.MultiLineCommentIgnore;
                                }
                            }
                        }
                        else if (ch == ' ' || ch == '\t')
                        {
                            m_State = State.StartOfBlock;
                        }
                        else if (ch == '\n' || ch == '\r')
                        {
                            m_State = State.StartOfBlockNewLine;

                            // Unscanned count of 5 or less triggers a refill, so ReadAhead sees
                            // the four characters after this newline.
                            if (m_BufRemaining + m_Offset + 5 >= m_Buffer.Length && !m_EndOfSourceFile)
                                BufferCharacters(c_ReadAhead);

                            var data = ReadAhead(start + 1);
                            if ((data[0] == 'G' || data[0] == 'g') && (data[1] == 'O' || data[1] == 'o') && (Char.IsWhiteSpace(data[2]) || data[2] == 0 || (data[2] == '-' && data[3] == '-') || (data[2] == '/' && data[3] == '*')))
                            {
                                // Drops the m_Offset scanned characters plus newline, G and O,
                                // returning them to free space. For example, m_Offset 4 frees 7
                                // slots. m_Offset becomes -1 so the increment at the loop bottom
                                // leaves it at 0.
                                m_BufStart = start + 3;
                                m_BufRemaining += m_Offset + 3;
                                m_Offset = -1;

                                // The line break right after GO is dropped with it, so the next
                                // line is tested for GO again.
                                if (data[2] == '\r' && data[3] == '\n')
                                {
                                    m_BufStart += 2;
                                    m_BufRemaining += 2;
                                    m_State = State.StartOfBlockNewLine;
                                }
                                else if (data[2] == '\n')
                                {
                                    m_BufStart++;
                                    m_BufRemaining++;
                                    m_State = State.StartOfBlockNewLine;
                                }
                                // start plus up to 5 can pass the array end; wrap once.
                                if (m_BufStart >= m_Buffer.Length)
                                    m_BufStart -= m_Buffer.Length;
                            }
                        }
                        else
                        {
                            if (m_State == State.StartOfBlockNewLine || m_State == State.StartOfBlock)
                            {
                                // GO right at a batch start, as on the first line or after a
                                // dropped GO line. There is no preceding newline to drop, hence
                                // the 2 instead of 3.
                                if (ch == 'G' || ch == 'g')
                                {
                                    m_State = State.StartOfBlock;

                                    if (m_BufRemaining + m_Offset + 5 >= m_Buffer.Length && !m_EndOfSourceFile)
                                        BufferCharacters(c_ReadAhead);

                                    var data = ReadAhead(start);
                                    if ((data[0] == 'G' || data[0] == 'g') && (data[1] == 'O' || data[1] == 'o') && (Char.IsWhiteSpace(data[2]) || data[2] == 0 || (data[2] == '-' && data[3] == '-') || (data[2] == '/' && data[3] == '*')))
                                    {
                                        m_BufStart = start + 2;
                                        m_BufRemaining += m_Offset + 2;
                                        m_Offset = -1;

                                        if (data[2] == '\r' && data[3] == '\n')
                                        {
                                            m_BufStart += 2;
                                            m_BufRemaining += 2;
                                            m_State = State.StartOfBlockNewLine;
                                        }
                                        else if (data[2] == '\n')
                                        {
                                            m_BufStart++;
                                            m_BufRemaining++;
                                            m_State = State.StartOfBlockNewLine;
                                        }
                                        if (m_BufStart >= m_Buffer.Length)
                                            m_BufStart -= m_Buffer.Length;
                                    }
                                    break;
                                }
                            }
                            // Content found, so this batch is kept. The scanned prefix stays
                            // counted in m_Offset for Read to emit.
                            m_State = State.MiddleOfBlock;
                        }
                        break;
                    // A newline ends the comment. Scanning resumes in StartOfBlock, where a
                    // following G is still checked.
                    case State.SingleLineCommentIgnore:
                        // Ignore the contents of this comment, unless we are seeing a newline
                        if (ch == '\n' || ch == '\r')
                        {
                            m_State = State.StartOfBlock;
                        }
                        break;
                    case State.MultiLineCommentIgnore:
                        // Ignore the contents of this comment, unless we have end-of-comment characters
                        if (ch == '*')
                        {
                            var offset = start + 1;
                            if (offset >= m_Buffer.Length)
                                offset = 0;
                            if (offset != m_BufEnd)
                            {
                                if (m_Buffer[offset] == '/')
                                {
                                    // Ignore the next character, too
                                    ++m_Offset;
                                    m_State = State.StartOfBlock;
                                }
                            }
                        }
                        break;
                }
                ++m_Offset;
                // Keep scanning while still in the blank prefix or inside an ignored comment.
                more = m_State == State.StartOfBlock || m_State == State.StartOfBlockNewLine || m_State == State.MultiLineCommentIgnore || m_State == State.SingleLineCommentIgnore;
            }

            return true;
        }

        /// <summary>
        /// Returns up to four live characters from bufOffset, wrapping at the array end. Slots past
        /// the data stay '\0', which the GO test reads as end of data.
        /// </summary>
        private char[] ReadAhead(int bufOffset)
        {
            var offset = bufOffset;
            var bits = new char[4];
            for (var i = 0; i < 4; ++i)
            {
                if (offset >= m_Buffer.Length)
                    offset = 0;
                // Stop once offset leaves the live region. For unwrapped data that is at or past
                // m_BufEnd; for wrapped data it is between m_BufEnd and m_BufStart.
                if (offset >= m_BufEnd && (m_BufEnd > m_BufStart || offset < m_BufStart))
                    break;
                bits[i] = m_Buffer[offset];
                ++offset;
            }
            return bits;
        }

        public override int Peek()
        {
            // With m_Offset above zero the characters ahead are already classified; scanning again
            // would count them twice.
            if (m_Offset == 0)
                SkipBlankGoBlocks();

            if (m_BufEnd == m_BufStart)
                if (!BufferCharacters(c_ReadAhead))
                    return -1;

            return m_Buffer[m_BufStart];
        }

        public override int Read()
        {
            var one = new char[1];
            return Read(one, 0, 1) == 0 ? -1 : one[0];
        }

        /// <summary>
        /// Copies characters one at a time. The state machine spots a GO line that ends a batch,
        /// then skips any blank batches that follow.
        /// </summary>
        public override int Read(char[] buffer, int index, int count)
        {
            var numRead = 0;
            if (m_Offset == 0)
                SkipBlankGoBlocks();
            do
            {
                if (m_BufStart == m_BufEnd)
                    if (!BufferCharacters(c_ReadAhead))
                        return numRead;
                var ch = m_Buffer[m_BufStart];
                buffer[index++] = ch;
                --count;
                ++numRead;

                ++m_BufStart;
                ++m_BufRemaining;
                if (m_BufStart >= m_Buffer.Length)
                    m_BufStart -= m_Buffer.Length;

                // Already classified by SkipBlankGoBlocks, so it bypasses the state machine.
                if (m_Offset > 0)
                {
                    --m_Offset;
                    continue;
                }
                switch (m_State)
                {
                    case State.MiddleOfBlock:
                        if (ch == '\n' || ch == '\r')
                            m_State = State.StartOfLine;
                        else if (ch == '-')
                            m_State = State.Dash;
                        else if (ch == '/')
                            m_State = State.Slash;
                        break;
                    case State.Dash:
                        if (ch == '-')
                            m_State = State.SingleLineComment;
                        else if (ch == '\n' || ch == '\r')
                            m_State = State.StartOfLine;
                        else
                            m_State = State.MiddleOfBlock;
                        break;
                    case State.Slash:
                        if (ch == '*')
                            m_State = State.MultiLineComment;
                        else if (ch == '\n' || ch == '\r')
                            m_State = State.StartOfLine;
                        else
                            m_State = State.MiddleOfBlock;
                        break;
                    case State.SingleLineComment:
                        if (ch == '\n' || ch == '\r')
                            m_State = State.StartOfLine;
                        break;
                    case State.MultiLineComment:
                        if (ch == '*')
                            m_State = State.Star;
                        break;
                    case State.Star:
                        if (ch == '/')
                            m_State = State.MiddleOfBlock;
                        else
                            m_State = State.MultiLineComment;
                        break;
                    // Spaces and tabs keep StartOfLine, so an indented GO is still recognised.
                    case State.StartOfLine:
                        if (ch == '\n' || ch == '\r')
                            m_State = State.StartOfLine;
                        else if (ch == 'G' || ch == 'g')
                            m_State = State.StartOfLineG;
                        else if (!Char.IsWhiteSpace(ch))
                            m_State = State.MiddleOfBlock;
                        break;
                    case State.StartOfLineG:
                        if (ch == 'O' || ch == 'o')
                            m_State = State.StartOfLineGo;
                        else
                            m_State = State.MiddleOfBlock;
                        break;
                    // GO followed by whitespace enters Go with this same character. "GO--" goes
                    // through StartOfLineGoDash, and anything else such as "GOTO" is ordinary
                    // text.
                    case State.StartOfLineGo:
                        if (ch == '-')
                        {
                            m_State = State.StartOfLineGoDash;
                            break;
                        }
                        else if (!Char.IsWhiteSpace(ch))
                        {
                            m_State = State.MiddleOfBlock;
                            break;
                        }
                        goto case State.Go;
                    case State.StartOfLineGoDash:
                        if (ch == '-')
                            m_State = State.Go;
                        else
                            m_State = State.MiddleOfBlock;
                        break;
                    // Any character after GO starts a new batch. For '\r' followed by '\n', the
                    // state stays Go so the LF is emitted first. Skipping then begins after the
                    // full CRLF.
                    case State.Go:
                        if (ch == '\n' || ch == '\r')
                        {
                            if (ch == '\r')
                            {
                                // Refill so the character after '\r' can be inspected.
                                if (m_BufStart == m_BufEnd)
                                    BufferCharacters(c_ReadAhead);
                                if (m_BufStart == m_BufEnd || m_Buffer[m_BufStart] != '\n')
                                {
                                    m_State = State.StartOfBlockNewLine;
                                    SkipBlankGoBlocks();
                                }
                            }
                            else
                            {
                                m_State = State.StartOfBlockNewLine;
                                SkipBlankGoBlocks();
                            }
                        }
                        else
                        {
                            m_State = State.StartOfBlockNewLine;
                            SkipBlankGoBlocks();
                        }
                        break;
                }
            } while (count > 0);
            return numRead;
        }
    }
}
