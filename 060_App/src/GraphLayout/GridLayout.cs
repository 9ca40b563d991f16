/*
 * Builds a grid network from an orthogonal representation and then turns grid positions back into
 * node sizes, node locations and edge end points. ComputeLayout must run first. It makes each
 * input node into one port vertex or four fixed corner vertices, and gives each input edge a cell
 * vertex at its source end. It links these in OutputNetwork through border edges, edge copies and
 * connection components that fix node extents and where edges attach along each side. ApplyLayout
 * then takes a map from LayoutGraph vertices to grid points, scales it by GridDistance, applies
 * the per-edge offsets stored during edge distribution, and clears the node model. The node and
 * edge maps held in fields carry state from one phase to the other.
 */
using System;
using Collections;
using App.Geometry;
using GraphAlgorithms;
using App.Maps;
using Algorithms;

namespace GraphLayout
{
	internal class GridLayout
	{
		/// <summary>
		/// Rank given to border edges: 1 in debug mode and 0 otherwise; it is static, so every
		/// instance shares it.
		/// </summary>
		private static int debugRank;

		/// <summary>
		/// ApplyLayout writes to Labels only when this is set, and ComputeLayout creates Labels
		/// only if it was set at that time, so the value must stay the same across both calls of
		/// one layout.
		/// </summary>
		private static bool debugMode;

		protected Graph2 InputGraph;

		protected OrthogonalRepresentation GraphInput;

		protected IItemCollection nodeModel;

		protected Graph2 LayoutGraph;

		protected LayoutDataStore Labels;

		protected MarkedNodeModel OutputNetwork;

		/// <summary>
		/// Faces of OutputNetwork that lie inside nodes of the node model; ComputeLayout fills
		/// this.
		/// </summary>
		protected ObjectLinkedList NodeCells;

		protected int GridDistance;

		private bool simplifyEdges;

		/// <summary>
		/// Maps each input node to its INodePorts: a SingleNodePorts for nodes outside the node
		/// model, or a QuadPortNode with four fixed corners for nodes inside it.
		/// </summary>
		protected IMutableStore nodePorts;

		/// <summary>
		/// Maps each input edge to the layout vertex at its source end; for a node outside the node
		/// model, this is that node's single port.
		/// </summary>
		protected IMutablePropertyStore edgeSourceCells;

		/// <summary>
		/// Maps each input edge to the layout vertex at its target end, which is the source cell of
		/// its opposite edge.
		/// </summary>
		protected IMutablePropertyStore edgeTargetCells;

		/// <summary>
		/// Sideways shift of each input edge, in units of a grid cell divided by the load;
		/// ApplyLayout multiplies it by GridDistance / load.
		/// </summary>
		protected IMutablePropertyStore edgeOffsets;

		/// <summary>
		/// Sum of the grid lengths of all Right and Down input edges, set by ApplyLayout.
		/// </summary>
		protected int TotalSpan;

		/// <summary>
		/// When true, ApplyLayout replaces node sizes with the grid box; when false, edge ends are
		/// moved onto the existing node borders.
		/// </summary>
		protected bool AdjustNodeSizes = true;

		/// <summary>
		/// Grid extent of the layout vertices; it stays -1 until ApplyLayout runs.
		/// </summary>
		protected int Width = -1;

		protected int Height = -1;

		/// <summary>
		/// Grid distances below 1 and unknown node model codes throw ArgumentException.
		/// AdjustNodeSizes is read from the new model before ComputeLayout adds the representation
		/// to it.
		/// </summary>
		public GridLayout(OrthogonalRepresentation representation, short nodeModelType, int gridDistance)
		{
			InputGraph = representation.Graph();
			GraphInput = representation;
			GridDistance = gridDistance;
			if (GridDistance < 1)
			{
				throw new ArgumentException("Invalid grid distance !");
			}
			nodeModel = CreateNodeModel(nodeModelType);
			if (nodeModel == null)
			{
				throw new ArgumentException("Invalid node model !");
			}
			AdjustNodeSizes = nodeModel.IsEmpty();
		}

		/// <summary>
		/// Codes 0 to 4 each select a model, passing GridDistance to those whose constructors take
		/// it; any other code returns null, and the constructor turns that into an exception.
		/// </summary>
		protected virtual IItemCollection CreateNodeModel(short nodeModelType)
		{
			switch (nodeModelType)
			{
				case 0:
					return new PrescribedSizeNodeModel(GridDistance);
				case 1:
					return new NodeModel(GridDistance);
				case 2:
					return new GridNodeModel(GridDistance);
				case 3:
					return new PassThroughModel();
				case 4:
					return new PointNodeModel();
				default:
					return null;
			}
		}

		public static void SetDebugMode(bool enabled)
		{
			if (enabled)
			{
				debugRank = 1;
				debugMode = true;
				return;
			}
			debugRank = 0;
			debugMode = false;
		}

		public virtual bool get_SimplifyEdges()
		{
			return simplifyEdges;
		}

		public virtual void set_SimplifyEdges(bool value)
		{
			simplifyEdges = value;
		}

		public virtual MarkedNodeModel get_OutputNetwork()
		{
			return OutputNetwork;
		}

		public virtual ObjectLinkedList get_NodeCells()
		{
			return NodeCells;
		}

