/*
 * Turns edge labels into label nodes in an orthogonal layout and positions them, and also picks
 * spanning-tree edges over a partitioned graph. EdgeLabelPlacer2 loads each edge's label
 * candidates into a per-edge list and registers with an EdgeRecoverer so that, as edges are split
 * or merged, the lists follow the pieces. It then asks the representation to expand labelled edges
 * and slides each label node along one axis as far as nearby boxes allow, before copying positions
 * into the candidates. ParallelLabelMerger first moves labels between flagged edge pairs, and
 * LabelRerouter takes its labels from an external store and a segment ordering instead.
 * EdgeLabelSolver collapses edges through a replacer, gathers Kruskal spanning edges per visited
 * step, and keeps only those edges in its result.
 */
using System;

namespace GraphLayout
{
	/// <summary>
	/// Calls must come in order. Initialize sets up the maps and the listener, and
	/// SetRepresentation must come before ExpandLabelEdges and PlaceLabels, because both
	/// dereference representation. PlaceLabels only finds label nodes after ExpandLabelEdges has
	/// filled nodeLabels, and Cleanup undoes the registrations Initialize made.
	/// </summary>
	internal class EdgeLabelPlacer2 : IArrayMutator
	{
		private const double LabelSpacing = 5d;

		/// <summary>
		/// Graph data-provider key under which Initialize and RerouteLabels publish the
		/// node-to-label map; Cleanup removes it again.
		/// </summary>
		public static readonly object EdgeLabelRefKey = "EDGE_LABEL_REF";

		protected OrthogonalRepresentation representation;

		protected EdgeRecoverer recoverer;

		protected App.Maps.LayoutGraph layoutGraph;

		/// <summary>
		/// Per-edge ObjectList of label candidates, put in first, center, last order by
		/// PlacementComparer, then split, merged or moved as InsertAfter, InsertBefore and the
		/// merger rewrite it.
		/// </summary>
		protected GraphAlgorithms.IMutablePropertyStore edgeLabels;

		/// <summary>
		/// Maps each label node created during expansion to the one LabelCandidate2 it stands for;
		/// PlaceLabels treats nodes without an entry as ordinary nodes.
		/// </summary>
		protected GraphAlgorithms.IMutableStore nodeLabels;

		/// <summary>
		/// Label model of the first edge found with a non-empty holder array; it stays null when no
		/// edge has one.
		/// </summary>
		protected App.Maps.INodeLabelModel labelModel;

		/// <summary>
		/// True only while ExpandLabelEdges runs; InsertAfter reads it to choose between assigning
		/// label nodes and splitting label lists.
		/// </summary>
		protected bool expandingLabels;

		/// <summary>
		/// Candidates are copied into a fresh list and sorted, so placement-1 labels come first and
		/// placement-2 labels last. Edges whose accessor value is null get no list at all.
		/// </summary>
		public virtual void Initialize(EdgeRecoverer edgeRecoverer, GraphAlgorithms.ITypedAccessor labelAccessor)
		{
			recoverer = edgeRecoverer;
			// The recoverer's graph must be a LayoutGraph; otherwise the cast throws
			// InvalidCastException.
			layoutGraph = (App.Maps.LayoutGraph)(object)edgeRecoverer.Graph();
			edgeLabels = layoutGraph.CreateEdgeMap();
			nodeLabels = layoutGraph.CreateNodeMap();
			labelModel = null;
			layoutGraph.SetDataProvider(EdgeLabelRefKey, nodeLabels);
			GraphAlgorithms.IEdgeCursor edgeCursor = layoutGraph.GetEdgeCursor();
			while (edgeCursor.IsValid)
			{
				GraphAlgorithms.Edge edge = edgeCursor.Edge;
				App.Maps.LabelCandidate2[] candidates = (App.Maps.LabelCandidate2[])labelAccessor.GetValue(edge);
				if (candidates != null)
				{
					ObjectList labels = new ObjectList(candidates.Length);
					for (int i = 0; i < candidates.Length; i++)
					{
						labels.Add(candidates[i]);
					}
					CollectionUtils.SortListWith(labels, new PlacementComparer());
					edgeLabels.SetObject(edge, labels);
					// Only the first edge with a non-empty holder array decides labelModel; later
					// edges are not consulted.
					if (labelModel == null)
					{
						App.Maps.IEdgeLabelHolder[] holders = layoutGraph.GetEdgeLabels(edge);
						if (holders != null && holders.Length > 0)
						{
							App.Maps.IEdgeLabelHolder firstHolder = holders[0];
							labelModel = firstHolder.LabelModel;
						}
					}
				}
				edgeCursor.Advance();
			}
			edgeRecoverer.AddListener(this);
		}

		public virtual void SetRepresentation(OrthogonalRepresentation orthogonalRepresentation)
		{
			representation = orthogonalRepresentation;
		}

		/// <summary>
		/// This reverses Initialize: the provider and the listener are removed, and both maps are
		/// handed to RegisterEdgeMap and RegisterNodeMap. Calling it before Initialize dereferences
		/// null fields.
		/// </summary>
		public virtual void Cleanup()
		{
			layoutGraph.RemoveDataProvider(EdgeLabelRefKey);
			layoutGraph.RegisterEdgeMap(edgeLabels);
			layoutGraph.RegisterNodeMap(nodeLabels);
			recoverer.RemoveListener(this);
		}

		/// <summary>
		/// Asks the representation to expand each unmarked edge that has labels, using the label
		/// count; for example, an edge with three candidates is expanded with count 3. The flag is
		/// raised around the loop so that any InsertAfter call made meanwhile goes to
		/// AssignLabelPositions rather than SplitLabelsByPlacement.
		/// </summary>
		public virtual void ExpandLabelEdges()
		{
			expandingLabels = true;
			GraphAlgorithms.Edge[] edges = layoutGraph.GetEdgeArray();
			foreach (GraphAlgorithms.Edge edge in edges)
			{
				if (recoverer.IsEdgeMarked(edge))
				{
					continue;
				}
				ObjectList labels = (ObjectList)edgeLabels.GetValue(edge);
				if (labels != null)
				{
					int count = labels.Count;
					// Edges with an empty list are left unexpanded, just like edges with no list.
					if (count != 0)
					{
						representation.ExpandShape(edge, count);
					}
				}
			}
			expandingLabels = false;
		}

