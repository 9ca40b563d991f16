using System;

namespace App.Graph
{
	/// <summary>
	/// Event args for events dealing with nodes.
	/// </summary>
	public class NodeEdgesEventArgs : EventArgs
	{
		/// <summary>
		/// Set once by the constructor and never null, so Node and IsGroupNode can be read without
		/// null checks.
		/// </summary>
		private readonly INode node;

		/// <summary>
		/// Initializes a new instance of the <see cref="T:App.Graph.NodeEdgesEventArgs"></see> class with the specified node.
		/// </summary>
		/// <param name="node">The node that this event relates to.</param>
		public NodeEdgesEventArgs(INode node)
		{
			// A null node is rejected here, so IsGroupNode never needs to guard against null and
			// simply tests the type.
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			this.node = node;
		}

		/// <summary>
		/// Gets the <see cref="T:App.Graph.INode"></see> that was involved in this event.
		/// </summary>
		/// 
		/// <value>
		/// The <see cref="T:App.Graph.INode"></see> that this event concerns.
		/// </value>
		public INode Node { get { return node;} }

		/// <summary>
		/// Gets a value indicating whether the node involved in this event is a group node.
		/// </summary>
		/// 
		/// <value>
		/// 	<b>true</b> if the node is an <see cref="T:App.Graph.IGroupNode"></see>, otherwise <b>false</b>.
		/// </value>
		public bool IsGroupNode { get {return Node is IGroupNode;} }
	}
}
