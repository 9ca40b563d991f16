/*
 * Shifts each subtree of a tree layout along the edge that attaches it, toward that edge's other
 * end, as far as it can go without creating a new overlap among nodes, node label boxes and edge
 * segments. ApplyLayout builds one candidate per node, label box, edge and edge offset, then
 * records every overlap already present using an interval sweep. It orders nodes by BFS layer,
 * subtree area and fan order, then bisects each non-root node's subtree along its edge. Each trial
 * position is checked with a fresh sweep. The graph, the candidate list and reportedPairs are
 * shared state that is only valid inside one ApplyLayout call.
 */
namespace GraphLayout
{
	using System;
	using System.Collections;
	using System.Diagnostics;
	using App.Geometry;
	using App.Maps;
	using Algorithms;
	using GraphAlgorithms;

	internal class LabelPlacementStage : CanonicalMultiStageLayouter
	{
		public LabelPlacementStage()
		{
		}

		/// <summary>
		/// Minimum distance between an edge's end points, and between each offset segment's end
		/// points, that IsPlacementValid requires after a move.
		/// </summary>
		public virtual int LabelSpacing
		{
			get { return labelSpacing; }
			set { labelSpacing = value; }
		}

		/// <summary>
		/// Clearance added around moving nodes when testing for overlaps. ApplyLayout raises any
		/// value below 1 to 1, so a stored 0 reads back as 1 after a run.
		/// </summary>
		public virtual int NodeMargin
		{
			get { return nodeMargin; }
			set { nodeMargin = value; }
		}

		/// <summary>
		/// Returns the label boxes stored for the node, or null when no provider was registered.
		/// Each box is an offset rectangle relative to the node center, not an absolute position.
		/// </summary>
		private ObjectLinkedList GetNodeLabelBoxes(Vertex node)
		{
			if (nodeLabelBoxes == null)
			{
				return null;
			}
			return (ObjectLinkedList)nodeLabelBoxes.GetValue(node);
		}

		/// <summary>
		/// Returns the LabelOffset list for the edge, or null when no provider was registered.
		/// </summary>
		private ObjectLinkedList GetEdgeOffsets(Edge edge)
		{
			if (edgeOffsets == null)
			{
				return null;
			}
			return (ObjectLinkedList)edgeOffsets.GetValue(edge);
		}

		/// <summary>
		/// Shape code 0 means rectangular, and so does a missing shape provider, so every node
		/// counts as rectangular by default.
		/// </summary>
		private bool IsRectangularNode(Vertex node)
		{
			if (nodeShapes != null)
			{
				return nodeShapes.GetIntValue(node) == 0;
			}
			return true;
		}

		/// <summary>
		/// Shape code 1 means round. Without a shape provider no node is round, which keeps the two
		/// predicates mutually exclusive in that case.
		/// </summary>
		private bool IsRoundNode(Vertex node)
		{
			if (nodeShapes != null)
			{
				return nodeShapes.GetIntValue(node) == 1;
			}
			return false;
		}

		/// <summary>
		/// Step order matters. The data providers and reportedPairs must be set before
		/// CreateCandidates, and the candidates must exist before any CompactSubtree call, because
		/// the overlap check only fails for pairs not recorded at creation.
		/// </summary>
		public override void ApplyLayout(LayoutGraph layoutGraph)
		{
			reportedPairs = new HashMap();
			graph = layoutGraph;
			nodeShapes = layoutGraph.GetDataProvider(NodeShapeKey);
			nodeLabelBoxes = layoutGraph.GetDataProvider(NodeToLabelBoxesKey);
			edgeOffsets = layoutGraph.GetDataProvider(EdgeToMultiEdgesKey);
			// Forces both clearances to at least 1, so the enlarged boxes and distance tests
			// always keep a positive gap.
			nodeMargin = Math.Max(1, nodeMargin);
			minimumClearance = Math.Max(1, minimumClearance);

			Vertex root = RootNode;
			// The tree edges' paths are reversed here, and the loop after compaction reverses both
			// edges and paths again, so the layout ends in the same orientation it started in.
			EdgeList2 treeEdges = TreeAlgorithms.CollectTreeEdges(layoutGraph, root);
			for (IEdgeCursor edgeCursor = treeEdges.GetCursor2(); edgeCursor.IsValid; edgeCursor.Advance())
			{
				LayoutUtilities.ReverseEdgePath(layoutGraph.GetEdgeLayout(edgeCursor.Edge));
			}

			NodeList nodes = new NodeList(layoutGraph.GetNodeCursor());
			IMutableStore layers = layoutGraph.CreateNodeMap();
			// Fills layers with BFS layer numbers from the root. PriorityComparer reads them.
			PlaceNodeLabels(root, layers);
			IMutableStore subtreeAreas = layoutGraph.CreateNodeMap();
			PlaceSubtreeLabels(root, subtreeAreas);
			IMutableStore fanOrder = layoutGraph.CreateNodeMap();
			AssignFanOrder(fanOrder);
			// After sorting, higher layers come first. Within a layer, smaller subtrees come first
			// (areas within AreaTolerance count as equal), and fan order breaks any remaining tie.
			nodes.SortWith(new PriorityComparer(layers, subtreeAreas, fanOrder));

			// Candidates are created once and shared by every CompactSubtree call. Their Placement
			// and IsActive fields are updated in place as subtrees move.
			ObjectLinkedList candidates = CreateCandidates();
			IMutableStore savedPositions = layoutGraph.CreateNodeMap();
			for (INodeCursor nodeCursor = nodes.GetNodeCursor(); nodeCursor.IsValid; nodeCursor.Advance())
			{
				Vertex node = nodeCursor.Node;
				// The root has no attaching edge, so it is never moved.
				if (!ReferenceEquals(node, root))
				{
					Edge parentEdge = GetParentEdge(node);
					CompactSubtree(parentEdge, savedPositions, candidates);
				}
			}

			for (IEdgeCursor edgeCursor = treeEdges.GetCursor2(); edgeCursor.IsValid; edgeCursor.Advance())
			{
				Edge edge = edgeCursor.Edge;
				layoutGraph.ReverseEdge(edge);
				LayoutUtilities.ReverseEdgePath(layoutGraph.GetEdgeLayout(edge));
			}
			layoutGraph.RegisterNodeMap(savedPositions);
			layoutGraph.RegisterNodeMap(fanOrder);
			layoutGraph.RegisterNodeMap(layers);
			layoutGraph.RegisterNodeMap(subtreeAreas);
		}

		/// <summary>
		/// For nodes with more than four out-edges, sorts the in-edges by angle around the node,
		/// then hands out round numbers. Each pass over the remaining children assigns the current
		/// round to every other child visited and removes it, so neighbouring children tend to land
		/// in different rounds. Nodes that are never assigned keep the map default.
		/// </summary>
		private void AssignFanOrder(IMutableStore fanOrder)
		{
			for (INodeCursor nodeCursor = graph.GetNodeCursor(); nodeCursor.IsValid; nodeCursor.Advance())
			{
				Vertex node = nodeCursor.Node;
				if (node.OutDegree > 4)
				{
					Point2 center = graph.GetCenter(node);
					// Without an in-edge there is no parent direction, so the reference angle
					// falls back to pi.
					Point2 parentCenter = node.InDegree > 0 ? graph.GetCenter(node.FirstInEdge.Source) : null;
					double referenceAngle = parentCenter == null ? Math.PI : GetAngle(center, parentCenter);
					IComparer comparer = new AngleComparer(this, center, referenceAngle);
					EdgeList2 edges = new EdgeList2(node.EnumerateInEdgeList());
					edges.SortWith(comparer);
					NodeList children = new NodeList();
					for (IEdgeCursor edgeCursor = edges.GetCursor2(); edgeCursor.IsValid; edgeCursor.Advance())
					{
						children.Add(edgeCursor.Edge.Target);
					}
					int round = 1;
					while (!children.Empty)
					{
						bool take = true;
						for (INodeCursor childCursor = children.GetNodeCursor(); childCursor.IsValid; childCursor.Advance())
						{
							if (take)
							{
								fanOrder.SetInt(children.RemoveAt(childCursor), round);
							}
							take = !take;
						}
						round++;
					}
				}
			}
		}