		/// <summary>
		/// Grows the box by 5 on every side, then stretches it to include the point. For example,
		/// box (10,20,30,40) becomes (5,15,40,50); with point (0,50) the left side drops to 0, the
		/// right stays 45, the top stays 15 and the bottom stays 65, giving (0,15,45,50).
		/// </summary>
		private static App.Geometry.Rectangle2 InflateToPoint(App.Geometry.Rectangle2 box, App.Geometry.Point2 point)
		{
			App.Geometry.Rectangle2 inflated = new App.Geometry.Rectangle2(box.X - 5.0, box.Y - 5.0, box.Width + 10.0, box.Height + 10.0);
			double x = Math.Min(inflated.X, point.X);
			double y = Math.Min(inflated.Y, point.Y);
			double right = Math.Max(inflated.X + inflated.Width, point.X);
			double bottom = Math.Max(inflated.Y + inflated.Height, point.Y);
			return new App.Geometry.Rectangle2(x, y, right - x, bottom - y);
		}

		/// <summary>
		/// Each label node is pushed along its edge's axis toward a neighbouring node until it
		/// meets another box. First, every node's regions from the builder become boxes in one
		/// shared list, and label nodes are split by the direction of their first out edge and
		/// keyed by X or Y. Two ascending passes then move boxes toward smaller coordinates, two
		/// descending passes move them toward larger ones, and finally each candidate takes its
		/// node's position.
		/// </summary>
		public virtual void PlaceLabels(RoutingBuilder builder)
		{
			GraphAlgorithms.NodeList verticalNodes = new GraphAlgorithms.NodeList();
			GraphAlgorithms.NodeList horizontalNodes = new GraphAlgorithms.NodeList();
			// Holds every region box of every node. A moved box is removed and appended again, so
			// later searches see the current positions.
			GraphAlgorithms.ObjectLinkedList boxes = new GraphAlgorithms.ObjectLinkedList();
			// Maps a node to the list cell of its box, so exactly that cell can be removed when
			// the box moves.
			GraphAlgorithms.IMutableStore boxLinks = Algorithms.MapFactory.CreateDefaultNodeMap();
			// Stores X for horizontal label nodes and Y for vertical ones; the sort comparers read
			// it.
			GraphAlgorithms.IMutableStore coordinates = Algorithms.MapFactory.CreateDefaultNodeMap();
			GraphAlgorithms.INodeCursor nodeCursor = layoutGraph.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				GraphAlgorithms.Vertex node = nodeCursor.Node;
				GraphAlgorithms.ObjectLinkedList regions = builder.ComputeRegions(layoutGraph, node);
				GraphAlgorithms.ICursor regionCursor = regions.GetCursor();
				while (regionCursor.IsValid)
				{
					App.Geometry.Rectangle2 region = (App.Geometry.Rectangle2)regionCursor.Current;
					GraphAlgorithms.ChainLink link = boxes.AddLast(region);
					// This is overwritten for each region, so a node with several regions keeps
					// only its last region's cell, and that box is the one moved later.
					boxLinks.SetObject(node, link);
					regionCursor.Advance();
				}
				App.Maps.LabelCandidate2 label = (App.Maps.LabelCandidate2)nodeLabels.GetValue(node);
				if (label != null)
				{
					// The direction of the first out edge decides whether the label slides along X
					// or along Y.
					if (representation.GetDirectionOf(node.FirstOutEdge).IsHorizontal())
					{
						horizontalNodes.Add(node);
						coordinates.SetDouble(node, layoutGraph.GetX(node));
					}
					else
					{
						verticalNodes.Add(node);
						coordinates.SetDouble(node, layoutGraph.GetY(node));
					}
				}
				nodeCursor.Advance();
			}
			// Ascending by stored coordinate, so label nodes with lower X are handled first.
			LabelCoordinateComparer ascending = new LabelCoordinateComparer(this, coordinates, false);
			horizontalNodes.SortWith(ascending);
			GraphAlgorithms.INodeCursor horizontalCursor = horizontalNodes.GetNodeCursor();
			while (horizontalCursor.IsValid)
			{
				GraphAlgorithms.Vertex node = horizontalCursor.Node;
				App.Maps.LabelCandidate2 label = (App.Maps.LabelCandidate2)nodeLabels.GetValue(node);
				// Only the low three bits of the preferred placement count. Values 1 and 2 can
				// trigger a move in some pass; any other value leaves the node where it is.
				int placement = (int)label.PreferredPlacement & 7;
				// When the first out edge is one the representation inserted, the last out edge
				// becomes the label's edge and the first becomes the other edge; otherwise the
				// roles are reversed.
				GraphAlgorithms.Edge labelEdge = (representation.IsInserted(node.FirstOutEdge) ? node.LastOutEdge : node.FirstOutEdge);
				GraphAlgorithms.Edge otherEdge = (representation.IsInserted(node.FirstOutEdge) ? node.FirstOutEdge : node.LastOutEdge);
				if (placement == 1)
				{
					// Shape strings are compared exactly; in this pass only ">" with placement 1
					// and "<" with placement 2 lead to a move.
					if (representation.GetShape(labelEdge).Equals(">"))
					{
						GraphAlgorithms.ChainLink link = (GraphAlgorithms.ChainLink)boxLinks.GetValue(node);
						// The box is removed before the search so it never counts as its own
						// obstacle.
						App.Geometry.Rectangle2 box = (App.Geometry.Rectangle2)boxes.RemoveCell(link);
						// The start is the right side of the other edge's target; for example, X
						// 100 with width 20 gives 120.
						double start = layoutGraph.GetX(otherEdge.Target) + layoutGraph.GetWidth(otherEdge.Target);
						App.Geometry.Rectangle2 inflated = InflateToPoint(box, layoutGraph.GetSourcePointAbs(labelEdge));
						// The search strip runs from start to the right side of the inflated box
						// and covers that box's rows, including the label edge's source point.
						App.Geometry.Rectangle2 searchArea = new App.Geometry.Rectangle2(start, inflated.Y, inflated.X + inflated.Width - start, inflated.Height);
						GraphAlgorithms.ObjectLinkedList overlapping = FindOverlapping(searchArea, boxes);
						double extent = start;
						GraphAlgorithms.ICursor obstacleCursor = overlapping.GetCursor();
						while (obstacleCursor.IsValid)
						{
							App.Geometry.Rectangle2 obstacle = (App.Geometry.Rectangle2)obstacleCursor.Current;
							// After the loop, extent is the largest right side among overlapping
							// boxes, or start when nothing overlaps.
							extent = Math.Max(extent, obstacle.X + obstacle.Width);
							obstacleCursor.Advance();
						}
						double position = extent + 5.0;
						// The clamp lets the box only move to smaller X or stay put. For example,
						// extent 130 gives position 135, but with box.X 110 the box stays at 110.
						position = Math.Min(position, box.X);
						App.Geometry.Rectangle2 moved = new App.Geometry.Rectangle2(position, box.Y, box.Width, box.Height);
						link = boxes.AddLast(moved);
						boxLinks.SetObject(node, link);
						// The node location follows the box's new top-left corner, which keeps the
						// graph and the box list in step.
						layoutGraph.SetLocation(node, moved.Location);
					}
				}
				else if (placement == 2 && representation.GetShape(labelEdge).Equals("<"))
				{
					// Same move as the branch above, except start is measured from the label
					// edge's own target instead of the other edge's.
					GraphAlgorithms.ChainLink link = (GraphAlgorithms.ChainLink)boxLinks.GetValue(node);
					App.Geometry.Rectangle2 box = (App.Geometry.Rectangle2)boxes.RemoveCell(link);
					double start = layoutGraph.GetX(labelEdge.Target) + layoutGraph.GetWidth(labelEdge.Target);
					App.Geometry.Rectangle2 inflated = InflateToPoint(box, layoutGraph.GetSourcePointAbs(labelEdge));
					App.Geometry.Rectangle2 searchArea = new App.Geometry.Rectangle2(start, inflated.Y, inflated.X + inflated.Width - start, inflated.Height);
					GraphAlgorithms.ObjectLinkedList overlapping = FindOverlapping(searchArea, boxes);
					double extent = start;
					GraphAlgorithms.ICursor obstacleCursor = overlapping.GetCursor();
					while (obstacleCursor.IsValid)
					{
						App.Geometry.Rectangle2 obstacle = (App.Geometry.Rectangle2)obstacleCursor.Current;
						extent = Math.Max(extent, obstacle.X + obstacle.Width);
						obstacleCursor.Advance();
					}
					double position = extent + 5.0;
					position = Math.Min(position, box.X);
					App.Geometry.Rectangle2 moved = new App.Geometry.Rectangle2(position, box.Y, box.Width, box.Height);
					link = boxes.AddLast(moved);
					boxLinks.SetObject(node, link);
					layoutGraph.SetLocation(node, moved.Location);
				}
				horizontalCursor.Advance();
			}
			// Same ascending order, now over Y, for the vertical label nodes; in this pass "_"
			// with placement 1 and "^" with placement 2 lead to a move.
			verticalNodes.SortWith(ascending);
			GraphAlgorithms.INodeCursor verticalCursor = verticalNodes.GetNodeCursor();
			while (verticalCursor.IsValid)
			{
				GraphAlgorithms.Vertex node = verticalCursor.Node;
				App.Maps.LabelCandidate2 label = (App.Maps.LabelCandidate2)nodeLabels.GetValue(node);
				int placement = (int)label.PreferredPlacement & 7;
				GraphAlgorithms.Edge labelEdge = (representation.IsInserted(node.FirstOutEdge) ? node.LastOutEdge : node.FirstOutEdge);
				GraphAlgorithms.Edge otherEdge = (representation.IsInserted(node.FirstOutEdge) ? node.FirstOutEdge : node.LastOutEdge);
				if (placement == 1)
				{
					if (representation.GetShape(labelEdge).Equals("_"))
					{
						GraphAlgorithms.ChainLink link = (GraphAlgorithms.ChainLink)boxLinks.GetValue(node);
						App.Geometry.Rectangle2 box = (App.Geometry.Rectangle2)boxes.RemoveCell(link);
						// The start is the bottom of the other edge's target, and the strip
						// extends toward larger Y up to the inflated box's bottom.
						double start = layoutGraph.GetY(otherEdge.Target) + layoutGraph.GetHeight(otherEdge.Target);
						App.Geometry.Rectangle2 inflated = InflateToPoint(box, layoutGraph.GetSourcePointAbs(labelEdge));
						App.Geometry.Rectangle2 searchArea = new App.Geometry.Rectangle2(inflated.X, start, inflated.Width, inflated.Y + inflated.Height - start);
						GraphAlgorithms.ObjectLinkedList overlapping = FindOverlapping(searchArea, boxes);
						double extent = start;
						GraphAlgorithms.ICursor obstacleCursor = overlapping.GetCursor();
						while (obstacleCursor.IsValid)
						{
							App.Geometry.Rectangle2 obstacle = (App.Geometry.Rectangle2)obstacleCursor.Current;
							extent = Math.Max(extent, obstacle.Y + obstacle.Height);
							obstacleCursor.Advance();
						}
						double position = extent + 5.0;
						// The Y clamp lets the box only move to smaller Y; for example, extent 80
						// gives 85, and with box.Y 70 the box stays at 70.
						position = Math.Min(position, box.Y);
						App.Geometry.Rectangle2 moved = new App.Geometry.Rectangle2(box.X, position, box.Width, box.Height);
						link = boxes.AddLast(moved);
						boxLinks.SetObject(node, link);
						layoutGraph.SetLocation(node, moved.Location);
					}
				}
				else if (placement == 2 && representation.GetShape(labelEdge).Equals("^"))
				{
					GraphAlgorithms.ChainLink link = (GraphAlgorithms.ChainLink)boxLinks.GetValue(node);
					App.Geometry.Rectangle2 box = (App.Geometry.Rectangle2)boxes.RemoveCell(link);
					double start = layoutGraph.GetY(labelEdge.Target) + layoutGraph.GetHeight(labelEdge.Target);
					App.Geometry.Rectangle2 inflated = InflateToPoint(box, layoutGraph.GetSourcePointAbs(labelEdge));
					App.Geometry.Rectangle2 searchArea = new App.Geometry.Rectangle2(inflated.X, start, inflated.Width, inflated.Y + inflated.Height - start);
					GraphAlgorithms.ObjectLinkedList overlapping = FindOverlapping(searchArea, boxes);
					double extent = start;
					GraphAlgorithms.ICursor obstacleCursor = overlapping.GetCursor();
					while (obstacleCursor.IsValid)
					{
						App.Geometry.Rectangle2 obstacle = (App.Geometry.Rectangle2)obstacleCursor.Current;
						extent = Math.Max(extent, obstacle.Y + obstacle.Height);
						obstacleCursor.Advance();
					}
					double position = extent + 5.0;
					position = Math.Min(position, box.Y);
					App.Geometry.Rectangle2 moved = new App.Geometry.Rectangle2(box.X, position, box.Width, box.Height);
					link = boxes.AddLast(moved);
					boxLinks.SetObject(node, link);
					layoutGraph.SetLocation(node, moved.Location);
				}
				verticalCursor.Advance();
			}
			// The descending passes mirror the ascending ones: boxes are pushed toward larger
			// coordinates, and nodes with higher coordinates are handled first.
			LabelCoordinateComparer descending = new LabelCoordinateComparer(this, coordinates, true);
			horizontalNodes.SortWith(descending);
			GraphAlgorithms.INodeCursor reverseHorizontalCursor = horizontalNodes.GetNodeCursor();
			while (reverseHorizontalCursor.IsValid)
			{
				GraphAlgorithms.Vertex node = reverseHorizontalCursor.Node;
				App.Maps.LabelCandidate2 label = (App.Maps.LabelCandidate2)nodeLabels.GetValue(node);
				int placement = (int)label.PreferredPlacement & 7;
				GraphAlgorithms.Edge labelEdge = (representation.IsInserted(node.FirstOutEdge) ? node.LastOutEdge : node.FirstOutEdge);
				GraphAlgorithms.Edge otherEdge = (representation.IsInserted(node.FirstOutEdge) ? node.FirstOutEdge : node.LastOutEdge);
				// In this pass ">" with placement 2 and "<" with placement 1 lead to a move.
				if (placement == 2)
				{
					if (representation.GetShape(labelEdge).Equals(">"))
					{
						GraphAlgorithms.ChainLink link = (GraphAlgorithms.ChainLink)boxLinks.GetValue(node);
						App.Geometry.Rectangle2 box = (App.Geometry.Rectangle2)boxes.RemoveCell(link);
						// The start is the left side of the label edge's target, and the strip
						// spans from the inflated box's left side up to it.
						double start = layoutGraph.GetX(labelEdge.Target);
						App.Geometry.Rectangle2 inflated = InflateToPoint(box, layoutGraph.GetSourcePointAbs(labelEdge));
						App.Geometry.Rectangle2 searchArea = new App.Geometry.Rectangle2(inflated.X, inflated.Y, start - inflated.X, inflated.Height);
						GraphAlgorithms.ObjectLinkedList overlapping = FindOverlapping(searchArea, boxes);
						double extent = start;
						GraphAlgorithms.ICursor obstacleCursor = overlapping.GetCursor();
						while (obstacleCursor.IsValid)
						{
							App.Geometry.Rectangle2 obstacle = (App.Geometry.Rectangle2)obstacleCursor.Current;
							// After the loop, extent is the smallest left side of any overlapping
							// box, or start when nothing overlaps.
							extent = Math.Min(extent, obstacle.X);
							obstacleCursor.Advance();
						}
						// For example, extent 280 and width 20 give 255. Math.Max stops the box
						// from moving to a smaller X, so with box.X 260 it stays at 260.
						double position = extent - 5.0 - box.Width;
						position = Math.Max(position, box.X);
						App.Geometry.Rectangle2 moved = new App.Geometry.Rectangle2(position, box.Y, box.Width, box.Height);
						link = boxes.AddLast(moved);
						boxLinks.SetObject(node, link);
						layoutGraph.SetLocation(node, moved.Location);
					}
				}
				else if (placement == 1 && representation.GetShape(labelEdge).Equals("<"))
				{
					GraphAlgorithms.ChainLink link = (GraphAlgorithms.ChainLink)boxLinks.GetValue(node);
					App.Geometry.Rectangle2 box = (App.Geometry.Rectangle2)boxes.RemoveCell(link);
					// Here the other edge's target gives the start, mirroring the first ascending
					// branch.
					double start = layoutGraph.GetX(otherEdge.Target);
					App.Geometry.Rectangle2 inflated = InflateToPoint(box, layoutGraph.GetSourcePointAbs(labelEdge));
					App.Geometry.Rectangle2 searchArea = new App.Geometry.Rectangle2(inflated.X, inflated.Y, start - inflated.X, inflated.Height);
					GraphAlgorithms.ObjectLinkedList overlapping = FindOverlapping(searchArea, boxes);
					double extent = start;
					GraphAlgorithms.ICursor obstacleCursor = overlapping.GetCursor();
					while (obstacleCursor.IsValid)
					{
						App.Geometry.Rectangle2 obstacle = (App.Geometry.Rectangle2)obstacleCursor.Current;
						extent = Math.Min(extent, obstacle.X);
						obstacleCursor.Advance();
					}
					double position = extent - 5.0 - box.Width;
					position = Math.Max(position, box.X);
					App.Geometry.Rectangle2 moved = new App.Geometry.Rectangle2(position, box.Y, box.Width, box.Height);
					link = boxes.AddLast(moved);
					boxLinks.SetObject(node, link);
					layoutGraph.SetLocation(node, moved.Location);
				}
				reverseHorizontalCursor.Advance();
			}
			verticalNodes.SortWith(descending);
			GraphAlgorithms.INodeCursor reverseVerticalCursor = verticalNodes.GetNodeCursor();
			while (reverseVerticalCursor.IsValid)
			{
				GraphAlgorithms.Vertex node = reverseVerticalCursor.Node;
				App.Maps.LabelCandidate2 label = (App.Maps.LabelCandidate2)nodeLabels.GetValue(node);
				int placement = (int)label.PreferredPlacement & 7;
				GraphAlgorithms.Edge labelEdge = (representation.IsInserted(node.FirstOutEdge) ? node.LastOutEdge : node.FirstOutEdge);
				GraphAlgorithms.Edge otherEdge = (representation.IsInserted(node.FirstOutEdge) ? node.FirstOutEdge : node.LastOutEdge);
				// In this pass "^" with placement 1 and "_" with placement 2 lead to a move.
				if (placement == 1)
				{
					if (representation.GetShape(labelEdge).Equals("^"))
					{
						GraphAlgorithms.ChainLink link = (GraphAlgorithms.ChainLink)boxLinks.GetValue(node);
						App.Geometry.Rectangle2 box = (App.Geometry.Rectangle2)boxes.RemoveCell(link);
						// The top of the other edge's target bounds the strip from below in Y.
						double start = layoutGraph.GetY(otherEdge.Target);
						App.Geometry.Rectangle2 inflated = InflateToPoint(box, layoutGraph.GetSourcePointAbs(labelEdge));
						App.Geometry.Rectangle2 searchArea = new App.Geometry.Rectangle2(inflated.X, inflated.Y, inflated.Width, start - inflated.Y);
						GraphAlgorithms.ObjectLinkedList overlapping = FindOverlapping(searchArea, boxes);
						double extent = start;
						GraphAlgorithms.ICursor obstacleCursor = overlapping.GetCursor();
						while (obstacleCursor.IsValid)
						{
							App.Geometry.Rectangle2 obstacle = (App.Geometry.Rectangle2)obstacleCursor.Current;
							extent = Math.Min(extent, obstacle.Y);
							obstacleCursor.Advance();
						}
						// For example, extent 200 and height 30 give 165; the Max clamp lets the
						// box only move to larger Y.
						double position = extent - 5.0 - box.Height;
						position = Math.Max(position, box.Y);
						App.Geometry.Rectangle2 moved = new App.Geometry.Rectangle2(box.X, position, box.Width, box.Height);
						link = boxes.AddLast(moved);
						boxLinks.SetObject(node, link);
						layoutGraph.SetLocation(node, moved.Location);
					}
				}
				else if (placement == 2 && representation.GetShape(labelEdge).Equals("_"))
				{
					GraphAlgorithms.ChainLink link = (GraphAlgorithms.ChainLink)boxLinks.GetValue(node);
					App.Geometry.Rectangle2 box = (App.Geometry.Rectangle2)boxes.RemoveCell(link);
					// The top of the label edge's own target bounds the strip here.
					double start = layoutGraph.GetY(labelEdge.Target);
					App.Geometry.Rectangle2 inflated = InflateToPoint(box, layoutGraph.GetSourcePointAbs(labelEdge));
					App.Geometry.Rectangle2 searchArea = new App.Geometry.Rectangle2(inflated.X, inflated.Y, inflated.Width, start - inflated.Y);
					GraphAlgorithms.ObjectLinkedList overlapping = FindOverlapping(searchArea, boxes);
					double extent = start;
					GraphAlgorithms.ICursor obstacleCursor = overlapping.GetCursor();
					while (obstacleCursor.IsValid)
					{
						App.Geometry.Rectangle2 obstacle = (App.Geometry.Rectangle2)obstacleCursor.Current;
						extent = Math.Min(extent, obstacle.Y);
						obstacleCursor.Advance();
					}
					double position = extent - 5.0 - box.Height;
					position = Math.Max(position, box.Y);
					App.Geometry.Rectangle2 moved = new App.Geometry.Rectangle2(box.X, position, box.Width, box.Height);
					link = boxes.AddLast(moved);
					boxLinks.SetObject(node, link);
					layoutGraph.SetLocation(node, moved.Location);
				}
				reverseVerticalCursor.Advance();
			}
			// This last pass copies each label node's location into its candidate and passes the
			// node to MarkReflex.
			GraphAlgorithms.INodeCursor nodes = layoutGraph.GetNodeCursor();
			while (nodes.IsValid)
			{
				GraphAlgorithms.Vertex node = nodes.Node;
				App.Maps.LabelCandidate2 label = (App.Maps.LabelCandidate2)nodeLabels.GetValue(node);
				if (label != null)
				{
					label.SetPosition(layoutGraph.GetX(node), layoutGraph.GetY(node));
					representation.MarkReflex(node);
				}
				nodes.Advance();
			}
		}

