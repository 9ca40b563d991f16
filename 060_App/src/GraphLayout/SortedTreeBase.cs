/*
 * Base for binary search trees over LinkedNode, holding the root, an element count and the
 * IComparer used for every key comparison. Smaller keys lie under a node's Next link and larger
 * ones under its Child link, with Previous pointing to the parent. FindNode, LeftmostNode and
 * SuccessorNode navigate by that rule, and in-order traversal yields ascending values. Subclasses
 * supply Add and Remove and keep count in step; here only Clear changes it.
 */
namespace GraphLayout
{
    using System.Collections;

    using GraphAlgorithms;

    /// <summary>
    /// Basic abstract class for balanced binary trees.
    /// </summary>
    internal abstract class SortedTreeBase
    {
        private readonly IComparer comparer;

        protected LinkedNode root;
        /// <summary>
        /// Maintained by subclasses; IsEmpty tests root instead.
        /// </summary>
        protected int count;

        public SortedTreeBase(IComparer comparer)
        {
            this.comparer = comparer;
        }

        public virtual LinkedNode Root()
        {
            return this.root;
        }

        public virtual void Clear()
        {
            this.root = null;
            this.count = 0;
        }

        public virtual bool IsEmpty()
        {
            return this.root == null;
        }

        /// <summary>
        /// The leftmost node holds the smallest key; returns null on an empty tree.
        /// </summary>
        public virtual object Minimum()
        {
            if (!(this.IsEmpty()))
            {
                return this.LeftmostNode(this.root).Value;
            }
            return null;
        }

        /// <summary>
        /// Removes and returns the smallest value through the subclass's Remove, which searches for
        /// it again by key. Returns null when empty.
        /// </summary>
        public virtual object Pop()
        {
            if (!(this.IsEmpty()))
            {
                object minimum = this.LeftmostNode(this.root).Value;
                this.Remove(minimum);
                return minimum;
            }
            return null;
        }

        public virtual bool Contains(object value)
        {
            return (this.FindNode(value) != null);
        }

        public virtual int Count()
        {
            return this.count;
        }

        public abstract void Remove(object value);
        public abstract void Add(object value);

        /// <summary>
        /// All ordering goes through this method, so an override changes how every search and
        /// insert compares keys.
        /// </summary>
        protected virtual int CompareKeys(object first, object second)
        {
            return this.comparer.Compare(first, second);
        }

        /// <summary>
        /// Descends from the root and returns the node whose key compares equal, or null when the
        /// search runs off the tree.
        /// </summary>
        protected virtual LinkedNode FindNode(object value)
        {
            LinkedNode node = this.root;
            while (node != null)
            {
                if (this.CompareKeys(value, node.Value) < 0)
                {
                    node = node.Next;
                    continue;
                }
                if (this.CompareKeys(value, node.Value) <= 0)
                {
                    break;
                }
                node = node.Child;
            }
            return node;
        }

        /// <summary>
        /// Changes only Value on the two nodes, so rotations and deletions can move values without
        /// relinking a node's parent.
        /// </summary>
        protected static void SwapValues(LinkedNode first, LinkedNode second)
        {
            object value = first.Value;
            first.Value = second.Value;
            second.Value = value;
        }

        protected virtual LinkedNode LeftmostNode(LinkedNode node)
        {
            while (node.Next != null)
            {
                node = node.Next;
            }
            return node;
        }

        /// <summary>
        /// Finds the in-order successor. With a right subtree, that is its leftmost node. Otherwise
        /// it is the nearest ancestor reached from a left side, or null for the largest node.
        /// </summary>
        protected virtual LinkedNode SuccessorNode(LinkedNode node)
        {
            if (node.Child != null)
            {
                return this.LeftmostNode(node.Child);
            }
            LinkedNode parent = node.Previous;
            while (parent != null)
            {
                if (node != parent.Child)
                {
                    return parent;
                }
                node = parent;
                parent = parent.Previous;
            }
            return parent;
        }

        /// <summary>
        /// A cursor over a list built at call time, so later changes to the tree don't appear in
        /// it.
        /// </summary>
        public virtual GraphAlgorithms.ICursor Enumerate()
        {
            return this.ToNodeList().GetCursor();
        }

        public virtual ObjectLinkedList ToNodeList()
        {
            ObjectLinkedList list = new ObjectLinkedList();
            if (this.Root() != null)
            {
                this.CollectValues(this.Root(), list);
            }
            return list;
        }

        /// <summary>
        /// In-order recursion (left subtree, node, right subtree) gives ascending order; the
        /// recursion depth follows the tree height.
        /// </summary>
        private void CollectValues(LinkedNode node, ObjectLinkedList list)
        {
            if (node.GetNext() != null)
            {
                this.CollectValues(node.GetNext(), list);
            }
            list.Add(node.Value);
            if (node.GetChild() != null)
            {
                this.CollectValues(node.GetChild(), list);
            }
        }
    }
}
