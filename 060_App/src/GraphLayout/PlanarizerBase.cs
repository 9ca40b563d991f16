/*
 * Ranks the nodes, asks TwoDisjointPaths to split the edges into two paths plus a list of cut
 * edges, and from that split fixes the order of out-edges around every node. AddChild drives the
 * whole flow: it takes the graph from an EdgeRecoverer, ranks nodes in CreateVertexOrder, records
 * neighbor edges in AssignEdgeSides, and reorders out-edges in RebuildGraph. It then has the
 * recoverer find faces and chooses the outer face through PivotEdge. GetContent, GetSourceNode and
 * GetSinkNode only work once AddChild has run, and subclasses can react through OnPlanarized.
 */
using System;
using System.Collections;
using Collections;
using GraphAlgorithms;
using App.Maps;
using Algorithms;
namespace GraphLayout
{
	internal class PlanarizerBase : IContainerView
	{
		/// <summary>
		/// Gives every edge a cost of 1, so TwoDisjointPaths weighs all edges equally unless
		/// EdgeCosts is replaced.
		/// </summary>
		private sealed class UnitCostProvider : DefaultGraphMap
		{
			public override int GetIntValue(object key)
			{
				return 1;
			}
		}

		/// <summary>
		/// Sorts a node's edges by the rank distance from the reference node to the opposite node.
		/// Edges to earlier-ranked nodes come first, and within each side the larger distance comes
		/// first. With reference rank 5 and neighbors ranked 8, 6, 2, 3 (distances 3, 1, -3, -2),
		/// the sorted ranks are 3, 2, 8, 6. SetOrder and SetReferenceNode must both be called
		/// before sorting.
		/// </summary>
		public class LeftOrderComparer : IComparer
		{
			internal Vertex ReferenceNode;
			internal int[] Order;
			public virtual void SetOrder(int[] order)
			{
				this.Order = order;
			}
			public virtual void SetReferenceNode(Vertex node)
			{
				this.ReferenceNode = node;
			}
			int IComparer.Compare(object x, object y)
			{
				Edge first = (Edge)x;
				Edge second = (Edge)y;
				int referenceRank = this.Order[this.ReferenceNode.Index];
				int rank = this.Order[first.GetOpposite(this.ReferenceNode).Index];
				int firstDistance = rank - referenceRank;
				rank = this.Order[second.GetOpposite(this.ReferenceNode).Index];
				int secondDistance = rank - referenceRank;
				if ((firstDistance > 0 && secondDistance > 0) || (firstDistance < 0 && secondDistance < 0))
				{
					if (firstDistance > secondDistance)
					{
						return -1;
					}
					if (firstDistance < secondDistance)
					{
						return 1;
					}
					return 0;
				}
				else
				{
					if (firstDistance > secondDistance)
					{
						return 1;
					}
					if (firstDistance < secondDistance)
					{
						return -1;
					}
					return 0;
				}
			}
		}

		/// <summary>
		/// Mirror of LeftOrderComparer: edges to later-ranked nodes come first, and each side is
		/// sorted by increasing distance. With reference rank 5 and neighbors ranked 8, 6, 2, 3,
		/// the sorted ranks are 6, 8, 2, 3.
		/// </summary>
		public class RightOrderComparer : IComparer
		{
			internal Vertex ReferenceNode;
			internal int[] Order;
			public virtual void SetReferenceNode(Vertex node)
			{
				this.ReferenceNode = node;
			}
			public virtual void SetOrder(int[] order)
			{
				this.Order = order;
			}
			int IComparer.Compare(object x, object y)
			{
				Edge first = (Edge)x;
				Edge second = (Edge)y;
				int referenceRank = this.Order[this.ReferenceNode.Index];
				int rank = this.Order[first.GetOpposite(this.ReferenceNode).Index];
				int firstDistance = rank - referenceRank;
				rank = this.Order[second.GetOpposite(this.ReferenceNode).Index];
				int secondDistance = rank - referenceRank;
				if ((firstDistance > 0 && secondDistance > 0) || (firstDistance < 0 && secondDistance < 0))
				{
					if (firstDistance > secondDistance)
					{
						return 1;
					}
					if (firstDistance < secondDistance)
					{
						return -1;
					}
					return 0;
				}
				else
				{
					if (firstDistance > secondDistance)
					{
						return -1;
					}
					if (firstDistance < secondDistance)
					{
						return 1;
					}
					return 0;
				}
			}
		}