		/// <summary>
		/// Direction from one point to another, in radians, in the range returned by Math.Atan2.
		/// </summary>
		private static double GetAngle(Point2 from, Point2 to)
		{
			double dx = to.XCoord - from.XCoord;
			double dy = to.YCoord - from.YCoord;
			return Math.Atan2(dy, dx);
		}

		private Point2 GetMidpoint(LineSegment segment)
		{
			return Point2.Midpoint(segment.FirstEndPoint, segment.SecondEndPoint);
		}

		/// <summary>
		/// Bisection search along the edge. Each pass moves the subtree by half of the current path
		/// vector. If that position is valid, the remaining path becomes the far half; otherwise
		/// the move is undone and the near half is kept. For example, a path from (0,0) to (80,0)
		/// first tries a shift of (40,0); if that succeeds, the next trial adds (20,0). The loop
		/// ends once the path is no longer longer than MinimumSegmentLength.
		/// </summary>
		private void CompactSubtree(Edge edge, IMutableStore savedPositions, ObjectLinkedList candidates)
		{
			Vertex subtreeRoot = edge.Target;
			IMutableStore inSubtree = MapFactory.NodeMapFromBools(new bool[graph.NodeCount]);
			NodeList subtreeNodes = CollectSubtree(subtreeRoot);
			for (INodeCursor nodeCursor = subtreeNodes.GetNodeCursor(); nodeCursor.IsValid; nodeCursor.Advance())
			{
				inSubtree.SetBool(nodeCursor.Node, true);
			}
			LineSegment path = new LineSegment(graph.GetTargetPointAbs(edge), graph.GetSourcePointAbs(edge));
			// The sweep area covers the subtree at every point along the full path, so the
			// candidates collected once here stay relevant for all trial positions.
			Rectangle2 sweepArea = GetSweepArea(path, subtreeNodes, nodeMargin);
			ObjectLinkedList[] relevant = CollectRelevantCandidates(inSubtree, sweepArea, candidates);
			while (path.GetReversedScope() > MinimumSegmentLength)
			{
				// Centers are saved before every trial so that a failed trial can be undone
				// exactly.
				SavePositions(subtreeNodes.GetNodeCursor(), savedPositions);
				Point2 start = path.FirstEndPoint;
				Point2 middle = GetMidpoint(path);
				LayoutUtilities.TranslateNodesAndInnerEdges(graph, subtreeNodes.GetNodeCursor(), middle.X - start.X, middle.Y - start.Y);
				if (IsPlacementValid(edge, relevant))
				{
					path = new LineSegment(GetMidpoint(path), path.SecondEndPoint);
				}
				else
				{
					path = new LineSegment(path.FirstEndPoint, GetMidpoint(path));
					RestorePositions(subtreeNodes.GetNodeCursor(), savedPositions);
				}
			}
		}

