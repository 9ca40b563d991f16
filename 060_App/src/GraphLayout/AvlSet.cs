/*
 * Keeps a sorted set of values in a height-balanced binary search tree, built on the search,
 * traversal and value-swap helpers of SortedTreeBase. Each LinkedNode's Next leads to smaller
 * keys, Child to larger keys and Previous to its parent. Level holds the balance factor: right
 * subtree height minus left, kept within -1..1. Add and Remove change the tree at or near a leaf,
 * then walk toward the root through RebalanceAfterInsert or RebalanceAfterDelete, stopping once a
 * subtree's height no longer changes. The rotation methods restructure a subtree but swap values
 * so its top node object stays in place, letting callers keep using that node as the subtree's
 * root.
 */
namespace GraphLayout
{
    using System;
    using System.Collections;

    /// <summary>
    /// Class representating a balanced binary tree with the AVL (Adelson,
    /// Velskii and Landis) property.
    /// </summary>
    internal class AvlSet : SortedTreeBase
    {
        public AvlSet(IComparer comparer) : base(comparer)
        {
        }

        /// <summary>
        /// Checks the whole tree: balance factors against real heights, then key order between each
        /// node and its direct children. An empty tree passes.
        /// </summary>
        internal virtual void Validate()
        {
            if (!(this.IsEmpty()))
            {
                this.CheckBalance(this.root);
                this.ValidateOrder(this.root);
            }
        }

        /// <summary>
        /// Throws unless every value reachable from node, through both children, can be found again
        /// by a search from the root. A value stored on the wrong side of an ancestor sends that
        /// search down another path, so it is not found.
        /// </summary>
        internal virtual void ValidateContainment(LinkedNode node)
        {
            if (node != null)
            {
                if (!(this.Contains(node.Value)))
                {
                    throw new Exception("Internal error: containment trouble" + node.Value);
                }
                this.ValidateContainment(node.Next);
                this.ValidateContainment(node.Child);
            }
        }

        /// <summary>
        /// Throws when a left child's key is not strictly smaller, or a right child's key not
        /// strictly larger, than its node's key. Recurses into both subtrees.
        /// </summary>
        internal virtual void ValidateOrder(LinkedNode node)
        {
            if (node != null)
            {
                if (((node.Next != null) && (this.CompareKeys(node.Next.Value, node.Value) >= 0)) || ((node.Child != null) && (this.CompareKeys(node.Child.Value, node.Value) <= 0)))
                {
                    throw new InvalidOperationException("Internal error: compare values trouble");
                }
                this.ValidateOrder(node.Next);
                this.ValidateOrder(node.Child);
            }
        }

        /// <summary>
        /// Prints the path from node up to the root, one line per ancestor, telling whether each
        /// step came from a left or a right child.
        /// </summary>
        internal virtual void PrintParentLinks(LinkedNode node)
        {
            if (node.Previous != null)
            {
                if (node.Previous.Next == node)
                {
                    Console.Out.WriteLine("left up " + node.Previous);
                }
                else
                {
                    Console.Out.WriteLine("right up " + node.Previous);
                }
                this.PrintParentLinks(node.Previous);
            }
        }

        /// <summary>
        /// Prints the subtree in preorder, one extra space of indent per depth, and marks non-root
        /// nodes [l] or [r] by how their parent holds them.
        /// </summary>
        internal virtual void PrintTree(LinkedNode node, string indent)
        {
            if (node != null)
            {
                if (node != this.root)
                {
                    Console.Out.WriteLine(indent + ((node.Previous.Next == node) ? "[l] " : "[r] ") + node);
                }
                else
                {
                    Console.Out.WriteLine(indent + node);
                }
                this.PrintTree(node.Next, indent + " ");
                this.PrintTree(node.Child, indent + " ");
            }
        }