		/// <summary>
		/// OutputNetwork and NodeCells stay null until this runs. The steps come in this order
		/// because each one reads maps the one before it fills: CreatePortNodes fills nodePorts,
		/// AssignEdgeCells reads it to fill the cell maps, and the side walk below reads both.
		/// </summary>
		public virtual void ComputeLayout()
		{
			// ApplyLayout clears the node model again at its end.
			nodeModel.Add(GraphInput);
			// For each node, holds the border edge returned for the last edge cell placed around
			// it; the node's face is found from this edge later.
			IMutableStore nodeEdges = InputGraph.CreateNodeMap();
			Face outerFace = GraphInput.OuterFace();
			Edge outerEdge = outerFace.GetCursor().Edge;
			double weight = 30d;
			IMutablePropertyStore edgeMap = InputGraph.CreateEdgeMap();
			LayoutGraph = new Graph2();
			if (debugMode)
			{
				Labels = new LayoutDataStore();
			}
			OutputNetwork = new MarkedNodeModel(LayoutGraph);
			nodePorts = InputGraph.CreateNodeMap();
			CreatePortNodes();
			edgeSourceCells = InputGraph.CreateEdgeMap();
			edgeTargetCells = InputGraph.CreateEdgeMap();
			AssignEdgeCells();
			CopyComponents(GraphInput, OutputNetwork);
			bool[] edgeFlags = GraphInput.ComputeEdgeFlags();
			Logger.TraceLineAtLevel(this, 3, "-----> Create edges for nodes:");
			// For each node, walks its edges side by side and links them into a ring: a border
			// edge from the current corner to each edge cell on that side, a copy of the edge from
			// its cell to the far cell, and a closing border edge to the next corner.
			INodeCursor nodeCursor = InputGraph.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				IEdgeCursor edgeCursor = null;
				Vertex node = nodeCursor.Node;
				// The corners are walked first, fourth, third, second, so side s runs from
				// corners[s] to corners[(s+1) % 4]. For a single-port node all four entries are
				// the same vertex.
				Vertex[] corners = new Vertex[4];
				INodePorts ports = (INodePorts)nodePorts.GetValue(node);
				corners[0] = ports.GetFirstPort();
				corners[1] = ports.GetFourthPort();
				corners[2] = ports.GetThirdPort();
				corners[3] = ports.GetSecondPort();
				Edge startEdge = SelectEdgeForSide(node);
				if (startEdge != null)
				{
					// edgeCursor stays null only when the node has no edge to start from; then
					// more is false on every side, so the inner loop never uses it.
					edgeCursor = node.EnumerateInEdgeListFrom(startEdge);
				}
				// edge carries over from one side to the next: it is always the first edge not yet
				// used.
				Edge edge = startEdge;
				for (int side = 0; side < 4; side++)
				{
					bool more = startEdge != null;
					Vertex previous = corners[side];
					int rank = debugRank;
					while (more)
					{
						// An edge on another side ends the current side's run and is handled when
						// side reaches its index. This relies on the circular order from startEdge
						// grouping edges by side in increasing index.
						if (GraphInput.GetDirectionIndex(edge) == side)
						{
							Vertex source = (Vertex)edgeSourceCells.GetValue(edge);
							Vertex target = (Vertex)edgeTargetCells.GetValue(edge);
							// For a single-port node, previous and source are both the port, so no
							// border edge is made and only the edge copy is created.
							Edge border = CreateBorderEdges(node, previous, source, side, weight, rank);
							nodeEdges.SetObject(node, border);
							previous = (Vertex)edgeSourceCells.GetValue(edge);
							Edge created = LayoutGraph.CreateEdge(source, target);
							if (edgeFlags[edge.Index])
							{
								OutputNetwork.Mark(created);
							}
							OutputNetwork.SetShape(created, GraphInput.GetShape(edge));
							OutputNetwork.SetWeight(created, 1d);
							if (GraphInput.HasRank(edge))
							{
								// Ranks below 1 are raised to 1, and edges without a rank get 1.
								OutputNetwork.SetRank(created, Math.Max(GraphInput.GetRank(edge), 1));
							}
							else
							{
								OutputNetwork.SetRank(created, 1);
							}
							OutputNetwork.SetMinLevel(created, GraphInput.GetMinLevel(edge));
							OutputNetwork.SetMaxLevel(created, GraphInput.GetMaxLevel(edge));
							edgeMap.SetObject(edge, created);
							edgeCursor.MoveForwardWrap();
							edge = edgeCursor.Edge;
							if (edge == startEdge)
							{
								more = false;
							}
						}
						else
						{
							more = false;
						}
					}
					// Closes the side toward the next corner; side 3 wraps around to corners[0].
					if (side == 3)
					{
						CreateBorderEdges(node, previous, corners[0], 3, weight, debugRank);
					}
					else
					{
						CreateBorderEdges(node, previous, corners[side + 1], side, weight, debugRank);
					}
				}
				nodeCursor.Advance();
			}
			IEdgeCursor inputEdges = InputGraph.GetEdgeCursor();
			while (inputEdges.IsValid)
			{
				Edge inputEdge = inputEdges.Edge;
				// Of an edge and its reversed opposite, only the one whose target index is smaller
				// passes this test, so each pair of copies is paired once.
				if (inputEdge.Target.Index < inputEdge.Source.Index)
				{
					Edge opposite = GraphInput.OppositeEdge(inputEdge);
					OutputNetwork.PairEdges((Edge)edgeMap.GetValue(inputEdge), (Edge)edgeMap.GetValue(opposite));
				}
				inputEdges.Advance();
			}
			Logger.TraceLineAtLevel(this, 3, "Create Faces:");
			OutputNetwork.Unload();
			AssignAngles();
			// The outer face of the output is the face that holds the copy of an edge from the
			// input's outer face.
			Edge outerCopy = (Edge)edgeMap.GetValue(outerEdge);
			OutputNetwork.SetOuterFace(OutputNetwork.FaceOf(outerCopy));
			NodeCells = new ObjectLinkedList();
			INodeCursor cellCursor = InputGraph.GetNodeCursor();
			while (cellCursor.IsValid)
			{
				Vertex cellNode = cellCursor.Node;
				if (nodeModel.Contains(cellNode))
				{
					Edge cellEdge = (Edge)nodeEdges.GetValue(cellNode);
					Face cellFace = OutputNetwork.FaceOf(cellEdge);
					NodeCells.Add(cellFace);
				}
				cellCursor.Advance();
			}
			AddNodeSizeConnections();
			// Edges joining two reflex vertices get rank 0, replacing the rank set earlier.
			IEdgeCursor layoutEdges = LayoutGraph.GetEdgeCursor();
			while (layoutEdges.IsValid)
			{
				Edge layoutEdge = layoutEdges.Edge;
				if (OutputNetwork.IsReflex(layoutEdge.Source) && OutputNetwork.IsReflex(layoutEdge.Target))
				{
					OutputNetwork.SetRank(layoutEdge, 0);
				}
				layoutEdges.Advance();
			}
			Logger.TraceLineAtLevel(this, 3, "-----> Center Edges:");
			// Every offset starts at 0; only edges placed by DistributeEdges get a different
			// value, so each side's middle edge keeps 0.
			edgeOffsets = InputGraph.CreateEdgeMap();
			for (IEdgeCursor offsetCursor = InputGraph.GetEdgeCursor(); offsetCursor.IsValid; offsetCursor.Advance())
			{
				edgeOffsets.SetDouble(offsetCursor.Edge, 0d);
			}
			LayoutEdges();
			InputGraph.RegisterEdgeMap(edgeMap);
			InputGraph.RegisterNodeMap(nodeEdges);
		}

		/// <summary>
		/// Re-creates each connection of the input representation in OutputNetwork, with its ends
		/// moved from input nodes to their port vertices.
		/// </summary>
		private void CopyComponents(OrthogonalRepresentation source, OrthogonalRepresentation target)
		{
			for (GraphAlgorithms.ICursor cursor = source.Components(); cursor.IsValid; cursor.Advance())
			{
				Connection connection = (Connection)cursor.Current;
				target.AddComponent(TranslateConnection(connection));
			}
		}

