/*
 * Adds a collection of member nodes to the graph node, created in the constructor and held in a
 * readonly field; adding and removing members forwards straight to that collection.
 */
namespace App.Graph
{
	internal abstract class GroupNodeBase : GraphNodeBase, IGraphItem, INode, IGroupNode
	{
		private readonly NodeCollection containedNodes;

		public INodeCollection ContainedNodes
		{
			get
			{
				return this.containedNodes;
			}
		}

		public int ContainedNodesCount
		{
			get
			{
				return this.containedNodes.Count;
			}
		}

		public GroupNodeBase()
		{
			this.containedNodes = new NodeCollection();
		}

		public void AddContainedNode(INode node)
		{
			this.containedNodes.AddNode(node);
		}

		public void RemoveContainedNode(INode node)
		{
			this.containedNodes.RemoveNode(node);
		}
	}
}
