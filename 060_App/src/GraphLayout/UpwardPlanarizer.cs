/*
 * Builds an upward planar embedding of the graph held by an EdgeRecoverer context. AddChild runs
 * the steps in order: it orders and ranks the nodes with an UpwardSorter, finds two paths and cut
 * edges with TwoDisjointPaths, labels unlabeled edges by rank, links consecutive nodes with dummy
 * edges, then gives every edge a reverse twin and sorts each node's out-edges into a cyclic order.
 * Edge labels live in the EdgeOrientation set by SetModel: label 1 marks an edge whose source
 * ranks below its target, label 2 the other way. The source, sink and root getters throw until
 * AddChild has finished.
 */
using System;
using Algorithms;
using Collections;
using GraphAlgorithms;

namespace GraphLayout
{
	internal class UpwardPlanarizer : PlanarizerBase, IEditableContainer
	{
		private EdgeOrientation model;

		/// <summary>
		/// Edges added by AddDummyEdges between consecutive nodes of the order; GetRoot returns
		/// them.
		/// </summary>
		private EdgeList2 dummyEdges;

		/// <summary>
		/// Edges that had label 0 before OrientUnlabeledEdges labelled them; the field stays null
		/// until that runs, and GetModel returns null until then.
		/// </summary>
		private EdgeList2 reversedEdges;

		private ITypedAccessor edgeKinds;

		/// <summary>
		/// Set true here and not changed in this class; when false, AddDummyEdges treats every node
		/// as having neither lower nor higher neighbors.
		/// </summary>
		private bool useEdgeFilter = true;

		private bool insertDummyEdges;

		private bool reverseEdges;

		/// <summary>
		/// Per-edge fixed flags; FixedEdgeCostProvider reads them on each call, and AddChild passes
		/// them to the sorter.
		/// </summary>
		protected ITypedAccessor fixedEdges;

		public virtual bool InsertDummyEdges()
		{
			return insertDummyEdges;
		}

		public virtual void InsertDummyEdges(bool value)
		{
			insertDummyEdges = value;
		}

		public virtual bool ReverseEdges()
		{
			return reverseEdges;
		}

		public virtual void ReverseEdges(bool value)
		{
			reverseEdges = value;
		}

		public virtual EdgeList2 GetRoot()
		{
			if (IsPlanarized)
			{
				return dummyEdges;
			}
			throw new Exception("Invalid Execution Order: call 'assignUpward' first!");
		}

		public override Vertex GetSourceNode()
		{
			if (IsPlanarized)
			{
				return FirstNode;
			}
			throw new Exception("Invalid Execution Order: call 'assignUpward' first!");
		}

		public override Vertex GetSinkNode()
		{
			if (IsPlanarized)
			{
				return SinkNode;
			}
			throw new Exception("Invalid Execution Order: call 'assignUpward' first!");
		}

		public virtual IEdgeCursor GetModel()
		{
			if (reversedEdges != null)
			{
				return reversedEdges.GetCursor2();
			}
			return null;
		}

		public virtual void SetModel(EdgeOrientation orientation)
		{
			model = orientation;
		}

		/// <summary>
		/// AddChild hands the current flags to the sorter, so calling this before AddChild updates
		/// both the sorter and the edge costs.
		/// </summary>
		public virtual void SetStyle(IMutablePropertyStore store)
		{
			fixedEdges = store;
		}

		/// <summary>
		/// Defaults: dummy edges and orientation are on, and the filter reports no edge as fixed,
		/// so every edge costs 1 until SetStyle supplies real flags.
		/// </summary>
		public UpwardPlanarizer()
		{
			model = null;
			fixedEdges = null;
			dummyEdges = new EdgeList2();
			InsertDummyEdges(true);
			ReverseEdges(true);
			fixedEdges = new NoEdgeFilter();
			EdgeCosts = new FixedEdgeCostProvider(this);
			NodeSequencer = new UpwardSorter();
			((UpwardSorter)NodeSequencer).FixedEdges = fixedEdges;
		}

