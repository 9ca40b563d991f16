/*
 * Locates a trie node relative to the span m_Start..m_End, returning zero when the node's token
 * range lies inside that span.
 */
using Format.Engine.Formatting.Alignment.Trie;

namespace Format.Engine.Formatting.Helpers.Comparers
{
    internal class NodeChildComparer : INodeComparer
    {
        private readonly int m_Start;
        private readonly int m_End;

        public NodeChildComparer(int start, int end)
        {
            m_Start = start;
            m_End = end;
        }

        /// <summary>
        /// Returns positive when the node begins before m_Start and negative when it ends after
        /// m_End. For example, span 10..50 with node 5..20 gives 1.
        /// </summary>
        public int CompareTo(Node node)
        {
            if(node.TokenRange.Start.Offset < m_Start)
                return 1;

            if(node.TokenRange.End.Offset > m_End)
                return -1;

            return 0;
        }
    }
}