		/// <summary>
		/// Collects boxes that intersect the area, contain it or lie inside it. The scan is linear
		/// over every box, so the cost grows with the total number of regions.
		/// </summary>
		private GraphAlgorithms.ObjectLinkedList FindOverlapping(App.Geometry.Rectangle2 area, GraphAlgorithms.ObjectLinkedList boxes)
		{
			GraphAlgorithms.ObjectLinkedList result = new GraphAlgorithms.ObjectLinkedList();
			GraphAlgorithms.ICursor cursor = boxes.GetCursor();
			while (cursor.IsValid)
			{
				App.Geometry.Rectangle2 box = (App.Geometry.Rectangle2)cursor.Current;
				if (App.Geometry.Rectangle2.Intersects(box, area) || box.Contains(area) || area.Contains(box))
				{
					result.Add(box);
				}
				cursor.Advance();
			}
			return result;
		}

		/// <summary>
		/// During expansion, the parts' targets become label nodes; at any other time, the edge's
		/// label list is spread over the parts.
		/// </summary>
		public virtual void InsertAfter(GraphAlgorithms.Edge edge, GraphAlgorithms.Edge[] parts)
		{
			if (expandingLabels)
			{
				AssignLabelPositions(edge, parts);
			}
			else
			{
				SplitLabelsByPlacement(edge, parts);
			}
		}

