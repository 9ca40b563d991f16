/*
 * Maps a planar embedded layout graph onto an auxiliary graph in which every node with more than
 * four out-edges becomes a ring of fresh nodes, one per edge, enclosing a face. The computed
 * layout of that auxiliary graph is then carried back. Select stores the original graph and its
 * embedding. ClearSelection, which needs Select, builds the split graph, its embedding, twin links
 * and face flags and sizes, and GetSelected hands that embedding out. SelectAll needs the maps
 * that ClearSelection fills and the Mode value: it places each original node from split
 * coordinates and writes either bends or rebuilt ring paths.
 */
using System;
using System.Collections;
using Algorithms;
using App.Geometry;
using App.Maps;
using Geometry;
using GraphAlgorithms;

namespace GraphLayout
{
	/// <summary>
	/// Nodes with many edges are split into faces of an auxiliary graph before
	/// the routes are calculated.
	/// Afterwards every original node is centred on the median of its connection
	/// points and the edge paths are attached to its sides.
	/// </summary>
	internal class RingLayouter : ISelectionModel
	{
		/// <summary>
		/// Mode value under which SelectAll copies the split edges' bend lists back and adds or
		/// snaps port points on ring nodes.
		/// </summary>
		public const short RectangleRouteMode = 2;

		/// <summary>
		/// Mode value under which SelectAll copies whole split paths and then redistributes the
		/// ports around each ring node's four sides.
		/// </summary>
		public const short RingRouteMode = 3;

		/// <summary>
		/// Side indices address the first dimension of the sides array in SelectAll and select the
		/// sort axis in EdgeCoordinateComparer.
		/// </summary>
		private const int SideTop = 0;

		private const int SideLeft = 1;

		private const int SideBottom = 2;

		private const int SideRight = 3;

		/// <summary>
		/// Data provider key under which the split graph exposes the ElementMapper, so sizes can be
		/// read for both node faces and plain split nodes.
		/// </summary>
		public static readonly string NodeSizeKey = "y.layout.orthogonal.ring.FixedSizeNodeSplitter#NODE_SIZE";

		/// <summary>
		/// Set by Select, laid out again by SelectAll.
		/// </summary>
		private LayoutGraph originalGraph;

		/// <summary>
		/// Embedding of the original graph; it supplies the outer face, edge marks and twins.
		/// </summary>
		private PlanarEmbedding embedding;

		private LayoutGraph splitGraph;

		/// <summary>
		/// Embedding of the split graph, created fresh on every ClearSelection call.
		/// </summary>
		private EdgeRecoverer splitEmbedding;

		private short mode;

		private int selectedIndex;

		/// <summary>
		/// For nodes with OutDegree up to degreeThreshold this holds their single split node. For
		/// larger nodes it first holds a ring connector edge, and after face finding it holds the
		/// Face that edge borders.
		/// </summary>
		private IMutableStore nodeMap;

		/// <summary>
		/// Original edge to its split-graph edge; every edge in the original graph gets an entry in
		/// ClearSelection.
		/// </summary>
		private IMutablePropertyStore edgeMap;

		/// <summary>
		/// Per original edge, the split node standing for its source end: the shared node of a
		/// small node, or a ring node made for that edge alone.
		/// </summary>
		private IMutablePropertyStore sourceNodeMap;

		/// <summary>
		/// Per original edge, the split node at its target end, taken from the twin's source entry.
		/// </summary>
		private IMutablePropertyStore targetNodeMap;

		/// <summary>
		/// Sizes of small split nodes whose original has a non-zero width or height; registered
		/// with the split graph and cleared at the end of SelectAll.
		/// </summary>
		private IMutableStore nodeSizeMap;

		/// <summary>
		/// Nodes with OutDegree above this become ring faces; nodes at or below it, including
		/// isolated ones, map to one split node.
		/// </summary>
		private int degreeThreshold = 4;

		public virtual void Select(EdgeRecoverer recoverer)
		{
			// Must run before ClearSelection and SelectAll, which read both fields.
			this.originalGraph = (LayoutGraph)recoverer.Graph();
			this.embedding = recoverer;
		}

		public virtual short Mode
		{
			set
			{
				this.mode = value;
			}
		}

		public virtual void SetSelectedIndex(int index)
		{
			this.selectedIndex = index;
		}

		public virtual EdgeRecoverer GetSelected()
		{
			// Null until ClearSelection has run.
			return this.splitEmbedding;
		}

