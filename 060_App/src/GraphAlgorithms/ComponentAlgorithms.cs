namespace GraphAlgorithms
{
	using System;
	using Algorithms;
	using GraphLayout;
	
	internal class ComponentAlgorithms
	{
		
		/// <summary>
		/// Decomposes the given graph into its connected components.
		/// </summary>
		/// <param name="graph">
		/// the graph object to decompose
		/// </param>
		/// <returns>
		/// all graph components of the given graph
		/// </returns>
		public static NodeList[] ConnectedComponents(Graph2 graph)
		{
			// The map needs one slot per node, so its size follows NodeTally; the labels it
			// receives are overwritten by AssignComponents.
			IMutableStore componentIds = MapFactory.NodeMapFromInts(new int[graph.NodeTally]);
			return GroupNodesByComponent(graph, componentIds, ComponentAlgorithms.AssignComponents(graph, componentIds));
		}
		
		/// <summary> Labels each node of the given graph with the id of its connected component,
		/// ignoring the direction of the edges.
		/// </summary>
		/// <returns> the number of connected components
		/// </returns>
		public static int AssignComponents(Graph2 graph, IMutableStore componentIds)
		{
			// Every node is first set to -1, which marks it as unvisited; ids handed out later
			// always start at 0.
			INodeCursor cursor;
			for (cursor = graph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
				componentIds.SetInt(cursor.Node, - 1);
			int componentCount = 0;
			ObjectStack stack = new ObjectStack(graph.NodeTally);
			cursor = graph.GetNodeCursor();
			while (cursor.IsValid)
			{
				Vertex node = cursor.Node;
				// Only a node still at -1 starts a new component, so each component is labelled
				// exactly once, in node order.
				if (componentIds.GetIntValue(node) == - 1)
					ComponentAlgorithms.LabelComponent(node, stack, componentIds, componentCount++);
				cursor.Advance();
			}
			// An empty graph yields 0, and the grouping then returns an empty array.
			return componentCount;
		}
		
		/// <summary> Connects the connected components of the given graph in a chain
		/// by adding one edge between each pair of consecutive components.
		/// </summary>
		/// <returns> the added edges
		/// </returns>
		public static EdgeList2 ConnectComponents(Graph2 graph)
		{
			EdgeList2 addedEdges = new EdgeList2();
			NodeList[] components = ComponentAlgorithms.ConnectedComponents(graph);
			for (int i = 0; i < components.Length - 1; i++)
			{
				// Components are chained in the order they were found, so n components get n-1 new
				// edges; with one component or none the loop adds nothing.
				Edge edge = graph.CreateEdge(components[i].GetFirstNode(), components[i + 1].GetLastNode());
				addedEdges.Add(edge);
			}
			return addedEdges;
		}
		
		/// <summary> Splits the nodes of the graph into lists according to the labelling
		/// of the given componentIds map.
		/// </summary>
		public static NodeList[] GroupNodesByComponent(Graph2 graph, IMutableStore componentIds, int componentCount)
		{
			NodeList[] components = new NodeList[componentCount];
			for (int i = 0; i < componentCount; i++)
				components[i] = new NodeList();
			for (INodeCursor cursor = graph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
				components[componentIds.GetIntValue(cursor.Node)].AddLast(cursor.Node);
			return components;
		}
		
		/// <summary> Determines whether the given graph is connected.
		/// </summary>
		public static bool IsConnected(Graph2 graph)
		{
			// The edge count is checked first as a cheap test, since a connected graph on n nodes
			// needs at least n-1 edges; for example 5 nodes and 3 edges fail without a traversal.
			return (graph.Empty || (graph.EdgeTally >= graph.NodeTally - 1 && ComponentAlgorithms.AssignComponents(graph, MapFactory.NodeMapFromInts(new int[graph.NodeTally])) <= 1));
		}
		
		/// <summary>
		/// Iterative depth-first labelling with an explicit stack, which avoids deep recursion on
		/// large components. Both edge directions are followed, so direction is ignored.
		/// </summary>
		private static void LabelComponent(Vertex startNode, ObjectStack stack, IMutableStore componentIds, int componentId)
		{
			stack.Push(startNode);
			// The start node is labelled before it is pushed, and every other node is labelled
			// when it is pushed, so no node ever enters the stack twice.
			componentIds.SetInt(startNode, componentId);
			while (!stack.IsEmpty())
			{
				startNode = (Vertex) stack.Pop();
				for (Edge outEdge = startNode.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge)
				{
					Vertex target = outEdge.Target;
					if (componentIds.GetIntValue(target) == - 1)
					{
						componentIds.SetInt(target, componentId);
						stack.Push(target);
					}
				}
				for (Edge inEdge = startNode.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge)
				{
					Vertex source = inEdge.Source;
					if (componentIds.GetIntValue(source) == - 1)
					{
						componentIds.SetInt(source, componentId);
						stack.Push(source);
					}
				}
			}
		}
		
		/// <summary> Decomposes the edges of the given graph into its biconnected components.
		/// </summary>
		/// <param name="graph">the graph to decompose</param>
		/// <returns> 
		/// an array <code>arr</code> of edge lists where <code>arr[i]</code> holds
		/// the edges of biconnected component <code>i</code> 
		/// </returns>
		public static EdgeList2[] BiconnectedEdgeComponents(Graph2 graph)
		{
			IMutablePropertyStore edgeComponentIds = MapFactory.EdgeMapFromInts(new int[graph.EdgeTally]);
			int componentCount = ComponentAlgorithms.CountBiconnectedComponents(graph, edgeComponentIds);
			return ComponentAlgorithms.GroupEdgesByComponent(graph, edgeComponentIds, componentCount);
		}
		
		
		/// <summary> Labels each of the edges in the given graph with
		/// the id of its biconnected component.
		/// </summary>
		/// <param name="graph">the graph to determine the biconnected components of</param>
		/// <param name="edgeComponentIds">the map to put the component IDs into 
		/// </param>
		/// <returns> the number of biconnected components
		/// </returns>
		public static int CountBiconnectedComponents(Graph2 graph, IMutablePropertyStore edgeComponentIds)
		{
			return ComponentAlgorithms.AssignBiconnectedComponents(graph, edgeComponentIds, MapFactory.NodeMapFromBools(new bool[graph.NodeTally]));
		}
		
		
		/// <summary> Labels each of the edges in the given graph with
		/// the id of its biconnected component and marks the articulation points.
		/// </summary>
		/// <param name="graph">the graph to determine the biconnected components of</param>
		/// <param name="edgeComponentIds">the map to put the component IDs into
		/// </param>
		/// <param name="articulationFlags">the map in which the articulation points are marked
		/// </param>
		/// <returns> the number of biconnected components
		/// </returns>
		public static int AssignBiconnectedComponents(Graph2 graph, IMutablePropertyStore edgeComponentIds, IMutableStore articulationFlags)
		{
			ComponentAlgorithms.BiconnectedBlockVisitor visitor = new ComponentAlgorithms.BiconnectedBlockVisitor(edgeComponentIds, articulationFlags);
			visitor.Run(graph);
			return visitor.BlockCount;
		}
		
		
		/// <summary>Splits the edges of the graph into lists according to the labelling
		/// of the given edgeComponentIds map
		/// </summary>
		public static EdgeList2[] GroupEdgesByComponent(Graph2 graph, IMutablePropertyStore edgeComponentIds, int componentCount)
		{
			EdgeList2[] components = new EdgeList2[componentCount];
			for (int i = 0; i < componentCount; i++)
				components[i] = new EdgeList2();
			for (IEdgeCursor cursor = graph.GetEdgeCursor(); cursor.IsValid; cursor.Advance())
				components[edgeComponentIds.GetIntValue(cursor.Edge)].Add(cursor.Edge);
			return components;
		}
		
		/// <summary> Connects the leaf blocks of the given graph by adding edges
		/// between one node of each leaf block.
		/// </summary>
		/// <returns> the added edges
		/// </returns>
		public static EdgeList2 ConnectBlocks(Graph2 graph)
		{
			EdgeList2 addedEdges = new EdgeList2();
			IMutableStore articulationFlags = MapFactory.NodeMapFromBools(new bool[graph.NodeTally]);
			IMutablePropertyStore edgeComponentIds = MapFactory.EdgeMapFromInts(new int[graph.EdgeTally]);
			int blockCount = ComponentAlgorithms.AssignBiconnectedComponents(graph, edgeComponentIds, articulationFlags);
			EdgeList2[] blocks = ComponentAlgorithms.GroupEdgesByComponent(graph, edgeComponentIds, blockCount);
			// With a single block there is nothing to connect, so no edge is added.
			if (blocks.Length > 1)
			{
				NodeList connectNodes = new NodeList();
				for (int i = 0; i < blocks.Length; i++)
				{
					EdgeList2 block = blocks[i];
					Vertex candidate = null;
					// A block made of one edge counts as a leaf only if one end has degree 1; that
					// end is the node to connect.
					if (block.Count == 1)
					{
						Edge singleEdge = block.FirstEdge();
						if (singleEdge.Source.Degree == 1)
							candidate = singleEdge.Source;
						else if (singleEdge.Target.Degree == 1)
							candidate = singleEdge.Target;
					}
					else
					{
						for (IEdgeCursor cursor = block.GetCursor2(); cursor.IsValid; cursor.Advance())
						{
							Edge edge = cursor.Edge;
							// A block is a leaf when it touches exactly one articulation point. A
							// second, different articulation point clears the candidate and ends
							// the scan.
							if (articulationFlags.GetBoolValue(edge.Source))
							{
								if (candidate == null)
									candidate = edge.Source;
								else if (candidate != edge.Source)
								{
									candidate = null;
									break;
								}
							}
							if (articulationFlags.GetBoolValue(edge.Target))
							{
								if (candidate == null)
									candidate = edge.Target;
								else if (candidate != edge.Target)
								{
									candidate = null;
									break;
								}
							}
						}
						// The candidate is the articulation point itself, so another node of the
						// block is taken instead; an edge to the cut node would not add a second
						// path.
						if (candidate != null)
						{
							Edge firstEdge = block.FirstEdge();
							if (firstEdge.Source != candidate)
								candidate = firstEdge.Source;
							else
								candidate = firstEdge.Target;
						}
					}
					if (candidate != null)
						connectNodes.Add(candidate);
				}
				Vertex next;
				// Each call takes a node off the list, and every pair of consecutive nodes gets an
				// edge. For example nodes a, b, c give the edges a-b and b-c.
				for (Vertex previous = connectNodes.PopNode(); !connectNodes.Empty; previous = next)
				{
					next = connectNodes.PopNode();
					addedEdges.PushFirst(graph.CreateEdge(previous, next));
				}
			}
			return addedEdges;
		}
		
        /// <summary> Determines whether the given graph is biconnected by testing
        /// whether it has at most one biconnected component.
        /// </summary>
        /// <param name="graph">the graph to test</param>
        /// <returns> whether the graph is biconnected
        /// </returns>
        public static bool IsBiconnected(Graph2 graph)
        {
            // A graph without edges has 0 blocks and also counts as biconnected.
            return ComponentAlgorithms.CountBiconnectedComponents(graph, MapFactory.EdgeMapFromInts(new int[graph.EdgeTally])) <= 1;
        }

        /// <summary>Marks all nodes that are reachable from the given node.
        /// </summary>
        /// <param name="visited">flags indexed by node index; cleared first, then set for every reached node</param>
        public static void MarkReachableNodes(Graph2 graph, Vertex start, bool directed, bool[] visited)
        {
            for (int i = 0; i < visited.Length; i++)
                visited[i] = false;
            ComponentAlgorithms.MarkReachable(start, directed, visited);
        }
		
		/// <summary>Marks all nodes that are reachable from the given node without
		/// traversing any of the blocked edges.
		/// </summary>
		/// <param name="graph">
		/// the graph in that the nodes are to be found
		/// </param>
		/// <param name="start">
		/// the node that will initiate the search
		/// </param>
		/// <param name="directed">
		/// determines whether to follow the direction of the edges
		/// </param>
		/// <param name="blockedEdges">
		/// flags indexed by edge index; edges marked <code>true</code> are not traversed
		/// </param>
		/// <param name="visited">
		/// flags indexed by node index; cleared first, then set for every reached node
		/// </param>
		public static void MarkReachableNodesAvoidingEdges(Graph2 graph, Vertex start, bool directed, bool[] blockedEdges, bool[] visited)
		{
			for (int i = 0; i < visited.Length; i++)
				visited[i] = false;
			ComponentAlgorithms.MarkReachableAvoiding(start, directed, blockedEdges, visited);
		}
		
		/// <summary> Collects the nodes that can be reached from the start nodes along
		/// outgoing edges within the given distance.
		/// </summary>
		/// <param name="graph">the graph to search in</param>
		/// <param name="startNodes">the nodes to start the search from</param>
		/// <param name="maxDistance">the maximum path length
		/// </param>
		/// <returns> a <code>NodeList</code> with the reached nodes, without the start nodes
		/// </returns>
		public static NodeList GetForwardNeighborhood(Graph2 graph, NodeList startNodes, int maxDistance)
		{
			return ComponentAlgorithms.CollectNeighborhood(graph, startNodes, maxDistance, 1);
		}
		
		/// <summary> Collects the nodes that can be reached from the start nodes along
		/// incoming edges within the given distance.
		/// </summary>
		/// <param name="graph">the graph to search in</param>
		/// <param name="startNodes">the nodes to start the search from</param>
		/// <param name="maxDistance">the maximum path length
		/// </param>
		/// <returns> a <code>NodeList</code> with the reached nodes, without the start nodes
		/// </returns>
		public static NodeList GetBackwardNeighborhood(Graph2 graph, NodeList startNodes, int maxDistance)
		{
			return ComponentAlgorithms.CollectNeighborhood(graph, startNodes, maxDistance, - 1);
		}
		
		/// <summary> Collects the nodes that can be reached from the start nodes
		/// within the given distance, ignoring the direction of the edges.
		/// </summary>
		/// <param name="graph">the graph to search in</param>
		/// <param name="startNodes">the nodes to start the search from</param>
		/// <param name="maxDistance">the maximum path length
		/// </param>
		/// <returns> a <code>NodeList</code> with the reached nodes, without the start nodes
		/// </returns>
		public static NodeList GetNeighborhood(Graph2 graph, NodeList startNodes, int maxDistance)
		{
			return ComponentAlgorithms.CollectNeighborhood(graph, startNodes, maxDistance, 0);
		}
		
		/// <summary>
		/// direction: 1 follows out-edges only, -1 in-edges only, 0 both. This is a breadth-first
		/// search by levels.
		/// </summary>
		private static NodeList CollectNeighborhood(Graph2 graph, NodeList startNodes, int maxDistance, int direction)
		{
			NodeList result = new NodeList();
			IMutableStore visited = MapFactory.NodeMapFromBools(new bool[graph.NodeTally]);
			if (!graph.Empty && !startNodes.Empty)
			{
				NodeList nextLevel = new NodeList();
				for (INodeCursor startCursor = startNodes.GetNodeCursor(); startCursor.IsValid; startCursor.Advance())
				{
					Vertex startNode = startCursor.Node;
					// Start nodes are marked as visited at the start, so they are never reached
					// again and never appear in the result.
					visited.SetBool(startNode, true);
					nextLevel.AddLast(startNode);
				}
				bool isStartLevel = true;
				while (!nextLevel.Empty)
				{
					// maxDistance is counted down once per expanded level, so levels
					// 0..maxDistance are expanded. A negative value returns an empty list.
					if (maxDistance-- < 0)
						break;
					NodeList currentLevel = nextLevel;
					nextLevel = new NodeList();
					for (INodeCursor cursor = currentLevel.GetNodeCursor(); cursor.IsValid; cursor.Advance())
					{
						Vertex node = cursor.Node;
						if (direction >= 0)
						{
							for (Edge outEdge = node.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge)
							{
								Vertex target = outEdge.Target;
								if (!visited.GetBoolValue(target))
								{
									visited.SetBool(target, true);
									nextLevel.AddLast(target);
								}
							}
						}
						if (direction <= 0)
						{
							for (Edge inEdge = node.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge)
							{
								Vertex source = inEdge.Source;
								if (!visited.GetBoolValue(source))
								{
									visited.SetBool(source, true);
									nextLevel.AddLast(source);
								}
							}
						}
					}
					// Level 0 holds the start nodes and is skipped; each later level is added
					// after it has been expanded.
					if (isStartLevel)
						isStartLevel = false;
					else
						result.AppendList(currentLevel);
				}
			}
			return result;
		}
		
		/// <summary>
		/// Recursive, so stack depth grows with the path length. When directed, only out-edges are
		/// followed (EnumerateInEdgeList walks a node's out-edges), which means the search goes
		/// forward to successors.
		/// </summary>
		private static void MarkReachableAvoiding(Vertex node, bool directed, bool[] blockedEdges, bool[] visited)
		{
			visited[node.Index] = true;
			IEdgeCursor cursor = (directed?node.EnumerateInEdgeList(): node.EnumerateIncidentEdges());
			while (cursor.IsValid)
			{
				Edge edge = cursor.Edge;
				if (!blockedEdges[edge.Index])
				{
					Vertex opposite = edge.GetOpposite(node);
					int oppositeIndex = opposite.Index;
					if (!visited[oppositeIndex])
						ComponentAlgorithms.MarkReachableAvoiding(opposite, directed, blockedEdges, visited);
				}
				cursor.Advance();
			}
		}
		
		private static void MarkReachable(Vertex node, bool directed, bool[] visited)
		{
			visited[node.Index] = true;
			INodeCursor cursor = (directed?node.EnumerateOutTargetNodes(): node.EnumerateNeighborNodes());
			while (cursor.IsValid)
			{
				Vertex neighbor = cursor.Node;
				int neighborIndex = neighbor.Index;
				if (!visited[neighborIndex])
					ComponentAlgorithms.MarkReachable(neighbor, directed, visited);
				cursor.Advance();
			}
		}
		
		/// <summary>Collects all nodes starting from the given node, following
		/// the reverse direction of all edges to a certain depth.
		/// </summary>
		private static void MarkPredecessors(Vertex node, bool[] marked, int depth)
		{
			// The depth check comes before the node is marked, so a depth of 1 marks only the node
			// itself. The marked check prunes on first arrival, even when a shorter path would
			// reach the node with more depth left.
			if (depth <= 0)
				return ;
			marked[node.Index] = true;
			for (Edge inEdge = node.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge)
			{
				Vertex source = inEdge.Source;
				int sourceIndex = source.Index;
				if (!marked[sourceIndex])
					ComponentAlgorithms.MarkPredecessors(source, marked, depth - 1);
			}
		}
		
		/// <summary>Collects all nodes starting from the given node, following
		/// the direction of all edges to a certain depth.
		/// </summary>
		private static void MarkSuccessors(Vertex node, bool[] marked, int depth)
		{
			if (depth <= 0)
				return ;
			marked[node.Index] = true;
			for (Edge outEdge = node.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge)
			{
				Vertex target = outEdge.Target;
				int targetIndex = target.Index;
				if (!marked[targetIndex])
					ComponentAlgorithms.MarkSuccessors(target, marked, depth - 1);
			}
		}

        /// <summary> Collects all nodes starting from the given node to a certain depth.
        /// </summary> 
        private static void MarkNeighbors(Vertex node, bool[] marked, int depth)
        {
            if (depth <= 0)
                return;
            marked[node.Index] = true;
            for (Edge outEdge = node.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge)
            {
                Vertex target = outEdge.Target;
                int targetIndex = target.Index;
                if (!marked[targetIndex])
                    ComponentAlgorithms.MarkNeighbors(target, marked, depth - 1);
            }

            for (Edge inEdge = node.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge)
            {
                Vertex source = inEdge.Source;
                int sourceIndex = source.Index;
                if (!marked[sourceIndex])
                    ComponentAlgorithms.MarkNeighbors(source, marked, depth - 1);
            }

        }
		
		/// <summary>Decomposes the given graph into its strongly connected components.
		/// </summary>
		/// <param name="graph">the graph object to decompose
		/// </param>
		/// <returns> all strongly connected components of the given graph
		/// </returns>
		public static NodeList[] ComputeConnectedComponents(Graph2 graph)
		{
			IMutableStore componentIds = MapFactory.NodeMapFromInts(new int[graph.NodeTally]);
			return ComponentAlgorithms.GroupNodesByComponent(graph, componentIds, ComponentAlgorithms.CountComponents(graph, componentIds));
		}
		
		/// <summary> Labels each node of the given graph with the id of its
		/// strongly connected component.
		/// </summary>
		/// <returns> the number of strongly connected components
		/// </returns>
		public static int CountComponents(Graph2 graph, IMutableStore componentIds)
		{
			for (INodeCursor cursor = graph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
				componentIds.SetInt(cursor.Node, - 1);
			return ComponentAlgorithms.LabelStrongComponents(graph, componentIds);
		}
		
		/// <summary> Determines whether the given graph is strongly connected by testing
		/// whether there is at most one strongly connected component.
		/// </summary>
		/// <param name="graph">the graph to test</param>
		/// <returns> whether the graph is strongly connected
		/// </returns>
		public static bool IsStronglyConnected(Graph2 graph)
		{
			return ComponentAlgorithms.CountComponents(graph, MapFactory.NodeMapFromInts(new int[graph.NodeTally])) <= 1;
		}
		
		private static int LabelStrongComponents(Graph2 graph, IMutableStore componentIds)
		{
			// Path-based strong component search: rootStack holds candidate roots, componentStack
			// holds nodes not yet assigned, and currentEdges keeps each node's position in its
			// out-edge list for the iterative DFS.
			bool[] onPath = new bool[graph.NodeTally];
			bool[] unassigned = new bool[graph.NodeTally];
			int[] dfsNumbers = new int[graph.NodeTally];
			Edge[] currentEdges = new Edge[graph.NodeTally];
			ObjectStack dfsStack = new ObjectStack(graph.NodeTally);
			ObjectStack rootStack = new ObjectStack(graph.NodeTally);
			ObjectStack componentStack = new ObjectStack(graph.NodeTally);
			// DFS numbers start at 1, so 0 can mean "not yet discovered".
			int nextDfsNumber = 1;
			int componentCount = 0;
			INodeCursor cursor = graph.GetNodeCursor();
			while (cursor.IsValid)
			{
				Vertex startNode = cursor.Node;
				int startIndex = startNode.Index;
				if (dfsNumbers[startIndex] == 0)
				{
					dfsNumbers[startIndex] = nextDfsNumber;
					nextDfsNumber++;
					dfsStack.Push(startNode);
					onPath[startIndex] = true;
					rootStack.Push(startNode);
					componentStack.Push(startNode);
					unassigned[startIndex] = true;
					while (!dfsStack.IsEmpty())
					{
						Vertex node = (Vertex) dfsStack.Peek();
						int nodeIndex = node.Index;
						Edge edge;
						if (currentEdges[nodeIndex] == null)
							edge = currentEdges[nodeIndex] = node.FirstOutEdge;
						else
						{
							edge = currentEdges[nodeIndex].NextOutEdge;
							currentEdges[nodeIndex] = edge;
						}
						if (edge != null)
						{
							Vertex target = edge.Target;
							int targetIndex = target.Index;
							if (dfsNumbers[targetIndex] == 0)
							{
								dfsNumbers[targetIndex] = nextDfsNumber;
								nextDfsNumber++;
								dfsStack.Push(target);
								onPath[targetIndex] = true;
								componentStack.Push(target);
								unassigned[targetIndex] = true;
								rootStack.Push(target);
							}
							else if ((onPath[targetIndex] && dfsNumbers[targetIndex] <= dfsNumbers[nodeIndex])
								|| (!onPath[targetIndex] && dfsNumbers[targetIndex] < dfsNumbers[nodeIndex] && unassigned[targetIndex]))
							{
								while (dfsNumbers[targetIndex] < dfsNumbers[((Vertex) rootStack.Peek()).Index])
									rootStack.Pop();
							}
						}
						else
						{
							Vertex finished = (Vertex) dfsStack.Pop();
							int finishedIndex = finished.Index;
							onPath[finishedIndex] = false;
							// A node that is still the top root when it finishes closes a
							// component: every node pushed at or after it belongs to that
							// component.
							if ((object) finished == rootStack.Peek())
							{
								rootStack.Pop();
								while (!componentStack.IsEmpty())
								{
									if (dfsNumbers[finishedIndex] > dfsNumbers[((Vertex) componentStack.Peek()).Index])
										break;
									Vertex member = (Vertex) componentStack.Pop();
									unassigned[member.Index] = false;
									componentIds.SetInt(member, componentCount);
								}
								componentCount++;
							}
						}
					}
				}
				cursor.Advance();
			}
			return componentCount;
		}
		
		/// <summary>
		/// Hopcroft-Tarjan block search: edges go on a stack, and when a child's low point is at
		/// least its parent's discovery number, the edges popped down to the tree edge form one
		/// block.
		/// </summary>
		internal class BiconnectedBlockVisitor:DepthFirstVisitor
		{
			internal int[] LowPoint;
			internal int[] DiscoveryNumber;
			internal ObjectStack EdgeStack;
			internal IMutablePropertyStore edgeComponentIds;
			internal IMutableStore articulationFlags;
			/// <summary> whether a block has already been completed at the current DFS root.
			/// </summary>
			internal bool RootHasSeenChild;
			/// <summary> keeps track of the number of found biconnected components.</summary>
			internal int BlockCount;
			internal BiconnectedBlockVisitor(IMutablePropertyStore edgeComponentIds, IMutableStore articulationFlags):base()
			{
				this.articulationFlags = articulationFlags;
				this.edgeComponentIds = edgeComponentIds;
				RootHasSeenChild = false;
			}
			
			
			public override void  Run(Graph2 graph)
			{
				// These arrays are indexed by node.Index, so the indices must be below NodeCount.
				LowPoint = new int[graph.NodeCount];
				DiscoveryNumber = new int[graph.NodeCount];
				EdgeStack = new ObjectStack(graph.EdgeTally);
				base.Run(graph);
			}
			
			
			protected override void OnNodeEntered(Vertex node, int dfsNumber)
			{
				DiscoveryNumber[node.Index] = LowPoint[node.Index] = dfsNumber;
			}
			
			protected override void OnEdgeTraversed(Edge edge, Vertex node, bool treeEdge)
			{
				EdgeStack.Push(edge);
				if (!treeEdge)
				{
					Vertex opposite = edge.GetOpposite(node);
					// The low point of the opposite end is lowered to the discovery number of this
					// node, as this method is passed its arguments by the visitor.
					this.LowPoint[opposite.Index] = System.Math.Min(this.LowPoint[opposite.Index], this.DiscoveryNumber[node.Index]);
				}
			}
			
			protected override void OnRootNode(Vertex node)
			{
				this.RootHasSeenChild = false;
			}
			
			protected override void OnEdgeRetreated(Edge edge, Vertex child)
			{
				Vertex parent = edge.GetOpposite(child);
				if (this.LowPoint[child.Index] >= this.DiscoveryNumber[parent.Index])
				{
					while (EdgeStack.Peek() != (System.Object) edge)
						edgeComponentIds.SetInt(EdgeStack.Pop(), this.BlockCount);
					edgeComponentIds.SetInt(EdgeStack.Pop(), this.BlockCount);
					BlockCount++;
					// An empty stack means the block ended at the DFS root. The root is an
					// articulation point only from its second completed block on, which
					// RootHasSeenChild tracks.
					if (EdgeStack.IsEmpty())
						if (RootHasSeenChild)
							this.articulationFlags.SetBool(parent, true);
						else
							this.RootHasSeenChild = true;
					else
						this.articulationFlags.SetBool(parent, true);
				}
				// The child's low point passes up to the parent once the child has been processed.
				this.LowPoint[parent.Index] = System.Math.Min(this.LowPoint[parent.Index], this.LowPoint[child.Index]);
			}
		}
	}
}