		/// <summary>
		/// Chooses the corner of each end node by direction. Down joins the source's second port to
		/// the target's first, Up the source's first to the target's second, Right the source's
		/// fourth to the target's first, and any other direction the source's first to the target's
		/// fourth. Offset, length and direction are kept; for single-port nodes every choice gives
		/// the same vertex.
		/// </summary>
		private Connection TranslateConnection(Connection connection)
		{
			Vertex source = connection.Source();
			Vertex target = connection.Target();
			Connection result;
			INodePorts sourcePorts = (INodePorts)nodePorts.GetValue(source);
			INodePorts targetPorts = (INodePorts)nodePorts.GetValue(target);
			Direction direction = connection.Direction();
			if (direction == Direction.Down)
			{
				result = new Connection(sourcePorts.GetSecondPort(), targetPorts.GetFirstPort(), connection.SourceOffset(), connection.Length(), direction);
			}
			else if (direction == Direction.Up)
			{
				result = new Connection(sourcePorts.GetFirstPort(), targetPorts.GetSecondPort(), connection.SourceOffset(), connection.Length(), direction);
			}
			else if (direction == Direction.Right)
			{
				result = new Connection(sourcePorts.GetFourthPort(), targetPorts.GetFirstPort(), connection.SourceOffset(), connection.Length(), direction);
			}
			else
			{
				result = new Connection(sourcePorts.GetFirstPort(), targetPorts.GetFourthPort(), connection.SourceOffset(), connection.Length(), direction);
			}
			return result;
		}

		/// <summary>
		/// A full node model centres edges on each node side; otherwise neighbouring edges are only
		/// chained in order.
		/// </summary>
		protected virtual void LayoutEdges()
		{
			if (nodeModel.IsFull())
			{
				CenterEdges();
				return;
			}
			PlaceEdgesUncentered();
		}

		/// <summary>
		/// Nodes outside the node model get one layout vertex that carries the input's flat, reflex
		/// and convex marks. Nodes inside it get four fixed vertices, one per corner, created in
		/// the order first, fourth, third, second.
		/// </summary>
		private void CreatePortNodes()
		{
			INodeCursor cursor = InputGraph.GetNodeCursor();
			while (cursor.IsValid)
			{
				Vertex node = cursor.Node;
				if (!nodeModel.Contains(node))
				{
					Vertex port = LayoutGraph.CreateNode();
					if (GraphInput.IsFlat(node))
					{
						OutputNetwork.MarkFlat(port);
					}
					if (GraphInput.IsReflex(node))
					{
						OutputNetwork.MarkReflex(port);
					}
					if (GraphInput.IsConvex(node))
					{
						OutputNetwork.MarkConvex(port);
					}
					nodePorts.SetObject(node, new SingleNodePorts(this, port));
				}
				else
				{
					QuadPortNode ports = new QuadPortNode(this);
					Vertex first = LayoutGraph.CreateNode();
					OutputNetwork.FixNode(first);
					ports.SetFirstPort(first);
					Vertex fourth = LayoutGraph.CreateNode();
					OutputNetwork.FixNode(fourth);
					ports.SetFourthPort(fourth);
					Vertex third = LayoutGraph.CreateNode();
					OutputNetwork.FixNode(third);
					ports.SetThirdPort(third);
					Vertex second = LayoutGraph.CreateNode();
					OutputNetwork.FixNode(second);
					ports.SetSecondPort(second);
					nodePorts.SetObject(node, ports);
				}
				cursor.Advance();
			}
		}

		/// <summary>
		/// Returns the edge from which a walk around the node meets the lowest-numbered used side
		/// first, or null when the out-degree is 0. With several sides in use, it skips ahead to an
		/// edge on another side, then on to the next edge on firstSide, which starts that side's
		/// run. For example, sides [0,2,0,0] give the third edge, so the run is edges three, four
		/// and one. With one side in use it returns the first edge whose angle is 4. ComputeLayout,
		/// AssignEdgeCells and SplitEdgeGroup each call it and need the same answer.
		/// </summary>
		protected virtual Edge SelectEdgeForSide(Vertex node)
		{
			if (node.OutDegree == 0)
			{
				return null;
			}
			short[] usedSides = new short[4];
			int firstSide = 4;
			Edge edge = null;
			IEdgeCursor cursor = node.EnumerateInEdgeList();
			while (cursor.IsValid)
			{
				edge = cursor.Edge;
				int side = GraphInput.GetDirectionIndex(edge);
				usedSides[side] = 1;
				if (side < firstSide)
				{
					firstSide = side;
				}
				cursor.Advance();
			}
			bool searching;
			if (usedSides[0] + usedSides[1] + usedSides[2] + usedSides[3] != 1)
			{
				IEdgeCursor around = node.EnumerateInEdgeList();
				searching = true;
				while (searching)
				{
					edge = around.Edge;
					if (GraphInput.GetDirectionIndex(edge) != firstSide)
					{
						searching = false;
					}
					around.MoveForwardWrap();
				}
				searching = true;
				while (searching)
				{
					edge = around.Edge;
					if (GraphInput.GetDirectionIndex(edge) == firstSide)
					{
						searching = false;
					}
					around.MoveForwardWrap();
				}
				return edge;
			}
			searching = true;
			IEdgeCursor single = node.EnumerateInEdgeList();
			while (searching)
			{
				edge = single.Edge;
				if (GraphInput.GetAngle(edge) == 4)
				{
					searching = false;
				}
				single.MoveForwardWrap();
			}
			return edge;
		}

		/// <summary>
		/// Adds two opposite border edges between start and end and returns the one running from
		/// end to start; it adds nothing and returns null when start and end are the same vertex.
		/// The forward edge is shaped as the side direction turned clockwise, the reverse one
		/// turned counterclockwise, and both get the given weight and rank.
		/// </summary>
		private Edge CreateBorderEdges(Vertex node, Vertex start, Vertex end, int side, double weight, int rank)
		{
			if (start.Equals(end))
			{
				return null;
			}
			Direction forward = Direction.FromIndex(side).Clockwise();
			Direction backward = Direction.FromIndex(side).CounterClockwise();
			Edge edge = LayoutGraph.CreateEdge(start, end);
			OutputNetwork.SetShape(edge, forward.ToString());
			OutputNetwork.SetWeight(edge, weight);
			OutputNetwork.SetRank(edge, rank);
			// When end already has in-edges, the reverse edge is created relative to the second
			// entry of end's in-edge list, which fixes its place among end's edges; otherwise a
			// plain edge is created.
			IEdgeCursor cursor = end.EnumerateInEdgeList();
			Edge reverse;
			if (!cursor.IsValid)
			{
				reverse = LayoutGraph.CreateEdge(end, start);
			}
			else
			{
				cursor.Advance();
				Edge anchor = cursor.Edge;
				reverse = LayoutGraph.CreateEdge(end, anchor, start, null, Toggle.After, Toggle.Before);
			}
			OutputNetwork.SetShape(reverse, backward.ToString());
			OutputNetwork.SetWeight(reverse, weight);
			OutputNetwork.SetRank(reverse, rank);
			OutputNetwork.PairEdges(edge, reverse);
			return reverse;
		}