		public virtual void ClearSelection()
		{
			// The outer edge is fetched before the split graph exists so that the matching split
			// face can be made the outer face later.
			Face outerFace = this.embedding.OuterFace();
			Edge outerEdge = outerFace.GetCursor().Edge;
			this.splitGraph = new GraphBuilder();
			this.splitEmbedding = new EdgeRecoverer(this.splitGraph);
			this.nodeMap = MapFactory.NodeMapFromObjects(new object[this.originalGraph.NodeTally]);
			this.edgeMap = MapFactory.EdgeMapFromObjects(new object[this.originalGraph.EdgeTally]);
			INodeCursor smallNodes = this.originalGraph.GetNodeCursor();
			// First pass: only small nodes get their shared split node here. Ring nodes for large
			// nodes are made per edge inside MapEdgeEnds.
			while (smallNodes.IsValid)
			{
				Vertex smallNode = smallNodes.Node;
				if (smallNode.OutDegree <= this.degreeThreshold)
				{
					Vertex splitNode = this.splitGraph.CreateNode();
					this.nodeMap.SetObject(smallNode, splitNode);
				}
				smallNodes.Advance();
			}
			this.sourceNodeMap = MapFactory.EdgeMapFromObjects(new object[this.originalGraph.EdgeTally]);
			this.targetNodeMap = MapFactory.EdgeMapFromObjects(new object[this.originalGraph.EdgeTally]);
			// Needs the small-node entries of nodeMap filled just above, since GetEndNode reads
			// them.
			this.MapEdgeEnds(this.sourceNodeMap, this.targetNodeMap);
			INodeCursor nodes = this.originalGraph.GetNodeCursor();
			while (nodes.IsValid)
			{
				Vertex node = nodes.Node;
				// Walks each node's edge list cyclically. Each edge's source split node is joined
				// to the previous one, which closes a ring around a large node. The split edge for
				// that original edge is also made here.
				if (node.OutDegree != 0)
				{
					IEdgeCursor edges = node.EnumerateInEdgeList();
					Edge firstEdge = edges.Edge;
					// The first edge is handled last, after the wrap, so the ring gets its closing
					// connector and the first edge still receives a split edge.
					Vertex previous = (Vertex)this.sourceNodeMap.GetValue(firstEdge);
					edges.MoveForwardWrap();
					while (edges.IsValid)
					{
						Edge edge = edges.Edge;
						Vertex source = (Vertex)this.sourceNodeMap.GetValue(edge);
						Vertex target = (Vertex)this.targetNodeMap.GetValue(edge);
						// For a small node every edge end is the same split node, so ConnectNodes
						// returns null and no connector is made.
						Edge connector = this.ConnectNodes(previous, source);
						if (node.OutDegree > this.degreeThreshold)
						{
							// Overwritten on each step; any one connector is enough, because after
							// face finding it identifies the face inside the ring.
							this.nodeMap.SetObject(node, connector);
						}
						previous = (Vertex)this.sourceNodeMap.GetValue(edge);
						Edge splitEdge = this.splitGraph.CreateEdge(source, target);
						this.edgeMap.SetObject(edge, splitEdge);
						if (object.ReferenceEquals(edge, firstEdge))
						{
							// Reached after the cyclic wrap brings the cursor back to the first
							// edge, so each edge of the node is visited exactly once.
							break;
						}
						edges.MoveForwardWrap();
					}
				}
				nodes.Advance();
			}
			IEdgeCursor allEdges = this.originalGraph.GetEdgeCursor();
			while (allEdges.IsValid)
			{
				Edge originalEdge = allEdges.Edge;
				// Copies each edge's marked or original status and its twin pairing into the split
				// embedding, so face finding sees the same structure.
				if (this.embedding.IsEdgeMarked(originalEdge))
				{
					this.splitEmbedding.MarkEdge((Edge)this.edgeMap.GetValue(originalEdge));
				}
				else
				{
					this.splitEmbedding.MarkOriginalEdge((Edge)this.edgeMap.GetValue(originalEdge));
				}
				Edge twin = this.embedding.GetTwin(originalEdge);
				this.splitEmbedding.LinkTwins((Edge)this.edgeMap.GetValue(originalEdge), (Edge)this.edgeMap.GetValue(twin));
				allEdges.Advance();
			}
			IPropertyWriter faceFlags = this.splitEmbedding.CreateFaceBuilder();
			this.splitGraph.SetDataProvider(NodeSplitterKeys.NodeFacesKey, faceFlags);
			IPropertyWriter faceSizes = this.splitEmbedding.CreateFaceBuilder();
			this.splitGraph.SetDataProvider(RingLayouter.NodeSizeKey, faceSizes);
			this.nodeSizeMap = this.splitEmbedding.Graph().CreateNodeMap();
			// Replaces the plain faceSizes provider registered on the previous line, so size
			// lookups by key go through the mapper for both faces and vertices.
			this.splitGraph.SetDataProvider(RingLayouter.NodeSizeKey, new RingLayouter.ElementMapper(faceSizes, this.nodeSizeMap));
			try
			{
				// A failure anywhere in this block is only printed to standard error. The method
				// then continues, so later steps may see faces without flags or sizes.
				this.splitEmbedding.FindFaces();
				Edge outerSplitEdge = (Edge)this.edgeMap.GetValue(outerEdge);
				this.splitEmbedding.SetOuterFace(this.splitEmbedding.GetFace(outerSplitEdge));
				for (IDescriptor faces = this.splitEmbedding.EnumerateFaces(); faces.IsValid; faces.Advance())
				{
					// All faces start unflagged; only ring faces of large nodes are set to true
					// below.
					faceFlags.SetBool(faces.GetEntry(), false);
				}
				INodeCursor originalNodes = this.originalGraph.GetNodeCursor();
				while (originalNodes.IsValid)
				{
					Vertex original = originalNodes.Node;
					if (original.OutDegree > this.degreeThreshold)
					{
						Edge connector = (Edge)this.nodeMap.GetValue(original);
						Face nodeFace = this.splitEmbedding.GetFace(connector);
						// From here on, nodeMap holds the Face for large nodes instead of the
						// connector edge; SelectAll relies on this.
						this.nodeMap.SetObject(original, nodeFace);
						faceFlags.SetBool(nodeFace, true);
						double width = this.originalGraph.GetWidth(original);
						double height = this.originalGraph.GetHeight(original);
						// Width and height are truncated to whole numbers, for example 30.7 by
						// 20.2 becomes 30 by 20.
						Extent faceSize = new Extent((int)width, (int)height);
						faceSizes.SetValue(nodeFace, faceSize);
					}
					else
					{
						App.Geometry.Extent size = this.originalGraph.GetSize(original);
						// Only nodes with some extent get an entry, so nodeSizeMap has no value
						// for zero-sized small nodes.
						if (size.widthValue > 0.0 || size.heightValue > 0.0)
						{
							Vertex splitNode = (Vertex)this.nodeMap.GetValue(original);
							this.nodeSizeMap.SetObject(splitNode, this.originalGraph.GetSize(original));
						}
					}
					originalNodes.Advance();
				}
			}
			catch (Exception ex)
			{
				Console.Error.WriteLine("Internal Error in Face calculation !");
				UtilityHelpers.WriteStackTrace(ex, Console.Error);
			}
			// For every ring face, each border edge is marked original while its twin is marked,
			// setting the two directions of the ring apart.
			IDescriptor faceCursor = this.splitEmbedding.EnumerateFaces();
			while (faceCursor.IsValid)
			{
				Face face = (Face)faceCursor.Current;
				if (faceFlags.GetBoolValue(face))
				{
					for (IEdgeCursor faceEdges = face.GetCursor(); faceEdges.IsValid; faceEdges.Advance())
					{
						Edge faceEdge = faceEdges.Edge;
						this.splitEmbedding.MarkEdge(this.splitEmbedding.GetTwin(faceEdge));
						this.splitEmbedding.MarkOriginalEdge(faceEdge);
					}
				}
				faceCursor.Advance();
			}
		}