        /// <summary>
        /// Returns the subtree height (a leaf counts as 1) and throws wherever a node's Level
        /// differs from right height minus left height. A node with a single child must lean toward
        /// it with Level -1 or 1, and that child must be a leaf.
        /// </summary>
        internal virtual int CheckBalance(LinkedNode node)
        {
            int rightHeight;
            int leftHeight;
            if ((node.Next == null) && (node.Child == null))
            {
                if (node.Level != 0)
                {
                    throw new Exception("Internal error: balance trouble");
                }
                return 1;
            }
            if (node.Child == null)
            {
                leftHeight = this.CheckBalance(node.Next);
                if ((leftHeight <= 1) && (node.Level == -1))
                {
                    return (leftHeight + 1);
                }
                throw new Exception("Internal error: balance trouble");
            }
            if (node.Next == null)
            {
                rightHeight = this.CheckBalance(node.Child);
                if ((rightHeight <= 1) && (node.Level == 1))
                {
                    return (rightHeight + 1);
                }
                throw new Exception("Internal error: balance trouble");
            }
            leftHeight = this.CheckBalance(node.Next);
            rightHeight = this.CheckBalance(node.Child);
            // Example: left height 2 and right height 3 must come with Level 1, and the node's
            // height is 4.
            if ((rightHeight - leftHeight) != node.Level)
            {
                throw new Exception("Internal error: balance trouble " + leftHeight + " " + rightHeight);
            }
            return (Math.Max(leftHeight, rightHeight) + 1);
        }

        /// <summary>
        /// Inserts value. If the comparer reports an equal key, the stored value is replaced
        /// instead, and count and shape stay unchanged.
        /// </summary>
        public override void Add(object value)
        {
            LinkedNode parent = null;
            LinkedNode current = this.root;
            // Empty tree: the new node becomes the root and nothing needs rebalancing.
            if (current == null)
            {
                this.root = new LinkedNode(value);
                this.count++;
                return;
            }
            while (current != null)
            {
                parent = current;
                // Same three-way descent as FindNode: smaller keys go to Next, larger keys to
                // Child.
                if (this.CompareKeys(value, current.Value) < 0)
                {
                    current = current.Next;
                    continue;
                }
                // Reached only when the key is not smaller, so this test means equal.
                if (this.CompareKeys(value, current.Value) <= 0)
                {
                    current.Value = value;
                    return;
                }
                current = current.Child;
            }
            current = new LinkedNode(value);
            // parent is the last node visited, and the empty side where the search stopped is
            // where the new leaf goes.
            if (this.CompareKeys(value, parent.Value) < 0)
            {
                parent.SetNext(current);
                // If parent leaned right, the new left leaf evens it out and its height is
                // unchanged. Otherwise parent was even, has grown by one level, and that growth is
                // passed upward.
                if (parent.Level == 1)
                {
                    parent.Level = 0;
                }
                else
                {
                    parent.Level = -1;
                    this.RebalanceAfterInsert(parent);
                }
            }
            else
            {
                parent.SetChild(current);
                // Mirror of the left case.
                if (parent.Level == -1)
                {
                    parent.Level = 0;
                }
                else
                {
                    parent.Level = 1;
                    this.RebalanceAfterInsert(parent);
                }
            }
            this.count++;
        }