		/// <summary>
		/// Labels with placement 1 go to the first part, placement 2 to the last, and all others to
		/// a middle part. With fewer than two parts, or no labels, every map entry is left as it
		/// was.
		/// </summary>
		public virtual void SplitLabelsByPlacement(GraphAlgorithms.Edge edge, GraphAlgorithms.Edge[] parts)
		{
			ObjectList labels = (ObjectList)edgeLabels.GetValue(edge);
			if (labels != null && !labels.Empty && parts.Length >= 2)
			{
				ObjectList firstLabels = new ObjectList();
				ObjectList centerLabels = new ObjectList();
				ObjectList lastLabels = new ObjectList();
				Collections.IObjectIterator iterator = labels.GetIterator();
				while (iterator.HasNext)
				{
					App.Maps.LabelCandidate2 label = (App.Maps.LabelCandidate2)iterator.Next();
					int placement = (int)label.PreferredPlacement & 7;
					if (placement == 1)
					{
						firstLabels.Add(label);
					}
					else if (placement == 2)
					{
						lastLabels.Add(label);
					}
					else
					{
						centerLabels.Add(label);
					}
				}
				if (parts.Length == 2)
				{
					edgeLabels.SetObject(parts[0], firstLabels);
					// With exactly two parts there is no separate middle, so center labels come
					// before last labels in one list on parts[1].
					centerLabels.AddAll(lastLabels);
					edgeLabels.SetObject(parts[1], centerLabels);
				}
				else
				{
					GraphAlgorithms.Edge firstPart = parts[0];
					GraphAlgorithms.Edge lastPart = parts[parts.Length - 1];
					// The middle index leans toward the front. For example, five parts give
					// (5+1)/2-1 = 2, four give 1 and three give 1.
					int middle = (parts.Length + 1) / 2 - 1;
					GraphAlgorithms.Edge middlePart = parts[middle];
					edgeLabels.SetObject(firstPart, firstLabels);
					edgeLabels.SetObject(lastPart, lastLabels);
					edgeLabels.SetObject(middlePart, centerLabels);
				}
			}
		}