		/// <summary>
		/// Runs the whole planarization on the context's graph. The steps must stay in this order,
		/// because each one reads what an earlier one wrote: the node order and ranks, the labels
		/// from OrientUnlabeledEdges, and the first and last edges from AssignEdgeSides and
		/// AddDummyEdges. A graph with no nodes or no edges is only marked planarized, with an
		/// empty PlanarEdges.
		/// </summary>
		public override void AddChild(EdgeRecoverer context)
		{
			Context = context;
			PivotEdge = null;
			StartNode = null;
			Graph = context.Graph();
			if (Graph.NodeCount != 0 && Graph.EdgeCount != 0)
			{
				// Kinds are read from the model on each query, so labels changed later in this
				// method are seen by later readers.
				edgeKinds = new EdgeKindRanker(this);
				NodeSequencer.Graph = Graph;
				((UpwardSorter)NodeSequencer).EdgeKinds = edgeKinds;
				NodeSequencer.Randomized = RandomizeOrder;
				((UpwardSorter)NodeSequencer).FixedEdges = fixedEdges;
				// Passed to CreateVertexOrder and Solve; later steps compare nodes by these
				// values.
				int[] ranks = new int[Graph.NodeTally];
				TwoDisjointPaths paths = new TwoDisjointPaths(Graph, EdgeCosts);
				NodeList order = CreateVertexOrder(ranks, paths);
				paths.Solve(order, ranks);
				PlanarEdges = paths.CutEdges();
				IMutableStore firstEdges = Graph.CreateNodeMap();
				IMutableStore lastEdges = Graph.CreateNodeMap();
				AssignEdgeSides(firstEdges, lastEdges, order);
				// Must precede RebuildGraph, which reads labels 1 and 2 to pick each node's first
				// incoming and outgoing edges. Dummy edges added next are labelled directly, so
				// they never enter reversedEdges.
				if (reverseEdges)
				{
					OrientUnlabeledEdges(ranks);
				}
				if (insertDummyEdges)
				{
					AddDummyEdges(firstEdges, lastEdges, order, ranks);
				}
				EdgeList2 firstPath = new EdgeList2(paths.FirstPath().GetIterator());
				EdgeList2 secondPath = new EdgeList2(paths.SecondPath().GetIterator());
				RebuildGraph(firstPath, secondPath, firstEdges, lastEdges, ranks);
				Graph.RegisterNodeMap(firstEdges);
				Graph.RegisterNodeMap(lastEdges);
				context.FindFaces();
				// PivotEdge is chosen at StartNode during RebuildGraph, and the face on that edge
				// becomes the outer face.
				context.SetOuterFace(context.GetFace(PivotEdge));
				if (insertDummyEdges)
				{
					CheckSourcesAndSinks(ranks);
				}
				IsPlanarized = true;
				OnPlanarized();
			}
			else
			{
				PlanarEdges = new EdgeList2();
				IsPlanarized = true;
			}
		}

		/// <summary>
		/// Gives each edge a reverse twin through the context and labels the twin with the opposite
		/// direction: 1 becomes 2, 2 becomes 1 and 0 stays 0. A label outside 0 to 2 leaves the
		/// twin's label unset.
		/// </summary>
		protected override void DetachEdges()
		{
			// The edges are copied into a list first, so twins created inside the loop are not
			// visited themselves.
			IEdgeCursor cursor = new EdgeList2(Graph.GetEdgeCursor()).GetCursor2();
			while (cursor.IsValid)
			{
				Edge edge = cursor.Edge;
				Edge new_edge = Context.AddReverseEdge(edge);
				switch (model.GetEdgeLabel(edge))
				{
				case 0:
					model.SetEdgeLabel(new_edge, 0);
					break;
				case 1:
					model.SetEdgeLabel(new_edge, 2);
					break;
				case 2:
					model.SetEdgeLabel(new_edge, 1);
					break;
				}
				cursor.Advance();
			}
		}

