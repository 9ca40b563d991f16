namespace GraphAlgorithms {
	/// <summary>
	/// Flow and cut computations on a graph.
	/// </summary>
	internal class FlowSearch {

		/// <summary>
		/// Builds a new min-cost-flow solver on each call and passes every argument through
		/// unchanged. The result is whatever Solve returns.
		/// </summary>
		public static int ComputeMaxFlow(Graph2 graph,
			ITypedAccessor lowerBounds,
			ITypedAccessor capacities,
			ITypedAccessor costs,
			ITypedAccessor supplies,
			IMutablePropertyStore flows,
			IMutableStore duals)
		{
			GraphLayout.MinCostFlowSolver classBreadthFirstSearcher;

			classBreadthFirstSearcher = new GraphLayout.MinCostFlowSolver();

			return classBreadthFirstSearcher.Solve(graph,
				lowerBounds,
				capacities,
				costs,
				supplies,
				flows,
				duals);
		}


		
		/// <summary>
		/// Same as <see cref="ComputeMaxFlow"/>, with a freshly created edge map
		/// as the first arc weights.
		/// </summary>
		/// <param name="graph">Graph.</param>
		/// <returns>The solver's result.</returns>
		public static int ComputeMaxFlowFromSource(Graph2 graph,
			ITypedAccessor capacities,
			ITypedAccessor costs,
			ITypedAccessor supplies,
			IMutablePropertyStore flows,
			IMutableStore duals)
		{
			IMutablePropertyStore capList;

			// The new edge map goes into the lower-bounds slot of ComputeMaxFlow. Every other
			// argument keeps its position.
			capList = graph.CreateEdgeMap();

			return ComputeMaxFlow(graph,
				capList,
				capacities,
				costs,
				supplies,
				flows,
				duals);
		}



		/// <summary>
		/// Passes all arguments through unchanged to a new solver's SolveBetweenNodes, so supplies
		/// come only from the source and sink given here.
		/// </summary>
		public static int ComputeMaxFlowBetween(Graph2 graph,
			Vertex source,
			Vertex sink,
			ITypedAccessor capacities,
			ITypedAccessor costs,
			IMutablePropertyStore flows,
			IMutableStore duals)
		{
			GraphLayout.MinCostFlowSolver classBreadthFirstSearcher;

			classBreadthFirstSearcher = new GraphLayout.MinCostFlowSolver();

			return classBreadthFirstSearcher.SolveBetweenNodes(graph,
				source,
				sink,
				capacities,
				costs,
				flows,		
				duals);		
		}



		/// <summary>
		/// Runs a push-relabel max-flow between source and sink and returns its value. The flows
		/// store is written by that computation.
		/// </summary>
		public static int ComputeMinCut(Graph2 graph,
			Vertex source,
			Vertex sink,
			ITypedAccessor capacities,
			IMutablePropertyStore flows) 
		{
			GraphLayout.PushRelabelMaxFlow classBreadthFirstSearcher;

			classBreadthFirstSearcher = new GraphLayout.PushRelabelMaxFlow();

			return classBreadthFirstSearcher.ComputeMaxFlow(graph,
				source,
				sink,
				capacities,
				flows);
		}



		/// <summary>
		/// Computes the flow between source and sink, then marks the nodes that
		/// remain reachable from the source over arcs with residual capacity.
		/// </summary>
		/// <param name="graph">Relevant graph.</param>
		/// <param name="source">Source node</param>
		/// <param name="sink">Sink node</param>
		/// <param name="capacities">Arc capacity weights.</param>
		/// <param name="flows">Arc flow weights.</param>
		/// <param name="sourceSide">Marks the nodes reachable from the source.</param>
		/// <returns>The value computed by <see cref="ComputeMinCut"/>.</returns>
		public static int ComputeMinCutPartition(Graph2 graph,					 
			Vertex source,
			Vertex sink,
			ITypedAccessor capacities, 
			IMutablePropertyStore flows,
			IMutableStore sourceSide)
		{
			int cutValue;

			cutValue = ComputeMinCut(graph,
				source,
				sink,
				capacities,
				flows);

			// This must run after ComputeMinCut, because the residual test reads the flows that
			// call has just written.
			MarkResidualReachable(graph,
				source,
				capacities,
				flows,
				sourceSide);

			return cutValue;
		}



		/// <summary>
		/// Marks the start node and, depth first, every node reachable from it over
		/// outgoing arcs whose capacity exceeds their flow and back over incoming arcs
		/// that carry flow.
		/// </summary>
		internal static void MarkResidualReachable(Graph2 graph,				   
			Vertex start,
			ITypedAccessor capacities, 
			ITypedAccessor flows, 
			IMutableStore reached)
		{
			// The start node is marked before its arcs are followed, so a cycle reaches an already
			// marked node and stops. Recursion depth can grow to the number of reachable nodes.
			reached.SetBool(start, true);
			for (Edge arc = start.FirstOutEdge; arc != null; arc = arc.NextOutEdge)
				if (!reached.GetBoolValue(arc.Target)
					&& capacities.GetIntValue(arc)-flows.GetIntValue(arc) > 0)
					MarkResidualReachable(graph, arc.Target, capacities, flows, 
						reached);				
			for (Edge arc = start.FirstInEdge; arc != null; arc = arc.NextInEdge)
				if (!reached.GetBoolValue(arc.Source) && flows.GetIntValue(arc) > 0)
					MarkResidualReachable(graph, arc.Source, capacities, flows, reached);
		}
	}
}