		/// <summary>
		/// Label i becomes the target node of parts[i]: its mark is cleared, it is linked to the
		/// candidate in nodeLabels, and it is resized to the label's size. The edge must have a
		/// list, and parts must have at least as many entries as the list, because neither is
		/// checked. When the list keeps Initialize's sort, parts receive first, center, then last
		/// labels in order.
		/// </summary>
		public virtual void AssignLabelPositions(GraphAlgorithms.Edge edge, GraphAlgorithms.Edge[] parts)
		{
			ObjectList labels = (ObjectList)edgeLabels.GetValue(edge);
			for (int i = 0; i < labels.Count; i++)
			{
				GraphAlgorithms.Vertex node = parts[i].Target;
				recoverer.ClearMark(node);
				App.Maps.LabelCandidate2 label = (App.Maps.LabelCandidate2)labels.GetElementAt(i);
				nodeLabels.SetObject(node, label);
				layoutGraph.SetSize(node, label.Width, label.Height);
			}
		}

		/// <summary>
		/// Gathers the label lists of the parts into one list for the edge, in parts order. The
		/// first non-null list is grown in place rather than copied, so that part still maps to the
		/// same, now larger, object. If no part has labels, the edge is mapped to null.
		/// </summary>
		public virtual void InsertBefore(GraphAlgorithms.Edge[] parts, GraphAlgorithms.Edge edge)
		{
			ObjectList merged = null;
			for (int i = 0; i < parts.Length; i++)
			{
				ObjectList labels = (ObjectList)edgeLabels.GetValue(parts[i]);
				if (labels != null)
				{
					if (merged == null)
					{
						merged = labels;
					}
					else
					{
						merged.AddAll(labels);
					}
				}
			}
			edgeLabels.SetObject(edge, merged);
		}

