using System.Collections.Generic;
using ZalriLio.SqlPrompt.Metadata.Engine;

namespace ZalriLio.SqlPrompt.Metadata
{
	/// <summary>
	/// 	Represents a generic abstract syntax tree node which can
	/// 	have any number of children. Generally used for token trees,
	/// 	although we may refer to parameter nodes, etc.
	/// </summary>
	public interface IBasicTreeNode
	{
		/// <summary>
		/// 	Gets the parent grammar tree node or null if <c>this</c> node is the root.
		/// </summary>
		IBasicTreeNode Parent { get; }

		///<summary>
		///  Returns the type of the node.
		///</summary>
		int NodeType { get; }

		/// <summary>
		///  Returns the logical starting point of this node. There may be
		///  leading whitespace or comments before <see cref="Start" />.
		///</summary>
		int Start { get; }

		/// <summary>
		///  Returns the logical end point of this node. Any trailing whitespace
		///  or comments are not included in <see cref="End" />.
		///</summary>
		int End { get; }

		/// <summary>
		/// These match against grammar node names.
		/// </summary>
		bool IsNamed(string name);

		/// <summary>
		/// Returns the first child whose name matches.
		/// </summary>
		IBasicTreeNode ChildByName(string name);

		/// <summary>
		/// 	Iterates through this node's children until a node with a matching
		/// 	text is found.
		/// 	Useful for finding an EXEC node.
		/// </summary>
		/// <param name="text">The text to match.</param>
		/// <returns>A <see cref="IBasicTreeNode" />.</returns>
		IBasicTreeNode ChildByText(string text);

		/// <summary>
		///  Does this node inherit from a named node unless in the stop list.
		/// </summary>
		bool HasParentByName(string name, params string[] stopList);

		/// <summary>
		/// 	Searches this node and all child nodes recursively and returns
		/// 	all found <see cref="IBasicTreeNode" />s.
		/// </summary>
		IEnumerable<IBasicTreeNode> AllNodes();
	}
}
