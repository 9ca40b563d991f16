using Algorithms;
using Collections;
using GraphAlgorithms;

namespace GraphLayout
{
	/// <summary>
	/// Divides a graph into clusters by repeatedly removing the edge with the highest betweenness
	/// and keeps the division with the best modularity within the requested number of clusters.
	/// </summary>
	internal class GirvanNewmanClusterer
	{
		/// <summary>
		/// Adds the edges that are no longer in the graph back to it.
		/// </summary>
		private void RestoreEdges(Graph2 graph, Edge[] edges)
		{
			for (int i = edges.Length - 1; i >= 0; i--)
			{
				// Only edges removed during clustering are put back; edges still present are
				// skipped so none is added twice.
				if (!graph.Contains(edges[i])) graph.AddEdgeSilently(edges[i]);
			}
		}

		private void ApplyClusterIds(Graph2 graph, IMutableStore from, IMutableStore to)
		{
			for (INodeCursor cursor = graph.GetNodeCursor(); cursor.IsValid; cursor.Advance()) to.SetInt(cursor.Node, from.GetIntValue(cursor.Node));
		}

		private void StoreClusterIds(Graph2 graph, IMutableStore from, IMutableStore to)
		{
			for (INodeCursor cursor = graph.GetNodeCursor(); cursor.IsValid; cursor.Advance()) to.SetInt(cursor.Node, from.GetIntValue(cursor.Node));
		}

		/// <summary>
		/// Collects the outgoing edges of the specified nodes.
		/// </summary>
		private static ObjectList CollectOutEdges(IObjectList nodes)
		{
			ObjectList edges = new ObjectList();
			IListIterator iterator = nodes.GetListIterator();
			while (iterator.HasNext)
			{
				Vertex node = (Vertex)iterator.Next();
				for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge) edges.Add(edge);
			}
			return edges;
		}

		private void ResetEdgeValues(IObjectList edges, IMutablePropertyStore values)
		{
			IObjectIterator iterator = edges.GetListIterator();
			while (iterator.HasNext) values.SetDouble((Edge)iterator.Next(), 0d);
		}

		private ObjectList CopyList(ObjectList list)
		{
			ObjectList copy = new ObjectList();
			IListIterator iterator = list.GetListIterator();
			while (iterator.HasNext) copy.Add(iterator.Next());
			return copy;
		}

		/// <summary>
		/// Creates one list of nodes for each cluster.
		/// </summary>
		private IObjectList GroupNodesByCluster(Graph2 graph, IMutableStore clusterMap, int clusterCount)
		{
			IObjectList clusters = new ObjectList();
			for (int i = 0; i < clusterCount; i++) clusters.Add(new ObjectList());
			// With one cluster every node goes to list 0 without reading the map.
			if (clusterCount == 1)
			{
				for (INodeCursor cursor = graph.GetNodeCursor(); cursor.IsValid; cursor.Advance()) ((ObjectList)clusters.GetElementAt(0)).Add(cursor.Node);
				return clusters;
			}
			for (INodeCursor cursor = graph.GetNodeCursor(); cursor.IsValid; cursor.Advance()) ((ObjectList)clusters.GetElementAt(clusterMap.GetIntValue(cursor.Node))).Add(cursor.Node);
			return clusters;
		}