		/// <summary>
		/// For each node, builds the cyclic order of the edges leaving it and applies it with
		/// SortOutEdges. The order is the firstEdges entry, then the edges mapped from the first
		/// path sorted by LeftComparer, then the lastEdges entry, then the second path's edges
		/// sorted by RightComparer. Each edge enters as the copy whose Source is the node, using
		/// the twin made by DetachEdges where needed, so DetachEdges must run before the loop.
		/// Along the way the node's first incoming and first outgoing edges are recorded in the
		/// model.
		/// </summary>
		protected override void RebuildGraph(EdgeList2 firstPath, EdgeList2 secondPath, IMutableStore firstEdges, IMutableStore lastEdges, int[] ranks)
		{
			IMutableStore leftMap = Graph.CreateNodeMap();
			IMutableStore rightMap = Graph.CreateNodeMap();
			MapIncidentEdges(firstPath, leftMap);
			MapIncidentEdges(secondPath, rightMap);
			DetachEdges();
			LeftComparer.SetOrder(ranks);
			RightComparer.SetOrder(ranks);
			INodeCursor nodes = Graph.GetNodeCursor();
			while (nodes.IsValid)
			{
				Vertex node = nodes.Node;
				EdgeList2 ordered = new EdgeList2();
				Edge firstIn = null;
				Edge firstOut = null;
				bool firstInFixed = false;
				EdgeList2 leftEdges = (EdgeList2)leftMap.GetValue(node);
				if (leftEdges != null)
				{
					LeftComparer.SetReferenceNode(node);
					leftEdges.SortWith(LeftComparer);
				}
				EdgeList2 rightEdges = (EdgeList2)rightMap.GetValue(node);
				if (rightEdges != null)
				{
					RightComparer.SetReferenceNode(node);
					rightEdges.SortWith(RightComparer);
				}
				Edge edge = (Edge)firstEdges.GetValue(node);
				if (edge != null)
				{
					if (edge.Source == node)
					{
						ordered.Add(edge);
					}
					else
					{
						ordered.Add(Context.GetTwin(edge));
					}
					// A label-2 edge points the other way, so its twin stands in. This first entry
					// is used without checking which end is the node.
					if (edgeKinds.GetIntValue(edge) == 1)
					{
						firstIn = edge;
					}
					else if (edgeKinds.GetIntValue(edge) == 2)
					{
						firstIn = Context.GetTwin(edge);
					}
				}
				if (leftEdges != null)
				{
					IEdgeCursor leftCursor = leftEdges.GetCursor2();
					while (leftCursor.IsValid)
					{
						edge = leftCursor.Edge;
						if (edge.Source == node)
						{
							ordered.Add(edge);
						}
						else
						{
							ordered.Add(Context.GetTwin(edge));
						}
						// PivotEdge is the first out-copy at StartNode placed after the firstEdges
						// entry; the firstEdges entry itself never sets it.
						if (node == StartNode && PivotEdge == null)
						{
							PivotEdge = (Edge)ordered.Last;
						}
						if (edgeKinds.GetIntValue(edge) == 1)
						{
							if (node == edge.Target && firstIn == null)
							{
								firstIn = edge;
							}
							if (node == edge.Source && firstOut == null)
							{
								firstOut = edge;
							}
						}
						else if (edgeKinds.GetIntValue(edge) == 2)
						{
							if (node == edge.Source && firstIn == null)
							{
								firstIn = Context.GetTwin(edge);
							}
							if (node == edge.Target && firstOut == null)
							{
								firstOut = Context.GetTwin(edge);
							}
						}
						leftCursor.Advance();
					}
				}
				edge = (Edge)lastEdges.GetValue(node);
				if (edge != null)
				{
					if (edge.Source == node)
					{
						ordered.Add(edge);
						if (edgeKinds.GetIntValue(edge) == 1 && firstOut == null)
						{
							firstOut = edge;
						}
					}
					else
					{
						ordered.Add(Context.GetTwin(edge));
						if (edgeKinds.GetIntValue(edge) == 2 && firstOut == null)
						{
							firstOut = Context.GetTwin(edge);
						}
					}
					if (node == StartNode && PivotEdge == null)
					{
						PivotEdge = (Edge)ordered.Last;
					}
				}
				if (rightEdges != null)
				{
					IEdgeCursor rightCursor = rightEdges.GetCursor2();
					while (rightCursor.IsValid)
					{
						edge = rightCursor.Edge;
						if (edge.Source == node)
						{
							ordered.Add(edge);
						}
						else
						{
							ordered.Add(Context.GetTwin(edge));
						}
						if (node == StartNode && PivotEdge == null)
						{
							PivotEdge = (Edge)ordered.Last;
						}
						if (edgeKinds.GetIntValue(edge) == 1)
						{
							if (firstOut == null && node == edge.Source)
							{
								firstOut = edge;
							}
							// On the right side the last incoming edge wins, so firstInFixed stops only
							// the first overwrite of firstIn.
							if (node == edge.Target && !firstInFixed)
							{
								firstIn = edge;
								firstInFixed = true;
							}
						}
						else if (edgeKinds.GetIntValue(edge) == 2)
						{
							if (firstOut == null && node == edge.Target)
							{
								firstOut = Context.GetTwin(edge);
							}
							if (node == edge.Source && !firstInFixed)
							{
								firstIn = Context.GetTwin(edge);
								firstInFixed = true;
							}
						}
						rightCursor.Advance();
					}
				}
				// The twin of the chosen incoming edge is stored; a node with none gets null.
				model.SetFirstIncoming(node, firstIn == null ? null : Context.GetTwin(firstIn));
				model.SetFirstOutgoing(node, firstOut);
				EdgeOrderComparer.SetEdges(ordered);
				node.SortOutEdges(EdgeOrderComparer);
				nodes.Advance();
			}
			Graph.RegisterNodeMap(leftMap);
			Graph.RegisterNodeMap(rightMap);
		}

