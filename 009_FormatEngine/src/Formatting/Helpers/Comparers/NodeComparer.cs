/*
 * Compares a span against a trie node, returning zero when the span lies inside the node's token
 * range.
 */
using Format.Engine.Formatting.Alignment.Trie;

namespace Format.Engine.Formatting.Helpers.Comparers
{
    internal class NodeComparer : INodeComparer
    {
        private readonly int m_Start;
        private readonly int m_End;

        public NodeComparer(int start, int end)
        {
            m_Start = start;
            m_End = end;
        }

        /// <summary>
        /// Returns negative when the span starts before the node and positive when it ends past it.
        /// For example, span 10..50 against node 20..60 gives -1.
        /// </summary>
        public int CompareTo(Node node)
        {
            if(m_Start < node.TokenRange.Start.Offset)
                return -1;

            if(m_End > node.TokenRange.End.Offset)
                return 1;

            return 0;
        }
    }
}
