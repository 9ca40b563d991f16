/*
 * Maps a character range onto a run of sibling statements during an analysis walk. VisitNode
 * records the first non-statement node overlapping the range and the last one starting before its
 * end. ExitNode lifts those nodes to statements and, on leaving the last node's statement, to
 * siblings under their deepest shared ancestor. It passes the results to the provider as "first"
 * and "last". State carries across nodes, so call Reset before reusing an instance.
 */
using System;
using System.Collections.Generic;
using ZalriLio.DalbeBex.ASTParser.Syntax;

namespace ZalriLio.DalbeBex.Rewriter.Analysis
{
    public class SelectionAnalysis : IAnalysisPerformer<Element>
    {
        /// <summary>
        /// Selection bounds: a node overlaps when m_FirstChar &lt; End and m_LastChar &gt; Start,
        /// so with 10 and 20 a node spanning 15..25 counts but one starting at 20 does not.
        /// </summary>
        private readonly int m_FirstChar;
        private readonly int m_LastChar;
        private Element m_FirstStatement;
        private Element m_LastStatement;
        private Element m_FirstNode;
        private Element m_LastNode;

        public Element FirstStatement
        {
            get { return m_FirstStatement; }
        }

        public Element LastStatement
        {
            get { return m_LastStatement; }
        }

        public SelectionAnalysis(int firstChar, int lastChar)
        {
            m_FirstChar = firstChar;
            m_LastChar = lastChar;
            m_LastNode = null;
        }

        #region IAnalysisPerformer<Element> Members

        public bool EnterNode(Element node, AnalysisProvider<Element> provider)
        {
            return true;
        }

        public void VisitNode(Element node, AnalysisProvider<Element> provider)
        {
            if (node.Type != ASTParser.StructureParserTokenTypes.Statement)
            {
                var start = node.Start;
                var end = node.End;
                // A -1 in either bound marks a node without position, which is skipped.
                if (start != -1 && end != -1)
                {
                    if (m_FirstChar < end && m_LastChar > start)
                    {
                        // Among overlapping nodes keep one ending no later than the current pick,
                        // so an equal end lets the later node win.
                        if (m_FirstNode == null || m_FirstNode.End >= end)
                            m_FirstNode = node;
                    }

                    // Last node tracking begins only after a first node exists and moves to nodes
                    // whose start passes the current pick's TreeStart.
                    if (m_FirstNode != null && start < m_LastChar)
                    {
                        if (m_LastNode == null || start > m_LastNode.TreeStart)
                            m_LastNode = node;
                    }
                }
            }
        }

        /// <summary>
        /// Find the earliest common parent node between two other nodes
        /// </summary>
        /// <param name="a">First node</param>
        /// <param name="b">Second node</param>
        /// <returns>The earliest common parent node (may be null if there are parse errors in the tree)</returns>
        private Element CommonParent(Element a, Element b)
        {
            var stackA = new Stack<Element>();
            var stackB = new Stack<Element>();
            // Pushing from the node upward leaves the root on top, so pops walk both paths from
            // the root down.
            for (var parent = a; parent != null; parent = parent.Parent)
                stackA.Push(parent);
            for (var parent = b; parent != null; parent = parent.Parent)
                stackB.Push(parent);
            Element retVal = null;
            while (stackA.Count > 0 && stackB.Count > 0)
            {
                var e1 = stackA.Pop();
                var e2 = stackB.Pop();
                // The last equal pair popped is the deepest shared ancestor; root->X->A with
                // root->X->B gives X, and differing roots give null.
                if (e1 != e2)
                    break;
                retVal = e1;
            }

            return retVal;
        }

        public void ExitNode(Element node, AnalysisProvider<Element> provider)
        {
            if (node.Type == ASTParser.StructureParserTokenTypes.Statement)
            {
                if (m_FirstNode != null)
                {
                    // Redo the lift only when no first statement exists yet or it begins before
                    // the first node.
                    if (m_FirstStatement == null || m_FirstStatement.TreeStart < m_FirstNode.TreeStart)
                    {
                        var child = m_FirstNode;
                        // Climb to the enclosing statement, stopping early at a node sharing the
                        // current last statement's parent so both stay siblings.
                        while (child != null && child.Type != ASTParser.StructureParserTokenTypes.Statement && (m_LastStatement == null || child.Parent != m_LastStatement.Parent))
                            child = child.Parent;
                        if (child != null)
                        {
                            provider.DeclareObject("first", m_FirstStatement = child);
                            if (m_LastStatement == null)
                                provider.DeclareObject("last", m_LastStatement = child);
                        }
                    }
                }
                if (node.Type == ASTParser.StructureParserTokenTypes.Statement && m_FirstStatement != null)
                {
                    var child = m_LastNode;
                    while (child != null && child.Type != ASTParser.StructureParserTokenTypes.Statement) // Not EnteringVisitor
                        child = child.Parent;

                    // Only leaving the statement that holds the last node widens the range.
                    if (child == node)
                    {
                        var parent = CommonParent(m_FirstStatement, child);
                        if (parent != null)
                        {
                            var last = m_FirstStatement;
                            // Lift both ends to direct children of the shared parent, or to the
                            // parent itself, so first and last become siblings.
                            while (last != null && (last.Parent == null || last.Parent != parent) && last != parent)
                                last = last.Parent;
                            while (child != null && (child.Parent == null || child.Parent != parent) && child != parent)
                                child = child.Parent;
                            if (last != null)
                            {
                                provider.DeclareObject("first", m_FirstStatement = last);
                                if (child != null)
                                    provider.DeclareObject("last", m_LastStatement = child);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears the results along with m_FirstNode and m_LastNode.
        /// </summary>
        public void Reset()
        {
            // The raw nodes are cleared too because VisitNode replaces them only under its
            // comparisons.
            m_FirstStatement = null;
            m_LastStatement = null;
            m_FirstNode = null;
            m_LastNode = null;
        }

        #endregion
    }
}