		/// <summary>
		/// Gives each input edge its source cell by walking the node's circular edge order from
		/// SelectEdgeForSide, once for each edge counted on each side. A node without edges has all
		/// counts at 0, so its null start edge is never used. Each edge's target cell is then taken
		/// from its opposite's source cell, so the two directions share two cells in swapped roles.
		/// </summary>
		private void AssignEdgeCells()
		{
			INodeCursor cursor = InputGraph.GetNodeCursor();
			while (cursor.IsValid)
			{
				Vertex node = cursor.Node;
				int[] counts = GraphInput.CountDirections(node);
				Edge edge = SelectEdgeForSide(node);
				for (int side = 0; side < 4; side++)
				{
					for (int i = 0; i < counts[side]; i++)
					{
						Vertex cell = CreateEdgeCell(edge);
						edgeSourceCells.SetObject(edge, cell);
						edge = GraphInput.BaseGraph().NextInCircularOrder(edge);
					}
				}
				cursor.Advance();
			}
			for (IEdgeCursor edges = InputGraph.GetEdgeCursor(); edges.IsValid; edges.Advance())
			{
				Edge inputEdge = edges.Edge;
				Edge opposite = GraphInput.OppositeEdge(inputEdge);
				edgeTargetCells.SetObject(inputEdge, edgeSourceCells.GetValue(opposite));
				edgeTargetCells.SetObject(opposite, edgeSourceCells.GetValue(inputEdge));
			}
		}

		/// <summary>
		/// Outside the node model, every edge of the node shares the node's single port as its
		/// cell; inside it, each edge gets a new flat vertex.
		/// </summary>
		private Vertex CreateEdgeCell(Edge edge)
		{
			Vertex cell;
			if (!nodeModel.Contains(edge.Source))
			{
				INodePorts ports = (INodePorts)nodePorts.GetValue(edge.Source);
				cell = ports.GetFirstPort();
			}
			else
			{
				cell = LayoutGraph.CreateNode();
				OutputNetwork.MarkFlat(cell);
			}
			return cell;
		}

		/// <summary>
		/// For each node in the model, ties its first and third corners with a Right and a Down
		/// connection. The Right one takes IndexOf(node), which CenterEdges uses as the slot count
		/// on Up and Down sides. The Down one takes CountOf(node), which is used for Left and Right
		/// sides. Length is 0 when ContainsAny holds and 1 otherwise.
		/// </summary>
		private void AddNodeSizeConnections()
		{
			INodeCursor cursor = InputGraph.GetNodeCursor();
			while (cursor.IsValid)
			{
				Vertex node = cursor.Node;
				if (nodeModel.Contains(node))
				{
					INodePorts ports = (INodePorts)nodePorts.GetValue(node);
					Vertex first = ports.GetFirstPort();
					Vertex third = ports.GetThirdPort();
					int kind = nodeModel.ContainsAny(node) ? 0 : 1;
					Connection horizontal = new Connection(first, third, nodeModel.IndexOf(node), kind, Direction.Right);
					OutputNetwork.AddComponent(horizontal);
					Connection vertical = new Connection(first, third, nodeModel.CountOf(node), kind, Direction.Down);
					OutputNetwork.AddComponent(vertical);
				}
				cursor.Advance();
			}
		}

		/// <summary>
		/// In each face, the angle stored on an edge is the turn from the reversed direction of the
		/// edge before it to its own direction, as a direction index. The walk starts at the face's
		/// second edge, with the first edge as its predecessor, and stops when it is back at the
		/// second, so each edge is set once.
		/// </summary>
		private void AssignAngles()
		{
			IDescriptor faces = OutputNetwork.Faces();
			while (faces.IsValid)
			{
				Face face = faces.GetEntry();
				IEdgeCursor cursor = face.GetCursor();
				Edge previous = cursor.Edge;
				cursor.Advance();
				Edge first = cursor.Edge;
				do
				{
					Edge current = cursor.Edge;
					Direction incoming = OutputNetwork.GetDirectionOf(previous).Opposite();
					int incomingIndex = incoming.Index();
					int outgoingIndex = OutputNetwork.GetDirectionIndex(current);
					OutputNetwork.SetAngle(current, Direction.FromIndex(outgoingIndex - incomingIndex).Index());
					previous = current;
					cursor.MoveForwardWrap();
				}
				while (cursor.Edge != first);
				faces.Advance();
			}
		}

		/// <summary>
		/// For each side of a model node that has edges, orders them as before, middle, after, and
		/// links the source cells of neighbouring edges with a connection of offset 1 and length 1.
		/// The connection is shaped '&gt;' on vertical sides and '_' on horizontal ones. Edge
		/// offsets are left at 0.
		/// </summary>
		private void PlaceEdgesUncentered()
		{
			Logger.TraceLineAtLevel(this, 1, "Do not center edges !");
			INodeCursor cursor = InputGraph.GetNodeCursor();
			while (cursor.IsValid)
			{
				Vertex node = cursor.Node;
				if (nodeModel.Contains(node))
				{
					int[][] kinds = GraphInput.CountEdgeKinds(node);
					for (int side = 0; side < 4; side++)
					{
						Direction direction = Direction.FromIndex(side);
						int[] sideKinds = kinds[side];
						int total = sideKinds[0] + sideKinds[1] + sideKinds[2];
						if (total != 0)
						{
							EdgeList2 before = new EdgeList2();
							EdgeList2 after = new EdgeList2();
							Edge middle = SplitEdgeGroup(node, direction, before, after, sideKinds);
							EdgeList2 ordered = new EdgeList2();
							ordered.AddFromCursor(before.GetCursor2());
							ordered.Add(middle);
							ordered.AddFromCursor(after.GetCursor2());
							char shape = direction.IsVertical() ? '>' : '_';
							Edge current = null;
							IEdgeCursor edges = ordered.GetCursor2();
							while (edges.IsValid)
							{
								Edge previous = current;
								current = edges.Edge;
								if (previous != null)
								{
									Vertex sourceCell = (Vertex)edgeSourceCells.GetValue(previous);
									Vertex targetCell = (Vertex)edgeSourceCells.GetValue(current);
									Connection connection = new Connection(sourceCell, targetCell, 1, 1, Direction.FromChar(shape));
									OutputNetwork.AddComponent(connection);
								}
								edges.Advance();
							}
						}
					}
				}
				cursor.Advance();
			}
		}