		/// <summary>
		/// Builds two lists, indexed by activeIndex (moving candidates) and allIndex (all
		/// candidates touching the area). It also refreshes the state left over from the previous
		/// subtree: candidates that were active last time get their placement recomputed from the
		/// current geometry and are deactivated unless they move again.
		/// </summary>
		private ObjectLinkedList[] CollectRelevantCandidates(IMutableStore inSubtree, Rectangle2 area, ObjectLinkedList candidates)
		{
			ObjectLinkedList[] result = new ObjectLinkedList[2];
			result[activeIndex] = new ObjectLinkedList();
			result[allIndex] = new ObjectLinkedList();
			for (GraphAlgorithms.ICursor cursor = candidates.GetCursor(); cursor.IsValid; cursor.Advance())
			{
				LabelCandidate candidate = (LabelCandidate)cursor.Current;
				if (candidate.IsNodeCandidate())
				{
					Vertex node = (Vertex)candidate.Owner;
					bool moving = inSubtree.GetBoolValue(node);
					if (moving)
					{
						Rectangle2 box = graph.GetRectangle(node);
						// Moving nodes are tested with a box grown by nodeMargin, while Bounds
						// keeps the plain node rectangle for IsLabelClearOfNode.
						Rectangle2 enlarged = EnlargeBox(box, nodeMargin);
						candidate.Placement = enlarged;
						candidate.Bounds = box;
						candidate.IsActive = moving;
						if (Rectangle2.Intersects(enlarged, area))
						{
							result[activeIndex].Add(candidate);
							result[allIndex].Add(candidate);
						}
					}
					else if (candidate.IsActive)
					{
						// This node moved in an earlier compaction. Its placement still holds the
						// enlarged box, so it is reset to the node's current rectangle.
						Rectangle2 box = graph.GetRectangle(node);
						candidate.Placement = box;
						candidate.Bounds = box;
						candidate.IsActive = false;
						if (Rectangle2.Intersects(box, area))
						{
							result[allIndex].Add(candidate);
						}
					}
					else if (Rectangle2.Intersects(candidate.BoundingBox, area))
					{
						result[allIndex].Add(candidate);
					}
				}
				else if (candidate.IsLabelCandidate())
				{
					// For label candidates, Bounds holds the offset relative to the node center,
					// so the absolute box is rebuilt from the node's current center.
					bool moving = inSubtree.GetBoolValue(candidate.Owner);
					if (!moving && !candidate.IsActive)
					{
						if (Rectangle2.Intersects(candidate.BoundingBox, area))
						{
							result[allIndex].Add(candidate);
						}
					}
					else
					{
						Vertex node = (Vertex)candidate.Owner;
						Point2 center = graph.GetCenter(node);
						Rectangle2 offset = candidate.Bounds;
						Rectangle2 box = new Rectangle2(center.X + offset.X, center.Y + offset.Y, offset.Width, offset.Height);
						candidate.Placement = box;
						candidate.IsActive = moving;
						if (Rectangle2.Intersects(box, area))
						{
							if (moving)
							{
								result[activeIndex].Add(candidate);
							}
							result[allIndex].Add(candidate);
						}
					}
				}
				else
				{
					Edge edge = (Edge)candidate.Owner;
					// An edge moves, and changes shape, when either end is in the subtree.
					bool moving = inSubtree.GetBoolValue(edge.Source) || inSubtree.GetBoolValue(edge.Target);
					if (!moving && !candidate.IsActive)
					{
						if (Rectangle2.Intersects(candidate.BoundingBox, area))
						{
							result[allIndex].Add(candidate);
						}
					}
					else
					{
						LineSegment segment = candidate.HasOffsetTemplate() ? candidate.OffsetTemplate.ComputeSegment(graph) : GetEdgeSegment(edge);
						candidate.Placement = segment;
						candidate.IsActive = moving;
						if (Rectangle2.Intersects(segment.BoundingBox, area))
						{
							if (moving)
							{
								result[activeIndex].Add(candidate);
							}
							result[allIndex].Add(candidate);
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Union of the node boxes, each stretched by the path vector toward the direction of
		/// motion, plus margin on all sides. Example: a box at x=0 with width 10 and dx=-30 gives
		/// minX=-30 and maxX=10.
		/// </summary>
		private Rectangle2 GetSweepArea(LineSegment path, NodeList nodes, double margin)
		{
			double dx = path.SecondEndPoint.X - path.FirstEndPoint.X;
			double dy = path.SecondEndPoint.Y - path.FirstEndPoint.Y;
			double minX = double.MaxValue;
			double minY = double.MaxValue;
			double maxX = double.MinValue;
			double maxY = double.MinValue;
			for (INodeCursor nodeCursor = nodes.GetNodeCursor(); nodeCursor.IsValid; nodeCursor.Advance())
			{
				IRectangle box = graph.GetNodeLayout(nodeCursor.Node);
				if (dx > 0d)
				{
					minX = Math.Min(minX, box.X);
					maxX = Math.Max(maxX, box.X + box.Width + dx);
				}
				else
				{
					minX = Math.Min(minX, box.X + dx);
					maxX = Math.Max(maxX, box.X + box.Width);
				}
				if (dy > 0d)
				{
					minY = Math.Min(minY, box.Y);
					maxY = Math.Max(maxY, box.Y + box.Height + dy);
				}
				else
				{
					minY = Math.Min(minY, box.Y + dy);
					maxY = Math.Max(maxY, box.Y + box.Height);
				}
			}
			return new Rectangle2(minX - margin, minY - margin, maxX - minX + 2d * margin, maxY - minY + 2d * margin);
		}

		/// <summary>
		/// Union of node rectangles and their absolute label boxes, grown by margin. An empty
		/// cursor gives a rectangle with width and height of -1. The cursor is advanced to its end.
		/// </summary>
		private Rectangle2 GetBoundsWithLabels(LayoutGraph layoutGraph, INodeCursor nodes, double margin)
		{
			if (!nodes.IsValid)
			{
				return new Rectangle2(0d, 0d, -1d, -1d);
			}
			double minX = double.MaxValue;
			double minY = double.MaxValue;
			double maxX = double.MinValue;
			double maxY = double.MinValue;
			while (nodes.IsValid)
			{
				Vertex node = nodes.Node;
				IRectangle box = layoutGraph.GetNodeLayout(node);
				minX = Math.Min(minX, box.X);
				minY = Math.Min(minY, box.Y);
				maxX = Math.Max(maxX, box.X + box.Width);
				maxY = Math.Max(maxY, box.Y + box.Height);
				ObjectLinkedList labelBoxes = GetNodeLabelBoxes(node);
				if (labelBoxes != null && !labelBoxes.Empty)
				{
					Point2 center = graph.GetCenter(node);
					for (GraphAlgorithms.ICursor cursor = labelBoxes.GetCursor(); cursor.IsValid; cursor.Advance())
					{
						Rectangle2 offset = (Rectangle2)cursor.Current;
						minX = Math.Min(minX, center.X + offset.X);
						minY = Math.Min(minY, center.Y + offset.Y);
						maxX = Math.Max(maxX, center.X + offset.X + offset.Width);
						maxY = Math.Max(maxY, center.Y + offset.Y + offset.Height);
					}
				}
				nodes.Advance();
			}
			return new Rectangle2(minX - margin, minY - margin, maxX - minX + 2d * margin, maxY - minY + 2d * margin);
		}

		/// <summary>
		/// Stores each node's current center in the map. The cursor is consumed, so callers pass a
		/// fresh cursor each time.
		/// </summary>
		private void SavePositions(INodeCursor nodes, IMutableStore positions)
		{
			for (; nodes.IsValid; nodes.Advance())
			{
				Vertex node = nodes.Node;
				positions.SetObject(node, graph.GetCenter(node));
			}
		}

		/// <summary>
		/// Puts every node back at the center SavePositions stored for it. Calling it for a node
		/// that was never saved would read an unset map value.
		/// </summary>
		private void RestorePositions(INodeCursor nodes, IMutableStore positions)
		{
			for (; nodes.IsValid; nodes.Advance())
			{
				Vertex node = nodes.Node;
				graph.SetCenter(node, (Point2)positions.GetValue(node));
			}
		}

		/// <summary>
		/// Radius used for round nodes: half of the larger side. A 20x30 node gives 15.
		/// </summary>
		private double GetRadius(Vertex node)
		{
			return Math.Max(graph.GetWidth(node), graph.GetHeight(node)) * 0.5;
		}

		/// <summary>
		/// Tells whether neither end, one end, or both ends of the edge lie in the moving subtree.
		/// </summary>
		private sbyte ClassifyEdge(Edge edge, IMutableStore inSubtree)
		{
			if (inSubtree.GetBoolValue(edge.Source) && inSubtree.GetBoolValue(edge.Target))
			{
				return BothEndsMoving;
			}
			if (!inSubtree.GetBoolValue(edge.Source) && !inSubtree.GetBoolValue(edge.Target))
			{
				return NoEndMoving;
			}
			return OneEndMoving;
		}

		/// <summary>
		/// A trial position is rejected when the moved edge, or any of its offset segments, gets
		/// shorter than labelSpacing, or when HasOverlaps finds an overlap that was not in the
		/// initial layout.
		/// </summary>
		private bool IsPlacementValid(Edge edge, ObjectLinkedList[] candidates)
		{
			double length = Point2.Distance(graph.GetSourcePointAbs(edge), graph.GetTargetPointAbs(edge));
			if (length < labelSpacing)
			{
				return false;
			}
			ObjectLinkedList offsets = GetEdgeOffsets(edge);
			if (offsets != null)
			{
				for (GraphAlgorithms.ICursor cursor = offsets.GetCursor(); cursor.IsValid; cursor.Advance())
				{
					LabelOffset offset = (LabelOffset)cursor.Current;
					length = offset.ComputeSegment(graph).GetReversedScope();
					if (!(length >= labelSpacing))
					{
						return false;
					}
				}
			}
			if (HasOverlaps(candidates, edge))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Collects the points where the segment crosses the four sides of the box, plus any box
		/// corners that lie on the segment, so a point can appear twice. Returns null when there is
		/// none.
		/// </summary>
		private static Point2[] GetBoxIntersections(Rectangle2 box, LineSegment segment)
		{
			Point2 topLeft = box.Location;
			Point2 bottomLeft = new Point2(topLeft.XCoord, topLeft.YCoord + box.Height);
			Point2 bottomRight = new Point2(bottomLeft.XCoord + box.Width, bottomLeft.YCoord);
			Point2 topRight = new Point2(bottomRight.XCoord, topLeft.YCoord);
			ObjectLinkedList points = new ObjectLinkedList();
			Point2 hit = LineSegment.IntersectSegments(new LineSegment(topLeft, bottomLeft), segment);
			if (hit != null)
			{
				points.Add(hit);
			}
			hit = LineSegment.IntersectSegments(new LineSegment(topRight, bottomRight), segment);
			if (hit != null)
			{
				points.Add(hit);
			}
			hit = LineSegment.IntersectSegments(new LineSegment(topLeft, topRight), segment);
			if (hit != null)
			{
				points.Add(hit);
			}
			hit = LineSegment.IntersectSegments(new LineSegment(bottomLeft, bottomRight), segment);
			if (hit != null)
			{
				points.Add(hit);
			}
			if (segment.ContainsPoint(topLeft))
			{
				points.Add(topLeft);
			}
			if (segment.ContainsPoint(topRight))
			{
				points.Add(topRight);
			}
			if (segment.ContainsPoint(bottomLeft))
			{
				points.Add(bottomLeft);
			}
			if (segment.ContainsPoint(bottomRight))
			{
				points.Add(bottomRight);
			}
			if (points.Empty)
			{
				return null;
			}
			Point2[] result = new Point2[points.Count];
			int index = 0;
			for (GraphAlgorithms.ICursor cursor = points.GetCursor(); cursor.IsValid; cursor.Advance())
			{
				result[index++] = (Point2)cursor.Current;
			}
			return result;
		}

		/// <summary>
		/// Distance between two disjoint boxes, measured along the line joining their centers from
		/// where it leaves the first box to where it enters the second. Example: boxes (0,0,10,10)
		/// and (20,0,10,10) give exits (10,5) and (20,5), so the distance is 10.
		/// </summary>
		private static double GetBoxDistance(Rectangle2 first, Rectangle2 second)
		{
			if (Rectangle2.Intersects(first, second))
			{
				return 0d;
			}
			Point2 firstCenter = new Point2(first.X + first.Width * 0.5, first.Y + first.Height * 0.5);
			Point2 secondCenter = new Point2(second.X + second.Width * 0.5, second.Y + second.Height * 0.5);
			LineSegment connection = new LineSegment(firstCenter, secondCenter);
			// The center segment of two disjoint boxes always crosses both outlines, so index 0
			// exists here.
			Point2 firstExit = GetBoxIntersections(first, connection)[0];
			Point2 secondExit = GetBoxIntersections(second, connection)[0];
			return Point2.Distance(firstExit, secondExit);
		}

		/// <summary>
		/// Zero when the point is inside; otherwise the smallest distance to any of the four sides.
		/// </summary>
		private static double GetPointDistance(Rectangle2 box, Point2 point)
		{
			if (box.Contains(point))
			{
				return 0d;
			}
			Point2 topLeft = box.Location;
			Point2 bottomLeft = new Point2(topLeft.XCoord, topLeft.YCoord + box.Height);
			Point2 bottomRight = new Point2(bottomLeft.XCoord + box.Width, bottomLeft.YCoord);
			Point2 topRight = new Point2(bottomRight.XCoord, topLeft.YCoord);
			double distance = GetPointSegmentDistance(new LineSegment(topLeft, bottomLeft), point);
			distance = Math.Min(distance, GetPointSegmentDistance(new LineSegment(topRight, bottomRight), point));
			distance = Math.Min(distance, GetPointSegmentDistance(new LineSegment(topLeft, topRight), point));
			distance = Math.Min(distance, GetPointSegmentDistance(new LineSegment(bottomLeft, bottomRight), point));
			return distance;
		}

		/// <summary>
		/// Node-node overlap test. It first requires the two placement boxes to intersect; two
		/// rectangles then count as overlapping. Round pairs compare center distance with their
		/// radii; mixed pairs use the round radius plus the rectangle's half diagonal. Example:
		/// round boxes 20x20 and 30x30 have radii 10 and 15, so centers 24 apart give 24-25 &lt; 0,
		/// which is an overlap.
		/// </summary>
		internal bool AreCandidatesOverlapping(LabelPlacementStage.LabelCandidate first, LabelPlacementStage.LabelCandidate second)
		{
			Vertex firstNode = (Vertex)first.Owner;
			Vertex secondNode = (Vertex)second.Owner;
			if (!Rectangle2.Intersects(first.BoundingBox, second.BoundingBox))
			{
				return false;
			}
			if (IsRectangularNode(firstNode) && IsRectangularNode(secondNode))
			{
				return true;
			}
			if (IsRoundNode(firstNode) && IsRoundNode(secondNode))
			{
				double firstRadius = Math.Max(first.BoundingBox.Width, first.BoundingBox.Height) * 0.5;
				double secondRadius = Math.Max(second.BoundingBox.Width, second.BoundingBox.Height) * 0.5;
				return Point2.Distance(graph.GetCenter(firstNode), graph.GetCenter(secondNode)) - firstRadius - secondRadius < 0d;
			}
			LabelCandidate rectangular = IsRectangularNode(firstNode) ? first : second;
			LabelCandidate round = IsRoundNode(firstNode) ? first : second;
			double width = rectangular.BoundingBox.Width;
			double height = rectangular.BoundingBox.Height;
			double halfDiagonal = Math.Sqrt(height * height + width * width) * 0.5;
			double radius = Math.Max(round.BoundingBox.Width, round.BoundingBox.Height) * 0.5;
			return Point2.Distance(graph.GetCenter(firstNode), graph.GetCenter(secondNode)) - radius - halfDiagonal < 0d;
		}

		/// <summary>
		/// Returns true when the segment comes within minimumClearance of the node. The node is
		/// modelled as a disk of its radius if round, or of its half diagonal otherwise. Example: a
		/// 6x8 rectangle has half diagonal 5; a segment 5.5 from the center with clearance 1 gives
		/// -0.5, so the result is true.
		/// </summary>
		internal bool IsSegmentClearOfNode(Vertex node, LineSegment segment)
		{
			if (!Rectangle2.Intersects(graph.GetRectangle(node), segment.BoundingBox))
			{
				return false;
			}
			double clearance = 0d;
			if (IsRoundNode(node))
			{
				clearance = GetPointSegmentDistance(segment, graph.GetCenter(node)) - GetRadius(node) - minimumClearance;
			}
			else
			{
				double halfDiagonal = Point2.Distance(graph.GetCenter(node), graph.GetLocation(node));
				clearance = GetPointSegmentDistance(segment, graph.GetCenter(node)) - halfDiagonal - minimumClearance;
			}
			return clearance < 0d;
		}

		/// <summary>
		/// Grows the box by margin on every side, so width and height increase by twice the margin.
		/// </summary>
		private static Rectangle2 EnlargeBox(Rectangle2 box, double margin)
		{
			Point2 location = box.Location;
			return new Rectangle2(location.X - margin, location.Y - margin, box.Width + 2d * margin, box.Height + 2d * margin);
		}

		/// <summary>
		/// True when the gap between the two nodes exceeds nodeMargin, using the same disk and box
		/// models as AreCandidatesOverlapping.
		/// </summary>
		private bool AreNodesSeparated(Vertex first, Vertex second)
		{
			if (IsRoundNode(first) && IsRoundNode(second))
			{
				double gap = Point2.Distance(graph.GetCenter(first), graph.GetCenter(second)) - GetRadius(first) - GetRadius(second);
				return gap > nodeMargin;
			}
			if (IsRectangularNode(first) && IsRectangularNode(second))
			{
				Rectangle2 enlarged = EnlargeBox(graph.GetRectangle(first), nodeMargin);
				return !Rectangle2.Intersects(enlarged, graph.GetRectangle(second));
			}
			Vertex rectangular = IsRectangularNode(first) ? first : second;
			Vertex round = IsRoundNode(first) ? first : second;
			double halfDiagonal = Point2.Distance(graph.GetCenter(rectangular), graph.GetLocation(rectangular));
			double distance = Point2.Distance(graph.GetCenter(first), graph.GetCenter(second)) - halfDiagonal - GetRadius(round);
			return distance > nodeMargin;
		}

		/// <summary>
		/// Gap between two nodes under the same shape models, clamped so that overlapping nodes
		/// give 0 rather than a negative value.
		/// </summary>
		private double GetNodeDistance(Vertex first, Vertex second)
		{
			double distance = 0d;
			if (IsRoundNode(first) && IsRoundNode(second))
			{
				distance = Point2.Distance(graph.GetCenter(first), graph.GetCenter(second)) - GetRadius(first) - GetRadius(second);
			}
			else if (IsRectangularNode(first) && IsRectangularNode(second))
			{
				distance = GetBoxDistance(graph.GetRectangle(first), graph.GetRectangle(second));
			}
			else
			{
				Vertex rectangular = IsRectangularNode(first) ? first : second;
				Vertex round = IsRoundNode(first) ? first : second;
				distance = GetPointDistance(graph.GetRectangle(rectangular), graph.GetCenter(round)) - GetRadius(round);
			}
			return Math.Max(0d, distance);
		}

		/// <summary>
		/// Zero when the segments cross; otherwise the smallest distance from any of the four end
		/// points to the other segment, which is the exact distance for non-crossing segments.
		/// </summary>
		private static double GetSegmentDistance(LineSegment first, LineSegment second)
		{
			if (LineSegment.IntersectSegments(first, second) != null)
			{
				return 0d;
			}
			double distance = GetPointSegmentDistance(first, second.FirstEndPoint);
			distance = Math.Min(distance, GetPointSegmentDistance(first, second.SecondEndPoint));
			distance = Math.Min(distance, GetPointSegmentDistance(second, first.FirstEndPoint));
			distance = Math.Min(distance, GetPointSegmentDistance(second, first.SecondEndPoint));
			return distance;
		}

		/// <summary>
		/// Zero when the segment touches the box; otherwise the smallest distance to any of the
		/// four sides.
		/// </summary>
		private static double GetBoxSegmentDistance(Rectangle2 box, LineSegment segment)
		{
			if (segment.IntersectsBox(box))
			{
				return 0d;
			}
			Point2 topLeft = box.Location;
			Point2 bottomLeft = new Point2(topLeft.XCoord, topLeft.YCoord + box.Height);
			Point2 bottomRight = new Point2(bottomLeft.XCoord + box.Width, bottomLeft.YCoord);
			Point2 topRight = new Point2(bottomRight.XCoord, topLeft.YCoord);
			LineSegment left = new LineSegment(topLeft, bottomLeft);
			LineSegment right = new LineSegment(topRight, bottomRight);
			LineSegment top = new LineSegment(topLeft, topRight);
			LineSegment bottom = new LineSegment(bottomLeft, bottomRight);
			double distance = GetSegmentDistance(segment, left);
			distance = Math.Min(distance, GetSegmentDistance(segment, right));
			distance = Math.Min(distance, GetSegmentDistance(segment, top));
			distance = Math.Min(distance, GetSegmentDistance(segment, bottom));
			return distance;
		}

		/// <summary>
		/// Distance from the node outline to the straight segment between the edge's end points,
		/// clamped at 0.
		/// </summary>
		private double GetNodeEdgeDistance(Vertex node, Edge edge)
		{
			double distance = 0d;
			LineSegment segment = GetEdgeSegment(edge);
			if (IsRoundNode(node))
			{
				distance = GetPointSegmentDistance(segment, graph.GetCenter(node)) - GetRadius(node);
			}
			else
			{
				distance = GetBoxSegmentDistance(graph.GetRectangle(node), segment);
			}
			return Math.Max(0d, distance);
		}

		/// <summary>
		/// Returns true when the label box overlaps the node, not when it is clear. Rectangular
		/// nodes overlap as soon as their raw Bounds intersect the label box. Round nodes compare
		/// the center distance with the node radius plus half of the label's diagonal.
		/// </summary>
		internal bool IsLabelClearOfNode(LabelPlacementStage.LabelCandidate nodeCandidate, LabelPlacementStage.LabelCandidate labelCandidate)
		{
			Vertex node = (Vertex)nodeCandidate.Owner;
			Rectangle2 labelBox = labelCandidate.BoundingBox;
			if (!Rectangle2.Intersects(nodeCandidate.Bounds, labelBox))
			{
				return false;
			}
			if (IsRectangularNode(node))
			{
				return true;
			}
			double labelRadius = Math.Sqrt(labelBox.Height * labelBox.Height + labelBox.Width * labelBox.Width) * 0.5;
			double nodeRadius = Math.Max(nodeCandidate.Bounds.Width, nodeCandidate.Bounds.Height) * 0.5;
			Point2 labelCenter = new Point2(labelBox.X + labelBox.Width * 0.5, labelBox.Y + labelBox.Height * 0.5);
			return Point2.Distance(graph.GetCenter(node), labelCenter) - nodeRadius - labelRadius < 0d;
		}

		/// <summary>
		/// Only pairs with exactly one moving member count in check mode. Pairs of two resting
		/// candidates are not changed by the current move.
		/// </summary>
		internal bool HasSingleActiveCandidate(LabelPlacementStage.LabelCandidate first, LabelPlacementStage.LabelCandidate second)
		{
			int activeCount = first.IsActive ? 1 : 0;
			activeCount += second.IsActive ? 1 : 0;
			return activeCount == 1;
		}

		/// <summary>
		/// Distance from the point to the segment. If the point projects before the start, it is
		/// the distance to the start; if it projects beyond the end, the distance to the end;
		/// otherwise the perpendicular distance, found by removing the squared projection. Example:
		/// segment (0,0)-(10,0) and point (4,3) give 36+9-36 = 9, so the distance is 3. A
		/// zero-length segment falls back to the distance to its start.
		/// </summary>
		private static double GetPointSegmentDistance(LineSegment segment, Point2 point)
		{
			double startX = segment.FirstEndPoint.XCoord;
			double startY = segment.FirstEndPoint.YCoord;
			double dx = segment.SecondEndPoint.XCoord - startX;
			double dy = segment.SecondEndPoint.YCoord - startY;
			double px = point.X - startX;
			double py = point.Y - startY;
			double projectedSquare = 0d;
			double dot = px * dx + py * dy;
			// Past this test, px and py are reused as the vector from the point to the segment's
			// end.
			if (dot > 0d)
			{
				px = dx - px;
				py = dy - py;
				dot = px * dx + py * dy;
				if (dot <= 0d)
				{
					projectedSquare = 0d;
				}
				else
				{
					projectedSquare = dot * dot / (dx * dx + dy * dy);
				}
			}
			double distanceSquare = px * px + py * py - projectedSquare;
			// Rounding can make the difference slightly negative, so it is clamped before the
			// square root.
			if (distanceSquare < 0d)
			{
				return 0d;
			}
			return Math.Sqrt(distanceSquare);
		}

		/// <summary>
		/// Recomputes the placement of every moving candidate for the current trial position and
		/// unions their boxes into one area. Then it runs a sweep over all moving candidates plus
		/// any resting candidates inside that area. The result is true only if the sweep reports a
		/// pair that was not recorded when the candidates were created.
		/// </summary>
		private bool HasOverlaps(ObjectLinkedList[] candidates, Edge movedEdge)
		{
			double minX = double.MaxValue;
			double minY = double.MaxValue;
			double maxX = double.MinValue;
			double maxY = double.MinValue;
			for (GraphAlgorithms.ICursor cursor = candidates[activeIndex].GetCursor(); cursor.IsValid; cursor.Advance())
			{
				LabelCandidate candidate = (LabelCandidate)cursor.Current;
				if (candidate.IsNodeCandidate())
				{
					Vertex node = (Vertex)candidate.Owner;
					Rectangle2 box = graph.GetRectangle(node);
					Rectangle2 enlarged = EnlargeBox(box, nodeMargin);
					candidate.Bounds = box;
					candidate.Placement = enlarged;
					minX = Math.Min(minX, enlarged.X);
					minY = Math.Min(minY, enlarged.Y);
					maxX = Math.Max(maxX, enlarged.X + enlarged.Width);
					maxY = Math.Max(maxY, enlarged.Y + enlarged.Height);
				}
				else if (candidate.IsEdgeCandidate())
				{
					Edge edge = (Edge)candidate.Owner;
					LineSegment segment;
					if (candidate.HasOffsetTemplate())
					{
						segment = candidate.OffsetTemplate.ComputeSegment(graph);
					}
					else
					{
						segment = GetEdgeSegment(edge);
					}
					candidate.Placement = segment;
					// The plain candidate of the moved edge itself is left out of the area, since
					// it spans the whole gap being shortened. Its offset candidates are still
					// included.
					if (!ReferenceEquals(edge, movedEdge) || candidate.HasOffsetTemplate())
					{
						Rectangle2 box = segment.BoundingBox;
						minX = Math.Min(minX, box.X);
						minY = Math.Min(minY, box.Y);
						maxX = Math.Max(maxX, box.X + box.Width);
						maxY = Math.Max(maxY, box.Y + box.Height);
					}
				}
				else
				{
					Vertex node = (Vertex)candidate.Owner;
					Point2 center = graph.GetCenter(node);
					Rectangle2 offset = candidate.Bounds;
					Rectangle2 box = new Rectangle2(center.X + offset.X, center.Y + offset.Y, offset.Width, offset.Height);
					candidate.Placement = box;
					minX = Math.Min(minX, box.X);
					minY = Math.Min(minY, box.Y);
					maxX = Math.Max(maxX, box.X + box.Width);
					maxY = Math.Max(maxY, box.Y + box.Height);
				}
			}
			Rectangle2 area = new Rectangle2(minX, minY, maxX - minX, maxY - minY);
			ObjectLinkedList nearby = new ObjectLinkedList();
			for (GraphAlgorithms.ICursor cursor = candidates[allIndex].GetCursor(); cursor.IsValid; cursor.Advance())
			{
				LabelCandidate candidate = (LabelCandidate)cursor.Current;
				if (candidate.IsActive)
				{
					nearby.Add(candidate);
				}
				else if (Rectangle2.Intersects(candidate.BoundingBox, area))
				{
					nearby.Add(candidate);
				}
			}
			CandidateCollector collector = new CandidateCollector(this, false);
			IntervalSweep.SweepIntersections(nearby, collector);
			return collector.Found;
		}

		/// <summary>
		/// Numbers candidates from 1 upward; that index drives equality and hashing. A node
		/// candidate uses the node rectangle as both placement and bounds. A label candidate uses
		/// an absolute box as placement and the relative offset as bounds. Edge candidates hold
		/// segments, one per edge plus one per offset. The final record-mode sweep fills
		/// reportedPairs with the overlaps already present, so later checks ignore them.
		/// </summary>
		private ObjectLinkedList CreateCandidates()
		{
			ObjectLinkedList candidates = new ObjectLinkedList();
			int nextIndex = 1;
			for (INodeCursor nodeCursor = graph.GetNodeCursor(); nodeCursor.IsValid; nodeCursor.Advance())
			{
				Vertex node = nodeCursor.Node;
				candidates.Add(new LabelCandidate(this, node, nextIndex++, graph.GetRectangle(node), graph.GetRectangle(node), LabelCandidate.NodeKind));
				ObjectLinkedList labelBoxes = GetNodeLabelBoxes(node);
				if (labelBoxes != null && !labelBoxes.Empty)
				{
					Point2 center = graph.GetCenter(node);
					for (GraphAlgorithms.ICursor boxCursor = labelBoxes.GetCursor(); boxCursor.IsValid; boxCursor.Advance())
					{
						Rectangle2 offset = (Rectangle2)boxCursor.Current;
						Rectangle2 box = new Rectangle2(center.X + offset.X, center.Y + offset.Y, offset.Width, offset.Height);
						candidates.Add(new LabelCandidate(this, node, nextIndex++, box, offset, LabelCandidate.LabelKind));
					}
				}
			}
			for (IEdgeCursor edgeCursor = graph.GetEdgeCursor(); edgeCursor.IsValid; edgeCursor.Advance())
			{
				Edge edge = edgeCursor.Edge;
				candidates.Add(new LabelCandidate(this, edge, nextIndex++, GetEdgeSegment(edge), LabelCandidate.EdgeKind));
				ObjectLinkedList offsets = GetEdgeOffsets(edge);
				if (offsets != null && !offsets.Empty)
				{
					for (GraphAlgorithms.ICursor offsetCursor = offsets.GetCursor(); offsetCursor.IsValid; offsetCursor.Advance())
					{
						LabelOffset offset = (LabelOffset)offsetCursor.Current;
						LineSegment segment = offset.ComputeSegment(graph);
						candidates.Add(new LabelCandidate(this, edge, nextIndex++, segment, LabelCandidate.EdgeKind, offset));
					}
				}
			}
			CandidateCollector collector = new CandidateCollector(this, true);
			IntervalSweep.SweepIntersections(candidates, collector);
			return candidates;
		}

		private LineSegment GetEdgeSegment(Edge edge)
		{
			return new LineSegment(graph.GetSourcePointAbs(edge), graph.GetTargetPointAbs(edge));
		}

		/// <summary>
		/// Returns the subtree root followed by its out-edge descendants in depth-first preorder.
		/// </summary>
		private NodeList CollectSubtree(Vertex subtreeRoot)
		{
			NodeList nodes = new NodeList(subtreeRoot);
			AddDescendants(subtreeRoot, nodes);
			return nodes;
		}

		private static void AddDescendants(Vertex node, NodeList nodes)
		{
			for (INodeCursor childCursor = node.EnumerateOutTargetNodes(); childCursor.IsValid; childCursor.Advance())
			{
				Vertex child = childCursor.Node;
				nodes.AddLast(child);
				AddDescendants(child, nodes);
			}
		}

		/// <summary>
		/// The edge leaving the node is taken as its parent link. A message is printed when there
		/// is more than one, and null is returned when there is none.
		/// </summary>
		private Edge GetParentEdge(Vertex node)
		{
			IEdgeCursor edges = node.EnumerateOutEdgeList();
			if (edges.Size > 1)
			{
				Console.Out.WriteLine(string.Concat("wrong tree structure: node ", node, " has multiple parents"));
			}
			if (!edges.IsValid)
			{
				return null;
			}
			return edges.Edge;
		}

		/// <summary>
		/// Fills subtreeAreas with each node's own area plus the areas of all its out-edge
		/// descendants.
		/// </summary>
		public virtual void PlaceSubtreeLabels(Vertex root, IMutableStore subtreeAreas)
		{
			ComputeSubtreeArea(root, subtreeAreas);
		}

		/// <summary>
		/// Recursive sum over the subtree. Example: a 10x10 node with two 5x4 leaves gives
		/// 100+20+20 = 140.
		/// </summary>
		private double ComputeSubtreeArea(Vertex node, IMutableStore subtreeAreas)
		{
			double area = graph.GetWidth(node) * graph.GetHeight(node);
			for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
			{
				Vertex child = edge.Target;
				area += ComputeSubtreeArea(child, subtreeAreas);
			}
			subtreeAreas.SetDouble(node, area);
			return area;
		}

		public virtual void PlaceNodeLabels(Vertex root, IMutableStore layers)
		{
			BreadthFirstLayers.ComputeLayers(graph, new NodeList(root), layers);
		}

		public virtual Vertex RootNode
		{
			get { return TreeAlgorithms.FindRootNode(graph); }
		}

		/// <summary>
		/// Only connected graphs that pass the tree traversal test are accepted.
		/// </summary>
		public override bool CanApplyLayout(LayoutGraph layoutGraph)
		{
			if (TreeAlgorithms.IsTreeByTraversal(layoutGraph))
			{
				return ComponentAlgorithms.IsConnected(layoutGraph);
			}
			return false;
		}

		#region Nested type: AngleComparer

		/// <summary>
		/// Orders edges by the angle of their target around a center. Angles below the reference
		/// angle are shifted by 2*pi, so every value lies between the reference and the reference
		/// plus 2*pi. Larger angles sort first. Example: with reference pi/2, a target at angle 0
		/// becomes 2*pi and comes before a target at pi.
		/// </summary>
		private sealed class AngleComparer : IComparer
		{
			#region Fields

			private readonly Point2 center;

			private readonly double referenceAngle;

			private readonly LabelPlacementStage owner;

			#endregion

			#region Constructors

			public AngleComparer(LabelPlacementStage owner, Point2 center, double referenceAngle)
			{
				this.owner = owner;
				this.center = center;
				this.referenceAngle = referenceAngle;
			}
			#endregion

			#region Methods

			int IComparer.Compare(object x, object y)
			{
				Point2 firstTarget = owner.graph.GetCenter(((Edge)x).Target);
				Point2 secondTarget = owner.graph.GetCenter(((Edge)y).Target);
				double firstAngle = LabelPlacementStage.GetAngle(center, firstTarget);
				if (firstAngle < referenceAngle)
				{
					firstAngle += 2d * Math.PI;
				}
				double secondAngle = LabelPlacementStage.GetAngle(center, secondTarget);
				if (secondAngle < referenceAngle)
				{
					secondAngle += 2d * Math.PI;
				}
				if (firstAngle < secondAngle)
				{
					return 1;
				}
				if (firstAngle > secondAngle)
				{
					return -1;
				}
				return 0;
			}
			#endregion
		}
		#endregion

		#region Nested type: LabelCandidate
		/// <summary>
		/// One obstacle for the interval sweep: a node, a node label box, or an edge segment.
		/// Placement is the geometry currently tested and Bounds is kind-specific extra data.
		/// IsActive marks membership in the subtree being moved.
		/// </summary>
		internal class LabelCandidate : IBoundingBoxHolder
		{
			#region Fields

			internal const sbyte NodeKind = 0;

			internal const sbyte EdgeKind = 1;

			internal const sbyte LabelKind = 2;

			private object owner;

			private IBoundingBoxHolder placement;

			private sbyte kind;

			/// <summary>
			/// Unique, positive and set by CreateCandidates. Equals, GetHashCode and CandidatePair
			/// all depend on it.
			/// </summary>
			internal int index;

			private Rectangle2 bounds;

			private bool active;

			private LabelPlacementStage.LabelOffset offsetTemplate;

			private readonly LabelPlacementStage stage;

			#endregion

			#region Constructors

			/// <summary>
			/// Bounds is stored only for node and label kinds; edge candidates keep a null Bounds.
			/// </summary>
			public LabelCandidate(LabelPlacementStage stage, object owner, int index, IBoundingBoxHolder placement,
				Rectangle2 bounds, sbyte kind)
			{
				this.stage = stage;
				this.bounds = null;
				offsetTemplate = null;
				this.index = index;
				this.owner = owner;
				this.placement = placement;
				this.kind = kind;
				if (kind != EdgeKind)
				{
					this.bounds = bounds;
				}
			}

			public LabelCandidate(LabelPlacementStage stage, object owner, int index, IBoundingBoxHolder placement,
				sbyte kind)
			{
				this.stage = stage;
				bounds = null;
				offsetTemplate = null;
				this.index = index;
				this.owner = owner;
				this.placement = placement;
				this.kind = kind;
			}

			/// <summary>
			/// The offset template is kept only for edge candidates, and HasOffsetTemplate depends
			/// on that.
			/// </summary>
			public LabelCandidate(LabelPlacementStage stage, object owner, int index, IBoundingBoxHolder placement,
				sbyte kind, LabelPlacementStage.LabelOffset offsetTemplate)
			{
				this.stage = stage;
				bounds = null;
				this.offsetTemplate = null;
				this.index = index;
				this.owner = owner;
				this.placement = placement;
				this.kind = kind;
				if (kind == EdgeKind)
				{
					this.offsetTemplate = offsetTemplate;
				}
			}
			#endregion

			#region Methods

			public virtual bool HasOffsetTemplate()
			{
				return offsetTemplate != null;
			}

			public virtual bool IsActiveNode()
			{
				if (active)
				{
					return kind == NodeKind;
				}
				return false;
			}

			public virtual bool IsNodeCandidate()
			{
				return kind == NodeKind;
			}

			public virtual bool IsEdgeCandidate()
			{
				return kind == EdgeKind;
			}

			public virtual bool IsLabelCandidate()
			{
				return kind == LabelKind;
			}

			/// <summary>
			/// Two candidates are equal when their indices match, whatever their geometry.
			/// </summary>
			public override bool Equals(object @object)
			{
				if (@object is LabelPlacementStage.LabelCandidate)
				{
					LabelPlacementStage.LabelCandidate other = (LabelPlacementStage.LabelCandidate)@object;
					return other.index == index;
				}
				return false;
			}

			public override int GetHashCode()
			{
				return index;
			}
			#endregion

			#region Properties

			public virtual LabelPlacementStage.LabelOffset OffsetTemplate
			{
				get { return offsetTemplate; }
			}

			public virtual bool IsActive
			{
				get { return active; }
				set { active = value; }
			}

			public virtual Rectangle2 Bounds
			{
				get { return bounds; }
				set { bounds = value; }
			}

			public virtual IBoundingBoxHolder Placement
			{
				get { return placement; }
				set { placement = value; }
			}

			public virtual object Owner
			{
				get { return owner; }
			}

			public virtual sbyte Kind
			{
				get { return kind; }
			}

			/// <summary>
			/// Delegates to the current placement, so the value follows every Placement update.
			/// </summary>
			public virtual Rectangle2 BoundingBox
			{
				get { return placement.BoundingBox; }
			}
			#endregion
		}
		#endregion

		#region Nested type: CandidatePair
		/// <summary>
		/// An unordered pair of candidates, used as a key in reportedPairs.
		/// </summary>
		internal class CandidatePair
		{
			#region Fields

			internal LabelPlacementStage.LabelCandidate First;

			internal LabelPlacementStage.LabelCandidate Second;

			private readonly LabelPlacementStage stage;

			#endregion

			#region Constructors

			public CandidatePair(LabelPlacementStage stage, LabelPlacementStage.LabelCandidate first, LabelPlacementStage.LabelCandidate second)
			{
				this.stage = stage;
				First = first;
				Second = second;
			}
			#endregion

			#region Methods

			/// <summary>
			/// Matches in either order, so (3,5) equals (5,3).
			/// </summary>
			public override bool Equals(object @object)
			{
				if (@object is LabelPlacementStage.CandidatePair)
				{
					LabelPlacementStage.CandidatePair other = (LabelPlacementStage.CandidatePair)@object;
					if (First.index == other.First.index && Second.index == other.Second.index)
					{
						return true;
					}
					if (First.index == other.Second.index)
					{
						return Second.index == other.First.index;
					}
					return false;
				}
				return false;
			}

			/// <summary>
			/// XOR of the two indices does not depend on order, which keeps it consistent with
			/// Equals. Example: 3^5 = 6 either way.
			/// </summary>
			public override int GetHashCode()
			{
				int firstHash = First.GetHashCode();
				int secondHash = Second.GetHashCode();
				return firstHash ^ secondHash;
			}
			#endregion
		}
		#endregion

		#region Nested type: CandidateCollector
		/// <summary>
		/// Sweep visitor. In record mode it stores every overlapping pair in reportedPairs, which
		/// it clears on construction. In check mode it sets Found when an overlapping pair is not
		/// already recorded.
		/// </summary>
		internal class CandidateCollector : IntervalSweep.IIntervalVisitor
		{
			#region Fields

			private bool found;

			private bool recordMode;

			private readonly LabelPlacementStage stage;

			#endregion

			#region Constructors

			public CandidateCollector(LabelPlacementStage stage, bool recordMode)
			{
				this.stage = stage;
				this.recordMode = recordMode;
				found = false;
				if (recordMode)
				{
					stage.reportedPairs.Clear();
				}
			}
			#endregion

			#region Methods

			public virtual bool Found
			{
				get { return found; }
			}

			/// <summary>
			/// A pair is new when reportedPairs lacks it.
			/// </summary>
			private bool IsNewPair(LabelPlacementStage.CandidatePair pair)
			{
				return !stage.reportedPairs.ContainsKey(pair);
			}

			private void RecordOverlap(LabelPlacementStage.CandidatePair pair)
			{
				if (recordMode)
				{
					stage.reportedPairs.Put(pair, pair);
					return;
				}
				if (IsNewPair(pair))
				{
					found = true;
				}
			}

			/// <summary>
			/// Filters out pairs whose boxes don't intersect, then dispatches on the two kinds. In
			/// check mode, node-node, edge-edge, node-edge and edge-label pairs are tested only
			/// when exactly one member moves. Label-label and node-label pairs are tested
			/// regardless.
			/// </summary>
			public virtual void Report(object firstItem, object secondItem)
			{
				LabelPlacementStage.LabelCandidate first = (LabelPlacementStage.LabelCandidate)firstItem;
				LabelPlacementStage.LabelCandidate second = (LabelPlacementStage.LabelCandidate)secondItem;
				if (!Rectangle2.Intersects(first.BoundingBox, second.BoundingBox))
				{
					return;
				}
				LabelPlacementStage.CandidatePair pair = new LabelPlacementStage.CandidatePair(stage, first, second);
				bool relevant = stage.HasSingleActiveCandidate(first, second) || recordMode;
				if (!first.IsLabelCandidate() && !second.IsLabelCandidate())
				{
					if (first.IsNodeCandidate() && second.IsNodeCandidate())
					{
						if (relevant && stage.AreCandidatesOverlapping(first, second))
						{
							RecordOverlap(pair);
						}
						return;
					}
					if (first.IsEdgeCandidate() && second.IsEdgeCandidate())
					{
						Edge firstEdge = (Edge)first.Owner;
						Edge secondEdge = (Edge)second.Owner;
						// Two candidates of the same edge, such as its plain segment and an offset
						// segment, never count as overlapping.
						if (ReferenceEquals(firstEdge, secondEdge) || !relevant)
						{
							return;
						}
						LineSegment firstSegment = (LineSegment)first.Placement;
						LineSegment secondSegment = (LineSegment)second.Placement;
						if (LineSegment.IntersectSegments(firstSegment, secondSegment) != null)
						{
							RecordOverlap(pair);
						}
						return;
					}
					if (first.IsNodeCandidate() && second.IsEdgeCandidate() || first.IsEdgeCandidate() && second.IsNodeCandidate())
					{
						Vertex node = (Vertex)(first.IsNodeCandidate() ? first.Owner : second.Owner);
						Edge edge = (Edge)(first.IsEdgeCandidate() ? first.Owner : second.Owner);
						// An edge is allowed to touch its own end nodes.
						if (ReferenceEquals(edge.Source, node) || ReferenceEquals(edge.Target, node) || !relevant)
						{
							return;
						}
						LineSegment segment = (LineSegment)(first.IsEdgeCandidate() ? first.Placement : second.Placement);
						if (stage.IsSegmentClearOfNode(node, segment))
						{
							RecordOverlap(pair);
						}
						return;
					}
					Console.Out.WriteLine("unhandled case detected");
					return;
				}
				if (first.IsLabelCandidate() && second.IsLabelCandidate())
				{
					RecordOverlap(pair);
					return;
				}
				if (!first.IsNodeCandidate() && !second.IsNodeCandidate())
				{
					LabelPlacementStage.LabelCandidate label = first.IsLabelCandidate() ? first : second;
					LabelPlacementStage.LabelCandidate edgeCandidate = first.IsLabelCandidate() ? second : first;
					if (!relevant)
					{
						return;
					}
					LineSegment segment = (LineSegment)edgeCandidate.Placement;
					if (segment.IntersectsBox(label.Placement.BoundingBox))
					{
						RecordOverlap(pair);
					}
					return;
				}
				LabelPlacementStage.LabelCandidate nodeCandidate = first.IsNodeCandidate() ? first : second;
				LabelPlacementStage.LabelCandidate labelCandidate = first.IsLabelCandidate() ? first : second;
				if (stage.IsLabelClearOfNode(nodeCandidate, labelCandidate))
				{
					RecordOverlap(pair);
				}
			}
			#endregion
		}
		#endregion

		#region Nested type: LabelOffset

		internal class LabelOffset
		{
			#region Fields

			private Edge edge;

			private Point2 sourceOffset;

			private Point2 targetOffset;

			#endregion

			#region Constructors

			internal LabelOffset(Edge edge, Point2 sourceOffset, Point2 targetOffset)
			{
				this.edge = edge;
				this.sourceOffset = sourceOffset;
				this.targetOffset = targetOffset;
			}
			#endregion

			#region Methods

			/// <summary>
			/// Segment from the source center plus sourceOffset to the target center plus
			/// targetOffset, recomputed from current positions so it follows moved nodes.
			/// </summary>
			internal virtual LineSegment ComputeSegment(LayoutGraph layoutGraph)
			{
				Point2 source = layoutGraph.GetCenter(edge.Source);
				Point2 target = layoutGraph.GetCenter(edge.Target);
				LineSegment segment = new LineSegment(Point2.Add(source, sourceOffset), Point2.Add(target, targetOffset));
				return segment;
			}
			#endregion
		}
		#endregion

		#region Nested type: PriorityComparer
		/// <summary>
		/// Ordering used before compaction. Higher layer values sort first; subtree areas that
		/// differ by more than AreaTolerance put the smaller one first; otherwise the smaller fan
		/// order wins. Example: areas 500 and 580 tie and fall through to fan order, while 500
		/// against 650 puts 500 first.
		/// </summary>
		internal class PriorityComparer : IComparer
		{
			#region Fields

			internal IMutableStore layers;

			internal IMutableStore subtreeAreas;

			internal IMutableStore fanOrder;

			#endregion

			#region Constructors

			public PriorityComparer(IMutableStore layers, IMutableStore subtreeAreas, IMutableStore fanOrder)
			{
				this.layers = layers;
				this.subtreeAreas = subtreeAreas;
				this.fanOrder = fanOrder;
			}
			#endregion

			#region Methods

			int IComparer.Compare(object x, object y)
			{
				Vertex first = (Vertex)x;
				Vertex second = (Vertex)y;
				if (layers.GetIntValue(first) < layers.GetIntValue(second))
				{
					return 1;
				}
				if (layers.GetIntValue(first) > layers.GetIntValue(second))
				{
					return -1;
				}
				// Areas are stored as doubles but read here through GetIntValue.
				if (subtreeAreas.GetIntValue(first) + AreaTolerance < subtreeAreas.GetIntValue(second))
				{
					return -1;
				}
				if (subtreeAreas.GetIntValue(first) > AreaTolerance + subtreeAreas.GetIntValue(second))
				{
					return 1;
				}
				if (fanOrder.GetIntValue(first) < fanOrder.GetIntValue(second))
				{
					return -1;
				}
				if (fanOrder.GetIntValue(first) > fanOrder.GetIntValue(second))
				{
					return 1;
				}
				return 0;
			}
			#endregion
		}
		#endregion

		#region Fields

		public const sbyte NodeKind = 0;

		public const sbyte EdgeKind = 1;

		/// <summary>
		/// Bisection stops once the remaining path is no longer longer than this value.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private const double MinimumSegmentLength = 10d;

		/// <summary>
		/// Subtree areas closer than this are treated as equal in PriorityComparer.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private const double AreaTolerance = 100d;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private const sbyte BothEndsMoving = 0;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private const sbyte NoEndMoving = 1;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private const sbyte OneEndMoving = 2;

		/// <summary>
		/// Data provider key for the per-node shape code: 0 is rectangular, 1 is round.
		/// </summary>
		public static readonly string NodeShapeKey = "NODE_SHAPE_DP";

		/// <summary>
		/// Data provider key for per-node lists of label boxes given relative to the node center.
		/// </summary>
		public static readonly string NodeToLabelBoxesKey = "NODE_TO_LABEL_BOXES";

		/// <summary>
		/// Data provider key for per-edge lists of LabelOffset objects.
		/// </summary>
		public static readonly string EdgeToMultiEdgesKey = "EDGE_TO_MULTI_EDGES";

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private LayoutGraph graph;

		/// <summary>
		/// Overlapping candidate pairs present in the initial layout, keyed by CandidatePair.
		/// Check-mode sweeps ignore these pairs.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private HashMap reportedPairs;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ITypedAccessor nodeShapes;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ITypedAccessor nodeLabelBoxes;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ITypedAccessor edgeOffsets;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int labelSpacing = 10;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int nodeMargin = 10;

		/// <summary>
		/// Extra distance required between an edge segment and a node it does not attach to.
		/// ApplyLayout raises it to at least 1.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int minimumClearance = 1;

		/// <summary>
		/// Slot in the CollectRelevantCandidates result that holds the moving candidates; it
		/// defaults to 0.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private sbyte activeIndex;

		/// <summary>
		/// Slot that holds all candidates in the sweep area. It is set to 1, which keeps it apart
		/// from activeIndex.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private sbyte allIndex = LabelPlacementStage.EdgeKind;

		#endregion
	}
}
