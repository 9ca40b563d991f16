/*
 * Splits a graph's nodes into successive independent sets. A greedy pass picks low-degree nodes
 * and drops their neighbours. The outer loop registers each found set and its incident edges with
 * a GraphMutator, and repeats until the graph reports empty. The collected sets come back in the
 * order they were found.
 */
namespace GraphAlgorithms
{
	
	using Algorithms;
	
	internal class IndependentSetPartitioner
	{
		private IndependentSetPartitioner()
		{
		}

        /// <summary>
        /// Partitions the nodes of the given graph into independent sets.
        /// Each found set is removed from the graph through a mutator
        /// that is processed once all nodes are assigned.
        /// </summary>
        /// <param name="graph">the graph object to partition</param>
        /// <returns>
        /// the independent sets in the order they were found
        /// </returns>
        public static NodeList[] PartitionIntoIndependentSets(Graph2 graph)
        {
            ObjectLinkedList sets = new ObjectLinkedList();
            GraphMutator mutator = new GraphMutator(graph);
            // The loop ends only once graph.Empty holds, so the mutator calls below must take each
            // set's nodes out of the graph, or the same set would be found again on every pass.
            while (!graph.Empty)
            {
                NodeList independentSet = IndependentSetPartitioner.ExtractIndependentSet(graph);
                sets.Add(independentSet);
                for (INodeCursor cursor = independentSet.GetNodeCursor(); cursor.IsValid; cursor.Advance())
                {
                    mutator.AddEdgeCursor(cursor.Node.EnumerateIncidentEdges());
                }
                mutator.AddVertices(independentSet);
            }
            mutator.ProcessPending();
            return (NodeList[])sets.CopyToTypedArray(new NodeList[sets.Count]);
        }


        /// <summary>
        /// Greedily collects an independent set of the given graph,
        /// preferring nodes of low degree.
        /// </summary>
        public static NodeList ExtractIndependentSet(Graph2 graph)
        {
            NodeList independentSet = new NodeList();
            // Keyed by current degree, so RemoveMin yields the node with the fewest neighbours
            // still in play.
            IntPriorityQueue queue = new IntPriorityQueue(graph);
            for (INodeCursor cursor = graph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
            {
                Vertex node = cursor.Node;
                queue.Add(node, node.Degree);
            }
            IMutableStore covered = MapFactory.NodeMapFromBools(new bool[graph.NodeCount]);
            while (!queue.Empty)
            {
                Vertex chosen = queue.RemoveMin();
                independentSet.Add(chosen);
                covered.SetBool(chosen, true);
                for (INodeCursor neighborCursor = chosen.EnumerateNeighborNodes(); neighborCursor.IsValid; neighborCursor.Advance())
                {
                    Vertex neighbor = neighborCursor.Node;
                    if (!covered.GetBoolValue(neighbor))
                    {
                        // Each uncovered neighbour is about to be dropped, so every
                        // still-uncovered node next to it loses one live neighbour and its
                        // priority falls by one; chosen is already covered and is skipped. On the
                        // path a-b-c, picking a drops b and lowers c from 1 to 0.
                        for (INodeCursor secondCursor = neighbor.EnumerateNeighborNodes(); secondCursor.IsValid; secondCursor.Advance())
                        {
                            Vertex secondNeighbor = secondCursor.Node;
                            if (!covered.GetBoolValue(secondNeighbor))
                            {
                                int priority = queue.GetPriority(secondNeighbor);
                                queue.Update(secondNeighbor, priority - 1);
                            }
                        }
                    }
                }
                // The neighbours are removed and covered only after the priority updates, so none
                // of them can be picked later and the set stays independent.
                for (INodeCursor removeCursor = chosen.EnumerateNeighborNodes(); removeCursor.IsValid; removeCursor.Advance())
                {
                    Vertex neighbor = removeCursor.Node;
                    if (!covered.GetBoolValue(neighbor))
                    {
                        queue.Remove(neighbor);
                        covered.SetBool(neighbor, true);
                    }
                }
            }
            return independentSet;
        }
	}
}
