/*
 * After sorting all nodes, a post-order pass over the partition tree rewrites each node's inner
 * and outer edge lists in the PlanarOrdering. A node whose partition is neither first nor last and
 * that has inner edges gets its inner list rebuilt from the edges leaving it along the
 * transformed-edge cycle. Its outer list is then reordered to start with those edges' secondaries
 * before linking. Other non-first nodes are only linked.
 */
using GraphAlgorithms;

namespace GraphLayout;

internal class NodeReducer
{
	private class NodeVisitor : IVisitable
	{
		public virtual void Accept(IListCursor cursor)
		{
			var partition = (DepthTreeNode)cursor;
			var node = partition.Node;
			if (partition.IsFirst())
			{
				return;
			}
			var innerEdges = reducer.context.GetInnerEdges(node);
			if (!partition.IsLast() && innerEdges.Count != 0)
			{
				reducer.MergeIncomingEdges(node);
				reducer.RemoveRedundantEdges(node);
				reducer.context.LinkNodeEdges(node);
			}
			else
			{
				reducer.context.LinkNodeEdges(node);
			}
		}

		internal NodeVisitor(NodeReducer owner)
		{
			reducer = owner;
		}

		private readonly NodeReducer reducer;
	}

	public NodeReducer(PlanarOrdering ordering)
	{
		context = ordering;
		graph = context.OwningGraph();
		partitions = context.SideTable();
	}

	public static void Reduce(PlanarOrdering ordering)
	{
		var reducer = new NodeReducer(ordering);
		reducer.ReduceAllNodes();
	}

	public virtual void ReduceAllNodes()
	{
		context.SortAllNodes();
		global::GraphLayout.NodeVisitor.VisitGraphPostOrder(new NodeVisitor(this), partitions);
	}

	public virtual void MergeIncomingEdges(Vertex node)
	{
		var innerEdges = context.GetInnerEdges(node);
		var merged = new EdgeList2();
		// The walk starts at the first inner edge and stops when it returns there. An edge
		// entering the node is swapped for its twin without advancing, and edges leaving the node
		// are collected. AddFirst leaves first at the end, with the rest in reverse order of
		// discovery.
		Edge first = (Edge)innerEdges.First;
		var current = context.GetTransformedEdge(first);
		merged.AddFirst(first);
		while (first != current)
		{
			if (current.Target == node)
			{
				current = context.TwinOf(current);
				continue;
			}
			if (current.Source == node)
			{
				merged.AddFirst(current);
			}
			current = context.GetTransformedEdge(current);
		}
		context.SetInnerEdges(node, merged);
	}

	public virtual void RemoveRedundantEdges(Vertex node)
	{
		var innerEdges = context.GetInnerEdges(node);
		var outerEdges = context.GetOuterEdges(node);
		var reordered = new EdgeList2();
		var cursor = innerEdges.GetCursor2();
		while (cursor.IsValid)
		{
			var edge = cursor.Edge;
			var secondary = context.GetSecondaryEdge(edge);
			// The secondary is oriented so that the node is not its target.
			if (node == secondary.Target)
			{
				secondary = context.TwinOf(secondary);
			}
			reordered.AddFirst(secondary);
			// Removing each secondary first avoids duplicates. For example, inner edges e1 and e2
			// with secondaries s1 and s2 and outer list [s1, x, s2] give [s2, s1, x].
			outerEdges.Remove(secondary);
			cursor.Advance();
		}
		reordered.AddAll(outerEdges);
		context.SetOuterEdges(node, reordered);
	}

	private PlanarOrdering context;
	private Graph2 graph;
	private PartitionTree partitions;
}