		/// <summary>
		/// For each side of a model node that has edges, splits them around a middle edge and
		/// spreads them over the side's slots with DistributeEdges. Before edges count up from the
		/// low corner and the reversed after edges count down from the high one; both end at cell
		/// lowCells + offset, where the middle edge is tied.
		/// </summary>
		private void CenterEdges()
		{
			ITypedAccessor labelCandidates = GraphInput.Graph().GetDataProvider(EdgeLabelPlacer2.EdgeLabelRefKey);
			ITypedAccessor margins = GraphInput.Graph().GetDataProvider(SpacingRouter.MinDistKey);
			// Label-based placement of the middle edge applies only to the prescribed-size model,
			// and only when label candidates are registered.
			bool useLabels = nodeModel is PrescribedSizeNodeModel && labelCandidates != null;
			INodeCursor cursor = InputGraph.GetNodeCursor();
			while (cursor.IsValid)
			{
				Vertex node = cursor.Node;
				if (nodeModel.Contains(node))
				{
					INodePorts ports = (INodePorts)nodePorts.GetValue(node);
					int[][] kinds = GraphInput.CountEdgeKinds(node);
					for (int side = 0; side < 4; side++)
					{
						Direction direction = Direction.FromIndex(side);
						int[] sideKinds = kinds[side];
						int total = sideKinds[0] + sideKinds[1] + sideKinds[2];
						if (total != 0)
						{
							EdgeList2 before = new EdgeList2();
							EdgeList2 after = new EdgeList2();
							Edge middle = SplitEdgeGroup(node, direction, before, after, sideKinds);
							after.Reverse();
							int slots = 0;
							int span = 0;
							// Up and Down sides take the span from Degree and the slots from
							// IndexOf; Left and Right sides take them from Rank and CountOf.
							if (direction.IsVertical())
							{
								span = nodeModel.Degree(node);
								slots = nodeModel.IndexOf(node);
							}
							if (direction.IsHorizontal())
							{
								span = nodeModel.Rank(node);
								slots = nodeModel.CountOf(node);
							}
							int load = (int)nodeModel.GetLoad();
							// The span rounded up to whole groups of load; span 5 with load 2
							// gives 3.
							int cells = (int)Math.Ceiling((double)span / (double)load);
							int lowSpan = span;
							int highSpan = span;
							int lowCells = cells;
							int highCells = cells;
							// For flat nodes, the margins are converted to units of GridDistance /
							// load, rounded down, and added to the low and high span separately;
							// GridDistance 10, load 2 and left margin 12 give a unit of 5, so 2 is
							// added. lowCells and highCells are recomputed even when no margin is
							// stored, and then equal cells.
							if (margins != null && GraphInput.IsFlat(node))
							{
								SpacingRouter.NodeMargins margin = (SpacingRouter.NodeMargins)margins.GetValue(node);
								if (margin != null)
								{
									double unit = (double)GridDistance / (double)load;
									if (direction.IsVertical())
									{
										lowSpan += (int)Math.Floor(margin.LeftMargin() / unit);
										highSpan += (int)Math.Floor(margin.RightMargin() / unit);
									}
									else if (direction.IsHorizontal())
									{
										lowSpan += (int)Math.Floor(margin.TopMargin() / unit);
										highSpan += (int)Math.Floor(margin.BottomMargin() / unit);
									}
								}
								lowCells = (int)Math.Ceiling((double)lowSpan / (double)load);
								highCells = (int)Math.Ceiling((double)highSpan / (double)load);
							}
							// The free cells are split evenly, with an odd one dropped: slots 10,
							// lowCells 2 and highCells 3 give floor(2.5) = 2.
							int offset = (int)Math.Floor((slots - lowCells - highCells) * 0.5);
							DistributeEdges(before, ports, slots, offset, load, highSpan + lowSpan, lowCells, true);
							if (middle != null)
							{
								if (useLabels && labelCandidates.GetValue(node) != null)
								{
									LabelCandidate2 candidate = (LabelCandidate2)labelCandidates.GetValue(node);
									int lowDistance = offset + cells;
									int highDistance = offset + cells;
									bool towardsStart = (direction == Direction.Down && GraphInput.IsInserted(middle)) || (direction == Direction.Up && !GraphInput.IsInserted(middle));
									bool towardsEnd = (direction == Direction.Left && GraphInput.IsInserted(middle)) || (direction == Direction.Right && !GraphInput.IsInserted(middle));
									// Only bits 3 to 5 of the preferred placement are kept. For
									// 32, the middle edge goes to distance 0 from the low corner
									// when it points toward start or end, and otherwise to twice
									// the base; 16 is the mirror case. For example, offset 3 and
									// cells 2 give a base of 5, and 32 with towardsStart gives 0
									// and 10. This uses cells rather than lowCells or highCells,
									// so margins are not counted.
									int placement = (int)candidate.PreferredPlacement & 56;
									if (placement == 32)
									{
										lowDistance = (towardsStart || towardsEnd) ? 0 : 2 * lowDistance;
										highDistance = (towardsStart || towardsEnd) ? 2 * highDistance : 0;
									}
									else if (placement == 16)
									{
										lowDistance = (towardsStart || towardsEnd) ? 2 * lowDistance : 0;
										highDistance = (towardsStart || towardsEnd) ? 0 : 2 * highDistance;
									}
									ConnectToPorts(middle, ports, lowDistance, highDistance);
								}
								else
								{
									ConnectToPorts(middle, ports, offset + lowCells, offset + highCells);
								}
							}
							DistributeEdges(after, ports, slots, offset, load, highSpan + lowSpan, lowCells, false);
						}
					}
				}
				cursor.Advance();
			}
		}

		/// <summary>
		/// Spreads the edges over offset + 1 cells and ties each one to the side's corners. With
		/// offset above 0, inner cells get ceil(count/offset) edges, the two end cells about half
		/// as many, and the first surplus cells lose one so the total is count. For example, count
		/// 5 and offset 2 give perSlot 3 and surplus 1, so [2,3,1] becomes [1,3,1]. spacing is the
		/// step between edges in a cell: load / perSlot, or for a single cell (slots*load -
		/// reserved)/(2*count), and 0 when slots is 0.
		/// </summary>
		private void DistributeEdges(EdgeList2 edges, INodePorts ports, int slots, int offset, int load, int reserved, int lowCells, bool forward)
		{
			int count = edges.Count;
			if (count == 0)
			{
				return;
			}
			int sign = forward ? 1 : -1;
			int[] perCell = new int[offset + 1];
			double spacing = 1d;
			if (offset > 0)
			{
				int perSlot = (int)Math.Ceiling((double)count / (double)offset);
				int surplus = perSlot * offset - count;
				perCell[0] = (int)Math.Ceiling(perSlot * 0.5);
				perCell[offset] = (int)Math.Floor(perSlot * 0.5);
				for (int i = 1; i < offset; i++)
				{
					perCell[i] = perSlot;
				}
				for (int k = 0; k < surplus; k++)
				{
					perCell[k]--;
				}
				spacing = (double)load / (double)perSlot;
			}
			else
			{
				perCell[0] = count;
				if (slots == 0)
				{
					spacing = 0d;
				}
				else
				{
					spacing = (slots * load - reserved) / (count * 2d);
				}
			}
			IEdgeCursor cursor = edges.GetCursor2();
			// Forward lists count up from lowCells: offset 2 and lowCells 2 give distances 2, 3,
			// 4. Backward lists give 6, 5, 4, so both meet at lowCells + offset.
			int last = lowCells + offset;
			for (int n = 0; n < perCell.Length; n++)
			{
				double shift = 0d;
				if (n > 0)
				{
					// Edges in inner cells are centred around 0: three edges with spacing 1 get
					// -1, 0, 1. Cell 0 starts at 0 and the last cell at -perCell*spacing, and both
					// count upward from there; when offset is 0, cell 0 is also the last cell, so
					// the last-cell start applies.
					shift = -(int)Math.Ceiling((perCell[n] - 1) / 2d) * spacing;
				}
				if (n == perCell.Length - 1)
				{
					shift = -perCell[n] * spacing;
				}
				for (int p = 0; p < perCell[n]; p++)
				{
					Edge edge = cursor.Edge;
					int distance = last - sign * (offset - n);
					ConnectToPorts(edge, ports, distance, slots - distance);
					cursor.Advance();
					// Both directions of the edge get the same shift, negated for backward lists.
					edgeOffsets.SetDouble(edge, sign * shift);
					edgeOffsets.SetDouble(GraphInput.OppositeEdge(edge), sign * shift);
					shift += spacing;
				}
			}
		}