		/// <summary>
		/// Face replacement needs no change to the label maps.
		/// </summary>
		public virtual void ReplaceRange(GraphAlgorithms.Edge edge, Face[] oldFaces, Face[] newFaces)
		{
		}

		/// <summary>
		/// Face swaps leave the label maps untouched as well.
		/// </summary>
		public virtual void SwapRange(GraphAlgorithms.Edge edge, Face[] oldFaces, Face[] newFaces)
		{
		}

		/// <summary>
		/// Orders nodes by the double stored for them in the coordinate map, ascending, or
		/// descending when reverse is set; equal values compare as 0.
		/// </summary>
		internal class LabelCoordinateComparer : System.Collections.IComparer
		{
			private GraphAlgorithms.IMutableStore coordinates;

			private bool descending;

			private readonly EdgeLabelPlacer2 owner;

			public LabelCoordinateComparer(EdgeLabelPlacer2 placer, GraphAlgorithms.IMutableStore coordinateStore, bool reverse)
			{
				owner = placer;
				coordinates = coordinateStore;
				descending = reverse;
			}

			int System.Collections.IComparer.Compare(object x, object y)
			{
				double first = coordinates.GetDoubleValue(x);
				double second = coordinates.GetDoubleValue(y);
				if (first < second)
				{
					if (!descending)
					{
						return -1;
					}
					return 1;
				}
				if (first > second)
				{
					if (!descending)
					{
						return 1;
					}
					return -1;
				}
				return 0;
			}
		}

		/// <summary>
		/// Ranks candidates so a sorted list reads first, center, last: placement 1 ranks 0,
		/// placement 2 ranks 2 and every other value ranks 1. For example, placements 2, 0, 1 sort
		/// to 1, 0, 2.
		/// </summary>
		internal class PlacementComparer : System.Collections.IComparer
		{
			private const int FirstRank = 0;

			private const int CenterRank = 1;

			private const int LastRank = 2;

			int System.Collections.IComparer.Compare(object x, object y)
			{
				App.Maps.LabelCandidate2 first = (App.Maps.LabelCandidate2)x;
				App.Maps.LabelCandidate2 second = (App.Maps.LabelCandidate2)y;
				int firstRank = GetRank((int)first.PreferredPlacement & 7);
				int secondRank = GetRank((int)second.PreferredPlacement & 7);
				if (firstRank < secondRank)
				{
					return -1;
				}
				if (firstRank > secondRank)
				{
					return 1;
				}
				return 0;
			}

			private int GetRank(int placement)
			{
				if (placement == 1)
				{
					return 0;
				}
				if (placement == 2)
				{
					return 2;
				}
				return 1;
			}
		}
	}
}
namespace GraphLayout
{
	/// <summary>
	/// Moves the labels of each flagged edge onto a partner edge before the usual expansion, so the
	/// expansion sees one merged list per pair.
	/// </summary>
	internal class ParallelLabelMerger : EdgeLabelPlacer2
	{
		public override void ExpandLabelEdges()
		{
			// This must run before the base expansion, which reads the merged lists to decide how
			// far to expand each edge.
			MergeLabelPairs();
			base.ExpandLabelEdges();
			expandingLabels = false;
		}