		/// <summary>
		/// Calculates the modularity of the specified division of the edges into clusters.
		/// </summary>
		private double ComputeModularity(Edge[] edges, IMutableStore clusterMap, int clusterCount, bool directed)
		{
			double[][] linkCounts = (double[][])UtilityHelpers.CreateJaggedArray(typeof(double), clusterCount, clusterCount);
			int edgeCount = edges.Length;
			if (directed)
			{
				for (int i = edgeCount - 1; i >= 0; i--)
				{
					int sourceCluster = clusterMap.GetIntValue(edges[i].Source);
					int targetCluster = clusterMap.GetIntValue(edges[i].Target);
					// Entry [a][b] counts edges from cluster a to cluster b.
					linkCounts[sourceCluster][targetCluster] = linkCounts[sourceCluster][targetCluster] + 1d;
				}
			}
			else
			{
				for (int i = edgeCount - 1; i >= 0; i--)
				{
					int sourceCluster = clusterMap.GetIntValue(edges[i].Source);
					int targetCluster = clusterMap.GetIntValue(edges[i].Target);
					linkCounts[sourceCluster][targetCluster] = linkCounts[sourceCluster][targetCluster] + 1d;
					linkCounts[targetCluster][sourceCluster] = linkCounts[targetCluster][sourceCluster] + 1d;
				}
				// In undirected mode an edge inside a cluster was counted twice on the diagonal,
				// so it is halved.
				for (int i = clusterCount - 1; i >= 0; i--) linkCounts[i][i] = linkCounts[i][i] / 2d;
			}
			double inner = 0d;
			double expected = 0d;
			for (int i = clusterCount - 1; i >= 0; i--)
			{
				inner += linkCounts[i][i];
				double rowSum = 0d;
				double columnSum = 0d;
				for (int j = clusterCount - 1; j >= 0; j--)
				{
					rowSum += linkCounts[i][j];
					columnSum += linkCounts[j][i];
				}
				expected += rowSum * columnSum;
			}
			inner /= edgeCount;
			// Modularity is inner share minus expected share. Example: 10 edges, 6 inside
			// clusters, row·column sums 40 give 0.6 - 0.4 = 0.2.
			expected /= (double)edgeCount * edgeCount;
			return inner - expected;
		}

		/// <summary>
		/// Moves the nodes of the cluster that are no longer reachable from its first node into a new cluster.
		/// </summary>
		/// <returns>The new number of clusters.</returns>
		private int SplitCluster(Graph2 graph, IObjectList clusterNodes, IMutableStore clusterMap, IObjectList clusters, int clusterCount, bool directed)
		{
			bool[] reached = new bool[graph.NodeTally];
			// Reachability ignores direction, so a cluster splits only when it falls apart into
			// unconnected pieces.
			ComponentAlgorithms.MarkReachableNodes(graph, (Vertex)clusterNodes.GetElementAt(0), false, reached);
			bool disconnected = false;
			IListIterator iterator = clusterNodes.GetListIterator();
			while (iterator.HasNext)
			{
				if (!reached[((Vertex)iterator.Next()).Index])
				{
					disconnected = true;
					break;
				}
			}
			// When every node is still reached, nothing moves and the count stays.
			if (!disconnected) return clusterCount;
			IObjectList newCluster = new ObjectList();
			IObjectList oldCluster = (ObjectList)clusters.GetElementAt(clusterMap.GetIntValue((Vertex)clusterNodes.GetElementAt(0)));
			IListIterator nodeIterator = clusterNodes.GetListIterator();
			while (nodeIterator.HasNext)
			{
				Vertex node = (Vertex)nodeIterator.Next();
				if (!reached[node.Index])
				{
					// Unreached nodes form one new cluster with the next free index, even if they
					// lie in several pieces.
					clusterMap.SetInt(node, clusterCount);
					newCluster.Add(node);
					int position = oldCluster.IndexOf(node);
					if (position >= 0) oldCluster.Remove(position);
				}
			}
			clusters.Add(newCluster);
			return clusterCount + 1;
		}

		/// <summary>
		/// Finds the edge with the highest value.
		/// </summary>
		private EdgeScore FindMaxEdge(IObjectList edges, IMutablePropertyStore values)
		{
			double max = double.MinValue;
			EdgeScore best = new EdgeScore();
			best.Score = -1d;
			IListIterator iterator = edges.GetListIterator();
			while (iterator.HasNext)
			{
				Edge edge = (Edge)iterator.Next();
				if (values.GetDoubleValue(edge) > max)
				{
					max = values.GetDoubleValue(edge);
					best.Score = values.GetDoubleValue(edge);
					best.Edge = edge;
				}
			}
			return best;
		}