		/// <summary>
		/// Places the edge's cell between the two corners of the side it leaves through, with
		/// before measured from the first corner and after from the second. Left uses first and
		/// second and Right uses fourth and third, both with Down; Up uses first and fourth and
		/// Down uses second and third, both with Right. So first joins Left and Up, fourth joins Up
		/// and Right, third joins Right and Down, and second joins Down and Left.
		/// </summary>
		private void ConnectToPorts(Edge edge, INodePorts ports, int before, int after)
		{
			Connection first = null;
			Connection second = null;
			Vertex cell = (Vertex)edgeSourceCells.GetValue(edge);
			Direction direction = GraphInput.GetDirectionOf(edge);
			if (direction.IsSameAs(Direction.Left))
			{
				first = new Connection(ports.GetFirstPort(), cell, before, 1, Direction.Down);
				second = new Connection(cell, ports.GetSecondPort(), after, 1, Direction.Down);
			}
			if (direction.IsSameAs(Direction.Right))
			{
				first = new Connection(ports.GetFourthPort(), cell, before, 1, Direction.Down);
				second = new Connection(cell, ports.GetThirdPort(), after, 1, Direction.Down);
			}
			if (direction.IsSameAs(Direction.Up))
			{
				first = new Connection(ports.GetFirstPort(), cell, before, 1, Direction.Right);
				second = new Connection(cell, ports.GetFourthPort(), after, 1, Direction.Right);
			}
			if (direction.IsSameAs(Direction.Down))
			{
				first = new Connection(ports.GetSecondPort(), cell, before, 1, Direction.Right);
				second = new Connection(cell, ports.GetThirdPort(), after, 1, Direction.Right);
			}
			OutputNetwork.AddComponent(first);
			OutputNetwork.AddComponent(second);
		}

		/// <summary>
		/// Walks the node's edges from SelectEdgeForSide and collects those facing direction: the
		/// first kinds[2] go to leading, the next one becomes middle if kinds[1] is 1, and the rest
		/// go to trailing. Up and Right keep these as before and after; Left and Down reverse both
		/// lists and swap them. With no middle, it takes before's last edge if before is longer,
		/// else after's first. For example, kinds {2,0,1} on Up give before 1 and after 2, so the
		/// middle is after's first edge. Returns null when kinds sum to 0.
		/// </summary>
		protected virtual Edge SplitEdgeGroup(Vertex node, Direction direction, EdgeList2 before, EdgeList2 after, int[] kinds)
		{
			before.Clear();
			after.Clear();
			Edge middle = null;
			IEdgeCursor cursor = node.EnumerateInEdgeListFrom(SelectEdgeForSide(node));
			int seen = 0;
			int total = kinds[0] + kinds[1] + kinds[2];
			if (total == 0)
			{
				return null;
			}
			EdgeList2 leading = new EdgeList2();
			EdgeList2 trailing = new EdgeList2();
			// The loop ends only after total matching edges have been seen, so kinds must sum to
			// the number of edges the node has in direction.
			while (seen < total)
			{
				Edge edge = cursor.Edge;
				if (GraphInput.GetDirectionOf(edge).IsSameAs(direction))
				{
					if (seen < kinds[2])
					{
						leading.Add(edge);
					}
					else if (seen == kinds[2] && kinds[1] == 1)
					{
						middle = edge;
					}
					else
					{
						trailing.Add(edge);
					}
					seen++;
				}
				cursor.MoveForwardWrap();
			}
			if (!direction.IsSameAs(Direction.Left) && !direction.IsSameAs(Direction.Down))
			{
				before.AddFromCursor(leading.GetCursor2());
				after.AddFromCursor(trailing.GetCursor2());
			}
			else
			{
				leading.Reverse();
				trailing.Reverse();
				before.AddFromCursor(trailing.GetCursor2());
				after.AddFromCursor(leading.GetCursor2());
			}
			if (middle == null)
			{
				if (before.Count > after.Count)
				{
					middle = before.LastEdge();
					before.RemoveCell(before.LastCell);
				}
				else
				{
					middle = after.FirstEdge();
					after.RemoveCell(after.FirstCell);
				}
			}
			return middle;
		}