		protected virtual void MergeLabelPairs()
		{
			// Indexed by edge.Index; only edges whose flag is set are merged.
			bool[] flags = representation.ComputeEdgeFlags();
			GraphAlgorithms.IEdgeCursor edgeCursor = layoutGraph.GetEdgeCursor();
			while (edgeCursor.IsValid)
			{
				GraphAlgorithms.Edge edge = edgeCursor.Edge;
				if (flags[edge.Index])
				{
					// The partner is the edge that follows this edge's opposite in the recoverer's
					// circular order. Inserted edges on either side are replaced by their
					// opposites before any label is read.
					GraphAlgorithms.Edge partner = recoverer.NextInCircularOrder(representation.OppositeEdge(edge));
					if (representation.IsInserted(partner))
					{
						partner = representation.OppositeEdge(partner);
					}
					if (representation.IsInserted(edge))
					{
						edge = representation.OppositeEdge(edge);
					}
					ObjectList labels = (ObjectList)edgeLabels.GetValue(edge);
					ObjectList partnerLabels = (ObjectList)edgeLabels.GetValue(partner);
					// The edge's own entry is cleared, and its labels live on only through the
					// partner.
					edgeLabels.SetObject(edge, null);
					if (partnerLabels != null && labels != null)
					{
						// The order depends on the cursor's original edge, not on the possibly
						// swapped one. If the original edge was inserted, the partner's labels
						// come first; otherwise the edge's labels do, and the surviving list is
						// grown in place.
						if (representation.IsInserted(edgeCursor.Edge))
						{
							partnerLabels.AddAll(labels);
							edgeLabels.SetObject(partner, partnerLabels);
						}
						else
						{
							labels.AddAll(partnerLabels);
							edgeLabels.SetObject(partner, labels);
						}
					}
					else if (partnerLabels != null)
					{
						edgeLabels.SetObject(partner, partnerLabels);
					}
					else if (labels != null)
					{
						edgeLabels.SetObject(partner, labels);
					}
				}
				edgeCursor.Advance();
			}
		}
	}
	/// <summary>
	/// Works from a label store supplied by the caller and a segment ordering instead of reading
	/// candidates. Initialize therefore does nothing here, and RerouteLabels does the setup.
	/// </summary>
	internal class LabelRerouter : ParallelLabelMerger
	{
		public LabelRerouter(GraphAlgorithms.IMutablePropertyStore labelStore)
		{
			// Set here because this subclass's Initialize never creates the edge map.
			edgeLabels = labelStore;
		}

		public override void Initialize(EdgeRecoverer edgeRecoverer, GraphAlgorithms.ITypedAccessor labelAccessor)
		{
		}

		/// <summary>
		/// For each given edge that has labels, the ordering's owner list of segments receives them
		/// through DistributeLabels; for an edge already processed, visited segments are dropped
		/// first. It then records the first label model found and registers as listener, as the
		/// base Initialize does.
		/// </summary>
		public virtual void RerouteLabels(PlanarOrdering ordering, EdgeRecoverer edgeRecoverer, GraphAlgorithms.ITypedAccessor labelAccessor, GraphAlgorithms.EdgeList2 edges)
		{
			recoverer = edgeRecoverer;
			layoutGraph = (App.Maps.LayoutGraph)(object)edgeRecoverer.Graph();
			nodeLabels = layoutGraph.CreateNodeMap();
			labelModel = null;
			layoutGraph.SetDataProvider(EdgeLabelPlacer2.EdgeLabelRefKey, nodeLabels);
			GraphAlgorithms.IEdgeCursor edgeCursor = edges.GetCursor2();
			while (edgeCursor.IsValid)
			{
				GraphAlgorithms.Edge edge = edgeCursor.Edge;
				ObjectList labels = (ObjectList)edgeLabels.GetValue(edge);
				if (labels != null && !labels.Empty)
				{
					GraphAlgorithms.EdgeList2 segments = ordering.GetOwnerList(edge);
					if (segments != null)
					{
						if (ordering.IsProcessed(edge))
						{
							RemoveVisitedEdges(segments, ordering);
						}
						DistributeLabels(edge, segments.EdgesToArray());
					}
					if (labelModel == null)
					{
						App.Maps.IEdgeLabelHolder[] holders = layoutGraph.GetEdgeLabels(edge);
						if (holders != null && holders.Length > 0)
						{
							labelModel = holders[0].LabelModel;
						}
					}
				}
				edgeCursor.Advance();
			}
			recoverer.AddListener(this);
		}

		/// <summary>
		/// Removes every edge the ordering reports as visited, working directly on the list
		/// GetOwnerList returned rather than on a copy.
		/// </summary>
		private void RemoveVisitedEdges(GraphAlgorithms.EdgeList2 segments, PlanarOrdering ordering)
		{
			GraphAlgorithms.IEdgeCursor edgeCursor = segments.GetCursor2();
			while (edgeCursor.IsValid)
			{
				GraphAlgorithms.Edge edge = edgeCursor.Edge;
				if (ordering.IsVisited(edge))
				{
					segments.RemoveAt(edgeCursor);
				}
				edgeCursor.Advance();
			}
		}

		/// <summary>
		/// Splits the labels the same way as SplitLabelsByPlacement, except that a single part
		/// receives the whole list object unchanged. Zero parts or no labels change nothing.
		/// </summary>
		private void DistributeLabels(GraphAlgorithms.Edge edge, GraphAlgorithms.Edge[] parts)
		{
			ObjectList labels = (ObjectList)edgeLabels.GetValue(edge);
			if (labels != null && !labels.Empty && parts.Length != 0)
			{
				if (parts.Length == 1)
				{
					edgeLabels.SetObject(parts[0], labels);
					return;
				}
				ObjectList firstLabels = new ObjectList();
				ObjectList centerLabels = new ObjectList();
				ObjectList lastLabels = new ObjectList();
				Collections.IObjectIterator iterator = labels.GetIterator();
				while (iterator.HasNext)
				{
					App.Maps.LabelCandidate2 label = (App.Maps.LabelCandidate2)iterator.Next();
					int placement = (int)label.PreferredPlacement & 7;
					if (placement == 1)
					{
						firstLabels.Add(label);
					}
					else if (placement == 2)
					{
						lastLabels.Add(label);
					}
					else
					{
						centerLabels.Add(label);
					}
				}
				if (parts.Length == 2)
				{
					edgeLabels.SetObject(parts[0], firstLabels);
					centerLabels.AddAll(lastLabels);
					edgeLabels.SetObject(parts[1], centerLabels);
				}
				else
				{
					GraphAlgorithms.Edge firstPart = parts[0];
					GraphAlgorithms.Edge lastPart = parts[parts.Length - 1];
					int middle = (parts.Length + 1) / 2 - 1;
					GraphAlgorithms.Edge middlePart = parts[middle];
					edgeLabels.SetObject(firstPart, firstLabels);
					edgeLabels.SetObject(lastPart, lastLabels);
					edgeLabels.SetObject(middlePart, centerLabels);
				}
			}
		}