		/// <summary>
		/// Updates the highest edge values of the cluster that changed last and returns the edge
		/// with the highest value of all clusters.
		/// </summary>
		private Edge SelectEdgeToRemove(IObjectList maxScores, IObjectList edges, IMutablePropertyStore values, IMutableStore clusterMap, bool split, int cluster)
		{
			Edge result = null;
			if (cluster != -1)
			{
				if (!split)
				{
					// Without a split only the changed cluster's best edge is looked for, in its
					// freshly computed edges.
					double max = double.MinValue;
					EdgeScore score = new EdgeScore();
					score.Score = -1d;
					IListIterator iterator = edges.GetListIterator();
					while (iterator.HasNext)
					{
						Edge edge = (Edge)iterator.Next();
						if (values.GetDoubleValue(edge) > max)
						{
							max = values.GetDoubleValue(edge);
							score.Score = max;
							score.Edge = edge;
						}
					}
					maxScores.SetAt(cluster, score);
				}
				else
				{
					double oldClusterMax = double.MinValue;
					double newClusterMax = double.MinValue;
					EdgeScore oldClusterScore = new EdgeScore();
					EdgeScore newClusterScore = new EdgeScore();
					oldClusterScore.Score = -1d;
					newClusterScore.Score = -1d;
					IListIterator iterator = edges.GetListIterator();
					while (iterator.HasNext)
					{
						Edge edge = (Edge)iterator.Next();
						// After a split the freshly computed edges are sorted by source cluster
						// into the old and the new cluster's best edge; the new one is appended at
						// the index that matches its cluster id.
						if (clusterMap.GetIntValue(edge.Source) == cluster)
						{
							if (values.GetDoubleValue(edge) > oldClusterMax)
							{
								oldClusterMax = values.GetDoubleValue(edge);
								oldClusterScore.Edge = edge;
								oldClusterScore.Score = oldClusterMax;
							}
						}
						else if (values.GetDoubleValue(edge) > newClusterMax)
						{
							newClusterMax = values.GetDoubleValue(edge);
							newClusterScore.Edge = edge;
							newClusterScore.Score = newClusterMax;
						}
					}
					maxScores.SetAt(cluster, oldClusterScore);
					maxScores.Add(newClusterScore);
				}
			}
			// The edge with the highest centrality of all clusters is picked, so only the changed
			// cluster needs recomputing each round.
			double best = double.MinValue;
			IListIterator scoreIterator = maxScores.GetListIterator();
			while (scoreIterator.HasNext)
			{
				EdgeScore score = (EdgeScore)scoreIterator.Next();
				if (score.Score > best)
				{
					best = score.Score;
					result = score.Edge;
				}
			}
			return result;
		}