		/// <summary>
		/// Expects ComputeLayout to have run, and nodePositions to hold a point for every
		/// LayoutGraph vertex. Sets Width, Height and TotalSpan, sizes and places each input node,
		/// optionally merges straight edges, sets each edge's end points, and finally clears the
		/// node model.
		/// </summary>
		public virtual void ApplyLayout(IMutableStore nodePositions, LayoutGraph layout)
		{
			Logger.TraceLine(this, "Grid: " + GridDistance);
			double cellWidth = GridDistance;
			double cellHeight = GridDistance;
			int minX = int.MaxValue;
			int maxX = int.MinValue;
			int minY = int.MaxValue;
			int maxY = int.MinValue;
			for (INodeCursor layoutNodes = LayoutGraph.GetNodeCursor(); layoutNodes.IsValid; layoutNodes.Advance())
			{
				Vertex layoutNode = layoutNodes.Node;
				Point2 position = (Point2)nodePositions.GetValue(layoutNode);
				minX = Math.Min(minX, (int)position.X);
				maxX = Math.Max(maxX, (int)position.X);
				minY = Math.Min(minY, (int)position.Y);
				maxY = Math.Max(maxY, (int)position.Y);
			}
			// Width and Height are in grid units, with coordinates truncated to int.
			Width = maxX - minX;
			Height = maxY - minY;
			TotalSpan = 0;
			IEdgeCursor spanEdges = InputGraph.GetEdgeCursor();
			while (spanEdges.IsValid)
			{
				Edge spanEdge = spanEdges.Edge;
				Point2 start = (Point2)nodePositions.GetValue(edgeSourceCells.GetValue(spanEdge));
				Point2 end = (Point2)nodePositions.GetValue(edgeTargetCells.GetValue(spanEdge));
				// Only Right and Down edges are summed, as cell differences in grid units.
				if (GraphInput.GetDirectionOf(spanEdge).IsSameAs(Direction.Right))
				{
					TotalSpan = (int)(TotalSpan + (end.X - start.X));
				}
				if (GraphInput.GetDirectionOf(spanEdge).IsSameAs(Direction.Down))
				{
					TotalSpan = (int)(TotalSpan + (end.Y - start.Y));
				}
				spanEdges.Advance();
			}
			if (debugMode)
			{
				IMutableStore nodeNames = LayoutGraph.CreateNodeMap();
				for (INodeCursor debugNodes = LayoutGraph.GetNodeCursor(); debugNodes.IsValid; debugNodes.Advance())
				{
					Vertex debugNode = debugNodes.Node;
					Point2 cellPosition = (Point2)nodePositions.GetValue(debugNode);
					Point2 center = new Point2(cellPosition.X * cellWidth, cellPosition.Y * cellHeight);
					NodeRectangle rectangle = new NodeRectangle();
					rectangle.SetSize(20d, 20d);
					rectangle.SetCenter(center.X, center.Y);
					Labels.SetNodeLayout(debugNode, rectangle);
					nodeNames.SetObject(debugNode, string.Empty + debugNode.Index);
				}
				LayoutGraph.RegisterNodeMap(nodeNames);
			}
			Logger.TraceLineAtLevel(this, 3, "Merging nodes:");
			INodeCursor inputNodes = InputGraph.GetNodeCursor();
			while (inputNodes.IsValid)
			{
				Vertex node = inputNodes.Node;
				INodePorts ports = (INodePorts)nodePorts.GetValue(node);
				Point2 topLeft = (Point2)nodePositions.GetValue(ports.GetFirstPort());
				Point2 bottomRight = (Point2)nodePositions.GetValue(ports.GetThirdPort());
				// The box runs from the first to the third corner; for single-port nodes both are
				// the same vertex, so the box is empty.
				double boxWidth = (bottomRight.X - topLeft.X) * cellWidth;
				double boxHeight = (bottomRight.Y - topLeft.Y) * cellHeight;
				// Non-flat nodes are first given size 0; when AdjustNodeSizes is set, the box plus
				// half a cell in each direction then replaces that size.
				if (!GraphInput.IsFlat(node))
				{
					layout.SetSize(node, 0d, 0d);
				}
				if (AdjustNodeSizes)
				{
					layout.SetSize(node, new Extent(boxWidth + cellWidth / 2d, boxHeight + cellHeight / 2d));
				}
				Extent size = layout.GetSize(node);
				double nodeWidth = size.Width;
				double nodeHeight = size.Height;
				// Centres the node in its box. With GridDistance 10, first corner at (2,3) and
				// third at (5,4), the box is 30 by 10, the adjusted size is 35 by 15, and the
				// location is (17.5, 27.5).
				double x = topLeft.X * cellWidth + (boxWidth - nodeWidth) / 2d;
				double y = topLeft.Y * cellHeight + (boxHeight - nodeHeight) / 2d;
				layout.SetLocation(node, new Point2(x, y));
				inputNodes.Advance();
			}
			// Merging runs after the nodes are placed, because HaveSamePosition reads their
			// locations.
			if (simplifyEdges)
			{
				MergeStraightEdges(layout);
			}
			IEdgeCursor edgeCursor = InputGraph.GetEdgeCursor();
			while (edgeCursor.IsValid)
			{
				Edge edge = edgeCursor.Edge;
				Vertex source = edge.Source;
				Vertex target = edge.Target;
				double dx = 0d;
				double dy = 0d;
				if (GraphInput.GetDirectionOf(edge).IsVertical())
				{
					// The offset acts sideways: vertical edges shift in x and horizontal edges in
					// y. An offset of 1 with GridDistance 10 and load 4 moves the edge 2.5.
					dx = edgeOffsets.GetDoubleValue(edge) * GridDistance / nodeModel.GetLoad();
				}
				else
				{
					dy = edgeOffsets.GetDoubleValue(edge) * GridDistance / nodeModel.GetLoad();
				}
				Point2 sourceCell = (Point2)nodePositions.GetValue(edgeSourceCells.GetValue(edge));
				Point2 sourcePoint = new Point2(sourceCell.X * cellWidth + dx, sourceCell.Y * cellHeight + dy);
				Point2 targetCell = (Point2)nodePositions.GetValue(edgeTargetCells.GetValue(edge));
				Point2 targetPoint = new Point2(targetCell.X * cellWidth + dx, targetCell.Y * cellHeight + dy);
				// With fixed node sizes, the coordinate along the edge is moved onto the border
				// the edge leaves or enters; a Right edge leaves the source's right side and
				// enters the target's left side.
				if (!AdjustNodeSizes)
				{
					if (GraphInput.GetDirectionOf(edge).IsSameAs(Direction.Left))
					{
						sourcePoint = new Point2(layout.GetX(source), sourcePoint.Y);
						targetPoint = new Point2(layout.GetX(target) + layout.GetWidth(target), targetPoint.Y);
					}
					if (GraphInput.GetDirectionOf(edge).IsSameAs(Direction.Right))
					{
						sourcePoint = new Point2(layout.GetX(source) + layout.GetWidth(source), sourcePoint.Y);
						targetPoint = new Point2(layout.GetX(target), targetPoint.Y);
					}
					if (GraphInput.GetDirectionOf(edge).IsSameAs(Direction.Up))
					{
						sourcePoint = new Point2(sourcePoint.X, layout.GetY(source));
						targetPoint = new Point2(targetPoint.X, layout.GetY(target) + layout.GetHeight(target));
					}
					if (GraphInput.GetDirectionOf(edge).IsSameAs(Direction.Down))
					{
						sourcePoint = new Point2(sourcePoint.X, layout.GetY(source) + layout.GetHeight(source));
						targetPoint = new Point2(targetPoint.X, layout.GetY(target));
					}
				}
				// Flat endpoints get an edge end point; for any other endpoint, the node's centre
				// is moved onto the point instead.
				if (GraphInput.IsFlat(source))
				{
					layout.SetSourcePointRel(edge, sourcePoint);
				}
				else
				{
					layout.SetCenter(source, sourcePoint);
				}
				if (GraphInput.IsFlat(target))
				{
					layout.SetTargetPointRel(edge, targetPoint);
				}
				else
				{
					layout.SetCenter(target, targetPoint);
				}
				edgeCursor.Advance();
			}
			InputGraph.RegisterNodeMap(nodePorts);
			InputGraph.RegisterEdgeMap(edgeOffsets);
			InputGraph.RegisterEdgeMap(edgeSourceCells);
			InputGraph.RegisterEdgeMap(edgeTargetCells);
			nodeModel.Clear();
		}

