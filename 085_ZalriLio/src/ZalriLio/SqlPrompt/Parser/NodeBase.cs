using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SqlPrompt.Metadata;

namespace ZalriLio.SqlPrompt.Parser
{
    /// <summary>
    /// Base abstract class that most nodes derive from. 
    /// Provides basic tree functionality.
    /// </summary>
    public abstract class NodeBase : ITreeNode, IEquatable<ITreeNode>, IBasicTreeNode
    {
        /// <summary>
        /// Construct a node hooked up to its parent
        /// </summary>
        /// <param name="parent">the parent node</param>
        /// <param name="parentState">State of the Dfa in the parent that specified this node</param>
        /// <param name="grammar"></param>
        public NodeBase(ITreeNode parent, int parentState, SqlGrammar grammar)
        {
            m_Parent = parent;
            // Depth is cached from the parent at construction, so the parent must already have its
            // own depth set; a root gets 0.
            m_Depth = parent == null ? 0 : parent.Depth() + 1;
            m_ParentState = parentState;
        }

        #region Location
        /// <summary>
        /// The token starting position number in the sequence that constituted the input
        /// </summary>
        public int Start
        {
            get { return m_Start; }
            set { m_Start = value; }
        }
        /// <summary>
        /// The length in tokens of this node, including all decendants
        /// </summary>
        public int Length
        {
            get { return m_Length; }
            set { m_Length = value; }
        }
        /// <summary>
        /// The first position after the end of this node (Start+Length).
        /// </summary>
        public int End
        {
            get
            {
                // End is one past the last token, so a node starting at token 5 with length 3 has
                // End 8 and covers tokens 5, 6 and 7.
                return Start + Length;
            }
        }
        #endregion

        #region Information about this node
        /// <summary>
        /// Tree navitation - Depth of this node in tree. 
        /// The root has a depth of 0
        /// </summary>
        public int Depth()
        {
            return m_Depth;
        }

        /// <summary>
        /// Tree navigation - get it's first decendent node of a particular named element 
        /// (element being eg token, grammar element, nonterminal, etc)
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public ITreeNode ChildByName(string name)
        {
            // Children are kept as a chain running backwards from LastChild through Sibling, so
            // this returns the last matching child in source order, not the first.
            ITreeNode child = LastChild;
            while (child != null)
            {
                if (child.IsNamed(name)) 
                    return child;
                child = child.Sibling;
            }
            return null;
        }

        /// <summary>
        /// The grammar element number of this node
        /// </summary>
        public abstract int NodeType { get; }
        #endregion

        #region ITreeNode Implementation
        /// <summary>
        /// Flag to indicate if this node needs to be regenerated.
        /// </summary>
        public bool Invalidated { 
            get { return m_Invalidated; } set { m_Invalidated = value; }
        }
        #endregion

        /// <summary>
        /// Interface: Wire up any calculated references that were not being done at construction time.
        /// </summary>
        public void WireUp()
        {

        }

        /// <summary>
        /// The direct children of this node, in source order
        /// </summary>
        [Obsolete("This was introduced at the last minute and is untested")]
        public IList<ITreeNode> Children
        {
            get
            {
                // ChildNodes yields children from last to first, so the copy is reversed to give
                // source order.
                var children = new List<ITreeNode>(ChildNodes());
                children.Reverse();
                return children;
            }
        }

