/*
 * Orders nodes partition by partition, starting from the partition tree's root cursor. A partition
 * for which IsLast() holds emits its node directly. Any other partition is isolated with the
 * replacer and mutator, its current graph is ordered by the base greedy Sort, and the partitions
 * of the ordered nodes are stacked for expansion.
 */
using System;
using GraphAlgorithms;
using Algorithms;

namespace GraphLayout;

internal class ConstrainedAcyclicOrderer : AcyclicOrderer
{
	public ConstrainedAcyclicOrderer(Graph2 sourceGraph, PartitionTree partitionTree)
	{
		graph = sourceGraph;
		partitions = partitionTree;
	}

	public override void Sort(NodeList nodes)
	{
		var replacer = new RepresentativeReplacer(graph, partitions);
		replacer.CollapseEdges();
		replacer.RepresentEdges();
		var pending = new ObjectLinkedList();
		var order = new NodeList();
		var mutator = new GraphMutator(graph);
		replacer.DetachAll();
		pending.PushFirst(partitions.GetCursor());
		while (!pending.Empty)
		{
			var partition = (DepthTreeNode)pending.PopFirst();
			if (partition.IsLast())
			{
				nodes.AddLast(partition.Node);
				continue;
			}
			replacer.DetachBucket(partition);
			mutator.PruneEdges();
			order.Clear();
			// Reassigning Graph resizes the base arrays to the current node count and reseeds the
			// sampler before each sub-sort.
			Graph = graph;
			base.Sort(order);
			var cursor = order.GetNodeCursor();
			cursor.Reset();
			while (cursor.IsValid)
			{
				// Because each partition is pushed to the front in turn, the node ordered last has
				// its partition popped first.
				pending.PushFirst(partitions.GetPartition(cursor.Node));
				cursor.Remove2();
			}
			mutator.ProcessPendingEdges();
			replacer.AttachBucket(partition);
		}
		replacer.AttachAll();
		replacer.RestoreEdges();
		replacer.Restore();
	}

	private Graph2 graph;

	private PartitionTree partitions;
}