		/// <summary>
		/// Adds a pair of opposite split edges between two ring nodes, links them as twins and
		/// returns the one running from second to first. It returns null when both ends are the
		/// same node.
		/// </summary>
		private Edge ConnectNodes(Vertex first, Vertex second)
		{
			if (first.Equals(second))
			{
				return null;
			}
			Edge forward = this.splitGraph.CreateEdge(first, second);
			IEdgeCursor cursor = second.EnumerateInEdgeList();
			Edge backward;
			// With no edges at the second node, a plain edge is enough. Otherwise the new edge is
			// placed next to the edge after the first one in its list, by the Toggle arguments.
			if (!cursor.IsValid)
			{
				backward = this.splitGraph.CreateEdge(second, first);
			}
			else
			{
				cursor.Advance();
				Edge reference = cursor.Edge;
				backward = this.splitGraph.CreateEdge(second, reference, first, null, Toggle.After, Toggle.Before);
			}
			this.splitEmbedding.LinkTwins(forward, backward);
			return backward;
		}

		/// <summary>
		/// First pass: fills sourceNodes for every edge by walking every node's edge list. Second
		/// pass: fills targetNodes from the twin's source, writing both directions of each pair.
		/// </summary>
		private void MapEdgeEnds(IMutablePropertyStore sourceNodes, IMutablePropertyStore targetNodes)
		{
			INodeCursor nodes = this.originalGraph.GetNodeCursor();
			while (nodes.IsValid)
			{
				Vertex node = nodes.Node;
				IEdgeCursor edges = node.EnumerateInEdgeList();
				while (edges.IsValid)
				{
					Edge edge = edges.Edge;
					Vertex endNode = this.GetEndNode(edge);
					sourceNodes.SetObject(edge, endNode);
					edges.Advance();
				}
				nodes.Advance();
			}
			IEdgeCursor allEdges = this.originalGraph.GetEdgeCursor();
			while (allEdges.IsValid)
			{
				Edge current = allEdges.Edge;
				Edge twin = this.embedding.GetTwin(current);
				targetNodes.SetObject(current, sourceNodes.GetValue(twin));
				targetNodes.SetObject(twin, sourceNodes.GetValue(current));
				allEdges.Advance();
			}
		}

		/// <summary>
		/// A large source node gets a new split node on every call, so each of its edges ends at a
		/// distinct ring node.
		/// </summary>
		private Vertex GetEndNode(Edge edge)
		{
			if (edge.Source.OutDegree <= this.degreeThreshold)
			{
				return (Vertex)this.nodeMap.GetValue(edge.Source);
			}
			return this.splitGraph.CreateNode();
		}