        /// <summary>
        /// Called when node's subtree has just grown one level and node.Level is already updated.
        /// It adjusts the parent, then stops, rotates or recurses one level up. After an insert, a
        /// rotation restores the subtree's earlier height, so every rotation branch returns.
        /// </summary>
        internal virtual void RebalanceAfterInsert(LinkedNode node)
        {
            if (node.Previous != null)
            {
                LinkedNode parent = node.Previous;
                // node is the left child, so its growth moves parent's balance one step to the
                // left.
                if (parent.Next == node)
                {
                    switch (parent.Level)
                    {
                        // Parent was already left-heavy and would reach -2, so it must rotate.
                        case -1:
                            switch (node.Level)
                            {
                                // Every caller sets node.Level to -1 or 1 before the call, so this
                                // case is not reached from Add.
                                case 0:
                                    return;

                                // Left-left case: one right rotation. The old top value moves down
                                // to parent.Child, and both nodes end balanced.
                                case -1:
                                    this.RotateRight(parent);
                                    parent.Level = 0;
                                    parent.Child.Level = 0;
                                    return;

                                // Left-right case: the inner grandchild's value becomes the new
                                // top. Its Level, read before the rotation moves it, decides the
                                // new balances. For example, -1 means its left part was taller, so
                                // the old left child ends at 0 and the demoted top node gets 1.
                                case 1:
                                    {
                                        int innerLevel = parent.Next.Child.Level;
                                        this.RotateLeftRight(parent);
                                        parent.Level = 0;
                                        switch (innerLevel)
                                        {
                                            case -1:
                                                parent.Next.Level = 0;
                                                parent.Child.Level = 1;
                                                return;

                                            case 0:
                                                parent.Next.Level = 0;
                                                parent.Child.Level = 0;
                                                return;

                                            case 1:
                                                parent.Next.Level = -1;
                                                parent.Child.Level = 0;
                                                return;
                                        }
                                        return;
                                    }
                            }
                            break;

                        // Parent was balanced and now leans left, so its height grew too and the
                        // check moves one level up.
                        case 0:
                            parent.Level = -1;
                            this.RebalanceAfterInsert(parent);
                            return;

                        // Parent leaned right and is now even. Its height is unchanged, so the
                        // walk stops.
                        case 1:
                            parent.Level = 0;
                            return;
                    }
                    return;
                }
                // node is the right child: mirror of the branch above.
                if (parent.Child == node)
                {
                    switch (parent.Level)
                    {
                        case -1:
                            parent.Level = 0;
                            return;

                        case 0:
                            parent.Level = 1;
                            this.RebalanceAfterInsert(parent);
                            return;

                        case 1:
                            switch (node.Level)
                            {
                                case 0:
                                    return;

                                // Right-left case: after RotateRightLeft, parent.Child is the old
                                // right child and parent.Next holds the old top value. For
                                // example, innerLevel 1 gives the left node -1 and the right node
                                // 0.
                                case -1:
                                    {
                                        int innerLevel = parent.Child.Next.Level;
                                        this.RotateRightLeft(parent);
                                        parent.Level = 0;
                                        switch (innerLevel)
                                        {
                                            case -1:
                                                parent.Child.Level = 1;
                                                parent.Next.Level = 0;
                                                return;

                                            case 0:
                                                parent.Child.Level = 0;
                                                parent.Next.Level = 0;
                                                return;

                                            case 1:
                                                parent.Child.Level = 0;
                                                parent.Next.Level = -1;
                                                return;
                                        }
                                        return;
                                    }

                                // Right-right case: one left rotation, which moves the old top
                                // value down to parent.Next.
                                case 1:
                                    this.RotateLeft(parent);
                                    parent.Level = 0;
                                    parent.Next.Level = 0;
                                    return;
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// When no node compares equal to value, nothing changes, including count.
        /// </summary>
        public override void Remove(object value)
        {
            LinkedNode node = this.FindNode(value);
            if (node != null)
            {
                this.DeleteNode(node);
                this.count--;
            }
        }

        /// <summary>
        /// Removes node's value from the tree. A node with one child takes that child's value, and
        /// a node with two children trades values with its in-order successor. So the node object
        /// that leaves the tree may differ from the one passed.
        /// </summary>
        internal virtual void DeleteNode(LinkedNode node)
        {
            LinkedNode parent = node.Previous;
            if ((node.Next == null) && (node.Child == null))
            {
                // The last node: the tree becomes empty.
                if (parent == null)
                {
                    this.root = null;
                    return;
                }
                // Rebalancing runs while the leaf is still linked, so the walk can start from it,
                // and each parent treats the leaf's side as one level shorter.
                this.RebalanceAfterDelete(node);
                // node.Previous is read again rather than using parent, because a rotation during
                // rebalancing can move the leaf under a different node.
                if (node.Previous.Next == node)
                {
                    node.Previous.Next = null;
                    return;
                }
                node.Previous.Child = null;
            }
            else
            {
                if ((node.Next != null) && (node.Child != null))
                {
                    // The successor is leftmost in the right subtree, so it has no left child and
                    // the recursive call takes the leaf or one-child path. After the swap, node
                    // holds the successor's value, which keeps the order valid.
                    LinkedNode successor = this.LeftmostNode(node.Child);
                    SortedTreeBase.SwapValues(node, successor);
                    this.DeleteNode(successor);
                    return;
                }
                if (node.Next != null)
                {
                    // Under the balance rule checked by CheckBalance, a single child is a leaf, so
                    // copying its value up and dropping it removes one leaf.
                    node.Value = node.Next.Value;
                }
                else
                {
                    node.Value = node.Child.Value;
                }
                node.Next = node.Child = null;
                // node is now a leaf. Its subtree shrank from height 2 to 1, and
                // RebalanceAfterDelete passes that on to its parent.
                node.Level = 0;
                this.RebalanceAfterDelete(node);
            }
        }

        /// <summary>
        /// Called when node's subtree has just lost one level. It adjusts the parent, then stops,
        /// rotates or recurses upward. Unlike insertion, a rotation here can itself shorten the
        /// subtree, so some rotation branches keep walking.
        /// </summary>
        internal virtual void RebalanceAfterDelete(LinkedNode node)
        {
            if (node.Previous != null)
            {
                LinkedNode parent = node.Previous;
                // node is on the left, so the parent's balance shifts one step to the right.
                if (parent.Next == node)
                {
                    switch (parent.Level)
                    {
                        // Parent was left-heavy and is now even but one level shorter, so the walk
                        // continues.
                        case -1:
                            parent.Level = 0;
                            this.RebalanceAfterDelete(parent);
                            return;

                        // Parent was even and now leans right with the same height, so the walk
                        // stops.
                        case 0:
                            parent.Level = 1;
                            return;

                        // Parent would reach 2, and the right child's lean picks the rotation.
                        case 1:
                            switch (parent.Child.Level)
                            {
                                // Right-left double rotation. The subtree ends one level shorter,
                                // hence the recursive call. For innerLevel 0 only the old right
                                // child needs resetting, because parent.Next is the former
                                // grandchild object and its Level already holds 0.
                                case -1:
                                    {
                                        int innerLevel = parent.Child.Next.Level;
                                        this.RotateRightLeft(parent);
                                        parent.Level = 0;
                                        switch (innerLevel)
                                        {
                                            case -1:
                                                parent.Next.Level = 0;
                                                parent.Child.Level = 1;
                                                break;

                                            case 0:
                                                parent.Child.Level = 0;
                                                break;

                                            case 1:
                                                parent.Next.Level = -1;
                                                parent.Child.Level = 0;
                                                break;
                                        }
                                        this.RebalanceAfterDelete(parent);
                                        return;
                                    }
                                // Right child balanced: after a left rotation the new top leans
                                // left and the demoted node leans right. The height is unchanged,
                                // so the walk stops.
                                case 0:
                                    this.RotateLeft(parent);
                                    parent.Level = -1;
                                    parent.Next.Level = 1;
                                    return;

                                // Right child leans right: a left rotation balances both nodes but
                                // shortens the subtree, so the walk continues.
                                case 1:
                                    this.RotateLeft(parent);
                                    parent.Level = 0;
                                    parent.Next.Level = 0;
                                    this.RebalanceAfterDelete(parent);
                                    return;
                            }
                            break;
                    }
                    return;
                }
                // node is on the right: mirror image of the branch above.
                if (parent.Child == node)
                {
                    switch (parent.Level)
                    {
                        case -1:
                            switch (parent.Next.Level)
                            {
                                case -1:
                                    this.RotateRight(parent);
                                    parent.Level = 0;
                                    parent.Child.Level = 0;
                                    this.RebalanceAfterDelete(parent);
                                    return;

                                // Left child balanced: a right rotation keeps the height, so the
                                // walk stops here.
                                case 0:
                                    this.RotateRight(parent);
                                    parent.Level = 1;
                                    parent.Child.Level = -1;
                                    return;

                                case 1:
                                    {
                                        // Left-right double rotation. As on the other side, for
                                        // innerLevel 0 parent.Child is the former grandchild
                                        // object and already holds Level 0.
                                        int innerLevel = parent.Next.Child.Level;
                                        this.RotateLeftRight(parent);
                                        parent.Level = 0;
                                        switch (innerLevel)
                                        {
                                            case -1:
                                                parent.Child.Level = 1;
                                                parent.Next.Level = 0;
                                                break;

                                            case 0:
                                                parent.Next.Level = 0;
                                                break;

                                            case 1:
                                                parent.Child.Level = 0;
                                                parent.Next.Level = -1;
                                                break;
                                        }
                                        this.RebalanceAfterDelete(parent);
                                        return;
                                    }
                            }
                            break;

                        // Parent was balanced. Losing height on the right makes it lean left
                        // without changing its height.
                        case 0:
                            parent.Level = -1;
                            return;

                        // Parent leaned right and is now even but shorter, so the walk continues.
                        case 1:
                            parent.Level = 0;
                            this.RebalanceAfterDelete(parent);
                            return;
                    }
                }
            }
        }

        /// <summary>
        /// Left rotation that keeps node on top. With node A and right child B: afterward node
        /// holds B, and node.Child is B's old right subtree. node.Next holds A, with A's old left
        /// subtree and B's old left subtree under it. Levels are left for the caller to set.
        /// </summary>
        internal virtual void RotateLeft(LinkedNode node)
        {
            LinkedNode pivot = node.Child;
            node.SetChild(pivot.Child);
            pivot.SetChild(pivot.Next);
            pivot.SetNext(node.Next);
            node.SetNext(pivot);
            SortedTreeBase.SwapValues(node, pivot);
        }

        /// <summary>
        /// Mirror of RotateLeft: node ends up holding its old left child's value, and the old top
        /// value moves down to the right side.
        /// </summary>
        internal virtual void RotateRight(LinkedNode node)
        {
            LinkedNode pivot = node.Next;
            node.SetNext(pivot.Next);
            pivot.SetNext(pivot.Child);
            pivot.SetChild(node.Child);
            node.SetChild(pivot);
            SortedTreeBase.SwapValues(node, pivot);
        }

        /// <summary>
        /// Lifts the inner grandchild of a left-leaning right child over two levels in one step.
        /// The grandchild's left subtree goes under the demoted top value, and its right subtree
        /// under the old right child. Values are swapped so node holds the grandchild's value.
        /// </summary>
        internal virtual void RotateRightLeft(LinkedNode node)
        {
            LinkedNode right = node.Child;
            LinkedNode pivot = right.Next;
            right.SetNext(pivot.Child);
            pivot.SetChild(pivot.Next);
            pivot.SetNext(node.Next);
            node.SetNext(pivot);
            SortedTreeBase.SwapValues(node, pivot);
        }

        /// <summary>
        /// Mirror of RotateRightLeft for a right-leaning left child. node ends holding the
        /// grandchild's value, with the old left child on its left and the old top value on its
        /// right.
        /// </summary>
        internal virtual void RotateLeftRight(LinkedNode node)
        {
            LinkedNode left = node.Next;
            LinkedNode pivot = left.Child;
            left.SetChild(pivot.Next);
            pivot.SetNext(pivot.Child);
            pivot.SetChild(node.Child);
            node.SetChild(pivot);
            SortedTreeBase.SwapValues(node, pivot);
        }
    }
}
