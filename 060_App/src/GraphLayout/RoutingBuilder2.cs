/*
 * Routes one edge through a planar embedding. It builds a RoutingGraph of level nodes, attaches a
 * start vertex and an end vertex, and takes the cheapest path between them. The planar edges that
 * path crosses go to a FaceSplitter together with the edges beside the path's ends. The
 * orientation's first outgoing and first incoming edges may then be reset before the embedding is
 * rerun. The filters set here are passed on to the routing graph to change crossing costs.
 */
using Algorithms;
using GraphAlgorithms;
using GraphLayout;
using Collections;

namespace GraphLayout
{
	internal class RoutingBuilder2
	{
		private EdgeRecoverer planarMap;

		private EdgeOrientation orientation;

		private Vertex startNode;

		private Vertex endNode;

		private IMutablePropertyStore highCostFilter;

		private IMutablePropertyStore lowCostFilter;

		public RoutingBuilder2(EdgeRecoverer map, EdgeOrientation edgeOrientation, Vertex start, Vertex end)
		{
			highCostFilter = null;
			lowCostFilter = null;
			planarMap = map;
			orientation = edgeOrientation;
			startNode = start;
			endNode = end;
		}

		public virtual void HighCostFilter(IMutablePropertyStore filter)
		{
			highCostFilter = filter;
		}

		public virtual void LowCostFilter(IMutablePropertyStore filter)
		{
			lowCostFilter = filter;
		}