		/// <summary>
		/// Links consecutive nodes of the order with new edges labelled 1. A node with no
		/// firstEdges entry gets such an edge when its predecessor has no higher-ranked neighbor or
		/// the node has no lower-ranked one. Each dummy becomes the successor's first edge and the
		/// predecessor's last edge, is marked as original in the context and is kept in dummyEdges.
		/// </summary>
		private void AddDummyEdges(IMutableStore firstEdges, IMutableStore lastEdges, NodeList order, int[] ranks)
		{
			bool[] noLowerNeighbor = new bool[Graph.NodeCount];
			bool[] noHigherNeighbor = new bool[Graph.NodeCount];
			for (int i = 0; i < Graph.NodeCount; i++)
			{
				noLowerNeighbor[i] = true;
				noHigherNeighbor[i] = true;
			}
			if (useEdgeFilter)
			{
				IEdgeCursor edges = Graph.GetEdgeCursor();
				while (edges.IsValid)
				{
					Edge edge = edges.Edge;
					// Equal ranks fall to the else branch, which treats the source as the higher
					// end.
					if (ranks[edge.Source.Index] < ranks[edge.Target.Index])
					{
						noLowerNeighbor[edge.Target.Index] = false;
						noHigherNeighbor[edge.Source.Index] = false;
					}
					else
					{
						noLowerNeighbor[edge.Source.Index] = false;
						noHigherNeighbor[edge.Target.Index] = false;
					}
					edges.Advance();
				}
			}
			// Walks the order in pairs (previous, node); with a single node the loop body never
			// runs. Example: in the order a, b, where b has no first edge and every neighbor of a
			// ranks lower, a dummy edge a→b is added.
			INodeCursor cursor = order.GetNodeCursor();
			Vertex node = cursor.Node;
			cursor.Advance();
			while (cursor.IsValid)
			{
				Vertex previous = node;
				node = cursor.Node;
				if (firstEdges.GetValue(node) == null && (noHigherNeighbor[previous.Index] || noLowerNeighbor[node.Index]))
				{
					Edge dummy = Graph.CreateEdge(previous, node);
					Context.MarkOriginalEdge(dummy);
					firstEdges.SetObject(node, dummy);
					lastEdges.SetObject(previous, dummy);
					model.SetEdgeLabel(dummy, 1);
					dummyEdges.Add(dummy);
				}
				cursor.Advance();
			}
		}

