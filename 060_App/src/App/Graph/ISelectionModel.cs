/*
 * Selection state, kept as separate node and edge collections plus a combined entity view, all
 * three with setters. Nodes and edges can be selected or deselected singly or from an ICollection.
 * They can be tested singly by kind, or as any IGraphItem. Events report nodes or edges added or
 * removed and a clear. Clear covers the whole selection, while ClearSelectedNodes and
 * ClearSelectedEdges each cover one kind.
 */
namespace App.Graph
{
	using System;
	using System.Collections;
	
	public interface ISelectionModel
	{
		event EntityCollectionChangedHandler NodesAdded;
		event EntityCollectionChangedHandler EdgesAdded;
		event EntityCollectionChangedHandler NodesRemoved;
		event EntityCollectionChangedHandler EdgesRemoved;
		event EventHandler Cleared;
		INodeCollection SelectedNodes
		{
			get; set;
		}
		
		IEdgeCollection SelectedEdges
		{
			get; set;
		}
		
		IEntityCollection Selection
		{
			get; set;
		}
		
		int SelectedNodeCount
		{
			get;
		}
		
		int SelectedEdgeCount
		{
			get;
		}
		
		int SelectedEntityCount
		{
			get;
		}
		
		bool HasSelection
		{
			get;
		}
		
		bool HasVisibleSelection
		{
			get;
		}
		void SelectNode(INode node);
		void SelectEdge(IEdge edge);
		void SelectNodes(ICollection nodes);
		void SelectEdges(ICollection edges);
		void DeselectNode(INode node);
		void DeselectEdge(IEdge edge);
		void DeselectNodes(ICollection nodes);
		void DeselectEdges(ICollection edges);
		bool IsNodeSelected(INode node);
		bool IsEdgeSelected(IEdge edge);
		bool IsEntitySelected(IGraphItem entity);
		void Clear
			();
		void ClearSelectedNodes();
		void ClearSelectedEdges();
	}
}
