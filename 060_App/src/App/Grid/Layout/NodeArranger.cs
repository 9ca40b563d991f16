/*
 * Places the auxiliary nodes of a layered layout (edge hubs, bend and same-layer bend nodes, group
 * border nodes) once normal nodes have coordinates, then reorders each layer by x. Sequence first
 * takes a top and bottom for every layer from its normal nodes, fills in layers that have none,
 * and picks a centre y for each layer. It then moves each auxiliary node to that y, at the x where
 * the matching edge path crosses it, mostly through InterpolateX. Finally the layer sorter orders
 * nodes with EdgeYComparer, and the swim-lane layouter taken from the grouping data provider
 * writes the layer coordinates back.
 */
using System;
using System.Collections;
using GraphLayout;
using App.Geometry;
using GraphAlgorithms;
using App.Maps;
namespace App.Grid.Layout
{
	internal class NodeArranger : IRouteFinisher
	{
		
		public NodeArranger()
		{
		}
		
		public virtual void Sequence(LayoutGraph graph, ILayerCollection layers, INodeLookup lookup, IGraphEditor editor)
		{
			// The grouping data provider must yield a SwimLaneLayouter for this graph, since the
			// field is used for group borders and for the closing ApplyLayerCoordinates call.
			this.swimLaneLayouter = (SwimLaneLayouter) graph.GetDataProvider(HierarchicLayouter.GroupingSupportDpKey).GetValue(graph);
			int layerCount = layers.GetLayerCount();
			double[] layerTop = new double[layerCount];
			double[] layerBottom = new double[layerCount];
			// Extreme sentinels mark layers that hold no normal node, and the min and max updates
			// below replace them as soon as one is seen.
			ArraySorter.Fill(layerTop, (double) 1.7976931348623157E+308);
			ArraySorter.Fill(layerBottom, (double) -1.7976931348623157E+308);
			for (int index = 0; index < layerCount; index++)
			{
				ILayerList layer = layers.GetLayer(index);
				// Lists are walked from FirstCell by GetPrevious until null; the layer lists and
				// point lists in this class all use that direction.
				for (ChainLink cell = layer.List.FirstCell; cell != null; cell = cell.GetPrevious())
				{
					Vertex node = (Vertex) cell.Info;
					INodeDescriptor info = lookup.GetNodeInfo(node);
					// Only normal nodes define a layer's extent, because the other kinds are
					// placed later from it.
					if (info.Type == NodeKind.Normal)
					{
						double height = graph.GetHeight(node);
						double top = graph.GetY(node);
						double bottom = top + height;
						if (layerBottom[index] < bottom)
						{
							layerBottom[index] = bottom;
						}
						if (layerTop[index] > top)
						{
							layerTop[index] = top;
						}
					}
				}
			}
			// Tops are filled forward so an empty layer can build on the one before it. It starts
			// 1 past the previous bottom, or 1 past the previous top if that layer is empty too.
			// An empty first layer uses its own bottom minus 1.
			for (int index = 0; index < layerCount; index++)
			{
				if (layerTop[index] == 1.7976931348623157E+308)
				{
					if (index < 1)
					{
						layerTop[index] = layerBottom[index] - 1.0;
					}
					else if (layerBottom[index - 1] != -1.7976931348623157E+308)
					{
						layerTop[index] = layerBottom[index - 1] + 1.0;
					}
					else
					{
						layerTop[index] = layerTop[index - 1] + 1.0;
					}
				}
			}
			// Bottoms are filled backward after all tops exist, so an empty layer ends where the
			// next one begins. Example: layer 0 spans 10 to 30, layer 1 is empty and layer 2 spans
			// 50 to 70, so layer 1 gets top 31 and bottom 50.
			for (int index = layerCount - 1; index >= 0; index--)
			{
				if (layerBottom[index] == -1.7976931348623157E+308)
				{
					if (index < layerCount - 1)
					{
						layerBottom[index] = layerTop[index + 1];
					}
					else
					{
						layerBottom[index] = layerTop[index] + 1.0;
					}
				}
			}
			double[] layerCenter = new double[layerCount];
			for (int index = 0; index < layerCount; index++)
			{
				ILayerList layer = layers.GetLayer(index);
				// Group node layers sit in the gap between real layers and take their centre from
				// their neighbours. Their index-1 and index+1 (or index+2) are read without bounds
				// checks, so such a layer needs a real layer on both sides.
				if (layer.Type == Level.SourceGroupNodes)
				{
					if (layers.GetLayer(index + 1).Type == Level.TargetGroupNodes)
					{
						// A source group layer followed directly by a target group layer shares
						// one gap with it and sits a quarter of the way across. Example: bottom 30
						// above and top 70 below give (90 + 70) / 4 = 40, and the target group
						// layer gets (30 + 210) / 4 = 60.
						layerCenter[index] = (layerBottom[index - 1] * 3.0 + layerTop[index + 2]) * 0.25;
					}
					else
					{
						layerCenter[index] = (layerBottom[index - 1] + layerTop[index + 1]) * 0.5;
					}
				}
				else if (layer.Type == Level.TargetGroupNodes)
				{
					if (layers.GetLayer(index - 1).Type == Level.SourceGroupNodes)
					{
						layerCenter[index] = (layerBottom[index - 2] + layerTop[index + 1] * 3.0) * 0.25;
					}
					else
					{
						layerCenter[index] = (layerBottom[index - 1] + layerTop[index + 1]) * 0.5;
					}
				}
				else
				{
					layerCenter[index] = (layerTop[index] + layerBottom[index]) * 0.5;
				}
			}
			for (int index = 0; index < layerCount; index++)
			{
				ILayerList layer = layers.GetLayer(index);
				int previousLayer;
				int nextLayer;
				// previousLayer and nextLayer skip over a paired group layer, so hub interpolation
				// uses the real layers around the gap.
				if (layer.Type == Level.SourceGroupNodes)
				{
					previousLayer = index - 1;
					if (layers.GetLayer(index + 1).Type == Level.TargetGroupNodes)
					{
						nextLayer = index + 2;
					}
					else
					{
						nextLayer = index + 1;
					}
				}
				else if (layer.Type == Level.TargetGroupNodes)
				{
					nextLayer = index + 1;
					if (layers.GetLayer(index - 1).Type == Level.SourceGroupNodes)
					{
						previousLayer = index - 2;
					}
					else
					{
						previousLayer = index - 1;
					}
				}
				else
				{
					previousLayer = index - 1;
					nextLayer = index + 1;
				}
				double y = layerCenter[index];
				for (ChainLink nodeCell = layer.List.FirstCell; nodeCell != null; nodeCell = nodeCell.GetPrevious())
				{
					Vertex node = (Vertex) nodeCell.Info;
					INodeDescriptor nodeInfo = lookup.GetNodeInfo(node);
					double x = graph.GetCenterX(node);
					switch (nodeInfo.Type)
					{
					// An in-edge hub goes to the mean x, over its in-edges, of where each
					// underlying edge path crosses y. An associated edge that has its own
					// associated edge is followed one more step to reach the path kept in the
					// graph.
					case NodeKind.InEdgeHub:
					{
						x = 0.0;
						for (Edge inEdge = node.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge)
						{
							IEdgeDescriptor inEdgeInfo = lookup.GetEdgeInfo(inEdge);
							Edge associatedEdge = inEdgeInfo.AssociatedEdge;
							IEdgeDescriptor associatedInfo = lookup.GetEdgeInfo(associatedEdge);
							if (associatedInfo != null && associatedInfo.AssociatedEdge != null)
							{
								associatedEdge = associatedInfo.AssociatedEdge;
							}
							ObjectLinkedList path = graph.GetPathList(associatedEdge);
							// The search window runs from the path's first point to the top of the
							// next real layer.
							x += NodeArranger.InterpolateX(path, ((Point2) path.First).YCoord, layerTop[nextLayer], y);
						}
						// Up to here x is a sum, and dividing by InDegree gives the mean. Two
						// paths crossing at 40 and 60 put the hub at 50.
						x /= (double) node.InDegree;
						graph.SetCenter(node, x, y);
						break;
					}
					case NodeKind.OutEdgeHub:
					{
						x = 0.0;
						for (Edge outEdge = node.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge)
						{
							IEdgeDescriptor outEdgeInfo = lookup.GetEdgeInfo(outEdge);
							Edge associatedEdge = outEdgeInfo.AssociatedEdge;
							IEdgeDescriptor associatedInfo = lookup.GetEdgeInfo(associatedEdge);
							if (associatedInfo != null && associatedInfo.AssociatedEdge != null)
							{
								associatedEdge = associatedInfo.AssociatedEdge;
							}
							ObjectLinkedList path = graph.GetPathList(associatedEdge);
							// Same as the in-edge case, but the window runs from the bottom of the
							// previous real layer to the path's last point.
							x += NodeArranger.InterpolateX(path, layerBottom[previousLayer], ((Point2) path.Last).YCoord, y);
						}
						x /= (double) node.OutDegree;
						graph.SetCenter(node, x, y);
						break;
					}
					case NodeKind.SameLayerSourceBend:
					{
						Edge edge = nodeInfo.AssociatedEdge;
						IEdgeDescriptor edgeInfo = lookup.GetEdgeInfo(edge);
						if (edgeInfo.AssociatedEdge != null)
						{
							edge = edgeInfo.AssociatedEdge;
						}
						ObjectLinkedList points = graph.GetPointList(edge);
						Edge sameLayerEdge = (Edge) nodeInfo.FirstSameLayerEdgeCell.Info;
						// The point list is extended with the same-layer edge's source point in
						// front and the edge's target point at the back, so the search starts from
						// the real start point.
						points.AddFirst(graph.GetSourcePointRel(sameLayerEdge));
						points.AddLast(graph.GetTargetPointRel(edge));
						Point2 end = (Point2) points.Last;
						Point2 start = (Point2) points.First;
						// Scanning back from the end, the first point whose y is below both the
						// start's y and the bend's y ends the search, and the segment to its
						// neighbour toward the end is interpolated. If no point matches, the
						// straight line from first to last point is used.
						ChainLink link = points.LastCell.GetNext();
						while (link != null)
						{
							Point2 point = (Point2) link.Info;
							if (point.YCoord < start.YCoord && point.YCoord < y)
							{
								start = point;
								end = (Point2) link.GetPrevious().Info;
								break;
							}
							link = link.GetNext();
						}
						x = start.XCoord + (end.XCoord - start.XCoord) * ((y - start.YCoord) / (end.YCoord - start.YCoord));
						graph.SetCenter(node, x, y);
						break;
					}
					case NodeKind.SameLayerTargetBend:
					{
						Edge edge = nodeInfo.AssociatedEdge;
						IEdgeDescriptor edgeInfo = lookup.GetEdgeInfo(edge);
						if (edgeInfo.AssociatedEdge != null)
						{
							edge = edgeInfo.AssociatedEdge;
						}
						ObjectLinkedList points = graph.GetPointList(edge);
						Edge sameLayerEdge = (Edge) nodeInfo.FirstSameLayerEdgeCell.Info;
						points.AddLast(graph.GetTargetPointRel(sameLayerEdge));
						points.AddFirst(graph.GetSourcePointRel(edge));
						Point2 end = (Point2) points.Last;
						Point2 start = (Point2) points.First;
						// Mirror of the source case: scanning from the front, the first point
						// whose y exceeds both the end's y and the bend's y ends the search, and
						// the segment to its neighbour toward the front is interpolated.
						ChainLink link = points.FirstCell.GetPrevious();
						while (link != null)
						{
							Point2 point = (Point2) link.Info;
							if (point.YCoord > end.YCoord && point.YCoord > y)
							{
								start = (Point2) link.GetNext().Info;
								end = point;
								break;
							}
							link = link.GetPrevious();
						}
						x = start.XCoord + (end.XCoord - start.XCoord) * ((y - start.YCoord) / (end.YCoord - start.YCoord));
						graph.SetCenter(node, x, y);
						break;
					}
					case NodeKind.SameLayerSpanBend:
					{
						Edge edge = nodeInfo.AssociatedEdge;
						PortSide sourceSide = lookup.GetEdgeInfo(edge).SourcePortConstraint;
						PortSide targetSide = lookup.GetEdgeInfo(edge).TargetPortConstraint;
						// The port constraints choose the segment direction. A north source port
						// or south target port selects segments whose y grows along the path.
						bool ascending = (sourceSide != null && sourceSide.AtNorth) || (targetSide != null && targetSide.AtSouth);
						ObjectLinkedList points = graph.GetPointList(edge);
						Edge firstSameLayerEdge = (Edge) nodeInfo.FirstSameLayerEdgeCell.Info;
						Edge secondSameLayerEdge = (Edge) nodeInfo.FirstSameLayerEdgeCell.GetPrevious().Info;
						// Each extra point goes to the correct end by checking which same-layer
						// edge leads to the edge's source.
						if (firstSameLayerEdge.GetOpposite(node) == edge.Source)
						{
							points.AddFirst(graph.GetSourcePointRel(firstSameLayerEdge));
							points.AddLast(graph.GetTargetPointRel(secondSameLayerEdge));
						}
						else
						{
							points.AddFirst(graph.GetSourcePointRel(secondSameLayerEdge));
							points.AddLast(graph.GetTargetPointRel(firstSameLayerEdge));
						}
						Point2 start = (Point2) points.First;
						Point2 end = (Point2) points.Last;
						// Only segments that run in the chosen direction count, and the scan stops
						// at the first one that straddles the mean y of the two ends. Example:
						// ends at y 0 and 100 give middleY 50, so a segment from 40 to 80 is
						// chosen.
						double middleY = (start.YCoord + end.YCoord) * 0.5;
						ChainLink link = points.FirstCell.GetPrevious();
						while (link != null)
						{
							Point2 previous = (Point2) link.GetNext().Info;
							Point2 current = (Point2) link.Info;
							if (ascending == current.YCoord > previous.YCoord)
							{
								start = ((current.YCoord < previous.YCoord) ? current : previous);
								end = ((current.YCoord > previous.YCoord) ? current : previous);
								if (start.YCoord < middleY && end.YCoord >= middleY)
								{
									break;
								}
							}
							link = link.GetPrevious();
						}
						// A flat final segment would divide by zero, so the mean x of the two end
						// points is used instead.
						if (end.YCoord - start.YCoord != 0.0)
						{
							x = start.XCoord + (end.XCoord - start.XCoord) * ((y - start.YCoord) / (end.YCoord - start.YCoord));
						}
						else
						{
							x = (((Point2) points.First).XCoord + ((Point2) points.Last).XCoord) * 0.5;
						}
						graph.SetCenter(node, x, y);
						break;
					}
					case NodeKind.Bend:
					{
						Edge edge = nodeInfo.AssociatedEdge;
						IEdgeDescriptor edgeInfo = lookup.GetEdgeInfo(edge);
						INodeDescriptor sourceInfo = lookup.GetNodeInfo(edge.Source);
						INodeDescriptor targetInfo = lookup.GetNodeInfo(edge.Target);
						Point2 sourcePoint = null;
						Point2 targetPoint = null;
						Vertex sourceNode = edge.Source;
						Vertex targetNode = edge.Target;
						// A grouped edge without an associated group edge needs one found. The
						// source's in-edges are searched first, then the target's out-edges, for
						// an associated edge whose source and target group ids match the bend's
						// end nodes.
						if (edgeInfo.Type == EdgeKind.Grouped)
						{
							Edge groupEdge = edgeInfo.AssociatedEdge;
							if (groupEdge == null)
							{
								Edge candidate = edge.Source.FirstInEdge;
								IEdgeDescriptor candidateInfo = lookup.GetEdgeInfo(candidate);
								groupEdge = candidateInfo.AssociatedEdge;
								IEdgeDescriptor groupEdgeInfo = lookup.GetEdgeInfo(groupEdge);
								while (candidate != null)
								{
									if (sourceInfo.GroupId.Equals(groupEdgeInfo.SourceGroup) && targetInfo.GroupId.Equals(groupEdgeInfo.TargetGroup))
									{
										break;
									}
									candidate = candidate.NextInEdge;
									if (candidate == null)
									{
										break;
									}
									candidateInfo = lookup.GetEdgeInfo(candidate);
									groupEdge = candidateInfo.AssociatedEdge;
									groupEdgeInfo = lookup.GetEdgeInfo(groupEdge);
								}
								if (candidate == null)
								{
									candidate = edge.Target.FirstOutEdge;
									candidateInfo = lookup.GetEdgeInfo(candidate);
									groupEdge = candidateInfo.AssociatedEdge;
									groupEdgeInfo = lookup.GetEdgeInfo(groupEdge);
									while (candidate != null)
									{
										if (sourceInfo.GroupId.Equals(groupEdgeInfo.SourceGroup) && targetInfo.GroupId.Equals(groupEdgeInfo.TargetGroup))
										{
											break;
										}
										candidate = candidate.NextOutEdge;
										candidateInfo = lookup.GetEdgeInfo(candidate);
										groupEdge = candidateInfo.AssociatedEdge;
										groupEdgeInfo = lookup.GetEdgeInfo(groupEdge);
									}
								}
							}
							sourceNode = edge.Source;
							targetNode = edge.Target;
							edge = groupEdge;
							sourcePoint = graph.GetSourcePointRel(edge);
							targetPoint = graph.GetTargetPointRel(edge);
						}
						else
						{
							// Next to a hub the bend's own edge is only a piece of the route. The
							// associated edge holds the real path, and its source or target point
							// is used for the end at the hub.
							if (sourceInfo.Type == NodeKind.InEdgeHub || sourceInfo.Type == NodeKind.OutEdgeHub)
							{
								sourceNode = edge.Source;
								edge = lookup.GetEdgeInfo(edge).AssociatedEdge;
								targetNode = edge.Target;
								sourcePoint = graph.GetSourcePointRel(edge);
							}
							if (targetInfo.Type == NodeKind.InEdgeHub || targetInfo.Type == NodeKind.OutEdgeHub)
							{
								targetNode = edge.Target;
								edge = lookup.GetEdgeInfo(edge).AssociatedEdge;
								sourceNode = edge.Source;
								targetPoint = graph.GetTargetPointRel(edge);
							}
						}
						ObjectLinkedList points = graph.GetPointList(edge);
						if (sourcePoint != null)
						{
							points.AddFirst(sourcePoint);
						}
						else
						{
							// Without a known source point, the chain of first in-edges is walked
							// back until it reaches sourceNode, and that edge's source point caps
							// the path. If the chain runs out first, no point is added.
							Edge inEdge = node.FirstInEdge;
							while (inEdge != null && inEdge.Source != sourceNode)
							{
								inEdge = inEdge.Source.FirstInEdge;
							}
							if (inEdge != null)
							{
								points.AddFirst(graph.GetSourcePointRel(inEdge));
							}
						}
						if (targetPoint != null)
						{
							points.AddLast(targetPoint);
						}
						else
						{
							Edge outEdge = node.FirstOutEdge;
							while (outEdge != null && outEdge.Target != targetNode)
							{
								outEdge = outEdge.Target.FirstOutEdge;
							}
							if (outEdge != null)
							{
								points.AddLast(graph.GetTargetPointRel(outEdge));
							}
						}
						// A plain bend is interpolated within its own layer's top to bottom
						// window.
						graph.SetCenter(node, NodeArranger.InterpolateX(points, layerTop[index], layerBottom[index], y), y);
						break;
					}
					case NodeKind.GroupLeftBorder:
					{
						// Group border nodes are pinned to the left or right side of their group's
						// box as the swim-lane layouter computed it.
						GroupBounds groupBounds = this.swimLaneLayouter.GetGroupNodeData(nodeInfo.GroupNode);
						graph.SetCenter(node, groupBounds.Box.X, y);
						break;
					}
					case NodeKind.GroupRightBorder:
					{
						GroupBounds groupBounds = this.swimLaneLayouter.GetGroupNodeData(nodeInfo.GroupNode);
						graph.SetCenter(node, groupBounds.Box.X + groupBounds.Box.Width, y);
						break;
					}
					// Normal nodes and any other kinds keep their coordinates.
					default:
						break;
					}
				}
			}
			// With every node placed, each layer is reordered by centre x so the sequence matches
			// the new positions.
			LayerSequenceSorter sorter = new LayerSequenceSorter();
			IComparer sequenceComparator = new NodeArranger.EdgeYComparer(graph);
			sorter.SequenceComparator = sequenceComparator;
			sorter.Sequence(graph, layers, lookup, editor);
			this.swimLaneLayouter.ApplyLayerCoordinates(layers);
		}
		