        /// <summary>
        /// Method to help debugging; Sees if this node or any of its ancestors below the root is named
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool HasParentByName(string name)
        {
            // The loop stops at the root without testing it, so a name held only by the root is
            // never found.
            for (IBasicTreeNode node = this; node.Parent != null; node = node.Parent)
            {
                if (node.IsNamed(name))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Interface: for overlap with IParseTree
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public virtual bool IsNamed(string name)
        {
            return false;
        }

        /// <summary>
        /// Expose the sequence of leaf+nonterminal nodes (in reverse order)
        /// </summary>
        public ITreeNode LastChild
        {
            get { return child; }
            set { child = value; }
        }

        /// <summary>
        /// Tree navigation: This will return an enumerator containing 
        /// this node and all its decendents.
        /// </summary>
        /// <returns>IEnumerator(ITreeNode)</returns>
        public IEnumerable<ITreeNode> AllNodes()
        {
            // Pre-order walk, this node first; children are visited last-to-first because the
            // chain starts at LastChild.
            yield return this;
            var last = LastChild;
            while (last != null)
            {
                foreach (var child in last.AllNodes())
                    yield return child;
                last = last.Sibling;
            }
        }
        /// <summary>
        /// Useful for debugging. Walks a search over the tree to provide a list of
        /// all nodes of a particular type, without needing search code at debug
        /// time.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns>matching nodes</returns>
        public IEnumerable<T> Walk<T>() where T : class
        {
            // The node itself is yielded ahead of its descendants, and descendants are visited
            // from the last child to the first.
            var thisT = this as T;
            if (thisT != null)
            {
                yield return thisT;
            }
            var last = LastChild;
            while (last != null)
            {
                foreach (var child in last.Walk<T>())
                    yield return child;
                last = last.Sibling;
            }
        }            

        /// <summary>
        /// Interface function.
        /// </summary>
        /// <returns></returns>
        IEnumerable<IBasicTreeNode> IBasicTreeNode.AllNodes()
        {
            foreach (var node in AllNodes())
                yield return node;
        }

        /// <summary>
        /// The direct children of this node, in reverse order
        /// </summary>
        private IEnumerable<ITreeNode> ChildNodes()
        {
            // The chain ends at the first child, whose Sibling is null.
            for (var node = LastChild; node != null; node = node.Sibling)
                yield return node;
        }

        /// <summary>
        /// Is this .Start-.End window holding the (token sequence) offset
        /// </summary>
        /// <param name="offset"></param>
        /// <returns>true if &lt;Start&lt;=offset&lt;=End</returns>
        public bool IsInside(int offset)
        {
            // Both ends are inclusive, so an offset equal to End, one past the last token, still
            // counts as inside; this lets a cursor placed just after a node match it.
            return ( Start <= offset && offset <= End);
        }
        /// <summary>
        ///  Used to track collections of nodes, eg the LastChild of a NonTerminal is its parent
        ///  which may have it's own Sibling, and so on
        /// </summary>
        public ITreeNode Sibling
        {
            get { return m_Sibling; }
            set { m_Sibling = value; }
        }

        #region Parent, ParentState, Data
        /// <summary>
        /// Interface: the immediate ancestor of this node
        /// </summary>
        IBasicTreeNode IBasicTreeNode.Parent
        {
            get { return Parent; }
        }

        /// <summary>
        /// The immediate ancestor of this node, reflecting position in the tree
        /// </summary>
        public ITreeNode Parent
        {
            get { return m_Parent; }
            set
            {
                m_Parent = value;
                // Depth is recomputed only for this node; descendants keep the depths they were
                // built with.
                m_Depth = m_Parent == null ? 0 : m_Parent.Depth() + 1;
            }
        }

        /// <summary>
        /// Used to hook up the state of the parent nonterminal, to avoid further analysis
        /// task
        /// </summary>
        public int ParentState
        {
            get { return m_ParentState; }
            set { m_ParentState = value; }
        }

        /// <summary>
        /// Used to hook up any extra helper data to a node
        /// </summary>
        public virtual object Data
        {
            get { return m_Data; }
            set { m_Data = value; }
        }

        #endregion
        #region From .Equals

        /// <summary>
        /// Provided by self to allow strongly typed version
        /// </summary>
        public abstract bool Equals(ITreeNode other);
        /// <summary>
        /// General interface required for object business
        /// </summary>
        public override bool Equals(object obj)
        {
            // A non-tree-node argument becomes null, and the typed Equals must then return false.
            return Equals(obj as ITreeNode);
        }
        #endregion

        #region Private fields
        /// <summary>
        /// Holds a convenience to make walking up the parsetree faster.
        /// See Depth().
        /// </summary>
        protected int m_Depth;
        /// <summary>
        /// Flag described on property Invalidated
        /// </summary>
        private bool m_Invalidated;
        /// <summary>
        /// Last and first sequence of nodes making up the complete list.
        /// The enumerator returned will be in reverse order.
        /// </summary>
        private ITreeNode child;
        /// <summary>
        /// Seqence of nodes making up the complete list.
        /// The enumerator returned will be in reverse order.
        /// </summary>
        private ITreeNode m_Sibling;
        /// <summary>
        /// First position in the sequence of tokens that was the input.
        /// </summary>
        protected int m_Start;
        /// <summary>
        /// Count of number of tokens making up this node.
        /// This includes those of decendent nodes, if any.
        /// </summary>
        protected int m_Length;
        /// <summary>
        /// Original source is the logical parent of this node.
        /// Use to navigate the tree.
        /// </summary>
        protected ITreeNode m_Parent;
        /// <summary>
        /// Used to hook up the state of the parent nonterminal,
        /// as a speedup for analysis tasks (to avoid further searching).
        /// </summary>
        protected int m_ParentState;
        /// <summary>
        /// Holds data particular to this type of node, a copy of the DFA or the content of
        /// a terminal. Used to greatly reduce how many objects are created in the heap.
        /// </summary>
        protected object m_Data;
        #endregion
    }
}
