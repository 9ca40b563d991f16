/*
 * Replaces each graph edge whose end partitions do not share a parent with a chain of segment
 * edges between partition nodes, going up from the source's side and down to the target's, and
 * returns the edges that were replaced. Each chain becomes the original edge's owner list, and
 * every segment is tied to that edge with SetTwinEdge. Node sorting before the pass and linking
 * after it bracket the work.
 */
using System;
using GraphAlgorithms;

namespace GraphLayout;

internal class RoutableEdgeCollector
{
	public RoutableEdgeCollector(PlanarOrdering ordering)
	{
		context = ordering;
		graph = context.OwningGraph();
		partitions = context.SideTable();
	}

	public static EdgeList2 Collect(PlanarOrdering ordering)
	{
		var collector = new RoutableEdgeCollector(ordering);
		return collector.CollectRoutableEdges();
	}

	public virtual EdgeList2 CollectRoutableEdges()
	{
		var routable = new EdgeList2();
		context.SortAllNodes();
		var array = graph.GetEdgeArray();
		for (var i = 0; i < array.Length; i++)
		{
			// BuildPath removes both an edge and its twin, so a twin met later fails the Contains
			// check and is not reported again.
			if (BuildPath(array[i]) != null)
			{
				routable.Add(array[i]);
			}
		}
		context.LinkAllNodes();
		return routable;
	}

	public virtual EdgeList2 BuildPath(Edge edge)
	{
		if (!graph.Contains(edge))
		{
			return null;
		}
		// The non-mirrored orientation is always used, so the chain runs from that edge's source
		// to its target.
		if (context.IsMirrored(edge))
		{
			edge = context.TwinOf(edge);
		}
		var twin = context.TwinOf(edge);
		EdgeList2 result = null;
		var sourcePartition = partitions.GetPartition(edge.Source);
		var targetPartition = partitions.GetPartition(edge.Target);
		var sameParent = TreeNodeUtils.HaveSameParent(sourcePartition, targetPartition);
		if (sameParent)
		{
			return null;
		}
		var pending = new ObjectLinkedList();
		result = new EdgeList2();
		context.SetOwnerList(edge, result);
		// targetPartition is replaced by its Clone() while its position exceeds the source's. Each
		// partition passed is stacked so it is used again later, in reverse order.
		while (targetPartition.GetPosition() > sourcePartition.GetPosition())
		{
			pending.PushFirst(targetPartition);
			targetPartition = (DepthTreeNode)targetPartition.Clone();
		}
		Edge previous = null;
		Edge last = null;
		// Each upward step adds one segment from the source partition's node to its Clone()'s node
		// and sets the previous segment's secondary to it. When the positions are equal, the
		// target side also advances and is stacked.
		while (!TreeNodeUtils.HaveSameParent(sourcePartition, targetPartition))
		{
			var parent = (DepthTreeNode)sourcePartition.Clone();
			var segment = graph.CreateEdge(sourcePartition.Node, parent.Node);
			context.CreateEdge(segment);
			var link = result.AddLast(segment);
			context.SetLink(segment, link);
			context.SetTwinEdge(segment, edge);
			if (previous != null)
			{
				context.SetSecondaryEdge(previous, segment);
			}
			if (sourcePartition.GetPosition() == targetPartition.GetPosition())
			{
				pending.PushFirst(targetPartition);
				targetPartition = (DepthTreeNode)targetPartition.Clone();
			}
			previous = segment;
			sourcePartition = parent;
		}
		pending.PushFirst(targetPartition);
		// Each stacked partition adds one downward segment whose secondary is the previous
		// downward segment (null for the first). The first downward segment also becomes the
		// secondary of the last upward one, so the number of segments equals upward steps plus
		// stacked partitions.
		while (!pending.Empty)
		{
			targetPartition = (DepthTreeNode)pending.PopFirst();
			var segment = graph.CreateEdge(sourcePartition.Node, targetPartition.Node);
			context.CreateEdge(segment);
			var link = result.AddLast(segment);
			context.SetLink(segment, link);
			context.SetTwinEdge(segment, edge);
			context.SetSecondaryEdge(segment, last);
			if (previous != null && last == null)
			{
				context.SetSecondaryEdge(previous, segment);
			}
			last = segment;
			previous = segment;
			sourcePartition = targetPartition;
		}
		// The outer-edge slots are moved to the chain's end segments before the originals are
		// removed, so the edge order at both ends is kept.
		context.MoveOuterEdge(edge.Source, edge, result.FirstEdge());
		context.MoveOuterEdge(edge.Target, twin, context.TwinOf(result.LastEdge()));
		graph.RemoveEdgeSilently(edge);
		graph.RemoveEdgeSilently(twin);
		return result;
	}

	private PlanarOrdering context;
	private Graph2 graph;
	private PartitionTree partitions;
}
