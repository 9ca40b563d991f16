/*
 * Graph model contract. Nodes and edges enter and leave through AddNode, RemoveNode, AddEdge and
 * RemoveEdge, and each has a pair of events: one named for before the change (Adding, Removing)
 * and one for after it (Added, Removed). Clear has its own Cleared event. Nodes are exposed as
 * all, group and non-group collections, and edges and mixed entities as one collection each, every
 * collection with a count.
 */
namespace App.Graph
{
	using System;
	
	public interface IGraph
	{
		event EventHandler Cleared;
		event NodeEventHandler NodeAdding;
		event NodeEventHandler NodeAdded;
		event NodeEventHandler NodeRemoving;
		event NodeEventHandler NodeRemoved;
		event EdgeEventHandler EdgeAdding;
		event EdgeEventHandler EdgeAdded;
		event EdgeEventHandler EdgeRemoving;
		event EdgeEventHandler EdgeRemoved;
		/// <summary>
		/// Has a setter, so the graph's selection model can be replaced as well as read.
		/// </summary>
		ISelectionModel SelectionModel
		{
			get; set;
		}
		
		INodeCollection AllNodes
		{
			get;
		}
		
		int AllNodesCount
		{
			get;
		}
		
		INodeCollection NonGroupNodes
		{
			get;
		}
		
		int NonGroupNodesCount
		{
			get;
		}
		
		INodeCollection GroupNodes
		{
			get;
		}
		
		int GroupNodesCount
		{
			get;
		}
		
		IEdgeCollection AllEdges
		{
			get;
		}
		
		int AllEdgesCount
		{
			get;
		}
		
		IEntityCollection AllEntities
		{
			get;
		}
		
		int AllEntitiesCount
		{
			get;
		}
		
		/// <summary>
		/// Long minimum and maximum connectedness for incoming, outgoing and total, the same three
		/// measures INode exposes for each node.
		/// </summary>
		long MinimumIncomingConnectedness
		{
			get;
		}
		
		long MaximumIncomingConnectedness
		{
			get;
		}
		
		long MinimumOutgoingConnectedness
		{
			get;
		}
		
		long MaximumOutgoingConnectedness
		{
			get;
		}
		
		long MinimumTotalConnectedness
		{
			get;
		}
		
		long MaximumTotalConnectedness
		{
			get;
		}
		
		/// <summary>
		/// Double counterparts of the six long extremes above, matching INode's Log connectedness
		/// properties.
		/// </summary>
		double LogMinimumIncomingConnectedness
		{
			get;
		}
		
		double LogMaximumIncomingConnectedness
		{
			get;
		}
		
		double LogMinimumOutgoingConnectedness
		{
			get;
		}
		
		double LogMaximumOutgoingConnectedness
		{
			get;
		}
		
		double LogMinimumTotalConnectedness
		{
			get;
		}
		
		double LogMaximumTotalConnectedness
		{
			get;
		}
		void AddNode(INode node);
		void RemoveNode(INode node);
		void AddEdge(IEdge edge);
		void RemoveEdge(IEdge edge);
		void Clear
			();
	}
}