		public virtual void SelectAll()
		{
			// Every split node is forced to 10 by 10 around its unchanged center before its
			// coordinates are read as connection points.
			INodeCursor splitNodes = this.splitGraph.GetNodeCursor();
			while (splitNodes.IsValid)
			{
				Point2 center = this.splitGraph.GetCenter(splitNodes.Node);
				this.splitGraph.SetSize(splitNodes.Node, 10.0, 10.0);
				this.splitGraph.SetCenter(splitNodes.Node, center);
				splitNodes.Advance();
			}
			IMutableStore connectionPoints = this.originalGraph.CreateNodeMap();
			INodeCursor nodes = this.originalGraph.GetNodeCursor();
			while (nodes.IsValid)
			{
				Vertex node = nodes.Node;
				ObjectLinkedList points = new ObjectLinkedList();
				// A large node's connection points are the centers of all ring nodes on its face.
				// A small node has just its one split node's center.
				if (node.OutDegree > this.degreeThreshold)
				{
					Face face = (Face)this.nodeMap.GetValue(node);
					for (IEdgeCursor faceEdges = face.GetCursor(); faceEdges.IsValid; faceEdges.Advance())
					{
						points.Add(this.splitGraph.GetCenter(faceEdges.Edge.Source));
					}
				}
				else
				{
					Vertex splitNode = (Vertex)this.nodeMap.GetValue(node);
					points.Add(this.splitGraph.GetCenter(splitNode));
				}
				connectionPoints.SetObject(node, points);
				nodes.Advance();
			}
			INodeCursor placedNodes = this.originalGraph.GetNodeCursor();
			while (placedNodes.IsValid)
			{
				Vertex placed = placedNodes.Node;
				// Bounding box of the connection points, truncated to int. For points (12.6, 5)
				// and (40, 30.9) it gives x 12..40 and y 5..30.
				int minX = int.MaxValue;
				int maxX = int.MinValue;
				int minY = int.MaxValue;
				int maxY = int.MinValue;
				ObjectLinkedList placedPoints = (ObjectLinkedList)connectionPoints.GetValue(placed);
				GraphAlgorithms.ICursor pointCursor = placedPoints.GetCursor();
				while (pointCursor.IsValid)
				{
					Point2 point = (Point2)pointCursor.Current;
					if (point.X < minX)
					{
						minX = (int)point.X;
					}
					if (point.Y < minY)
					{
						minY = (int)point.Y;
					}
					if (point.X > maxX)
					{
						maxX = (int)point.X;
					}
					if (point.Y > maxY)
					{
						maxY = (int)point.Y;
					}
					pointCursor.Advance();
				}
				// In any other mode, nodes keep their positions and only the bend handling after
				// FinishRecovery differs.
				if (this.mode == RingLayouter.RingRouteMode || this.mode == RingLayouter.RectangleRouteMode)
				{
					this.originalGraph.GetWidth(placed);
					this.originalGraph.GetHeight(placed);
					App.Geometry.Extent size = this.originalGraph.GetSize(placed);
					NodeList topXs = new NodeList();
					NodeList bottomXs = new NodeList();
					NodeList leftYs = new NodeList();
					NodeList rightYs = new NodeList();
					if (placed.OutDegree > this.degreeThreshold)
					{
						Face placedFace = (Face)this.nodeMap.GetValue(placed);
						IEdgeCursor placedEdges = placedFace.GetCursor();
						while (placedEdges.IsValid)
						{
							Edge placedEdge = placedEdges.Edge;
							Point2 connection = this.splitGraph.GetCenter(placedEdge.Source);
							// Only ring nodes lying exactly on the bounding box border count
							// toward the top, bottom, left or right coordinate lists used for the
							// median.
							if (connection.X >= minX && connection.X <= maxX)
							{
								if (connection.Y == minY)
								{
									topXs.Add((int)connection.X);
								}
								if (connection.Y == maxY)
								{
									bottomXs.Add((int)connection.X);
								}
							}
							if (connection.Y >= minY && connection.Y <= maxY)
							{
								if (connection.X == minX)
								{
									leftYs.Add((int)connection.Y);
								}
								if (connection.X == maxX)
								{
									rightYs.Add((int)connection.Y);
								}
							}
							placedEdges.Advance();
						}
						// Horizontal center from the median x of top and bottom ports, kept so the
						// node's width fits inside minX..maxX where possible; vertical works the
						// same way.
						int centerX = this.FindPartition(topXs, bottomXs, minX, maxX, (int)size.widthValue);
						int centerY = this.FindPartition(leftYs, rightYs, minY, maxY, (int)size.heightValue);
						this.originalGraph.SetCenter(placed, centerX, centerY);
					}
					else
					{
						// A small node has one point, so min equals max and the node is centered
						// on its split node.
						this.originalGraph.SetCenter(placed, (minX + maxX) / 2, (minY + maxY) / 2);
					}
				}
				placedNodes.Advance();
			}
			this.splitEmbedding.FinishRecovery();
			if (this.mode == RingLayouter.RectangleRouteMode)
			{
				RectangleBase.FrameRectangle bounds = new RectangleBase.FrameRectangle();
				IEdgeCursor edges = this.originalGraph.GetEdgeCursor();
				while (edges.IsValid)
				{
					Edge edge = edges.Edge;
					Vertex end = edge.Source;
					ObjectLinkedList bends = this.splitGraph.GetPointList((Edge)this.edgeMap.GetValue(edge));
					if (end.OutDegree > this.degreeThreshold)
					{
						Point2 sourcePort = this.splitGraph.GetCenter((Vertex)this.sourceNodeMap.GetValue(edge));
						// Node rectangle grown by one unit on each side, so ports lying on the
						// border still count as inside.
						bounds.SetBounds(this.originalGraph.GetX(end) - 1.0, this.originalGraph.GetY(end) - 1.0, this.originalGraph.GetWidth(end) + 2.0, this.originalGraph.GetHeight(end) + 2.0);
						if (!bounds.Contains(sourcePort.XCoord, sourcePort.YCoord))
						{
							Point2 sourcePoint = this.originalGraph.GetSourcePointAbs(edge);
							// A port outside the node becomes an extra first bend, unless it
							// already shares an x or y with the edge's source point.
							if (sourcePoint.X != sourcePort.X && sourcePoint.Y != sourcePort.Y)
							{
								bends.AddFirst(sourcePort);
							}
						}
						else
						{
							// A port inside or on the node rectangle replaces the edge's source
							// point directly.
							this.originalGraph.SetSourcePointAbs(edge, sourcePort);
						}
					}
					end = edge.Target;
					if (end.OutDegree > this.degreeThreshold)
					{
						Point2 targetPort = this.splitGraph.GetCenter((Vertex)this.targetNodeMap.GetValue(edge));
						bounds.SetBounds(this.originalGraph.GetX(end) - 1.0, this.originalGraph.GetY(end) - 1.0, this.originalGraph.GetWidth(end) + 2.0, this.originalGraph.GetHeight(end) + 2.0);
						if (!bounds.Contains(targetPort.XCoord, targetPort.YCoord))
						{
							Point2 targetPoint = this.originalGraph.GetTargetPointAbs(edge);
							if (targetPoint.X != targetPort.X && targetPoint.Y != targetPort.Y)
							{
								bends.AddLast(targetPort);
							}
						}
						else
						{
							this.originalGraph.SetTargetPointAbs(edge, targetPort);
						}
					}
					this.originalGraph.SetPoints(edge, bends);
					edges.Advance();
				}
			}
			else if (this.mode == RingLayouter.RingRouteMode)
			{
				IEdgeCursor ringEdges = this.originalGraph.GetEdgeCursor();
				while (ringEdges.IsValid)
				{
					Edge ringEdge = ringEdges.Edge;
					ObjectLinkedList ringPath = this.splitGraph.GetPathList((Edge)this.edgeMap.GetValue(ringEdge));
					// Only unmarked edges copy their split path here. RouteEdge also writes the
					// reversed path to the twin, so marked edges get theirs that way.
					if (!this.embedding.IsEdgeMarked(ringEdge))
					{
						this.RouteEdge(ringEdge, ringPath);
					}
					ringEdges.Advance();
				}
				RingLayouter.EdgeCoordinateComparer comparer = new RingLayouter.EdgeCoordinateComparer(this);
				comparer.graph = this.originalGraph;
				INodeCursor ringNodes = this.originalGraph.GetNodeCursor();
				while (ringNodes.IsValid)
				{
					Vertex ringNode = ringNodes.Node;
					double left = this.originalGraph.GetX(ringNode);
					double top = this.originalGraph.GetY(ringNode);
					double right = left + this.originalGraph.GetWidth(ringNode);
					double bottom = top + this.originalGraph.GetHeight(ringNode);
					if (ringNode.OutDegree > this.degreeThreshold)
					{
						// sides[side][slot]: slot 0 and 2 hold edges whose first segment leaves
						// beyond the node's near and far bounds, and slot 1 holds edges leaving
						// within the node's span.
						EdgeList2[][] sides = new EdgeList2[4][];
						sides[0] = new EdgeList2[3];
						sides[1] = new EdgeList2[3];
						sides[2] = new EdgeList2[3];
						sides[3] = new EdgeList2[3];
						for (int side = 0; side < sides.Length; side++)
						{
							for (int part = 0; part < sides[side].Length; part++)
							{
								sides[side][part] = new EdgeList2();
							}
						}
						IEdgeCursor nodeEdges = ringNode.EnumerateInEdgeList();
						while (nodeEdges.IsValid)
						{
							Edge nodeEdge = nodeEdges.Edge;
							ObjectLinkedList nodePath = this.originalGraph.GetPathList(nodeEdge);
							Point2 first = (Point2)nodePath.PopFirst();
							Point2 second = (Point2)nodePath.PopFirst();
							// A first segment with x change under 0.1 counts as vertical. Moving
							// to smaller y means top, otherwise bottom; a horizontal segment
							// moving to smaller x means left.
							if (Math.Abs(first.XCoord - second.XCoord) < 0.1)
							{
								int slot = (first.XCoord < left) ? 0 : ((first.XCoord > right) ? 2 : 1);
								if (first.YCoord > second.YCoord)
								{
									sides[SideTop][slot].Add(nodeEdge);
								}
								else
								{
									sides[SideBottom][slot].Add(nodeEdge);
								}
							}
							else
							{
								int slot = (first.YCoord < top) ? 0 : ((first.YCoord > bottom) ? 2 : 1);
								if (first.XCoord > second.XCoord)
								{
									sides[SideLeft][slot].Add(nodeEdge);
								}
								else
								{
									sides[SideRight][slot].Add(nodeEdge);
								}
							}
							nodeEdges.Advance();
						}
						for (int side = 0; side < sides.Length; side++)
						{
							for (int part = 0; part < sides[side].Length; part++)
							{
								comparer.direction = side;
								// Sorting puts top edges by ascending x, right by ascending y,
								// bottom by descending x and left by descending y.
								sides[side][part].SortWith(comparer);
							}
						}
						// Middle edges are routed first, so their source points already lie on the
						// border when the corner blocks below read their neighbours' first or last
						// edge.
						for (int side = 0; side < sides.Length; side++)
						{
							EdgeList2 middle = sides[side][1];
							IEdgeCursor middleEdges = middle.GetCursor2();
							while (middleEdges.IsValid)
							{
								Edge middleEdge = middleEdges.Edge;
								ObjectLinkedList middlePath = this.originalGraph.GetPathList(middleEdge);
								Point2 port = (Point2)middlePath.PopFirst();
								if (side == SideTop)
								{
									// The port is replaced by its projection onto the node border,
									// for example port (35, 12) with top 0 becomes (35, 0).
									middlePath.PushFirst(new Point2(port.XCoord, top));
								}
								else if (side == SideLeft)
								{
									middlePath.PushFirst(new Point2(left, port.YCoord));
								}
								else if (side == SideBottom)
								{
									middlePath.PushFirst(new Point2(port.XCoord, bottom));
								}
								else if (side == SideRight)
								{
									middlePath.PushFirst(new Point2(right, port.YCoord));
								}
								this.RouteEdge(middleEdge, middlePath);
								middleEdges.Advance();
							}
						}
						// Edges leaving upward from left of the node are moved onto the left side.
						// Spread evenly between top and the topmost left-side port, or over the
						// full height when there is none. They are added to the left list, which
						// later corner blocks also read.
						EdgeList2 corner = sides[SideTop][0];
						if (!corner.Empty)
						{
							EdgeList2 neighbour = sides[SideLeft][1];
							double span = bottom - top;
							if (!neighbour.Empty)
							{
								span = this.originalGraph.GetSourcePointAbs(neighbour.LastEdge()).YCoord - top;
							}
							// Example: top 0, bottom 40, no left ports, two edges: span 40, step
							// 20, positions 30 then 10, with the leftmost edge lowest.
							double step = span / corner.Count;
							double position = top + span - 0.5 * step;
							while (!corner.Empty)
							{
								Edge edge = (Edge)corner.PopFirst();
								ObjectLinkedList path = this.originalGraph.GetPathList(edge);
								Point2 port = (Point2)path.PopFirst();
								// Two new leading points make the edge start on the left border at
								// the chosen height and run horizontally to the old port's x.
								path.PushFirst(new Point2(port.XCoord, position));
								path.PushFirst(new Point2(left, position));
								this.RouteEdge(edge, path);
								neighbour.AddLast(edge);
								position -= step;
							}
						}
						// Edges leaving upward from right of the node are spread between top and
						// the topmost right-side port. The rightmost edge is handled first, and
						// each is added to the front of the right list.
						corner = sides[SideTop][2];
						if (!corner.Empty)
						{
							EdgeList2 neighbour = sides[SideRight][1];
							double span = bottom - top;
							if (!neighbour.Empty)
							{
								span = this.originalGraph.GetSourcePointAbs(neighbour.FirstEdge()).YCoord - top;
							}
							double step = span / corner.Count;
							double position = top + span - 0.5 * step;
							while (!corner.Empty)
							{
								Edge edge = (Edge)corner.PopLast();
								ObjectLinkedList path = this.originalGraph.GetPathList(edge);
								Point2 port = (Point2)path.PopFirst();
								path.PushFirst(new Point2(port.XCoord, position));
								path.PushFirst(new Point2(right, position));
								this.RouteEdge(edge, path);
								neighbour.AddFirst(edge);
								position -= step;
							}
						}
						// Edges leaving leftward from above the node are moved onto the top side,
						// spread between left and the leftmost top port, with the topmost edge
						// taken first.
						corner = sides[SideLeft][0];
						if (!corner.Empty)
						{
							EdgeList2 neighbour = sides[SideTop][1];
							double span = right - left;
							if (!neighbour.Empty)
							{
								span = this.originalGraph.GetSourcePointAbs(neighbour.FirstEdge()).XCoord - left;
							}
							double step = span / corner.Count;
							double position = left + span - 0.5 * step;
							while (!corner.Empty)
							{
								Edge edge = (Edge)corner.PopLast();
								ObjectLinkedList path = this.originalGraph.GetPathList(edge);
								Point2 port = (Point2)path.PopFirst();
								path.PushFirst(new Point2(position, port.YCoord));
								path.PushFirst(new Point2(position, top));
								this.RouteEdge(edge, path);
								neighbour.AddFirst(edge);
								position -= step;
							}
						}
						corner = sides[SideLeft][2];
						if (!corner.Empty)
						{
							EdgeList2 neighbour = sides[SideBottom][1];
							double span = right - left;
							if (!neighbour.Empty)
							{
								span = this.originalGraph.GetSourcePointAbs(neighbour.LastEdge()).XCoord - left;
							}
							double step = span / corner.Count;
							double position = left + span - 0.5 * step;
							while (!corner.Empty)
							{
								Edge edge = (Edge)corner.PopFirst();
								ObjectLinkedList path = this.originalGraph.GetPathList(edge);
								Point2 port = (Point2)path.PopFirst();
								path.PushFirst(new Point2(position, port.YCoord));
								path.PushFirst(new Point2(position, bottom));
								this.RouteEdge(edge, path);
								neighbour.AddLast(edge);
								position -= step;
							}
						}
						// Edges leaving rightward from above the node are spread from the
						// rightmost top port to the right bound, placed left to right. The Top[1]
						// list may already hold edges added by the block above.
						corner = sides[SideRight][0];
						if (!corner.Empty)
						{
							EdgeList2 neighbour = sides[SideTop][1];
							double span = right - left;
							if (!neighbour.Empty)
							{
								span = right - this.originalGraph.GetSourcePointAbs(neighbour.LastEdge()).XCoord;
							}
							double step = span / corner.Count;
							double position = right - span + 0.5 * step;
							while (!corner.Empty)
							{
								Edge edge = (Edge)corner.PopFirst();
								ObjectLinkedList path = this.originalGraph.GetPathList(edge);
								Point2 port = (Point2)path.PopFirst();
								path.PushFirst(new Point2(position, port.YCoord));
								path.PushFirst(new Point2(position, top));
								this.RouteEdge(edge, path);
								neighbour.AddLast(edge);
								position += step;
							}
						}
						// Edges leaving rightward from below the node are moved onto the bottom
						// side, between the rightmost bottom port and the right bound.
						corner = sides[SideRight][2];
						if (!corner.Empty)
						{
							EdgeList2 neighbour = sides[SideBottom][1];
							double span = right - left;
							if (!neighbour.Empty)
							{
								span = right - this.originalGraph.GetSourcePointAbs(neighbour.FirstEdge()).XCoord;
							}
							double step = span / corner.Count;
							double position = right - span + 0.5 * step;
							while (!corner.Empty)
							{
								Edge edge = (Edge)corner.PopLast();
								ObjectLinkedList path = this.originalGraph.GetPathList(edge);
								Point2 port = (Point2)path.PopFirst();
								path.PushFirst(new Point2(position, port.YCoord));
								path.PushFirst(new Point2(position, bottom));
								this.RouteEdge(edge, path);
								neighbour.AddLast(edge);
								position += step;
							}
						}
						// Edges leaving downward from left of the node are moved onto the left
						// side, between the bottommost left port and bottom, with positions
						// increasing downward.
						corner = sides[SideBottom][0];
						if (!corner.Empty)
						{
							EdgeList2 neighbour = sides[SideLeft][1];
							double span = bottom - top;
							if (!neighbour.Empty)
							{
								span = bottom - this.originalGraph.GetSourcePointAbs(neighbour.FirstEdge()).YCoord;
							}
							double step = span / corner.Count;
							double position = bottom - span + 0.5 * step;
							while (!corner.Empty)
							{
								Edge edge = (Edge)corner.PopLast();
								ObjectLinkedList path = this.originalGraph.GetPathList(edge);
								Point2 port = (Point2)path.PopFirst();
								path.PushFirst(new Point2(port.XCoord, position));
								path.PushFirst(new Point2(left, position));
								this.RouteEdge(edge, path);
								neighbour.AddLast(edge);
								position += step;
							}
						}
						// Edges leaving downward from right of the node are moved onto the right
						// side, between the bottommost right port and bottom.
						corner = sides[SideBottom][2];
						if (!corner.Empty)
						{
							EdgeList2 neighbour = sides[SideRight][1];
							double span = bottom - top;
							if (!neighbour.Empty)
							{
								span = bottom - this.originalGraph.GetSourcePointAbs(neighbour.LastEdge()).YCoord;
							}
							double step = span / corner.Count;
							double position = bottom - span + 0.5 * step;
							while (!corner.Empty)
							{
								Edge edge = (Edge)corner.PopFirst();
								ObjectLinkedList path = this.originalGraph.GetPathList(edge);
								Point2 port = (Point2)path.PopFirst();
								path.PushFirst(new Point2(port.XCoord, position));
								path.PushFirst(new Point2(right, position));
								this.RouteEdge(edge, path);
								neighbour.AddLast(edge);
								position += step;
							}
						}
					}
					ringNodes.Advance();
				}
			}
			this.originalGraph.RegisterNodeMap(connectionPoints);
			// Null after one run, so the split graph receives this map at most once.
			if (this.nodeSizeMap != null)
			{
				this.splitEmbedding.Graph().RegisterNodeMap(this.nodeSizeMap);
				this.nodeSizeMap = null;
			}
		}