		/// <summary>
		/// Collects unmarked edges whose two ends sit at the same location and are both
		/// IsMarkedTwo, then collapses each through the EdgeRecoverer that BaseGraph must be. keep
		/// is the neighbouring edge whose far end is unmarked. The merged edge and its twin take
		/// keep's offset, shapes and cells, with the twin's cells swapped. The two loops then copy
		/// keep's offset onto each edge of the same original edge through IsMarkedOne vertices on
		/// both sides.
		/// </summary>
		private void MergeStraightEdges(LayoutGraph layout)
		{
			EdgeList2 candidates = new EdgeList2();
			EdgeRecoverer recoverer = (EdgeRecoverer)GraphInput.BaseGraph();
			IEdgeCursor edges = InputGraph.GetEdgeCursor();
			while (edges.IsValid)
			{
				Edge edge = edges.Edge;
				if (!recoverer.IsEdgeMarked(edge) && HaveSamePosition(edge, layout) && recoverer.IsMarkedTwo(edge.Source) && recoverer.IsMarkedTwo(edge.Target))
				{
					candidates.Add(edge);
				}
				edges.Advance();
			}
			IEdgeCursor candidateCursor = candidates.GetCursor2();
			while (candidateCursor.IsValid)
			{
				Edge candidate = candidateCursor.Edge;
				IEdgeCursor around = candidate.Source.EnumerateOutEdgeList();
				if (around.Edge != null)
				{
					// A marked first edge is skipped once, so the neighbour taken is the next
					// edge.
					if (recoverer.IsEdgeMarked(around.Edge))
					{
						around.MoveForwardWrap();
					}
					Edge keep = around.Edge;
					Edge keepTwin = recoverer.GetTwin(keep);
					around = candidate.Target.EnumerateInEdgeList();
					if (around.Edge != null)
					{
						if (recoverer.IsEdgeMarked(around.Edge))
						{
							around.MoveForwardWrap();
						}
						Edge other = around.Edge;
						Edge otherTwin = recoverer.GetTwin(other);
						// The merge goes ahead only when exactly one of the two far ends is
						// unmarked; keep is switched to other when keep's own far end is the
						// marked one.
						if ((!recoverer.IsUnmarked(keep.Source) || !recoverer.IsUnmarked(other.Target)) && (recoverer.IsUnmarked(keep.Source) || recoverer.IsUnmarked(other.Target)))
						{
							if (!recoverer.IsUnmarked(keep.Source))
							{
								keep = other;
								keepTwin = otherTwin;
							}
							recoverer.RemoveCrossing(candidate.Source);
							Edge merged = recoverer.RemoveCrossing(candidate.Target);
							recoverer.MarkOriginalEdge(merged);
							Edge mergedTwin = recoverer.GetTwin(merged);
							edgeOffsets.SetDouble(merged, edgeOffsets.GetDoubleValue(keep));
							edgeOffsets.SetDouble(mergedTwin, edgeOffsets.GetDoubleValue(keep));
							GraphInput.SetShape(merged, GraphInput.GetShape(keep));
							GraphInput.SetShape(mergedTwin, GraphInput.GetShape(keepTwin));
							edgeSourceCells.SetObject(merged, edgeSourceCells.GetValue(keep));
							edgeTargetCells.SetObject(merged, edgeTargetCells.GetValue(keep));
							edgeTargetCells.SetObject(mergedTwin, edgeSourceCells.GetValue(keep));
							edgeSourceCells.SetObject(mergedTwin, edgeTargetCells.GetValue(keep));
							for (Edge current = merged; recoverer.IsMarkedOne(current.Source); )
							{
								Edge original = recoverer.GetOriginalEdge(current);
								IEdgeCursor sourceEdges = current.Source.EnumerateInEdgeListFrom(current);
								sourceEdges.MoveForwardWrap();
								Edge next = sourceEdges.Edge;
								while (recoverer.GetOriginalEdge(recoverer.GetTwin(next)) != original)
								{
									sourceEdges.MoveForwardWrap();
									next = sourceEdges.Edge;
								}
								Edge nextTwin = recoverer.GetTwin(next);
								edgeOffsets.SetDouble(nextTwin, edgeOffsets.GetDoubleValue(keep));
								edgeOffsets.SetDouble(next, edgeOffsets.GetDoubleValue(keep));
								current = nextTwin;
							}
							for (Edge current = merged; recoverer.IsMarkedOne(current.Target); )
							{
								Edge original = recoverer.GetOriginalEdge(current);
								IEdgeCursor targetEdges = current.Target.EnumerateInEdgeListFrom(current);
								targetEdges.MoveForwardWrap();
								Edge next = targetEdges.Edge;
								while (recoverer.GetOriginalEdge(next) != original)
								{
									targetEdges.MoveForwardWrap();
									next = targetEdges.Edge;
								}
								Edge nextTwin = recoverer.GetTwin(next);
								edgeOffsets.SetDouble(next, edgeOffsets.GetDoubleValue(keep));
								edgeOffsets.SetDouble(nextTwin, edgeOffsets.GetDoubleValue(keep));
								current = next;
							}
						}
					}
				}
				candidateCursor.Advance();
			}
		}

		/// <summary>
		/// Compares X and Y for exact equality.
		/// </summary>
		private bool HaveSamePosition(Edge edge, LayoutGraph layout)
		{
			if (layout.GetX(edge.Source) == layout.GetX(edge.Target))
			{
				return layout.GetY(edge.Source) == layout.GetY(edge.Target);
			}
			return false;
		}

		public virtual int get_Width()
		{
			return Width;
		}

		public virtual int get_Height()
		{
			return Height;
		}

		public virtual int get_TotalSpan()
		{
			return TotalSpan;
		}

		/// <summary>
		/// Holds four distinct corner vertices, which CreatePortNodes sets once.
		/// </summary>
		internal class QuadPortNode : INodePorts
		{
			internal virtual void SetFirstPort(Vertex port)
			{
				this.FirstPort = port;
			}

			internal virtual void SetSecondPort(Vertex port)
			{
				this.SecondPort = port;
			}

			internal virtual void SetThirdPort(Vertex port)
			{
				this.ThirdPort = port;
			}

			internal virtual void SetFourthPort(Vertex port)
			{
				this.FourthPort = port;
			}

			public virtual Vertex GetFirstPort()
			{
				return this.FirstPort;
			}

			public virtual Vertex GetSecondPort()
			{
				return this.SecondPort;
			}

			public virtual Vertex GetThirdPort()
			{
				return this.ThirdPort;
			}

			public virtual Vertex GetFourthPort()
			{
				return this.FourthPort;
			}

			internal QuadPortNode(GridLayout owner)
			{
				this.owner = owner;
			}

			internal Vertex FirstPort;

			internal Vertex SecondPort;

			internal Vertex ThirdPort;

			internal Vertex FourthPort;

			private readonly GridLayout owner;
		}

		/// <summary>
		/// All four corner getters return the same vertex, so corner-based steps collapse: border
		/// edges are skipped and the box in ApplyLayout has zero size.
		/// </summary>
		internal class SingleNodePorts : INodePorts
		{
			public virtual Vertex GetFirstPort()
			{
				return this.Port;
			}

			public virtual Vertex GetSecondPort()
			{
				return this.Port;
			}

			public virtual Vertex GetThirdPort()
			{
				return this.Port;
			}

			public virtual Vertex GetFourthPort()
			{
				return this.Port;
			}

			internal SingleNodePorts(GridLayout owner, Vertex port)
			{
				this.owner = owner;
				this.Port = port;
			}

			internal Vertex Port;

			private readonly GridLayout owner;
		}

		/// <summary>
		/// Corner getters; ConnectToPorts shows which two sides meet at each corner.
		/// </summary>
		internal interface INodePorts
		{
			Vertex GetFirstPort();

			Vertex GetSecondPort();

			Vertex GetThirdPort();

			Vertex GetFourthPort();
		}
	}
}
