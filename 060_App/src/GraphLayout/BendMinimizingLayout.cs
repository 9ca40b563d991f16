/*
 * Computes edge bends and vertex angles for an orthogonal drawing by solving a min-cost flow
 * problem. The state holds an OrthogonalRepresentation set through SetState. Exit builds the flow
 * network, solves it, and writes a bend string for each edge and an angle into the representation.
 * It then optionally assigns angles for labels and finally computes edge shapes. BuildNetwork and
 * SolveAndAssignBends share the faceArcs and nodeArcs maps, which link each graph edge to its
 * network arcs, so BuildNetwork must run before SolveAndAssignBends reads them.
 */
using System;
using App.Geometry;
using GraphAlgorithms;
using App.Maps;
using Algorithms;
namespace GraphLayout
{
	internal class BendMinimizingLayout : IStateReader
	{
		protected Graph2 Graph;
		protected OrthogonalRepresentation Network;
		/// <summary>
		/// Maps each graph edge to the network arc from its face to the face across the edge; the
		/// flow on this arc is the edge's bend count in that direction.
		/// </summary>
		private IMutablePropertyStore faceArcs;
		/// <summary>
		/// Maps each graph edge to the arc from its source vertex's node into the edge's face; it
		/// is set only when the source has in-degree below 4.
		/// </summary>
		private IMutablePropertyStore nodeArcs;
		/// <summary>
		/// Tolerance added before flooring a flow value, so a flow stored as, say, 2.9995 still
		/// yields 3 bends.
		/// </summary>
		private static double rounding;
		/// <summary>
		/// Total bends from the last solve, after halving; GetIndex returns it.
		/// </summary>
		private int bendCount;
		/// <summary>
		/// Boxed constants, because costs and capacities are often written through SetObject rather
		/// than SetInt.
		/// </summary>
		private static readonly int? Zero;
		private static readonly int? One;
		private static readonly int? Three;
		private bool labelsEnabled;
		public BendMinimizingLayout()
		{
		
		}
		public virtual int GetIndex()
		{
			return this.bendCount;
		}
		public virtual void SetState(OrthogonalRepresentation representation)
		{
			this.Network = representation;
			this.Graph = this.Network.Graph();
		}
		/// <summary>
		/// Runs the whole layout phase: builds the network, solves it and writes the results, then
		/// computes shapes from the filled bends map.
		/// </summary>
		public virtual void Exit()
		{
			Logger.TraceLineAtLevel(this, 1, "------->>> Entering Layout Phase");
			PausableTimer totalTimer = new PausableTimer();
			PausableTimer networkTimer = new PausableTimer();
			Graph2 network = new Graph2();
			IMutableStore supplies = network.CreateNodeMap();
			IMutablePropertyStore costs = network.CreateEdgeMap();
			IMutablePropertyStore capacities = network.CreateEdgeMap();
			this.BuildNetwork(network, supplies, costs, capacities);
			Logger.TraceLineAtLevel(this, 3, "Prof: ---> Constructing network took " + networkTimer);
			// Owned by the layout graph and filled per edge by SolveAndAssignBends before
			// ComputeShapes reads it.
			IMutablePropertyStore bends = this.Graph.CreateEdgeMap();
			this.SolveAndAssignBends(network, supplies, costs, capacities, bends);
			// With labels enabled, AngleAssigner gets a filter that selects edges with bends or
			// edges touching a node face.
			if (this.labelsEnabled)
			{
				AngleAssigner assigner = new AngleAssigner();
				ITypedAccessor nodeFaces = this.Graph.GetDataProvider(NodeSplitterKeys.NodeFacesKey);
				PlanarEmbedding embedding = this.Network.BaseGraph();
				assigner.Assign(this.Network, new BendMinimizingLayout.EdgeFilter(bends, nodeFaces, embedding));
			}
			this.Network.ComputeShapes(bends, this.Graph.GetEdgeCursor().Edge, Direction.Up);
			this.Graph.RegisterEdgeMap(bends);
			network.RegisterNodeMap(supplies);
			network.RegisterEdgeMap(costs);
			network.RegisterEdgeMap(capacities);
			Logger.TraceLineAtLevel(this, 1, "Prof: -> Total running time of layout Phase: " + totalTimer);
			Logger.TraceLineAtLevel(this, 1, "<<<------- Leaving Layout Phase");
		}
		private void BuildNetwork(Graph2 network, IMutableStore supplies, IMutablePropertyStore costs, IMutablePropertyStore capacities)
		{
			// Upper bound for ordinary face-to-face arcs, four per edge of the graph; for example,
			// 10 edges give a capacity of 40.
			int? faceCapacity = new int?(4 * this.Graph.EdgeCount);
			Vertex source = network.CreateNode();
			Vertex sink = network.CreateNode();
			this.nodeArcs = this.Graph.CreateEdgeMap();
			this.faceArcs = this.Graph.CreateEdgeMap();
			IMutableStore nodeMap = network.CreateNodeMap();
			IPropertyWriter faceNodes = this.Network.Numbering();
			ITypedAccessor nodeFaces = this.Graph.GetDataProvider(NodeSplitterKeys.NodeFacesKey);
			INodeCursor nodes = this.Graph.GetNodeCursor();
			while (nodes.IsValid)
			{
				Vertex node = nodes.Node;
				// A vertex of in-degree d can still supply 4 - d units of angle; for example, d =
				// 1 gives 3. Vertices of degree 4 or more get no network node.
				if (node.InDegree < 4)
				{
					Vertex vertexNode = network.CreateNode();
					supplies.SetObject(vertexNode, BendMinimizingLayout.Zero);
					Edge sourceArc = network.CreateEdge(source, vertexNode);
					costs.SetObject(sourceArc, BendMinimizingLayout.Zero);
					capacities.SetInt(sourceArc, 4 - node.InDegree);
					nodeMap.SetObject(node, vertexNode);
				}
				nodes.Advance();
			}
			IDescriptor faces = this.Network.Faces();
			while (faces.IsValid)
			{
				Face face = faces.GetEntry();
				Vertex faceNode = network.CreateNode();
				supplies.SetObject(faceNode, BendMinimizingLayout.Zero);
				// An inner face of size s below 4 takes 4 - s units from the source; a triangle
				// takes 1.
				if (face.GetCursor().Size < 4 && this.Network.OuterFace() != face)
				{
					Edge sourceArc = network.CreateEdge(source, faceNode);
					costs.SetObject(sourceArc, BendMinimizingLayout.Zero);
					capacities.SetInt(sourceArc, 4 - face.GetCursor().Size);
				}
				// An inner face of size s above 4 sends s - 4 units to the sink; a hexagon sends
				// 2.
				if (face.GetCursor().Size > 4 && this.Network.OuterFace() != face)
				{
					Edge sinkArc = network.CreateEdge(faceNode, sink);
					costs.SetObject(sinkArc, BendMinimizingLayout.Zero);
					capacities.SetInt(sinkArc, face.GetCursor().Size - 4);
				}
				// The outer face always drains size + 4 units to the sink, whatever its size.
				if (this.Network.OuterFace() == face)
				{
					Edge outerArc = network.CreateEdge(faceNode, sink);
					costs.SetObject(outerArc, BendMinimizingLayout.Zero);
					capacities.SetInt(outerArc, face.GetCursor().Size + 4);
				}
				faceNodes.SetValue(face, faceNode);
				faces.Advance();
			}
			// The second pass over faces needs every face's network node to exist already, because
			// each arc points to the neighbouring face's node.
			IDescriptor arcFaces = this.Network.Faces();
			while (arcFaces.IsValid)
			{
				Face face = arcFaces.GetEntry();
				Vertex faceNode = (Vertex)faceNodes.GetValue(face);
				IEdgeCursor edges = face.GetCursor();
				while (edges.IsValid)
				{
					Edge edge = edges.Edge;
					Face neighbor = this.Network.FaceOf(this.Network.OppositeEdge(edge));
					Vertex neighborNode = (Vertex)faceNodes.GetValue(neighbor);
					Edge faceArc = network.CreateEdge(faceNode, neighborNode);
					costs.SetObject(faceArc, BendMinimizingLayout.One);
					this.faceArcs.SetObject(edge, faceArc);
					// Flow may not enter a face marked as a node face, so its incoming face arcs
					// get capacity 0 and edges bordering it cannot bend toward it.
					if (nodeFaces.GetBoolValue(neighbor))
					{
						capacities.SetObject(faceArc, BendMinimizingLayout.Zero);
					}
					else
					{
						capacities.SetObject(faceArc, faceCapacity);
					}
					// The lookup is null for vertices skipped above (in-degree 4 or more), so
					// those vertices get no node arc.
					Vertex vertexNode = (Vertex)nodeMap.GetValue(edge.Source);
					if (vertexNode != null)
					{
						Edge nodeArc = network.CreateEdge(vertexNode, faceNode);
						costs.SetObject(nodeArc, BendMinimizingLayout.Zero);
						capacities.SetObject(nodeArc, BendMinimizingLayout.Three);
						this.nodeArcs.SetObject(edge, nodeArc);
					}
					edges.Advance();
				}
				arcFaces.Advance();
			}
			// The source supply is the sum of the capacities on the arcs from the source's in-edge
			// cursor. The sink gets the negative of that sum so that the supplies balance to zero.
			int totalSupply = 0;
			IEdgeCursor sourceArcs = source.EnumerateInEdgeList();
			while (sourceArcs.IsValid)
			{
				totalSupply += capacities.GetIntValue(sourceArcs.Edge);
				sourceArcs.Advance();
			}
			supplies.SetInt(source, totalSupply);
			supplies.SetInt(sink, -totalSupply);
		}
		protected virtual void SolveAndAssignBends(Graph2 network, IMutableStore supplies, IMutablePropertyStore costs, IMutablePropertyStore capacities, IMutablePropertyStore bends)
		{
			PausableTimer timer = new PausableTimer();
			this.bendCount = 0;
			IMutablePropertyStore flow = network.CreateEdgeMap();
			MinCostFlowSolver solver = new MinCostFlowSolver();
			solver.Solve(network, null, capacities, costs, supplies, flow, null);
			Logger.TraceLineAtLevel(this, 3, "Prof: ---> Solving Network took " + timer);
			timer.Reset();
			Logger.TraceLineAtLevel(this, 5, "Bends of edges: ");
			IEdgeCursor edges = this.Graph.GetEdgeCursor();
			while (edges.IsValid)
			{
				Edge edge = edges.Edge;
				System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
				// Flow on the edge's own face arc gives the '<' bends; flow on its opposite's arc
				// gives the '>' bends.
				int forwardFlow = flow.GetIntValue(this.faceArcs.GetValue(edge));
				int backwardFlow = flow.GetIntValue(this.faceArcs.GetValue(this.Network.OppositeEdge(edge)));
				BendMinimizingLayout.AppendBends(stringBuilder, (double)backwardFlow, '>');
				BendMinimizingLayout.AppendBends(stringBuilder, (double)forwardFlow, '<');
				// The string length is the bend count of this edge.
				this.bendCount += stringBuilder.Length;
				bends.SetObject(edge, stringBuilder.ToString());
				// The angle is one more than the node-arc flow. Vertices without a node arc get
				// the minimum angle of 1.
				if (edge.Source.InDegree < 4)
				{
					int nodeFlow = flow.GetIntValue(this.nodeArcs.GetValue(edge));
					this.Network.SetAngle(edge, nodeFlow + 1);
				}
				else
				{
					this.Network.SetAngle(edge, 1);
				}
				edges.Advance();
			}
			// Halved because an edge and its opposite, when both are enumerated, read the same
			// pair of flows.
			this.bendCount /= 2;
			Logger.TraceLineAtLevel(this, 1, "Stat: Number of bends: " + this.bendCount);
			Logger.TraceLineAtLevel(this, 3, "Prof: ---> Parsing ILP solution took " + timer);
		}
		private static void AppendBends(System.Text.StringBuilder builder, double count, char symbol)
		{
			// For example, count 2.9995 becomes 3 after adding 0.001 and flooring, and count 0
			// appends nothing.
			int total = (int)System.Math.Floor(count + BendMinimizingLayout.rounding);
			for (int i = 0; i < total; i++)
			{
				builder.Append(symbol);
			}
		}
		public virtual bool EnableLabels()
		{
			return this.labelsEnabled;
		}
		public virtual void EnableLabels(bool enabled)
		{
			this.labelsEnabled = enabled;
		}
		static BendMinimizingLayout()
		{
            BendMinimizingLayout.rounding = 0.001;
			BendMinimizingLayout.Zero = new int?(0);
			BendMinimizingLayout.One = new int?(1);
			BendMinimizingLayout.Three = new int?(3);
		}
		/// <summary>
		/// Used as an edge predicate. It is true when the edge has a non-empty bend string or when
		/// either face beside it (its own face or its twin's) is a node face.
		/// </summary>
		private sealed class EdgeFilter : DataProviderBase2
		{
			private readonly IMutablePropertyStore bends;
			private readonly ITypedAccessor nodeFaces;
			private readonly PlanarEmbedding embedding;
			public EdgeFilter(IMutablePropertyStore bends, ITypedAccessor nodeFaces, PlanarEmbedding embedding)
			{
				this.bends = bends;
				this.nodeFaces = nodeFaces;
				this.embedding = embedding;
			}
			public override bool GetBoolValue(object item)
			{
				Edge edge = (Edge)item;
				return ((string)this.bends.GetValue(edge)).Length > 0 || (this.nodeFaces.GetBoolValue(this.embedding.GetFace(edge)) || this.nodeFaces.GetBoolValue(this.embedding.GetFace(this.embedding.GetTwin(edge))));
			}
		}
	}
}