		/// <summary>
		/// Divides the graph into clusters and stores the cluster of each node in the map.
		/// </summary>
		/// <param name="graph">The graph to divide; its edges are restored afterwards.</param>
		/// <param name="clusterMap">The map the cluster index of each node is stored in.</param>
		/// <param name="edgeWeights">Not used.</param>
		/// <param name="minClusters">The minimum number of clusters.</param>
		/// <param name="maxClusters">The maximum number of clusters.</param>
		/// <param name="directed">Indicates whether to consider edge direction or not.</param>
		/// <param name="edgeCosts">The optional cost of each edge; <see langword="null"/> if the graph is unweighted.</param>
		/// <returns>The number of clusters of the best division.</returns>
		protected internal virtual int ComputeGirvanNewman(Graph2 graph, IMutableStore clusterMap, double[] edgeWeights, int minClusters, int maxClusters, bool directed, ITypedAccessor edgeCosts)
		{
			// Without edges the connected components are the only division.
			if (graph.EdgeTally == 0) return ComponentAlgorithms.AssignComponents(graph, clusterMap);
			Edge[] edges = graph.GetEdgeArray();
			int clusterCount = ComponentAlgorithms.AssignComponents(graph, clusterMap);
			int newClusterCount;
			IObjectList clusters = GroupNodesByCluster(graph, clusterMap, clusterCount);
			IObjectList maxScores = new ObjectList();
			// double.MinValue makes the first split in range always win when the start division is
			// not a candidate.
			double bestModularity = double.MinValue;
			IMutableStore bestClusterMap = MapFactory.NodeMapFromInts(new int[graph.NodeTally]);
			int bestClusterCount = 0;
			// The start division is a candidate only when it reaches the minimum; it is not
			// checked against the maximum.
			if (clusterCount >= minClusters)
			{
				bestModularity = ComputeModularity(edges, clusterMap, clusterCount, directed);
				StoreClusterIds(graph, clusterMap, bestClusterMap);
				bestClusterCount = clusterCount;
			}
			IMutablePropertyStore centrality = graph.CreateEdgeMap();
			IObjectList clusterEdges = null;
			int changedCluster = -1;
			bool split = false;
			IListIterator clusterIterator = clusters.GetListIterator();
			while (clusterIterator.HasNext)
			{
				ObjectList nodes = (ObjectList)clusterIterator.Next();
				clusterEdges = CollectOutEdges(nodes);
				if (edgeCosts == null) BrandesCentrality.ComputeBetweenness(graph, nodes, clusterEdges, centrality, directed); else BrandesCentrality.ComputeWeightedBetweenness(graph, nodes, clusterEdges, centrality, directed, edgeCosts);
				maxScores.Add(FindMaxEdge(clusterEdges, centrality));
			}
			do
			{
				Edge removedEdge = SelectEdgeToRemove(maxScores, clusterEdges, centrality, clusterMap, split, changedCluster);
				graph.RemoveEdgeSilently(removedEdge);
				// The changed cluster is read from the removed edge's source, which is still in
				// the cluster the edge belonged to.
				changedCluster = clusterMap.GetIntValue(removedEdge.Source);
				// A copy is passed on because SplitCluster removes moved nodes from the stored
				// list.
				ObjectList cluster = CopyList((ObjectList)clusters.GetElementAt(changedCluster));
				newClusterCount = SplitCluster(graph, cluster, clusterMap, clusters, clusterCount, directed);
				if (newClusterCount <= clusterCount)
				{
					split = false;
				}
				else
				{
					split = true;
					// Modularity is checked only when the count lies in the requested range, over
					// all original edges, removed ones included.
					if (newClusterCount >= minClusters && newClusterCount <= maxClusters)
					{
						double modularity = ComputeModularity(edges, clusterMap, newClusterCount, directed);
						if (modularity > bestModularity)
						{
							bestModularity = modularity;
							bestClusterCount = newClusterCount;
							StoreClusterIds(graph, clusterMap, bestClusterMap);
						}
					}
					clusterCount = newClusterCount;
				}
				clusterEdges = CollectOutEdges(cluster);
				// Values of the cluster's remaining edges are cleared before recomputing, as the
				// centrality routines add to the map.
				ResetEdgeValues(clusterEdges, centrality);
				if (edgeCosts == null) BrandesCentrality.ComputeBetweenness(graph, cluster, clusterEdges, centrality, directed); else BrandesCentrality.ComputeWeightedBetweenness(graph, cluster, clusterEdges, centrality, directed, edgeCosts);
			}
			while (newClusterCount < maxClusters && graph.EdgeTally != 0);
			// All removed edges are put back before the best division is copied to the caller's
			// map.
			RestoreEdges(graph, edges);
			ApplyClusterIds(graph, bestClusterMap, clusterMap);
			graph.RegisterEdgeMap(centrality);
			return bestClusterCount;
		}

		/// <summary>
		/// An edge together with its value.
		/// </summary>
		private class EdgeScore
		{
			internal double Score;
			internal Edge Edge;
		}
	}
}
