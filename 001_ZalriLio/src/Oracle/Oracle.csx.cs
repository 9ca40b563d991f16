/*
 * Reads characters one at a time from an enumerator for a lexer, tracks the line, column and
 * offset of the current character, and allows look-ahead without consuming input. Peek pulls
 * characters into a PeekableQueue through NextChar. MoveNext drains that queue before pulling
 * more, so peeked characters are still consumed in order. End of input is (char)0, both as Current
 * and as padding for peeks past the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.Oracle
{
    internal class LexBuffer : ILexBuffer<ScriptPosition>, IDisposable
    {
        private readonly IEnumerator<char> m_CharEnumerator;
        private readonly PeekableQueue<char> m_Chars = new PeekableQueue<char>();

        private char m_PrevChar;
        private bool m_First;

        private int m_Line;
        private int m_Column;
        private int m_Offset;

        public ScriptPosition CurrentPosition
        {
            get { return new ScriptPosition(m_Line, m_Column, m_Offset); }
        }

        public char Current { get; private set; }

        public LexBuffer(IEnumerator<char> charEnumerator)
        {
            m_CharEnumerator = charEnumerator;

            m_First = true;
            Current = (char)0;
        }

        /// <summary>
        /// lookAhead 0 is the character after Current; past the end, the queue is padded with
        /// (char)0.
        /// </summary>
        public char Peek(int lookAhead)
        {
            while (m_Chars.Count <= lookAhead)
            {
                m_Chars.Enqueue(NextChar());
            }

            return m_Chars.Peek(lookAhead);
        }

        public bool MoveNext()
        {
            if (Current == (char)0 && !m_First)
            {
                return false;
            }

            m_PrevChar = Current;
            Current = m_Chars.Count > 0 ? m_Chars.Dequeue() : NextChar();

            // The first character stays at (0,0,0) and each later one advances the position; for
            // "a\nb", 'a' is (0,0,0), '\n' is (0,1,1) and 'b' is (1,0,2).
            if (Current != (char)0 && !m_First)
            {
                m_Offset++;
                if (IsNewLine(m_PrevChar, Current))
                {
                    m_Line++;
                    m_Column = 0;
                }
                else
                {
                    m_Column++;
                }
            }

            m_First = false;

            return Current != (char)0;
        }

        private char NextChar()
        {
            return m_CharEnumerator.MoveNext() ? m_CharEnumerator.Current : (char)0;
        }

        /// <summary>
        /// A break is counted on the character after it, and "\r\n" counts once, because '\n' after
        /// '\r' is not a break but the character after that '\n' is.
        /// </summary>
        public static bool IsNewLine(char prevChar, char currentChar)
        {
            return prevChar == '\n' || (prevChar == '\r' && currentChar != '\n');
        }

        public void Dispose()
        {
            m_CharEnumerator.Dispose();
        }
    }

    public class PeekableQueue<T> : Queue<T>
    {
        public T Peek(int index)
        {
            if (index == 0)
            {
                return base.Peek();
            }

            if (index >= Count)
            {
                throw new ArgumentException($"There are not {index} items in the queue", nameof(index));
            }

            var enumerator = GetEnumerator();

            for (int i = 0; i <= index; i++)
            {
                enumerator.MoveNext();
            }

            return enumerator.Current;
        }
    }
}