		/// <summary>
		/// Writes the path to the edge and then the reversed path to its twin. The same list object
		/// is reversed in place, so callers must not reuse it afterwards.
		/// </summary>
		internal virtual void RouteEdge(Edge edge, ObjectLinkedList path)
		{
			this.originalGraph.SetPath(edge, path);
			edge = this.embedding.GetTwin(edge);
			path.Reverse();
			this.originalGraph.SetPath(edge, path);
		}

		/// <summary>
		/// With no values, returns the midpoint, for example min 10, max 50 gives 30.
		/// </summary>
		private int MedianOrCenter(ObjectLinkedList first, ObjectLinkedList second, int min, int max)
		{
			ObjectLinkedList values = new ObjectLinkedList();
			values.AddAll(first);
			values.AddAll(second);
			if (values.Count == 0)
			{
				return (max + min) / 2;
			}
			values.SortNatural();
			return this.Median(values);
		}

		/// <summary>
		/// If the node is at least as wide as the range, its low edge is aligned with min. Example:
		/// min 0, max 100, size 40, median 90: 90 + 20 exceeds 100, so the result is 80.
		/// </summary>
		private int FindPartition(ObjectLinkedList first, ObjectLinkedList second, int min, int max, int size)
		{
			if (size >= max - min)
			{
				return min + size / 2;
			}
			int partition = this.MedianOrCenter(first, second, min, max);
			if (partition - size / 2 < min)
			{
				partition = min + size / 2;
			}
			else if (partition + size / 2 > max)
			{
				partition = max - size / 2;
			}
			return partition;
		}

