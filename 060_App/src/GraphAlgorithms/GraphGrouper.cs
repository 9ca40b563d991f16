namespace GraphAlgorithms
{
	
	using Algorithms;
	using GraphLayout;
	
	internal class GraphGrouper
	{
		private GraphGrouper()
		{
		}

        /// <summary>
        /// Groups the nodes of the given graph with a Girvan-Newman clustering
        /// performed on a copy of the graph.
        /// </summary>
        /// <param name="graph">the graph object to analyze</param>
        /// <param name="groupIds">the map to assign the group ids to</param>
        /// <param name="weighted">passed on to the clustering</param>
        /// <param name="minGroupCount">the minimum group count required</param>
        /// <param name="maxGroupCount">the maximum group count required</param>
        /// <param name="edgeCosts">the edge costs, or <c>null</c></param>
        /// <returns>the number of emerged groups</returns>
        public static int ComputeGroups(Graph2 graph, IMutableStore groupIds, bool weighted, int minGroupCount, int maxGroupCount, ITypedAccessor edgeCosts)
		{
			// An empty graph gets no groups and skips the argument checks.
			if (graph.Empty)
				return 0;
			if (minGroupCount > maxGroupCount)
				throw new System.ArgumentException("minGroupCount (" + minGroupCount + ") must not be bigger than maxGroupCount (" + maxGroupCount + ")");
			if (minGroupCount > graph.NodeTally)
				throw new System.ArgumentException("minGroupCount (" + minGroupCount + ") must not be bigger than graph.N() (" + graph.NodeTally + ")");
			if (maxGroupCount <= 0)
				throw new System.ArgumentException("maxGroupCount (" + maxGroupCount + ") must be bigger than 0");
			GroupingGraphCopy copy = new GroupingGraphCopy(graph);
			IMutablePropertyStore copyEdgeCosts = null;
			if (edgeCosts != null)
			{
				copyEdgeCosts = copy.CreateEdgeMap();
				copy.CopyNodeValuesToCopy(copy.GetEdgeCursor(), edgeCosts, copyEdgeCosts);
			}
			IMutableStore copyGroupIds = copy.CreateNodeMap();
			
			// The existing group ids are copied into the copy first, so the clusterer starts from
			// the caller's values.
			copy.CopyNodeWeightsToCopy(copy.GetNodeCursor(), groupIds, copyGroupIds);
			GirvanNewmanClusterer clusterer = new GirvanNewmanClusterer();
			int groupCount = clusterer.ComputeGirvanNewman(copy, copyGroupIds, new double[1], minGroupCount, maxGroupCount, weighted, copyEdgeCosts);

            // The ids are written back by walking the original nodes and looking up each one's
            // copy.
            copy.CopyNodeDataFromCopy(graph.GetNodeCursor(), copyGroupIds, groupIds);
			
			return groupCount;
		}

        /// <summary>
        /// Groups the nodes of the given graph along its biconnected components,
        /// handling each connected component separately.
        /// </summary>
        /// <returns>the number of groups</returns>
		public static int AssignGroups(Graph2 graph, IMutableStore groupIds)
		{
			// Only a biconnected graph is grouped directly. Any other graph is split into
			// connected components on a copy, so hiding nodes never changes the caller's graph.
			if (GraphPredicates.IsBiconnected(graph))
				return GraphGrouper.GroupByBlocks(graph, groupIds);
			GroupingGraphCopy copy = new GroupingGraphCopy(graph);

            IMutableStore copyGroupIds = copy.CreateNodeMap();
            IMutableStore componentIds = copy.CreateNodeMap();
            int componentCount = ComponentAlgorithms.AssignComponents(copy, componentIds);
            PartitionIndex partitions = new PartitionIndex(copy, componentIds);

            partitions.HideAllNodes();
            int groupCount = 0;
            int groupOffset = 0;
            for (int i = 0; i < componentCount; i++)
            {
                System.Int32 componentId = (System.Int32)i;
                partitions.HideOtherPartitions(componentId);
                // Each component is grouped on its own, while the other components are hidden. A
                // component that has no block, such as a single node, still counts as one group.
                int componentGroupCount = GraphGrouper.GroupByBlocks(copy, copyGroupIds);
                if (componentGroupCount == 0)
                    componentGroupCount = 1;
                groupCount = groupCount + componentGroupCount;
                for (INodeCursor cursor = copy.GetNodeCursor(); cursor.IsValid; cursor.Advance())
                {
                    Vertex node = cursor.Node;
                    // The local ids are shifted by the groups already handed out, so ids stay
                    // unique across components. For example, with 3 groups in the first component
                    // the second one starts at 3.
                    copyGroupIds.SetInt(node, copyGroupIds.GetIntValue(node) + groupOffset);
                }
                groupOffset = groupCount;
            }

            partitions.RestoreAll();

            copy.CopyNodeDataFromCopy(graph.GetNodeCursor(), copyGroupIds, groupIds);

            return groupCount;
		}


        /// <summary>
        /// Labels each of the nodes in the given graph with the id of
        /// the group of biconnected components it belongs to.
        /// </summary>
        /// <param name="graph">the graph to group</param>
        /// <param name="groupIds">the map to assign the group ids to</param>
        /// <returns>the number of groups
        /// </returns>
        private static int GroupByBlocks(Graph2 graph, IMutableStore groupIds)
        {
            IMutableStore nodeBlocks = MapFactory.NodeMapFromObjects(new object[graph.NodeTally]);
            IMutableStore articulationFlags = MapFactory.NodeMapFromBools(new bool[graph.NodeTally]);
            IMutablePropertyStore edgeComponentIds = MapFactory.EdgeMapFromInts(new int[graph.EdgeTally]);
            int blockCount = ComponentAlgorithms.AssignBiconnectedComponents(graph, edgeComponentIds, articulationFlags);
            // A graph with no edges has no blocks and gets no groups.
            if (blockCount < 1)
            {
                return 0;
            }
            EdgeList2[] blocks = ComponentAlgorithms.GroupEdgesByComponent(graph, edgeComponentIds, blockCount);
            IMutablePropertyStore edgeBlocks = MapFactory.EdgeMapFromObjects(new object[graph.EdgeTally]);
            for (int i = 0; i < blocks.Length; i++)
            {
                EdgeList2 block = blocks[i];
                for (IEdgeCursor cursor = block.GetCursor2(); cursor.IsValid; cursor.Advance())
                {
                    edgeBlocks.SetObject(cursor.Edge, block);
                }
            }
            EdgeList2 largestBlock = GraphGrouper.FindLargestGroup(articulationFlags, blocks);
            // Propagation starts at the largest block, so shared articulation points go to blocks
            // in order of that traversal.
            GraphGrouper.PropagateGroupLabels(largestBlock, articulationFlags, edgeBlocks, new HashMap(), nodeBlocks);
            HashMap groupIdsByBlock = new HashMap();
            int groupCount = 0;
            for (INodeCursor nodeCursor = graph.GetNodeCursor(); nodeCursor.IsValid; nodeCursor.Advance())
            {
                object nodeBlock = nodeBlocks.GetValue(nodeCursor.Node);
                // A node without a block gets a group of its own. Nodes in the same block share
                // the id handed out on the first meeting.
                System.Nullable<int> groupId = nodeBlock == null ? (groupCount++) : (System.Nullable<int>)groupIdsByBlock.Get(nodeBlock);
                if (!groupId.HasValue)
                {
                    groupId = (groupCount++);
                    groupIdsByBlock.Put(nodeBlock, groupId);
                }
                groupIds.SetInt(nodeCursor.Node, UtilityHelpers.ConvertToInt32((System.IConvertible)(object)groupId));
            }
            return groupCount;
        }


        /// <summary>
        /// Returns the edge list with the most edges.
        /// </summary>
        /// <param name="articulationFlags">the articulation point flags</param>
        /// <param name="groups">the edge lists to choose from</param>
        internal static EdgeList2 FindLargestGroup(IMutableStore articulationFlags, EdgeList2[] groups)
        {
            EdgeList2 largest = null;
            int largestCount = -1;
            for (int i = 0; i < groups.Length; i++)
            {
                EdgeList2 group = groups[i];
                if (group.Count > largestCount)
                {
                    largest = group;
                    largestCount = group.Count;
                }
            }
            return largest;
        }
		
		/// <summary> Assigns the nodes of the given block and, through its articulation points,
		/// of all blocks reachable from it to a block.
		/// </summary>
		/// <param name="block">the edge list to start the algorithm from</param>
		/// <param name="articulationFlags">the flags marking the articulation points</param>
		/// <param name="edgeBlocks">the map from each edge to its block</param>
		/// <param name="visitedBlocks">the blocks that were already visited</param>
		/// <param name="nodeBlocks">the map to put the block of each node into
		/// </param>
		internal static void PropagateGroupLabels(EdgeList2 block, IMutableStore articulationFlags, IMutablePropertyStore edgeBlocks, HashMap visitedBlocks, IMutableStore nodeBlocks)
		{
			if (visitedBlocks.ContainsKey(block))
				return ;
			visitedBlocks.Put(block, true);
			Vertex[] endNodes = new Vertex[2];
			for (IEdgeCursor cursor = block.GetCursor2(); cursor.IsValid; cursor.Advance())
			{
				Edge edge = cursor.Edge;
				endNodes[0] = edge.Source;
				endNodes[1] = edge.Target;
				for (int i = 0; i < 2; i++)
				{
					Vertex node = endNodes[i];
					if (articulationFlags.GetBoolValue(node))
					{
						if (nodeBlocks.GetValue(node) == null)
						{
							// An articulation point joins a block only if that block has more than
							// one edge, so single-edge bridge blocks never claim it.
							if (block.Count > 1)
								nodeBlocks.SetObject(node, block);
							// Recursion walks the block tree through articulation points;
							// visitedBlocks stops a block from being processed twice.
							for (IEdgeCursor incidentCursor = node.EnumerateIncidentEdges(); incidentCursor.IsValid; incidentCursor.Advance())
							{
								EdgeList2 adjacentBlock = (EdgeList2) edgeBlocks.GetValue(incidentCursor.Edge);
								GraphGrouper.PropagateGroupLabels(adjacentBlock, articulationFlags, edgeBlocks, visitedBlocks, nodeBlocks);
							}
						}
					}
					else
						nodeBlocks.SetObject(node, block);
				}
			}
		}

        /// <summary>
		/// A copy of a graph that keeps the mapping between original and copied elements.
		/// </summary>
		private class GroupingGraphCopy:Graph2
		{
			/// <summary>
			/// Both maps hold nodes and edges together under one key space.
			/// </summary>
			internal zaldaNia.yFiles.Util.IMap OriginalToCopy;
			internal zaldaNia.yFiles.Util.IMap CopyToOriginal;

			public GroupingGraphCopy(Graph2 original):base()
			{
				CopyToOriginal = new HashMap();
				OriginalToCopy = new HashMap();
				for (INodeCursor nodeCursor = original.GetNodeCursor(); nodeCursor.IsValid; nodeCursor.Advance())
				{
					Vertex copyNode = CreateNode();
					CopyToOriginal.Put(copyNode, nodeCursor.Node);
					OriginalToCopy.Put(nodeCursor.Node, copyNode);
				}
				for (IEdgeCursor edgeCursor = original.GetEdgeCursor(); edgeCursor.IsValid; edgeCursor.Advance())
				{
					Edge originalEdge = edgeCursor.Edge;
					Edge copyEdge = CreateEdge((Vertex) OriginalToCopy.Get(originalEdge.Source), (Vertex) OriginalToCopy.Get(originalEdge.Target));
					CopyToOriginal.Put(copyEdge, originalEdge);
					OriginalToCopy.Put(originalEdge, copyEdge);
				}
			}


            #region GroupingGraphCopy Members

            internal virtual Vertex GetOriginalNode(Vertex copyNode)
			{
				return (Vertex) CopyToOriginal.Get(copyNode);
			}

			internal virtual Vertex GetCopyNode(Vertex originalNode)
			{
				return (Vertex) OriginalToCopy.Get(originalNode);
			}

			internal virtual Edge GetOriginalEdge(Edge copyEdge)
			{
				return (Edge) CopyToOriginal.Get(copyEdge);
			}

			internal virtual Edge GetCopyEdge(Edge originalEdge)
			{
				return (Edge) OriginalToCopy.Get(originalEdge);
			}
			
			internal virtual void CopyNodeWeightsToCopy(ICursor cursor, ITypedAccessor source, IBackingMap target)
			{
				while (cursor.IsValid)
				{
					System.Object item = cursor.Current;
					// The cursor runs over the copy's elements and reads each value from the
					// matching original.
					target.SetInt(item, source.GetIntValue(CopyToOriginal.Get(item)));
					cursor.Advance();
				}
			}
			
			internal virtual void CopyNodeValuesToCopy(ICursor cursor, ITypedAccessor source, IBackingMap target)
			{
				while (cursor.IsValid)
				{
					System.Object item = cursor.Current;
					target.SetDouble(item, source.GetDoubleValue(CopyToOriginal.Get(item)));
					cursor.Advance();
				}
			}
			
			internal virtual void CopyNodeDataFromCopy(ICursor cursor, ITypedAccessor source, IBackingMap target)
			{
				while (cursor.IsValid)
				{
					System.Object item = cursor.Current;
					// Here the cursor runs over original elements, which is the reverse of the two
					// methods above.
					target.SetInt(item, source.GetIntValue(OriginalToCopy.Get(item)));
					cursor.Advance();
				}
			}

            #endregion
        }
	}
}
