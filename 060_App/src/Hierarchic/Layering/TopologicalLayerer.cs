/*
 * Layers each connected component by longest path from its sources, passes the layers to
 * EdgeReversal.RemoveBackwardEdges, and appends the edges it returns to the caller's list.
 * RankingPolicy then chooses a refinement. Value 1 moves nodes down toward their successors. Value
 * 2 does the same and then re-solves the layering with FlowSolver using unit edge weights. Any
 * other value keeps the longest-path result. The returned count is the largest over all
 * components.
 */
using System;
using GraphLayout;
using GraphAlgorithms;
using App.Maps;
using App.Grid.Layout;
using Algorithms;

namespace Hierarchic.Layering
{
	internal class TopologicalLayerer : IDistanceCalculator, IRouter
	{
		/// <summary>
		/// Stored as an sbyte and cast to and from PlacementPriority; Measure compares it with 1
		/// and 2.
		/// </summary>
		internal sbyte RankingPolicyValue;

		public virtual PlacementPriority RankingPolicy
		{
			get
			{
				return (PlacementPriority)this.RankingPolicyValue;
			}
			set
			{
				this.RankingPolicyValue = (sbyte)value;
			}
		}

		public virtual int Measure(LayoutGraph graph, IMutableStore layers, EdgeList2 reversedEdges)
		{
			Logger.TraceLine(this, "Topological layering ...");
			// An empty graph returns 0 before any component map is created.
			if (graph.Empty)
			{
				return 0;
			}
			IMutableStore components = graph.CreateNodeMap();
			int componentCount = ComponentAlgorithms.AssignComponents(graph, components);
			PartitionIndex partitions = new PartitionIndex(graph, components);
			int maxLayers = 0;
			for (int i = 0; i < componentCount; i++)
			{
				partitions.HideOtherPartitions(i);
				int layerCount = this.AssignLongestPathLayers(graph, layers);
				Logger.TraceLine(this, "Reverse edges ...");
				this.ReverseEdges(graph, layers, reversedEdges);
				switch (this.RankingPolicyValue)
				{
				case 1:
					Logger.TraceLine(this, "Downshift nodes ...");
					this.DownshiftNodes(graph, layers, layerCount);
					break;
				case 2:
					Logger.TraceLine(this, "doGanserStuff");
					this.DownshiftNodes(graph, layers, layerCount);
					// Policy 2 replaces the layer count with the solver's return value.
					layerCount = this.ApplyMinCostLayering(graph, layers);
					break;
				}
				maxLayers = Math.Max(maxLayers, layerCount);
			}
			partitions.RestoreAll();
			graph.RegisterNodeMap(components);
			return maxLayers;
		}

		internal virtual int AssignLongestPathLayers(Graph2 graph, IMutableStore layers)
		{
			NodeList order = GraphSorting.TopologicalSortDfs(graph);
			order.Reverse();
			int maxLayer = 0;
			INodeCursor cursor = order.GetNodeCursor();
			while (cursor.IsValid)
			{
				// A predecessor not yet visited reads -1, which adds nothing to the maximum.
				layers.SetInt(cursor.Node, -1);
				cursor.Advance();
			}
			INodeCursor ordered = order.GetNodeCursor();
			while (ordered.IsValid)
			{
				Vertex node = ordered.Node;
				int highest = -1;
				INodeCursor predecessors = node.EnumerateInSourceNodes();
				while (predecessors.IsValid)
				{
					highest = Math.Max(highest, layers.GetIntValue(predecessors.Node));
					predecessors.Advance();
				}
				// A node goes one layer above its highest predecessor: predecessors in layers 0
				// and 2 put it in layer 3, and a node with no predecessors goes to 0.
				layers.SetInt(node, highest + 1);
				maxLayer = Math.Max(maxLayer, highest + 1);
				ordered.Advance();
			}
			// The count is the highest layer plus one, so a single node gives 1.
			return maxLayer + 1;
		}

		private void ReverseEdges(Graph2 graph, IMutableStore layers, EdgeList2 reversedEdges)
		{
			reversedEdges.AppendList(EdgeReversal.RemoveBackwardEdges(graph, layers));
		}

		private void DownshiftNodes(Graph2 graph, IMutableStore layers, int layerCount)
		{
			// The bucket index is the node's layer, so every layer must lie in 0..layerCount.
			ObjectLinkedList[] buckets = new ObjectLinkedList[layerCount + 1];
			for (int i = 0; i <= layerCount; i++)
			{
				buckets[i] = new ObjectLinkedList();
			}
			INodeCursor cursor = graph.GetNodeCursor();
			while (cursor.IsValid)
			{
				buckets[layers.GetIntValue(cursor.Node)].AddLast(cursor.Node);
				cursor.Advance();
			}
			// Buckets are taken from the highest index down. A node moves to one above its lowest
			// successor only if that leaves a gap and it has at least as many out-edges as
			// in-edges. For example, a node in layer 1 with successors in layers 4 and 5 moves to
			// layer 3.
			for (int i = layerCount - 1; i >= 0; i--)
			{
				ObjectLinkedList bucket = buckets[i];
				GraphAlgorithms.ICursor items = bucket.GetCursor();
				while (items.IsValid)
				{
					Vertex node = (Vertex)items.Current;
					if (node.OutDegree != 0)
					{
						int lowest = layerCount;
						INodeCursor successors = node.EnumerateOutTargetNodes();
						while (successors.IsValid)
						{
							lowest = Math.Min(lowest, layers.GetIntValue(successors.Node));
							successors.Advance();
						}
						if (lowest > layers.GetIntValue(node) + 1 && node.OutDegree >= node.InDegree)
						{
							layers.SetInt(node, lowest - 1);
						}
					}
					items.Advance();
				}
			}
		}

		private int ApplyMinCostLayering(Graph2 graph, IMutableStore layers)
		{
			// Layers are copied into an array indexed by node index for the array-based solver,
			// and copied back afterwards.
			int[] nodeLayers = new int[graph.NodeTally];
			INodeCursor cursor = graph.GetNodeCursor();
			while (cursor.IsValid)
			{
				Vertex node = cursor.Node;
				nodeLayers[node.Index] = layers.GetIntValue(node);
				cursor.Advance();
			}
			int[] edgeWeights = new int[graph.EdgeTally];
			// Every edge weighs 1.
			ArraySorter.Fill(edgeWeights, 1);
			int result = FlowSolver.ComputeMinCostFlowByArrays(graph, nodeLayers, edgeWeights);
			INodeCursor updated = graph.GetNodeCursor();
			while (updated.IsValid)
			{
				Vertex updatedNode = updated.Node;
				layers.SetInt(updatedNode, nodeLayers[updatedNode.Index]);
				updated.Advance();
			}
			return result;
		}

		public virtual void Layer2(LayoutGraph graph, ILayerCollection layerCollection, App.Grid.Layout.INodeLookup lookup)
		{
			new LegacyLayerer(this).Layer2(graph, layerCollection, lookup);
		}
	}
}
