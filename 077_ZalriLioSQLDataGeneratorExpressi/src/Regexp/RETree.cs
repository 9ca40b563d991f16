/*
 * Base for nodes with several children kept in m_Nodes; Clone hands the same child array to
 * CloneTree, and the enumerable overload copies other sequences into an array first.
 */
using System.Collections;
using System.Collections.Generic;

namespace ZalriLio.SQLDataGenerator.ExpressionGenerators.Regexp
{
    // Base class for RE tree nodes with children nodes
    internal abstract class RETree : RENode
    {
        protected RENode[] m_Nodes;

        public override IEnumerable<RENode> GetChildren()
        {
            return m_Nodes;
        }
        public abstract RETree CloneTree(RENode[] nodes);
        public override object Clone()
        {
            return CloneTree(m_Nodes);
        }
        public RETree CloneTree(IEnumerable<RENode> nodes)
        {
            if (nodes is RENode[]) return CloneTree((RENode[])nodes);
            return CloneTree(new List<RENode>(nodes).ToArray());
        }
    }
}