		/// <summary>
		/// Treats rank 1 as the only allowed source and a rank equal to the node count as the only
		/// allowed sink; any other node without in-edges or out-edges throws. A single-node graph
		/// is not checked.
		/// </summary>
		public virtual void CheckSourcesAndSinks(int[] ranks)
		{
			int nodeCount = Graph.NodeCount;
			INodeCursor cursor = Graph.GetNodeCursor();
			if (cursor.Size == 1)
			{
				return;
			}
			for (; cursor.IsValid; cursor.Advance())
			{
				Vertex node = cursor.Node;
				if (ranks[node.Index] != 1 && node.InDegree == 0)
				{
					throw new Exception("Node " + node + " is an invalid source!");
				}
				if (ranks[node.Index] != nodeCount && node.OutDegree == 0)
				{
					throw new Exception("Node " + node + " is an invalid sink!");
				}
			}
		}

		/// <summary>
		/// Labels every edge still at 0 by rank: 1 when its source ranks lower than its target,
		/// otherwise 2. Example: ranks 3→5 give 1, while 5→3 and equal ranks give 2.
		/// </summary>
		private void OrientUnlabeledEdges(int[] ranks)
		{
			reversedEdges = new EdgeList2();
			IEdgeCursor cursor = Graph.GetEdgeCursor();
			while (cursor.IsValid)
			{
				Edge edge = cursor.Edge;
				if (model.GetEdgeLabel(edge) == 0)
				{
					reversedEdges.Add(edge);
					if (ranks[edge.Source.Index] < ranks[edge.Target.Index])
					{
						model.SetEdgeLabel(edge, 1);
					}
					else
					{
						model.SetEdgeLabel(edge, 2);
					}
				}
				cursor.Advance();
			}
		}

		public override void OnPlanarized()
		{
		}

		private sealed class NoEdgeFilter : DataProviderBase2
		{
			public override bool GetBoolValue(object item)
			{
				return false;
			}
		}

		/// <summary>
		/// Edge cost for TwoDisjointPaths: 1000 for a fixed edge, 1 otherwise. It reads
		/// owner.fixedEdges on each call, so changes made by SetStyle take effect without
		/// rebuilding the provider.
		/// </summary>
		private sealed class FixedEdgeCostProvider : DefaultGraphMap
		{
			private readonly UpwardPlanarizer owner;

			public FixedEdgeCostProvider(UpwardPlanarizer owner)
			{
				this.owner = owner;
			}

			public override int GetIntValue(object item)
			{
				if (!owner.fixedEdges.GetBoolValue(item))
				{
					return 1;
				}
				return 1000;
			}
		}

		/// <summary>
		/// Exposes the model's label as the edge kind used by the sorter and by RebuildGraph; the
		/// model is read on each call.
		/// </summary>
		private sealed class EdgeKindRanker : DataProviderBase2
		{
			private readonly UpwardPlanarizer owner;

			public EdgeKindRanker(UpwardPlanarizer owner)
			{
				this.owner = owner;
			}

			public override int GetIntValue(object item)
			{
				return owner.model.GetEdgeLabel((Edge)item);
			}
		}
	}
}