		/// <summary>
		/// Uses the same ranking as PlacementComparer: placement 1 first, placement 2 last and
		/// anything else in between.
		/// </summary>
		internal class PlacementOrderComparer : System.Collections.IComparer
		{
			private const int FirstRank = 0;

			private const int CenterRank = 1;

			private const int LastRank = 2;

			int System.Collections.IComparer.Compare(object x, object y)
			{
				App.Maps.LabelCandidate2 first = (App.Maps.LabelCandidate2)x;
				App.Maps.LabelCandidate2 second = (App.Maps.LabelCandidate2)y;
				int firstRank = GetRank((int)first.PreferredPlacement & 7);
				int secondRank = GetRank((int)second.PreferredPlacement & 7);
				if (firstRank < secondRank)
				{
					return -1;
				}
				if (firstRank > secondRank)
				{
					return 1;
				}
				return 0;
			}

			private int GetRank(int placement)
			{
				if (placement == 1)
				{
					return 0;
				}
				if (placement == 2)
				{
					return 2;
				}
				return 1;
			}
		}
	}
}
namespace GraphLayout
{
	/// <summary>
	/// Computes spanning-tree edges over a graph whose edges are collapsed to representatives, for
	/// the duration of Run, by a RepresentativeReplacer tied to the partition tree.
	/// </summary>
	internal class EdgeLabelSolver
	{
		private GraphAlgorithms.Graph2 graph;

		private PartitionTree partitionTree;

		private RepresentativeReplacer replacer;

		/// <summary>
		/// Spanning edges collected across the visited steps; those with a representative are later
		/// exchanged for it.
		/// </summary>
		private GraphAlgorithms.EdgeList2 treeEdges;

		/// <summary>
		/// Starts as every graph edge and is cut down to the edges that also appear in treeEdges.
		/// </summary>
		private GraphAlgorithms.EdgeList2 resultEdges;

		public EdgeLabelSolver(GraphAlgorithms.Graph2 sourceGraph, PartitionTree tree)
		{
			graph = sourceGraph;
			partitionTree = tree;
			replacer = new RepresentativeReplacer(graph, partitionTree);
			treeEdges = new GraphAlgorithms.EdgeList2();
			resultEdges = new GraphAlgorithms.EdgeList2();
		}

		/// <summary>
		/// Delegates to the replacer. Solve always calls it right after Run, and an instance driven
		/// directly should keep the same order.
		/// </summary>
		public virtual void Restore()
		{
			replacer.Restore();
		}

		public virtual GraphAlgorithms.EdgeList2 GetResultEdges()
		{
			return resultEdges;
		}

		public virtual GraphAlgorithms.EdgeList2 GetTreeEdges()
		{
			return treeEdges;
		}

		/// <summary>
		/// Runs the solver, restores it and returns its result list; the solver object itself is
		/// discarded.
		/// </summary>
		public static GraphAlgorithms.EdgeList2 Solve(GraphAlgorithms.Graph2 sourceGraph, PartitionTree tree)
		{
			EdgeLabelSolver solver = new EdgeLabelSolver(sourceGraph, tree);
			solver.Run();
			solver.Restore();
			return solver.GetResultEdges();
		}

		/// <summary>
		/// The order of steps matters: edges are collapsed and represented before the visit, and
		/// RestoreEdges runs only after the result has been filtered.
		/// </summary>
		public virtual void Run()
		{
			treeEdges.Clear();
			resultEdges.Clear();
			// Seeds the result with all edges, so RetainAll below can narrow it down.
			resultEdges.AddFromCursor(graph.GetEdgeCursor());
			replacer.CollapseEdges();
			replacer.RepresentEdges();
			VisitComponents();
			GraphAlgorithms.IEdgeCursor edgeCursor = treeEdges.GetCursor2();
			edgeCursor.Reset();
			while (edgeCursor.IsValid)
			{
				GraphAlgorithms.Edge edge = edgeCursor.Edge;
				// Each tree edge that has a representative gets it appended to treeEdges in its
				// place.
				GraphAlgorithms.Edge representative = replacer.RepresentativeOf(edge);
				if (representative != null)
				{
					treeEdges.AddLast(representative);
					treeEdges.Remove(edge);
				}
				edgeCursor.Remove2();
			}
			// Keeps only result edges that also appear in treeEdges; for example, graph edges a,
			// b, c with tree edges a, c leave a, c.
			resultEdges.RetainAll(treeEdges);
			replacer.RestoreEdges();
		}

		/// <summary>
		/// Everything is detached for the depth-first visit and attached again afterwards, so the
		/// replacer's graph is whole once this returns.
		/// </summary>
		private void VisitComponents()
		{
			replacer.DetachAll();
			NodeVisitor.VisitGraphDepthFirst(new ComponentCallback(this), replacer);
			replacer.AttachAll();
		}

		private class ComponentCallback : IVisitable
		{
			internal RepresentativeEdges CurrentStep;

			internal GraphAlgorithms.EdgeList2 spanningEdges;

			private readonly EdgeLabelSolver owner;

			internal ComponentCallback(EdgeLabelSolver solver)
			{
				owner = solver;
			}

			/// <summary>
			/// The final step is skipped. Otherwise the step is detached from the graph, Kruskal
			/// runs on the graph in that state, its edges are appended, and the step is reattached
			/// so the next step sees the graph as before.
			/// </summary>
			public virtual void Accept(IListCursor cursor)
			{
				CurrentStep = (RepresentativeEdges)cursor;
				if (CurrentStep.IsLast())
				{
					return;
				}
				CurrentStep.DetachFrom(owner.graph);
				spanningEdges = GraphAlgorithms.SpanningTrees.KruskalEdges(owner.graph);
				owner.treeEdges.AddFromCursor(spanningEdges.GetCursor2());
				CurrentStep.AttachTo(owner.graph);
			}
		}
	}
}
