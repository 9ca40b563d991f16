/*
 * Holds whitespace blocks as character ranges, each with the start of its first comment and the
 * end of its last comment, and looks up the block containing a given position.
 */
using System.Collections.Generic;
namespace ZalriLio.DalbeBex.Rewriter.Refactor
{
    internal sealed class CommentsAndWhitespaceCache
    {
        public CommentsAndWhitespaceCache()
        {

        }

        private class WhitespaceBlock
        {
            public WhitespaceBlock(int start, int end, int firstCommentStart, int lastCommentEnd)
            {
                m_Start = start;
                m_End = end;
                m_FirstCommentStart = firstCommentStart;
                m_LastCommentEnd = lastCommentEnd;
            }
            public readonly int m_End;
            public readonly int m_FirstCommentStart;
            public readonly int m_LastCommentEnd;
            public readonly int m_Start;
        };

        private readonly List<WhitespaceBlock> m_WhitespaceCollection = new List<WhitespaceBlock>();

        public int ScanForWhitespaceFrom
        {
            get { return m_LastCharacterScanned; }
            set { m_LastCharacterScanned = value; }
        }
        private int m_LastCharacterScanned;

        /// <summary>
        /// This binary search assumes the blocks are sorted by position and do not overlap. A block
        /// covers m_Start up to, but not including, m_End. With blocks [0,3) and [10,15), position
        /// 12 returns the second block, while position 3 falls in the gap and returns null. An
        /// empty list also returns null.
        /// </summary>
        private WhitespaceBlock BlockContaining(int position)
        {
            int min = 0, max = m_WhitespaceCollection.Count - 1;
            while (max >= min)
            {
                int mid = (max + min) >> 1;
                WhitespaceBlock block = m_WhitespaceCollection[mid];
                if (block.m_End <= position)
                    min = mid + 1;
                else if (block.m_Start > position)
                    max = mid - 1;
                else return block;
            }
            return null;
        }
    }
}
