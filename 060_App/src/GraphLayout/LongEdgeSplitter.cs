/*
 * Replaces each edge that spans more than one layer with a chain of dummy nodes, one per skipped
 * layer, and later folds such chains back into the original edge. CreateBend builds a chain and
 * records, for every dummy, its layer and the edge it replaced. ClearRoute uses that record to
 * find each chain, restore the original edge and pass it the points gathered along the chain. It
 * then removes the dummies. RouteEdge applies CreateBend across the graph's edge list.
 */
namespace GraphLayout
{
	internal class LongEdgeSplitter : GraphLayout.IEdgeRouter
	{
		public LongEdgeSplitter()
		{
		}
		public virtual void RouteEdge(App.Maps.LayoutGraph graph, GraphAlgorithms.IMutableStore layerIndex, GraphAlgorithms.IMutableStore originalEdges)
		{
			for (GraphAlgorithms.ChainLink link = graph.EdgeList.LastCell; link != null; link = link.GetNext())
			{
				this.CreateBend(graph, (GraphAlgorithms.Edge)link.Info, layerIndex, originalEdges);
			}
		}
		public virtual GraphAlgorithms.Vertex CreateBend(App.Maps.LayoutGraph graph, GraphAlgorithms.Edge edge, GraphAlgorithms.IMutableStore layerIndex, GraphAlgorithms.IMutableStore originalEdges)
		{
			GraphAlgorithms.Vertex source = edge.Source;
			GraphAlgorithms.Vertex target = edge.Target;
			// Edges to the next layer, within one layer or pointing to an earlier layer have a
			// span of 1 or less; they are left unchanged and null is returned.
			int span = layerIndex.GetIntValue(target) - layerIndex.GetIntValue(source);
			if (span <= 1)
			{
				return null;
			}
			GraphAlgorithms.IMutableStore dummyMarks = Hierarchic.Layering.DummyNodeFactory.smethod_0(graph);
			GraphAlgorithms.Vertex dummy = null;
			GraphAlgorithms.Edge segment = null;
			GraphAlgorithms.Vertex previous = source;
			// One dummy per layer between the ends: source layer 2 and target layer 5 give span 3,
			// dummies at layers 3 and 4, and three segments.
			while (span > 1)
			{
				dummy = graph.vmethod_2();
				dummyMarks.SetObject(dummy, Hierarchic.Layering.DummyNodeFactory.object_2);
				graph.vmethod_67(dummy, 1.0, 1.0);
				graph.vmethod_70(dummy, App.Geometry.Point2.Origin);
				segment = graph.vmethod_3(previous, dummy);
				// Only the segment leaving the real source receives vmethod_81 of the original
				// edge through vmethod_83; the closing segment below gets vmethod_82 through
				// vmethod_84.
				if (previous == source)
				{
					graph.vmethod_83(segment, graph.vmethod_81(edge));
				}
				layerIndex.SetInt(dummy, layerIndex.GetIntValue(previous) + 1);
				// This entry marks the vertex as a chain member, which ClearRoute depends on.
				originalEdges.SetObject(dummy, edge);
				previous = dummy;
				span--;
			}
			segment = graph.vmethod_3(dummy, target);
			graph.vmethod_84(segment, graph.vmethod_82(edge));
			graph.vmethod_13(edge);
			// Returns the last dummy, the one next to the target.
			return dummy;
		}
		public virtual void ClearRoute(App.Maps.LayoutGraph graph, GraphAlgorithms.IMutableStore layerIndex, GraphAlgorithms.IMutableStore originalEdges)
		{
			GraphAlgorithms.INodeCursor nodes = graph.vmethod_24();
			while (nodes.IsValid)
			{
				GraphAlgorithms.Vertex node = nodes.Node;
				GraphAlgorithms.Edge original = (GraphAlgorithms.Edge)originalEdges.GetValue(node);
				// Walks back from any dummy of a chain to the first one, whose predecessor has no
				// entry.
				if (original != null && !graph.Contains(original))
				{
					GraphAlgorithms.Vertex predecessor = node.FirstInEdge.Source;
					while (originalEdges.GetValue(predecessor) != null)
					{
						node = predecessor;
						predecessor = node.FirstInEdge.Source;
					}
					graph.vmethod_14(original);
					GraphAlgorithms.Edge segment = node.FirstInEdge;
					// Gathers, segment by segment from the real source, each start point, the
					// segment's own point list, and its end point when that differs from its
					// start.
					GraphAlgorithms.ObjectLinkedList points = new GraphAlgorithms.ObjectLinkedList();
					while (originalEdges.GetValue(segment.Target) != null)
					{
						App.Geometry.Point2 start = graph.vmethod_85(segment);
						points.Add(start);
						points.AppendList(graph.vmethod_73(segment));
						App.Geometry.Point2 end = graph.vmethod_86(segment);
						if (!end.Equals(start))
						{
							points.Add(end);
						}
						segment = segment.Target.FirstOutEdge;
					}
					App.Geometry.Point2 lastStart = graph.vmethod_85(segment);
					points.Add(lastStart);
					points.AppendList(graph.vmethod_73(segment));
					App.Geometry.Point2 lastEnd = graph.vmethod_86(segment);
					if (!lastEnd.Equals(lastStart))
					{
						points.Add(lastEnd);
					}
					graph.vmethod_77(original, points);
				}
				nodes.Advance();
			}
			// Dummies are removed in a separate pass so the first pass can still walk every chain
			// through them.
			GraphAlgorithms.INodeCursor dummies = graph.vmethod_24();
			while (dummies.IsValid)
			{
				if (originalEdges.GetValue(dummies.Node) != null)
				{
					graph.vmethod_5(dummies.Node);
				}
				dummies.Advance();
			}
		}
	}
}
