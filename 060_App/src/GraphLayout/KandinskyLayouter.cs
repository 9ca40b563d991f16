/*
 * Raises the cost of the opposite of each extra edge that the planar ordering lists for inner
 * nodes of a depth-first walk over the partition tree, then runs the inherited bend assignment
 * with those costs.
 */
using GraphAlgorithms;

namespace GraphLayout;

internal class KandinskyLayouter : KandinskyBendAssigner {
	private PlanarOrdering ordering;

	private PartitionTree partitionTree;

	[System.Runtime.CompilerServices.SpecialName]
	public virtual void SetLayoutGraph(PlanarOrdering value) {
		ordering = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual void SetLayoutSettings(PartitionTree value) {
		partitionTree = value;
	}

	/// <summary>
	/// Every edge costs 1 except opposites of collected extra edges, which cost 50000; the map
	/// stays in use through base.Exit and is registered only afterwards.
	/// </summary>
	public override void Exit() {
		IMutablePropertyStore costs = Representation.Graph().CreateEdgeMap();
		IEdgeCursor edgeCursor = Representation.Graph().GetEdgeCursor();
		while (edgeCursor.IsValid) {
			Edge edge = edgeCursor.Edge;
			costs.SetInt(edge, 1);
			edgeCursor.Advance();
		}
		IEdgeCursor extraEdges = CollectExtraEdges().GetCursor2();
		while (extraEdges.IsValid) {
			Edge edge = extraEdges.Edge;
			costs.SetInt(Representation.OppositeEdge(edge), 50000);
			extraEdges.Advance();
		}
		SetCostProvider(costs);
		base.Exit();
		Graph2 graph = Representation.Graph();
		graph.RegisterEdgeMap(costs);
	}

	private EdgeList2 CollectExtraEdges() {
		EdgeCollector collector = new EdgeCollector(this);
		NodeVisitor.VisitGraphDepthFirst(collector, partitionTree);
		return collector.Edges;
	}

	private class EdgeCollector : IVisitable {
		internal EdgeList2 Edges;

		private readonly KandinskyLayouter layouter;

		/// <summary>
		/// Skips the first and last positions of the walk; every other position is cast to
		/// DepthTreeNode to find the node whose extra edges are collected.
		/// </summary>
		public virtual void Accept(IListCursor cursor) {
			if (!cursor.IsFirst() && !cursor.IsLast()) {
				DepthTreeNode treeNode = (DepthTreeNode)cursor;
				Vertex node = treeNode.Node;
				IEdgeCursor edges = layouter.ordering.GetExtraEdges(node).GetCursor2();
				while (edges.IsValid) {
					Edge edge = edges.Edge;
					Edges.Add(edge);
					edges.Advance();
				}
			}
		}

		public EdgeCollector(KandinskyLayouter owner) {
			layouter = owner;
			Edges = new EdgeList2();
		}
	}
}