		/// <summary>
		/// Returns the element at index Count / 2, the upper one of the two middle values for even
		/// counts. For example, 10, 20, 30, 40 gives 30.
		/// </summary>
		private int Median(ObjectLinkedList values)
		{
			values.SortWith(new RingLayouter.NullableIntComparer(this));
			GraphAlgorithms.ICursor cursor = values.GetCursor();
			for (int i = 0; i < values.Count / 2; i++)
			{
				cursor.Advance();
			}
			return UtilityHelpers.ConvertToInt32((IConvertible)(int?)cursor.Current);
		}

		/// <summary>
		/// Size provider for the split graph: a Face is looked up in the face writer and a Vertex
		/// in the node store. Any other item throws.
		/// </summary>
		internal class ElementMapper : DataProviderBase2
		{
			internal IPropertyWriter faceValues;

			internal IMutableStore nodeValues;

			internal ElementMapper(IPropertyWriter faceValues, IMutableStore nodeValues)
			{
				this.faceValues = faceValues;
				this.nodeValues = nodeValues;
			}

			public override object GetValue(object item)
			{
				if (item is Face)
				{
					return this.faceValues.GetValue(item);
				}
				if (item is Vertex)
				{
					return this.nodeValues.GetValue(item);
				}
				throw new InvalidOperationException("Illegal Type " + item);
			}
		}