		/// <summary>
		/// Orders edges by their position in the list given to SetEdges. Each comparison calls
		/// IndexOf twice, so its cost grows with the length of that list.
		/// </summary>
		public class EdgeOrderComparer2 : IComparer
		{
			internal EdgeList2 Edges;
			public virtual void SetEdges(EdgeList2 edges)
			{
				this.Edges = edges;
			}
			int IComparer.Compare(object x, object y)
			{
				Edge edge = (Edge)x;
				Edge edge2 = (Edge)y;
				return this.Edges.IndexOf(edge) - this.Edges.IndexOf(edge2);
			}
		}

		protected PlanarizerBase.EdgeOrderComparer2 EdgeOrderComparer;
		protected PlanarizerBase.LeftOrderComparer LeftComparer;
		protected PlanarizerBase.RightOrderComparer RightComparer;
		protected EdgeRecoverer Context;
		protected Graph2 Graph;
		/// <summary>
		/// Edge whose face becomes the outer face. RebuildGraph sets it at StartNode; if it is
		/// still null afterwards, the graph's first edge is used.
		/// </summary>
		protected Edge PivotEdge;
		protected Vertex StartNode;
		/// <summary>
		/// Holds the list returned by TwoDisjointPaths.CutEdges, and GetContent returns it.
		/// </summary>
		protected EdgeList2 PlanarEdges;
		protected Vertex FirstNode;
		protected Vertex SinkNode;
		protected bool IsPlanarized;
		private bool randomizeOrder;
		/// <summary>
		/// Caps the random attempts in CreateVertexOrder; it only matters when randomizeOrder is
		/// true.
		/// </summary>
		private int maxIterations = 50;
		protected AcyclicOrderer NodeSequencer;
		protected IMutablePropertyStore EdgeCosts;
		public PlanarizerBase()
		{
			this.PivotEdge = null;
			this.StartNode = null;
			this.FirstNode = null;
			this.SinkNode = null;
			this.IsPlanarized = false;
			this.LeftComparer = new PlanarizerBase.LeftOrderComparer();
			this.RightComparer = new PlanarizerBase.RightOrderComparer();
			this.EdgeOrderComparer = new PlanarizerBase.EdgeOrderComparer2();
			this.NodeSequencer = new AcyclicOrderer();
			this.EdgeCosts = new PlanarizerBase.UnitCostProvider();
		}
		public virtual bool RandomizeOrder
		{
			get
			{
				return this.randomizeOrder;
			}
			set
			{
				this.randomizeOrder = value;
			}
		}
		public virtual int MaxIterations
		{
			get
			{
				return this.maxIterations;
			}
			set
			{
				this.maxIterations = value;
			}
		}
		public virtual EdgeList2 GetContent()
		{
			// IsPlanarized is set only by AddChild, so these accessors throw until AddChild has
			// run.
			if (this.IsPlanarized)
			{
				return this.PlanarEdges;
			}
			throw new Exception("Invalid Execution Order: call 'createPlanarization' first!");
		}
		public virtual Vertex GetSourceNode()
		{
			if (this.IsPlanarized)
			{
				return this.FirstNode;
			}
			throw new Exception("Invalid Execution Order: call 'assignUpward' first!");
		}
		public virtual Vertex GetSinkNode()
		{
			if (this.IsPlanarized)
			{
				return this.SinkNode;
			}
			throw new Exception("Invalid Execution Order: call 'assignUpward' first!");
		}
		public virtual void AddChild(EdgeRecoverer recoverer)
		{
			this.Context = recoverer;
			this.PivotEdge = null;
			this.StartNode = null;
			this.Graph = recoverer.Graph();
			// With no nodes or no edges, the cut list is set to empty and IsPlanarized is set,
			// with no ordering or face work. FirstNode and SinkNode keep whatever values they had
			// before.
			if (this.Graph.NodeCount != 0 && this.Graph.EdgeCount != 0)
			{
				this.NodeSequencer.Graph = this.Graph;
				this.NodeSequencer.Randomized = this.randomizeOrder;
				// order is indexed by Vertex.Index, so it is sized by NodeTally; it holds ranks
				// starting at 1.
				int[] order = new int[this.Graph.NodeTally];
				TwoDisjointPaths paths = new TwoDisjointPaths(this.Graph, this.EdgeCosts);
				NodeList nodeOrder = this.CreateVertexOrder(order, paths);
				// Solve runs again on the chosen order, so the cut edges and paths read below
				// belong to that order, even after random attempts.
				paths.Solve(nodeOrder, order);
				this.PlanarEdges = paths.CutEdges();
				IMutableStore leftEdges = this.Graph.CreateNodeMap();
				IMutableStore rightEdges = this.Graph.CreateNodeMap();
				this.AssignEdgeSides(leftEdges, rightEdges, nodeOrder);
				EdgeList2 firstPath = new EdgeList2(paths.FirstPath().GetIterator());
				EdgeList2 secondPath = new EdgeList2(paths.SecondPath().GetIterator());
				this.RebuildGraph(firstPath, secondPath, leftEdges, rightEdges, order);
				this.Graph.RegisterNodeMap(leftEdges);
				this.Graph.RegisterNodeMap(rightEdges);
				// FindFaces runs after RebuildGraph has reordered the out-edges, and the outer
				// face is the face that contains PivotEdge.
				recoverer.FindFaces();
				if (this.PivotEdge == null)
				{
					this.PivotEdge = this.Graph.FirstEdge;
				}
				recoverer.SetOuterFace(recoverer.GetFace(this.PivotEdge));
				this.IsPlanarized = true;
				this.OnPlanarized();
				return;
			}
			this.PlanarEdges = new EdgeList2();
			this.IsPlanarized = true;
		}
		protected virtual NodeList CreateVertexOrder(int[] order, TwoDisjointPaths paths)
		{
			NodeList nodeOrder = new NodeList();
			NodeList best = null;
			if (this.randomizeOrder)
			{
				// Tries up to maxIterations random orders and keeps a copy of the one with the
				// fewest cut edges. Finding a cut of zero ends the search early. Each attempt
				// ranks the nodes 1, 2, 3 and so on in sorted order before solving.
				int minCut = int.MaxValue;
				for (int i = 0; i < this.maxIterations; i++)
				{
					if (minCut <= 0)
					{
						break;
					}
					this.NodeSequencer.Sort(nodeOrder);
					int rank = 1;
					INodeCursor cursor = nodeOrder.GetNodeCursor();
					while (cursor.IsValid)
					{
						order[cursor.Node.Index] = rank++;
						cursor.Advance();
					}
					paths.Solve(nodeOrder, order);
					this.PlanarEdges = paths.CutEdges();
					if (minCut > this.PlanarEdges.Count)
					{
						minCut = this.PlanarEdges.Count;
						best = new NodeList();
						INodeCursor copyCursor = nodeOrder.GetNodeCursor();
						while (copyCursor.IsValid)
						{
							best.AddLast(copyCursor.Node);
							copyCursor.Advance();
						}
					}
					// The cut edges are put back with AddEdgeSilently, so the next attempt starts
					// from the same edge set.
					IEdgeCursor edgeCursor = this.PlanarEdges.GetCursor2();
					while (edgeCursor.IsValid)
					{
						this.Graph.AddEdgeSilently(edgeCursor.Edge);
						edgeCursor.Advance();
					}
				}
				nodeOrder = best;
			}
			else
			{
				this.NodeSequencer.Sort(nodeOrder);
				best = nodeOrder;
			}
			// Ranks are rewritten from the kept order, because the array may still hold the ranks
			// from the last attempt.
			int finalRank = 1;
			INodeCursor rankCursor = best.GetNodeCursor();
			while (rankCursor.IsValid)
			{
				order[rankCursor.Node.Index] = finalRank++;
				rankCursor.Advance();
			}
			INodeCursor nodeCursor = nodeOrder.GetNodeCursor();
			nodeCursor.Initialize();
			// FirstNode is read from the cursor after Initialize, and SinkNode after Reset.
			this.FirstNode = nodeCursor.Node;
			nodeCursor.Reset();
			this.SinkNode = nodeCursor.Node;
			// StartNode is the first node in the order that has any incident edge; RebuildGraph
			// chooses PivotEdge at this node.
			nodeCursor = nodeOrder.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				Vertex node = nodeCursor.Node;
				if (node.Degree != 0)
				{
					this.StartNode = node;
					break;
				}
				nodeCursor.Advance();
			}
			return nodeOrder;
		}
		/// <summary>
		/// Records, for each node, its edge to the previous node in the order (left) and to the
		/// next node (right). The first node gets no left edge and the last gets no right edge, so
		/// the circular lookups never wrap around. For the order a, b, c, node b gets left=(a,b)
		/// and right=(b,c). If several edges join the same pair of nodes, the last one enumerated
		/// wins.
		/// </summary>
		protected virtual void AssignEdgeSides(IMutableStore leftEdges, IMutableStore rightEdges, NodeList nodeOrder)
		{
			INodeCursor cursor = nodeOrder.GetNodeCursor();
			while (cursor.IsValid)
			{
				Vertex node = cursor.Node;
				// Clearing first leaves null for nodes with no such neighbor, and RebuildGraph
				// checks for that null.
				leftEdges.SetObject(node, null);
				rightEdges.SetObject(node, null);
				cursor.Advance();
			}
			INodeCursor orderCursor = nodeOrder.GetNodeCursor();
			while (orderCursor.IsValid)
			{
				Vertex node = orderCursor.Node;
				ChainLink link = nodeOrder.FindCell(node);
				IEdgeCursor edgeCursor = node.EnumerateIncidentEdges();
				while (edgeCursor.IsValid)
				{
					Edge edge = edgeCursor.Edge;
					if (node != (Vertex)nodeOrder.First && edge.GetOpposite(node) == (Vertex)nodeOrder.GetPreviousCircular(link).Info)
					{
						leftEdges.SetObject(node, edge);
					}
					else
					{
						if (node != (Vertex)nodeOrder.Last && edge.GetOpposite(node) == (Vertex)nodeOrder.GetNextCircular(link).Info)
						{
							rightEdges.SetObject(node, edge);
						}
					}
					edgeCursor.Advance();
				}
				orderCursor.Advance();
			}
		}
		/// <summary>
		/// Collects, for each node, the given edges that touch it, creating the list on first use.
		/// Each edge is added to the lists of both its endpoints.
		/// </summary>
		protected virtual void MapIncidentEdges(EdgeList2 edges, IMutableStore incidentEdges)
		{
			IEdgeCursor cursor = edges.GetCursor2();
			while (cursor.IsValid)
			{
				Edge edge = cursor.Edge;
				Vertex source = edge.Source;
				Vertex target = edge.Target;
				if (incidentEdges.GetValue(source) == null)
				{
					EdgeList2 sourceEdges = new EdgeList2();
					sourceEdges.Add(edge);
					incidentEdges.SetObject(source, sourceEdges);
				}
				else
				{
					((EdgeList2)incidentEdges.GetValue(source)).Add(edge);
				}
				if (incidentEdges.GetValue(target) == null)
				{
					EdgeList2 targetEdges = new EdgeList2();
					targetEdges.Add(edge);
					incidentEdges.SetObject(target, targetEdges);
				}
				else
				{
					((EdgeList2)incidentEdges.GetValue(target)).Add(edge);
				}
				cursor.Advance();
			}
		}
		/// <summary>
		/// Fixes each node's out-edge order as: the edge to the previous node, the first-path edges
		/// sorted by LeftComparer, the edge to the next node, then the second-path edges sorted by
		/// RightComparer. Each edge is taken in its outgoing form, which is the edge itself when
		/// the node is its source and otherwise its twin from Context. The twins are looked up
		/// after DetachEdges has called AddReverseEdge on every edge.
		/// </summary>
		protected virtual void RebuildGraph(EdgeList2 firstPath, EdgeList2 secondPath, IMutableStore leftEdges, IMutableStore rightEdges, int[] order)
		{
			EdgeList2 leftList = null;
			EdgeList2 rightList = null;
			IMutableStore leftIncident = this.Graph.CreateNodeMap();
			IMutableStore rightIncident = this.Graph.CreateNodeMap();
			this.MapIncidentEdges(firstPath, leftIncident);
			this.MapIncidentEdges(secondPath, rightIncident);
			this.DetachEdges();
			// Both comparers share the rank array; the reference node is set again for each node
			// before its sort.
			this.LeftComparer.SetOrder(order);
			this.RightComparer.SetOrder(order);
			INodeCursor cursor = this.Graph.GetNodeCursor();
			while (cursor.IsValid)
			{
				Vertex node = cursor.Node;
				EdgeList2 edgeOrder = new EdgeList2();
				leftList = (EdgeList2)leftIncident.GetValue(node);
				if (leftList != null)
				{
					this.LeftComparer.SetReferenceNode(node);
					leftList.SortWith(this.LeftComparer);
				}
				rightList = (EdgeList2)rightIncident.GetValue(node);
				if (rightList != null)
				{
					this.RightComparer.SetReferenceNode(node);
					rightList.SortWith(this.RightComparer);
				}
				Edge edge = (Edge)leftEdges.GetValue(node);
				if (edge != null)
				{
					if (edge.Source == node)
					{
						edgeOrder.Add(edge);
					}
					else
					{
						edgeOrder.Add(this.Context.GetTwin(edge));
					}
				}
				if (leftList != null)
				{
					IEdgeCursor leftCursor = leftList.GetCursor2();
					while (leftCursor.IsValid)
					{
						edge = leftCursor.Edge;
						if (edge.Source == node)
						{
							edgeOrder.Add(edge);
						}
						else
						{
							edgeOrder.Add(this.Context.GetTwin(edge));
						}
						// PivotEdge becomes the first edge appended at StartNode after its
						// previous-node edge, unless one was already chosen.
						if (node == this.StartNode && this.PivotEdge == null)
						{
							this.PivotEdge = (Edge)edgeOrder.Last;
						}
						leftCursor.Advance();
					}
				}
				edge = (Edge)rightEdges.GetValue(node);
				if (edge != null)
				{
					if (edge.Source == node)
					{
						edgeOrder.Add(edge);
					}
					else
					{
						edgeOrder.Add(this.Context.GetTwin(edge));
					}
					if (node == this.StartNode && this.PivotEdge == null)
					{
						this.PivotEdge = (Edge)edgeOrder.Last;
					}
				}
				if (rightList != null)
				{
					IEdgeCursor rightCursor = rightList.GetCursor2();
					while (rightCursor.IsValid)
					{
						edge = rightCursor.Edge;
						if (edge.Source == node)
						{
							edgeOrder.Add(edge);
						}
						else
						{
							edgeOrder.Add(this.Context.GetTwin(edge));
						}
						if (node == this.StartNode && this.PivotEdge == null)
						{
							this.PivotEdge = (Edge)edgeOrder.Last;
						}
						rightCursor.Advance();
					}
				}
				// SortOutEdges reorders the node's out-edges by their position in edgeOrder.
				this.EdgeOrderComparer.SetEdges(edgeOrder);
				node.SortOutEdges(this.EdgeOrderComparer);
				cursor.Advance();
			}
			this.Graph.RegisterNodeMap(leftIncident);
			this.Graph.RegisterNodeMap(rightIncident);
		}
		protected virtual void DetachEdges()
		{
			// The edges are copied into a list first, so the loop walks a fixed set even if
			// AddReverseEdge changes the graph.
			EdgeList2 edges = new EdgeList2(this.Graph.GetEdgeCursor());
			IEdgeCursor cursor = edges.GetCursor2();
			while (cursor.IsValid)
			{
				this.Context.AddReverseEdge(cursor.Edge);
				cursor.Advance();
			}
		}
		/// <summary>
		/// Hook called at the end of a non-empty AddChild; it does nothing here.
		/// </summary>
		public virtual void OnPlanarized()
		{
		}
		protected virtual void PrintVertexOrder(int[] order)
		{
			// Logs each node's rank at level 0.
			Logger.WriteIfLevel(0, "VERTEX ORDER");
			INodeCursor cursor = this.Graph.GetNodeCursor();
			while (cursor.IsValid)
			{
				Vertex node = cursor.Node;
				Logger.WriteIfLevel(0, "Node: " + node + " index: " + order[node.Index]);
				cursor.Advance();
			}
		}
		protected virtual void PrintEdgePartition(IObjectList firstSet, IObjectList secondSet)
		{
			// Logs both path edge sets, then the cut edges, at level 0.
			Logger.WriteIfLevel(0, "EDGE PARTITION RESULT");
			Logger.WriteIfLevel(0, "SET ONE");
			for (int i = 0; i < firstSet.Count; i++)
			{
				Logger.WriteIfLevel(0, " edge: " + firstSet.GetElementAt(i));
			}
			Logger.WriteIfLevel(0, "SET TWO");
			for (int j = 0; j < secondSet.Count; j++)
			{
				Logger.WriteIfLevel(0, " edge: " + secondSet.GetElementAt(j));
			}
			Logger.WriteIfLevel(0, "HIDDEN EDGES");
			IEdgeCursor cursor = this.PlanarEdges.GetCursor2();
			while (cursor.IsValid)
			{
				Logger.WriteIfLevel(0, " edge: " + cursor.Edge);
				cursor.Advance();
			}
		}
		/// <summary>
		/// Places 20-by-20 node boxes on one row at x = rank*40. Each path edge gets one bend
		/// span*20 away from that row, above it for the first path and below it for the second. For
		/// ranks 2 to 5 (span 3), the bend on the first path is at x = 80 + 60 + 10 = 150, y = -60,
		/// midway between the ends' x+10 values of 90 and 210.
		/// </summary>
		protected virtual void AssignDrawingCoordinates(EdgeList2 firstPath, EdgeList2 secondPath, int[] order)
		{
			LayoutDataStore layout = new LayoutDataStore();
			INodeCursor cursor = this.Graph.GetNodeCursor();
			while (cursor.IsValid)
			{
				Vertex node = cursor.Node;
				NodeRectangle rectangle = new NodeRectangle();
				rectangle.SetSize(20.0, 20.0);
				double x = order[node.Index] * 40;
				rectangle.SetLocation(x, 0.0);
				layout.SetNodeLayout(node, rectangle);
				cursor.Advance();
			}
			IEdgeCursor edgeCursor = firstPath.GetCursor2();
			while (edgeCursor.IsValid)
			{
				EdgePathLayout path = new EdgePathLayout();
				int span = order[edgeCursor.Edge.Target.Index] - order[edgeCursor.Edge.Source.Index];
				path.AddPoint(order[edgeCursor.Edge.Source.Index] * 40 + span * 20 + 10, -span * 20);
				layout.SetEdgeLayout(edgeCursor.Edge, path);
				edgeCursor.Advance();
			}
			edgeCursor = secondPath.GetCursor2();
			while (edgeCursor.IsValid)
			{
				EdgePathLayout path2 = new EdgePathLayout();
				int span2 = order[edgeCursor.Edge.Target.Index] - order[edgeCursor.Edge.Source.Index];
				path2.AddPoint(order[edgeCursor.Edge.Source.Index] * 40 + span2 * 20 + 10, span2 * 20);
				layout.SetEdgeLayout(edgeCursor.Edge, path2);
				edgeCursor.Advance();
			}
		}
		protected virtual void PrintIncidentEdges(IMutableStore firstIncident, IMutableStore secondIncident, IMutablePropertyStore inEdges, IMutablePropertyStore outEdges)
		{
			// Logs each node's out and in edge from the given stores, then the edges listed for it
			// in each incident map.
			Logger.WriteIfLevel(0, "INCIDENT EDGES");
			INodeCursor cursor = this.Graph.GetNodeCursor();
			while (cursor.IsValid)
			{
				Vertex node = cursor.Node;
				Logger.WriteIfLevel(0, " Node: " + node + " ->: " + (Edge)outEdges.GetValue(node));
				Logger.WriteIfLevel(0, " Node: " + node + " <-: " + (Edge)inEdges.GetValue(node));
				EdgeList2 edges = (EdgeList2)firstIncident.GetValue(node);
				if (edges != null)
				{
					IEdgeCursor firstCursor = edges.GetCursor2();
					while (firstCursor.IsValid)
					{
						Logger.WriteIfLevel(0, "  MIS1: Node: " + node + " Edge: " + firstCursor.Edge);
						firstCursor.Advance();
					}
				}
				edges = (EdgeList2)secondIncident.GetValue(node);
				if (edges != null)
				{
					IEdgeCursor secondCursor = edges.GetCursor2();
					while (secondCursor.IsValid)
					{
						Logger.WriteIfLevel(0, "  MIS2: Node: " + node + " Edge: " + secondCursor.Edge);
						secondCursor.Advance();
					}
				}
				cursor.Advance();
			}
		}
	}
}
