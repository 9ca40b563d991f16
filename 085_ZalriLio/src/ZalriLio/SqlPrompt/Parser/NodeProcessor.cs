using System;
using ZalriLio.SqlPrompt.Parser.Lexer;
using ZalriLio.SqlPrompt.Parser.GrammarProcessor;

namespace ZalriLio.SqlPrompt.Parser
{
	/// <summary>
	/// Provides some useful, syntax-specific functionality for ITreeNodes.
	/// </summary>
	public static class NodeProcessor
	{
		/// <summary>
		/// If passed a non-terminal node, this will search all the last children in a descending fashion,
		/// repeatedly doing this until a terminal node is found. This is useful for situations where you need
		/// to recover the last token in a sub-branch of the parse tree.
		/// </summary>
		/// <param name="node">Non-terminal node to begin a descending search for the last child of a child node.</param>
		/// <returns>The last (furthest on the right) child node of a non-terminal node given.</returns>
		public static ITreeNode GetLeafLastChild(ITreeNode node)
		{
			if (node == null)
			{
				// The null check throws ArgumentException, unlike the ArgumentNullException thrown
				// by the other helpers.
				throw new ArgumentException("node");
			}
			while (node.LastChild != null)
			{
				node = node.LastChild;
			}
			return node;
		}


		/// <summary>
		/// Produce the sibling closest to the left of this node.
		/// </summary>
		/// <param name="node">Node to find the leftmost sibling of.</param>
		/// <returns>Node that's a sibling of the one given that's as far to the left as possible.</returns>
		public static ITreeNode LeftMostSibling(ITreeNode node)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			// Follows the Sibling links until a node has none and returns that last node.
			while (node.Sibling != null)
			{
				node = node.Sibling;
			}
			return node;
		}

		internal static ITreeNode FindLeafAtPosition(ITreeNode start, int searchIndex)
		{
			ITreeNode result = start;
			// Steps into the first child whose End is at or past the index and stops when no child
			// reaches that far, so an index past the end gives an inner node.
			while (result.Children.Count != 0)
			{
				bool found = false;
				foreach (ITreeNode childnode in result.Children)
				{
					if (childnode.End >= searchIndex)
					{
						result = childnode;
						found = true;
						break;
					}
				}
				if (!found)
				{
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Find the nearest ancestor in the parse tree of the given type T. If T happens to be the same type as
		/// the node passed, the node itself is returned.
		/// </summary>
		/// <typeparam name="T">Reference type to search for as an instance.</typeparam>
		/// <param name="node">Node to search the containing tree for.</param>
		/// <returns>An instance of T if it can be found, null otherwise (includes if the node itself isn't connected
		/// to a parenting structure).</returns>
		public static T GetAncestorOfType<T>(ITreeNode node) where T : class
		{
			T result = null;
			while (node != null)
			{
				result = node as T;
				if (result != null)
				{
					return result;
				}
				node = node.Parent;
			}
			return result;
		}

		public static NonTerminalNode GetNTAncestorOfType(ITreeNode node, params int[] NT)
		{
			// The params array allows any number of node types, and the search starts at the node
			// itself.
			Set<int> nodeSet = new Set<int>(NT);
			while (node != null)
			{
				NonTerminalNode nt = node as NonTerminalNode;
				if (nt != null && nodeSet.Contains(nt.NodeType))
				{
					return nt;
				}
				node = node.Parent;
			}
			return null;
		}
	}
}
