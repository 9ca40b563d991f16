/*
 * Keeps a parse in progress as an immutable stack of tree nodes: each push returns a new SqlTree
 * that shares the older stack. The nodes themselves are mutable and get their Sibling, LastChild
 * and Length links set as pushes happen. A second stack, SiblingStack, holds the latest node at
 * each open depth, so PushNode can chain each node to its previous sibling and close parents that
 * are finished. Wrapup completes the links for nodes still on that stack, and ResolveIdentifier
 * later walks the Sibling links backwards to assemble a qualified name. Stack<T> is the persistent
 * linked stack both stacks use.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZalriLio.SqlPrompt.Metadata;

namespace ZalriLio.SqlPrompt.Parser
{
	public class SqlTree : IEquatable<SqlTree>
	{
		public IStack<ITreeNode> TreeStack;
		/// <summary>
		/// Holds the latest pushed node of each depth that is still open; trees built by the
		/// constructors start with it empty.
		/// </summary>
		public IStack<ITreeNode> SiblingStack = Stack<ITreeNode>.Empty;
		private ITreeNode rootNode;

		private bool wiredUp;

		public SqlTree(NonTerminalNode startingNode)
		{
			TreeStack = Stack<ITreeNode>.Empty.Push(startingNode);
		}

		public SqlTree(IStack<ITreeNode> nodeStack)
		{
			TreeStack = nodeStack;
		}

		/// <summary>
		/// Only TreeStack grows; the new tree starts with an empty SiblingStack and no sibling
		/// links are set.
		/// </summary>
		public SqlTree PushNodeNoSiblings(ITreeNode node)
		{
			return new SqlTree(TreeStack.Push(node));
		}

		/// <summary>
		/// Nodes are shared between the old and new tree, so the Sibling and LastChild assignments
		/// below also show through any earlier SqlTree holding the same nodes.
		/// </summary>
		public SqlTree PushNode(ITreeNode node)
		{
			var newSqlTree = new SqlTree(TreeStack.Push(node));

			if (SiblingStack.IsEmpty) //this node is first set of siblings
			{
				newSqlTree.SiblingStack = SiblingStack.Push(node);
			}
			else if (!SiblingStack.IsEmpty && SiblingStack.Peek().Parent == node.Parent)
				//this node and previous node are siblings; aka they share the same parent
			{
				// Sibling points backwards to the previous child of the same parent, and the new
				// node replaces that child on top of the stack.
				node.Sibling = SiblingStack.Peek();
				newSqlTree.SiblingStack = SiblingStack.Pop(); //remove edges
				newSqlTree.SiblingStack = newSqlTree.SiblingStack.Push(node); //add edges
			}
			else if (node.Depth() > SiblingStack.Peek().Depth())
			{
				newSqlTree.SiblingStack = SiblingStack.Push(node);
			}
				//Sibling stack should be nonempty, and the current node should not be a sibling
			else //former parent is done iterating over children, time to clean up edges
			{
				// The node is shallower. Entries are popped, each recorded as its parent's last
				// child, until one at most one level deeper than the node has been popped. With
				// entries at depths 4, 3 and 2 and a node at depth 2, the depth 4 and 3 entries go
				// and depth 2 stays on top.
				newSqlTree.SiblingStack = SiblingStack;
				while (!newSqlTree.SiblingStack.IsEmpty)
				{
					ITreeNode n = newSqlTree.SiblingStack.Peek();
					n.Parent.LastChild = n;
					newSqlTree.SiblingStack = newSqlTree.SiblingStack.Pop();
					if (n.Depth() <= node.Depth() + 1)
						break;
				}
				/*after 'popping' those edges, there's three options:
					 * that a) the next parent is in the stack (go do w/e)
					 * b) the next parent is not, but the current node is deeper.
					 * c) the current node is not deeper, but the only siblingstack is a root node.
					 */

				if (!TreeStack.IsEmpty && !newSqlTree.SiblingStack.IsEmpty && TreeStack.Peek().Parent != null)
				{
					// A shallower top means the node opens a new level; otherwise the top is taken
					// as its previous sibling. When the enclosing test fails, for instance after
					// the pops emptied the stack, the node is not put on SiblingStack at all.
					if (newSqlTree.SiblingStack.Peek().Depth() < node.Depth())
					{
						//(b) current node is deeper
						node.Sibling = null;
						newSqlTree.SiblingStack = newSqlTree.SiblingStack.Push(node);
					}
					else
					{
						//(a) parent is elsewhere in stack
						node.Sibling = newSqlTree.SiblingStack.Peek();
						newSqlTree.SiblingStack = newSqlTree.SiblingStack.Pop();
						newSqlTree.SiblingStack = newSqlTree.SiblingStack.Push(node);
					}
				}
			}

			return newSqlTree;
		}

		public void Wrapup()
		{
			// Each node still on the sibling stack is the last child seen under its parent, so its
			// end fixes the parent's length: a parent starting at 10 with a child ending at 25
			// gets Length 15.
			foreach (var treeNode in SiblingStack)
			{
				if (treeNode.Parent != null)
				{
					treeNode.Parent.Length = treeNode.End - treeNode.Parent.Start;
					treeNode.Parent.LastChild = treeNode;
				}
			}
		}

		public ITreeNode Top //AKA Peek
		{
			get { return TreeStack.Peek(); }
		}

		public ITreeNode Root
		{
			get { return rootNode; }
			set { rootNode = value; }
		}

		public override bool Equals(object other)
		{
			var tree = other as SqlTree;
			if (tree == null)
				return false;
			else
				return Equals(tree);
		}

		public static SqlTree DummyTree
		{
			get
			{
				// Builds a fresh two-node tree on every access, with the second node parented to
				// the first; PushNode puts it on the initially empty sibling stack.
				var startNode = NonTerminalNode.ConstructNode(-1, null, -1, SqlGrammar.GetGrammar());
				var next = NonTerminalNode.ConstructNode(-2, startNode, 1, SqlGrammar.GetGrammar());

				var tree = new SqlTree(startNode);
				return tree.PushNode(next);
			}
		}

		public override string ToString()
		{
			var s = TreeStack;
			var sb = new StringBuilder();
			foreach (var n in s)
			{
				// The stack enumerates from the top, so inserting at the front prints the earliest
				// pushed node first, with each line indented by its depth.
				sb.Insert(0, new string(' ', n.Depth()) + n + "\r\n");
			}
			return sb.ToString();
		}

		public static QualifiedIdentifier ResolveIdentifier(IBasicTreeNode basicNode)
		{
			var node = basicNode as ITreeNode;
			var nodeType = (basicNode == null) ? "null" : basicNode.GetType().ToString();
			if (node == null)
				throw new ArgumentException("Needs to be a ITreeNode, was " + nodeType, "basicNode");

			return ResolveIdentifier(node);
		}

		/// <summary>
		/// Walks from the node's parent backwards through Sibling links, not upward through
		/// ancestors. Each placeholder nonterminal stores its unescaped text, taken from its last
		/// child or else from the starting node, at its IdLevel. The walk stops at a
		/// non-placeholder nonterminal, or when the links run out.
		/// </summary>
		public static QualifiedIdentifier ResolveIdentifier(ITreeNode node)
		{
			var id = -1;
			var parent = node.Parent;
			var name = node.ToString();
			var skippedLastNonPlaceholder = false;

			var qi = new QualifiedIdentifier(null, null, null, null, null);
			while (parent != null)
			{
				bool currentNodeIsInverseList = parent.NodeType == 23;
				// Walking backwards, a placeholder must be followed directly by a NodeType 23
				// node, or the walk ends here.
				if (skippedLastNonPlaceholder && !currentNodeIsInverseList)
					break;

				skippedLastNonPlaceholder = false;

				if (currentNodeIsInverseList)
				{
					// After a placeholder with IdLevel 2, for example, id becomes 1 and that part
					// is set to empty.
					id--;
					qi[id] = "";
				}

				if (parent.NodeType < 0)
				{
					var ntn = (NonTerminalNode) parent;
					if (!ntn.GrammarPrimitive.IsPlaceholder)
						break;

					int idLevel = ntn.GrammarPrimitive.IdLevel;
					id = idLevel;
					qi[idLevel] = SqlGrammar.UnEscapeIdentifier(
						(parent.LastChild == null) ? name : parent.LastChild.ToString());
					skippedLastNonPlaceholder = true;
				}
				parent = parent.Sibling;
			}
			return qi;
		}

		[Obsolete("Should use WrapUp instead")]
		public ITreeNode WireUpAndGetRoot()
		{
			// Runs only once per tree; a second call throws.
			if (wiredUp)
				throw new InvalidOperationException("Tree already wired!");

			Wrapup();
			// Pushing the top-first enumeration onto a BCL stack reverses it, so Peek yields the
			// first node pushed onto TreeStack, which becomes the root.
			var siblingStack = new System.Collections.Generic.Stack<ITreeNode>(TreeStack.Count);
			foreach (var treeNode in TreeStack)
			{
				// A parent is only lengthened, never shortened, so that it reaches the child's
				// end.
				if (treeNode.Parent != null && treeNode.Parent.End < treeNode.End)
				{
					treeNode.Parent.Length = treeNode.End - treeNode.Parent.Start;
				}
				siblingStack.Push(treeNode);
			}
			rootNode = siblingStack.Peek();
			// Ancestors of the root are stretched the same way so that they cover its end.
			for(var parent = rootNode.Parent; parent != null; parent = parent.Parent)
			{
				if(parent.End < rootNode.End)
					parent.Length = rootNode.End - parent.Start;
			}

			wiredUp = true;
			return rootNode;
		}

		#region Equality

		public bool Equals(SqlTree other)
		{
			if (other == null)
				return false;

			// With equal counts both enumerators run out together, so the trees must match node
			// for node from the top.
			if (TreeStack.Count != other.TreeStack.Count)
				return false;

			var thisTreeStackEnumerator = TreeStack.GetEnumerator();
			var otherTreeStackEnumerator = other.TreeStack.GetEnumerator();
			while (thisTreeStackEnumerator.MoveNext() && otherTreeStackEnumerator.MoveNext())
			{
				if (!thisTreeStackEnumerator.Current.Equals(otherTreeStackEnumerator.Current))
					return false;
			}

			return true;
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// Hashes the stack's nodes in order, the same values Equals compares.
				int result = 0;
				if (TreeStack != null)
					foreach (var node in TreeStack)
						result = (result*397) ^ (node != null ? node.GetHashCode() : 0);
				return result;
			}
		}

		#endregion

		/// <summary>
		/// Returns an enumerator that iterates through a collection.
		/// </summary>
		/// <returns>
		/// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
		/// </returns>
		/// <filterpriority>1</filterpriority>
		public IEnumerator<ITreeNode> GetEnumerator()
		{
			// Enumerates from the most recent push down to the first.
			return TreeStack.GetEnumerator();
		}
	}

	/// <summary>
	/// Persistent singly linked stack: Push allocates one cell pointing at the existing stack, Pop
	/// returns that tail, and no instance ever changes, so many trees can share one tail.
	/// </summary>
	public sealed class Stack<T> : IStack<T>
	{
		private readonly T head;
		/// <summary>
		/// One shared empty instance per element type; Peek and Pop on it throw.
		/// </summary>
		public static readonly IStack<T> Empty = new EmptyStack();
		private readonly IStack<T> tail;

		private Stack(T head, IStack<T> tail)
		{
			this.head = head;
			this.tail = tail;
			// Count is fixed at construction from the tail's count, so reading it takes constant
			// time.
			this.Count = tail.Count + 1;
		}

		#region IStack<T> Members

		public bool IsEmpty
		{
			get { return false; }
		}

		public T Peek()
		{
			return head;
		}

		public IStack<T> Pop()
		{
			return tail;
		}

		public IStack<T> Push(T value)
		{
			return new Stack<T>(value, this);
		}

		public IEnumerator<T> GetEnumerator()
		{
			for (IStack<T> i = this; !i.IsEmpty; i = i.Pop())
			{
				yield return i.Peek();
			}
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public int Count { get; private set; }

		#endregion

		public override string ToString()
		{
			// Recurses down the tail, so pushing a then b prints b | a | empty.
			return head.ToString() + " | " + tail.ToString();
		}

		#region Nested type: EmptyStack

		private sealed class EmptyStack : IStack<T>
		{
			#region IStack<T> Members

			public bool IsEmpty
			{
				get { return true; }
			}

			public T Peek()
			{
				throw new Exception("Empty stack");
			}

			public IStack<T> Push(T value)
			{
				return new Stack<T>(value, this);
			}

			public IStack<T> Pop()
			{
				throw new Exception("Empty stack");
			}

			public IEnumerator<T> GetEnumerator()
			{
				yield break;
			}

			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}

			public int Count
			{
				get { return 0; }
			}

			#endregion

			public override string ToString()
			{
				return "empty";
			}
		}

		#endregion
	}
}