		/// <summary>
		/// Returns the x where the polyline reaches y. With one or two points it uses the line
		/// through the first and last point, or their mean x when both share a y. Example: (0,0) to
		/// (10,20) at y 5 gives 2.5.
		/// </summary>
		private static double InterpolateX(ObjectLinkedList points, double minY, double maxY, double y)
		{
			if (points.Count < 3)
			{
				Point2 first = (Point2) points.First;
				Point2 last = (Point2) points.Last;
				if (last.YCoord != first.YCoord)
				{
					return first.XCoord + (last.XCoord - first.XCoord) * ((y - first.YCoord) / (last.YCoord - first.YCoord));
				}
				return (first.XCoord + last.XCoord) * 0.5;
			}
			// For longer paths, lowerLink starts one point in from the front and skips points with
			// y below minY, never passing the last point. upperLink does the same from the back
			// for y above maxY, and if the two meet, that point's x is returned.
			ChainLink lowerLink = points.FirstCell.GetPrevious();
			while (lowerLink.GetPrevious() != null && ((Point2) lowerLink.Info).YCoord < minY)
			{
				lowerLink = lowerLink.GetPrevious();
			}
			ChainLink upperLink = points.LastCell.GetNext();
			while (upperLink.GetNext() != null && ((Point2) upperLink.Info).YCoord > maxY)
			{
				upperLink = upperLink.GetNext();
			}
			if (upperLink == lowerLink)
			{
				return ((Point2) lowerLink.Info).XCoord;
			}
			// Starting from the point before lowerLink, the scan stops at the first point with y
			// at or past the target. If that is the list's first point, its x is returned;
			// otherwise the segment from its predecessor is interpolated, or the mean x is used
			// when the segment is flat.
			ChainLink current = lowerLink.GetNext();
			while (current.GetPrevious() != null && ((Point2) current.Info).YCoord < y)
			{
				current = current.GetPrevious();
			}
			if (current.GetNext() == null)
			{
				return ((Point2) current.Info).XCoord;
			}
			Point2 previous = (Point2) current.GetNext().Info;
			Point2 point = (Point2) current.Info;
			if (previous.YCoord != point.YCoord)
			{
				return previous.XCoord + (point.XCoord - previous.XCoord) * ((y - previous.YCoord) / (point.YCoord - previous.YCoord));
			}
			return (previous.XCoord + point.XCoord) * 0.5;
		}
		
		
		private SwimLaneLayouter swimLaneLayouter;
		
		
		/// <summary>
		/// Compares nodes by their centre x in the graph, giving -1, 0 or 1, so nodes with equal x
		/// tie.
		/// </summary>
		private sealed class EdgeYComparer : IComparer
		{
            private readonly LayoutGraph graph;
			public EdgeYComparer(LayoutGraph graph)
			{
				this.graph = graph;
			}
			int IComparer.Compare(object x, object y)
			{
				double difference = this.graph.GetCenterX((Vertex) x) - this.graph.GetCenterX((Vertex) y);
				if (difference > 0.0)
				{
					return 1;
				}
				if (difference < 0.0)
				{
					return -1;
				}
				return 0;
			}
		}
		
		
	}
}