		/// <summary>
		/// Orders edges by the absolute source point along a node side selected by direction,
		/// giving clockwise order around a node in y-down coordinates. The graph field is set but
		/// not read.
		/// </summary>
		internal class EdgeCoordinateComparer : IComparer
		{
			internal Graph2 graph;

			internal int direction;

			private readonly RingLayouter owner;

			internal EdgeCoordinateComparer(RingLayouter owner)
			{
				this.owner = owner;
			}

			int IComparer.Compare(object x, object y)
			{
				Point2 first = this.owner.originalGraph.GetSourcePointAbs((Edge)x);
				Point2 second = this.owner.originalGraph.GetSourcePointAbs((Edge)y);
				double difference = 0.0;
				switch (this.direction)
				{
				case SideTop:
					difference = first.XCoord - second.XCoord;
					break;
				case SideLeft:
					difference = second.YCoord - first.YCoord;
					break;
				case SideBottom:
					difference = second.XCoord - first.XCoord;
					break;
				case SideRight:
					difference = first.YCoord - second.YCoord;
					break;
				}
				// Maps the sign of the difference to -1, 0 or 1; two equal coordinates compare as
				// 0.
				if (!(difference < 0.0))
				{
					if (!(difference > 0.0))
					{
						return 0;
					}
					return 1;
				}
				return -1;
			}
		}

		/// <summary>
		/// Compares two boxed ints by subtracting the second from the first.
		/// </summary>
		internal class NullableIntComparer : IComparer
		{
			private readonly RingLayouter owner;

			internal NullableIntComparer(RingLayouter owner)
			{
				this.owner = owner;
			}

			int IComparer.Compare(object x, object y)
			{
				int? first = (int?)x;
				int? second = (int?)y;
				return UtilityHelpers.ConvertToInt32((IConvertible)first) - UtilityHelpers.ConvertToInt32((IConvertible)second);
			}
		}
	}
}
