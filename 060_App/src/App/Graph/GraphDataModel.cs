/*
 * In-memory graph that keeps five collections in step: all nodes, nodes split into group and
 * non-group, all edges, and a combined list of every node and edge. Additions and removals are
 * ignored when the item is already present or absent, and each change is wrapped in an "...ing"
 * notification before any collection changes and an "...ed" notification after all of them.
 */
using System;
using ZalriLio.DependencyViewer.Graph;

namespace App.Graph
{
	internal class GraphDataModel : GraphBase
	{
		public GraphDataModel()
		{
		}

		public override INodeCollection AllNodes
		{
			get
			{
				return allNodes;
			}
		}

		public override INodeCollection NonGroupNodes
		{
			get
			{
				return nonGroupNodes;
			}
		}

		public override INodeCollection GroupNodes
		{
			get
			{
				return groupNodes;
			}
		}

		public override IEdgeCollection AllEdges
		{
			get
			{
				return allEdges;
			}
		}

		public override IEntityCollection AllEntities
		{
			get
			{
				return allEntities;
			}
		}

		/// <summary>
		/// Membership in allNodes is the guard, so adding the same node twice changes nothing and
		/// raises no events.
		/// </summary>
		public override void AddNode(INode node)
		{
			if (!allNodes.Contains(node))
			{
				OnNodeAdding(node);
				allNodes.AddNode(node);
				// Group nodes are kept apart from other nodes so GroupNodes and NonGroupNodes
				// always partition AllNodes.
				if (node is IGroupNode)
				{
					groupNodes.AddNode(node);
				}
				else
				{
					nonGroupNodes.AddNode(node);
				}
				allEntities.AddEntity(node);
				OnNodeAdded(node);
			}
		}

		/// <summary>
		/// Mirrors AddNode in reverse, removing the node from the same three collections.
		/// </summary>
		public override void RemoveNode(INode node)
		{
			if (allNodes.Contains(node))
			{
				OnNodeRemoving(node);
				allNodes.RemoveNode(node);
				if (node is IGroupNode)
				{
					groupNodes.RemoveNode(node);
				}
				else
				{
					nonGroupNodes.RemoveNode(node);
				}
				allEntities.RemoveEntity(node);
				OnNodeRemoved(node);
			}
		}

		/// <summary>
		/// Edges go into AllEdges and AllEntities only.
		/// </summary>
		public override void AddEdge(IEdge edge)
		{
			if (!allEdges.Contains(edge))
			{
				OnEdgeAdding(edge);
				allEdges.AddEdge(edge);
				allEntities.AddEntity(edge);
				OnEdgeAdded(edge);
			}
		}

		public override void RemoveEdge(IEdge edge)
		{
			if (allEdges.Contains(edge))
			{
				OnEdgeRemoving(edge);
				allEdges.RemoveEdge(edge);
				allEntities.RemoveEntity(edge);
				OnEdgeRemoved(edge);
			}
		}

		/// <summary>
		/// Empties all five collections directly, without calling the node and edge "...ing" or
		/// "...ed" notification methods that the add and remove paths use.
		/// </summary>
		public override void Clear()
		{
			allNodes.Clear();
			nonGroupNodes.Clear();
			groupNodes.Clear();
			allEdges.Clear();
			allEntities.Clear();
		}

		private readonly NodeCollection allNodes = new NodeCollection();

		private readonly EdgeCollection allEdges = new EdgeCollection();

		private readonly EntityCollection allEntities = new EntityCollection();

		private readonly NodeCollection groupNodes = new NodeCollection();

		private readonly NodeCollection nonGroupNodes = new NodeCollection();
	}
}