		protected internal virtual EdgeList2 CreateRoute(Edge edge, EdgeList2 hiddenEdges, EdgeList2 otherEdges)
		{
			Edge startOuterEdge = null;
			Edge endOuterEdge = null;
			Logger.TraceLineAtLevel(this, 0, "Create Routing graph: ");
			RoutingGraph routing = new RoutingGraph(planarMap, orientation);
			routing.HighCostFilter(highCostFilter);
			routing.LowCostFilter(lowCostFilter);
			routing.BuildGraph(edge, hiddenEdges);
			Graph2 graph = routing.Graph();
			int startLevel = routing.GetNodeLevel(edge.Source);
			// The vector node at index i stands for the band from level min+i to min+i+1, and an
			// edge from level a to level b crosses bands a to b-1. So the route starts in the
			// source's band and ends in the band that ends at the target's level.
			int endLevel = routing.GetNodeLevel(edge.Target) - 1;
			Vertex startVertex = graph.CreateNode();
			routing.SetNodeLabel(startVertex, "S" + startLevel);
			Vertex endVertex = graph.CreateNode();
			routing.SetNodeLabel(endVertex, "E" + endLevel);
			IMutablePropertyStore originalEdges = graph.CreateEdgeMap();
			Logger.TraceLineAtLevel(this, 0, "Connect start and endnode: ");
			IEdgeCursor sourceCursor = edge.Source.EnumerateInEdgeList();
			while (sourceCursor.IsValid)
			{
				Face sourceFace = planarMap.GetFace(sourceCursor.Edge);
				IObjectList sourceVector = routing.ResolveEdgeVector(sourceCursor.Edge);
				// A face's vector covers its face level up to the face level plus the count minus
				// one. For example, face level 2 with 3 nodes covers levels 2 to 4, so startLevel
				// 3 uses index 1.
				if (routing.GetEdgeLevel(sourceFace) <= startLevel && routing.GetEdgeLevel(sourceFace) + sourceVector.Count > startLevel)
				{
					int sourceIndex = startLevel - routing.GetEdgeLevel(sourceFace);
					Edge startEdge = graph.CreateEdge(startVertex, (Vertex)sourceVector.GetElementAt(sourceIndex));
					routing.SetEdgeCost(startEdge, 0.0);
					originalEdges.SetObject(startEdge, sourceCursor.Edge);
					// When the source is the fixed start node on the outer face, the start vertex
					// is joined to both outer vectors at the same index, so the route may leave on
					// either side. Only the edge into the vector resolved from this edge is kept
					// as startOuterEdge.
					if (edge.Source == startNode && routing.IsOuterVector(sourceVector))
					{
						startOuterEdge = startEdge;
						Edge oppositeStartEdge = graph.CreateEdge(startVertex, (Vertex)routing.GetOppositeVector(sourceVector).GetElementAt(sourceIndex));
						routing.SetEdgeCost(oppositeStartEdge, 0.0);
						originalEdges.SetObject(oppositeStartEdge, sourceCursor.Edge);
					}
				}
				sourceCursor.Advance();
			}
			IEdgeCursor targetCursor = edge.Target.EnumerateInEdgeList();
			while (targetCursor.IsValid)
			{
				Face targetFace = planarMap.GetFace(targetCursor.Edge);
				IObjectList targetVector = routing.ResolveEdgeVector(targetCursor.Edge);
				if (routing.GetEdgeLevel(targetFace) <= endLevel && routing.GetEdgeLevel(targetFace) + targetVector.Count > endLevel)
				{
					int targetIndex = endLevel - routing.GetEdgeLevel(targetFace);
					Edge endEdge = graph.CreateEdge((Vertex)targetVector.GetElementAt(targetIndex), endVertex);
					routing.SetEdgeCost(endEdge, 0.0);
					originalEdges.SetObject(endEdge, targetCursor.Edge);
					if (edge.Target == endNode && routing.IsOuterVector(targetVector))
					{
						endOuterEdge = endEdge;
						Edge oppositeEndEdge = graph.CreateEdge((Vertex)routing.GetOppositeVector(targetVector).GetElementAt(targetIndex), endVertex);
						routing.SetEdgeCost(oppositeEndEdge, 0.0);
						originalEdges.SetObject(oppositeEndEdge, targetCursor.Edge);
					}
				}
				targetCursor.Advance();
			}
			Logger.TraceLineAtLevel(this, 0, "Calculate shortest path: ");
			// The connector and chain edges cost nothing, so the path's cost is the sum of its
			// crossings at 1, 10 or 100 each.
			EdgeList2 path = ShortestPaths.FindShortestPathWithCost(graph, startVertex, endVertex, true, routing.EdgeCosts());
			EdgeList2 crossedEdges = new EdgeList2();
			IEdgeCursor pathCursor = path.GetCursor2();
			while (pathCursor.IsValid)
			{
				Edge crossEdge = routing.GetCrossEdge(pathCursor.Edge);
				if (crossEdge != null)
				{
					crossedEdges.Add(crossEdge);
					Logger.TraceLineAtLevel(this, 0, "Cross Edge: " + crossEdge);
				}
				pathCursor.Advance();
			}
			FaceSplitter splitter = new FaceSplitter(planarMap);
			// Each split end is found by taking the planar edge behind the path's first or last
			// routing edge, stepping one edge backward around the node and using that edge's twin.
			Edge originalEdge = (Edge)originalEdges.GetValue(path.FirstEdge());
			IEdgeCursor aroundCursor = edge.Source.EnumerateInEdgeListFrom(originalEdge);
			aroundCursor.MoveBackwardWrap();
			Edge sourceTwin = planarMap.GetTwin(aroundCursor.Edge);
			originalEdge = (Edge)originalEdges.GetValue(path.LastEdge());
			aroundCursor = edge.Target.EnumerateInEdgeListFrom(originalEdge);
			aroundCursor.MoveBackwardWrap();
			Edge targetTwin = planarMap.GetTwin(aroundCursor.Edge);
			EdgeList2 splitEdges = splitter.Split(crossedEdges, sourceTwin, targetTwin, edge);
			graph.RegisterEdgeMap(originalEdges);
			// If the path left through the remembered outer edge, the start node's first outgoing
			// edge becomes the first split edge or its twin, whichever has startNode as source.
			// The end node is handled the same way, choosing by whether the last split edge's
			// source is endNode.
			if (path.FirstEdge() == startOuterEdge)
			{
				Edge firstEdge = splitEdges.FirstEdge();
				if (firstEdge.Source == startNode)
				{
					orientation.SetFirstOutgoing(startNode, firstEdge);
				}
				else
				{
					orientation.SetFirstOutgoing(startNode, planarMap.GetTwin(firstEdge));
				}
			}
			if (path.LastEdge() == endOuterEdge)
			{
				Edge lastEdge = splitEdges.LastEdge();
				if (lastEdge.Source == endNode)
				{
					orientation.SetFirstIncoming(endNode, lastEdge);
				}
				else
				{
					orientation.SetFirstIncoming(endNode, planarMap.GetTwin(lastEdge));
				}
			}
			// After the splits the embedding is rerun, and the outer face is taken from the start
			// node's first outgoing edge.
			planarMap.RunEmbedding();
			planarMap.SetOuterFace(planarMap.GetFace(orientation.GetFirstOutgoing(startNode)));
			return crossedEdges;
		}
	}
}
