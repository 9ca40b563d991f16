/*
 * Computes x coordinates for nodes that are already split into layers. It builds a separate
 * constraint graph and hands it to FlowSolver. Each layer node becomes a block vertex; with
 * alignChains, a run of thin nodes with one in-edge and one out-edge shares a block. Neighbours in
 * a layer are joined by fixed separation edges with a minimum length. Each weighted layout edge
 * gets a bend vertex tied to both end blocks, with the edge's weight as cost. Coordinates are
 * integers scaled by 2520 and divided back at the end, and only each node's center x changes. Link
 * edges created for layers without out-edges are removed again.
 */
using System;
using Algorithms;
using GraphLayout;
using GraphAlgorithms;
using App.Maps;

namespace Hierarchic.Layering
{
	internal class HierarchyCompactor : LayerPlacerBase
	{
		private const int CoordinateScale = 2520;

		/// <summary>
		/// Used instead of edgeCostFactor for unmarked edges whose two ends are both chain nodes:
		/// 32000 against the default of 40.
		/// </summary>
		private int straighteningFactor = 32000;
		private int edgeCostFactor = 40;

		// Maximal drawing duration: no limit
		private long maximalDuration = long.MaxValue;

		/// <summary>
		/// When true, chain nodes can share a block and the solver is called without the fixed-edge
		/// map.
		/// </summary>
		private bool alignChains;
		public virtual int StraighteningFactor
		{
			get
			{
				return this.straighteningFactor;
			}
			set
			{
				this.straighteningFactor = value;
			}
		}

		public virtual long MaximalDuration
		{
			get
			{
				return this.maximalDuration;
			}
			set
			{
				this.maximalDuration = value;
			}
		}

		protected override void ArrangeLayers(NodeList[] layers, ITypedAccessor portConstraints)
		{
			base.ArrangeGroups(this.CurrentGraph, layers);

			// Each node's position within its own layer, indexed by node index and passed to
			// RemoveOutOfRangeEdges.
			int[] positions = new int[this.CurrentGraph.NodeTally];
			int layerIndex;
			INodeCursor cursor;
			for (layerIndex = 0; layerIndex < layers.Length; layerIndex++)
			{
				int position = 0;
				cursor = layers[layerIndex].GetNodeCursor();
				while (cursor.IsValid)
				{
					Vertex node = cursor.Node;
					positions[node.Index] = position++;
					cursor.Advance();
				}
			}
			
			EdgeList2 addedEdges = new EdgeList2();
			// One link edge per adjacent pair of layers: the out-edge of the last node in the
			// layer that has one. An empty layers array gives a length of -1 and throws here.
			Edge[] layerLinks = new Edge[layers.Length - 1];
			for (layerIndex = 0; layerIndex < layers.Length - 1; layerIndex++)
			{
				cursor = layers[layerIndex].GetNodeCursor();
				while (cursor.IsValid)
				{
					if (cursor.Node.OutDegree > 0)
					{
						layerLinks[layerIndex] = cursor.Node.FirstOutEdge;
					}
					cursor.Advance();
				}
				if (layerLinks[layerIndex] == null)
				{
					layerLinks[layerIndex] = this.CurrentGraph.CreateEdge(layers[layerIndex].GetFirstNode(), layers[layerIndex + 1].GetFirstNode());
					// A new edge joins the first nodes of both layers; it is kept in addedEdges so
					// it can be removed at the end.
					addedEdges.Add(layerLinks[layerIndex]);
				}
			}
			
			IMutablePropertyStore markedEdges = MapFactory.EdgeMapFromBools(new bool[this.CurrentGraph.EdgeTally]);
			// Edges marked here are never merged into a chain block, and later keep only half
			// their weight.
			CoordinateAssigner.RemoveOutOfRangeEdges(layers, markedEdges, this.dummyMap, positions);
			
			Graph2 constraintGraph = new Graph2();
			IMutablePropertyStore edgeCosts = constraintGraph.CreateEdgeMap();
			IMutablePropertyStore minLengths = constraintGraph.CreateEdgeMap();
			IMutablePropertyStore fixedEdges = constraintGraph.CreateEdgeMap();
			IMutableStore coordinates = constraintGraph.CreateNodeMap();
			Vertex[] edgeBlocks = new Vertex[this.CurrentGraph.EdgeTally];
			Vertex[] nodeBlocks = new Vertex[this.CurrentGraph.NodeTally];
			for (layerIndex = 0; layerIndex < layers.Length; layerIndex++)
			{
				Vertex previousBlock = null;
				Vertex previousNode = null;
				int offset = 0;
				cursor = layers[layerIndex].GetNodeCursor();
				while (cursor.IsValid)
				{
					Vertex node = cursor.Node;
					int index = node.Index;
					// With alignChains, a chain node whose predecessor and successor are also
					// chain nodes takes the predecessor's block, provided its in-edge is unmarked.
					if (this.alignChains && HierarchyCompactor.IsChainNode(this.CurrentGraph, node) && HierarchyCompactor.IsChainNode(this.CurrentGraph, node.FirstInEdge.Source) && HierarchyCompactor.IsChainNode(this.CurrentGraph, node.FirstOutEdge.Target) && !markedEdges.GetBoolValue(node.FirstInEdge))
					{
						nodeBlocks[index] = nodeBlocks[node.FirstInEdge.Source.Index];
					}
					else
					{
						nodeBlocks[index] = constraintGraph.CreateNode();
					}
					if (previousBlock != null)
					{
						Edge separation = constraintGraph.CreateEdge(previousBlock, nodeBlocks[index]);
						fixedEdges.SetBool(separation, true);
						edgeCosts.SetInt(separation, 0);
						// The minimum gap is 2520 times GetNodeCoordinate of the previous node
						// plus half of both widths; widths 10 and 20 with a value of 5 give
						// 2520*20 = 50400.
						int distance = (int)(2520.0 * (base.GetNodeCoordinate(previousNode) + (this.CurrentGraph.GetWidth(previousNode) + this.CurrentGraph.GetWidth(node)) * 0.5));
						minLengths.SetInt(separation, distance);
						// Starting coordinates are running sums of the gaps, so each layer starts
						// at 0 and already meets its separations.
						offset += distance;
					}
					coordinates.SetInt(nodeBlocks[index], offset);
					previousBlock = nodeBlocks[index];
					previousNode = node;
					cursor.Advance();
				}
			}
			if (!this.alignChains)
			{
				for (layerIndex = 0; layerIndex < layers.Length - 1; layerIndex++)
				{
					Edge link = layerLinks[layerIndex];
					double sourceX = this.CurrentGraph.GetSourcePointRel(link).X;
					double targetX = this.CurrentGraph.GetTargetPointRel(link).X;
					// Without chain alignment, the whole next layer is shifted so that the link
					// edge's ports line up. The shift is the source block coordinate minus the
					// target block coordinate, plus the scaled port x difference.
					int shift = coordinates.GetIntValue(nodeBlocks[link.Source.Index]) - coordinates.GetIntValue(nodeBlocks[link.Target.Index]) + (int)(2520.0 * (sourceX - targetX));
					INodeCursor nextLayer = layers[layerIndex + 1].GetNodeCursor();
					while (nextLayer.IsValid)
					{
						Vertex nextNode = nextLayer.Node;
						int index = nextNode.Index;
						HierarchyCompactor.Shift(nodeBlocks[index], coordinates, shift);
						nextLayer.Advance();
					}
				}
			}
			int[] weights = new int[this.CurrentGraph.EdgeTally];
			INodeCursor nodes = this.CurrentGraph.GetNodeCursor();
			while (nodes.IsValid)
			{
				// rank starts at -OutDegree/2 and counts up, so with an odd degree the middle edge
				// has rank 0; degree 3 gives ranks -1, 0 and 1.
				bool oddDegree = (nodes.Node.OutDegree & 1) == 1;
				int rank = -nodes.Node.OutDegree / 2;
				Edge outEdge = nodes.Node.FirstOutEdge;
				while (outEdge != null)
				{
					int edgeIndex = outEdge.Index;
					Vertex sourceBlock = nodeBlocks[outEdge.Source.Index];
					Vertex targetBlock = nodeBlocks[outEdge.Target.Index];
					// Edges whose ends share a block get no weight, and so no bend vertex.
					if (sourceBlock != targetBlock)
					{
						int weight = this.edgeCostFactor;
						if (!markedEdges.GetBoolValue(outEdge))
						{
							bool sourceIsChain = HierarchyCompactor.IsChainNode(this.CurrentGraph, outEdge.Source);
							bool targetIsChain = HierarchyCompactor.IsChainNode(this.CurrentGraph, outEdge.Target);
							if (sourceIsChain)
							{
								if (targetIsChain)
								{
									weight = this.straighteningFactor;
								}
							}
						}
						if (oddDegree && rank == 0)
						{
							// The middle out-edge of an odd-degree node gets an extra 4 times
							// edgeCostFactor, which is 160 with the default 40.
							weight += this.edgeCostFactor * 4;
						}
						weights[edgeIndex] = weight;
					}
					outEdge = outEdge.NextOutEdge;
					rank++;
				}
				nodes.Advance();
			}
			INodeCursor inNodes = this.CurrentGraph.GetNodeCursor();
			while (inNodes.IsValid)
			{
				bool oddInDegree = (inNodes.Node.InDegree & 1) == 1;
				if (oddInDegree)
				{
					// The same bonus goes to the middle in-edge of an odd in-degree node, if its
					// ends are in different blocks.
					int inRank = -inNodes.Node.InDegree / 2;
					Edge inEdge = inNodes.Node.FirstInEdge;
					while (inEdge != null)
					{
						Vertex fromBlock = nodeBlocks[inEdge.Source.Index];
						Vertex toBlock = nodeBlocks[inEdge.Target.Index];
						if (fromBlock != toBlock && inRank == 0)
						{
							int edgeIndex = inEdge.Index;
							weights[edgeIndex] += this.edgeCostFactor * 4;
						}
						inEdge = inEdge.NextInEdge;
						inRank++;
					}
				}
				inNodes.Advance();
			}
			IEdgeCursor edges = this.CurrentGraph.GetEdgeCursor();
			while (edges.IsValid)
			{
				Edge current = edges.Edge;
				int edgeIndex = current.Index;
				// The weight shrinks by 10% for each incident edge beyond one at each end, capped
				// at 80%; out-degree 3 plus in-degree 2 gives a factor of about 0.7, and the cast
				// truncates toward zero.
				weights[edgeIndex] = (int)((double)weights[edgeIndex] * (1.0 - 0.1 * (double)Math.Min(8, current.Source.OutDegree + current.Target.InDegree - 2)));
				if (markedEdges.GetBoolValue(current))
				{
					// Marked edges keep half their weight; a weight truncated to 0 gets no bend
					// vertex below.
					weights[edgeIndex] = (int)((double)weights[edgeIndex] * 0.5);
				}
				edges.Advance();
			}
			INodeCursor sources = this.CurrentGraph.GetNodeCursor();
			while (sources.IsValid)
			{
				Edge edge = sources.Node.FirstOutEdge;
				while (edge != null)
				{
					int edgeIndex = edge.Index;
					int weight = weights[edgeIndex];
					if (weight > 0)
					{
						Vertex sourceBlock = nodeBlocks[edge.Source.Index];
						Vertex targetBlock = nodeBlocks[edge.Target.Index];
						// Both bend edges cost the weight. The end with the larger scaled port x
						// gets a minimum length of 0, and the other gets the rounded difference.
						Vertex bendBlock = constraintGraph.CreateNode();
						edgeBlocks[edgeIndex] = bendBlock;
						Edge toSource = constraintGraph.CreateEdge(bendBlock, sourceBlock);
						Edge toTarget = constraintGraph.CreateEdge(bendBlock, targetBlock);
						edgeCosts.SetInt(toSource, weight);
						edgeCosts.SetInt(toTarget, weight);
						double sourceX = 2520.0 * this.CurrentGraph.GetSourcePointRel(edge).X;
						double targetX = 2520.0 * this.CurrentGraph.GetTargetPointRel(edge).X;
						if (sourceX > targetX)
						{
							int difference = (int)UtilityHelpers.RoundToEven(sourceX - targetX);
							minLengths.SetInt(toSource, 0);
							minLengths.SetInt(toTarget, difference);
							// The bend starts at the lower of the two bounds; source 100, target
							// 90 and a difference of 20 give min(100, 70) = 70.
							coordinates.SetInt(bendBlock, Math.Min(coordinates.GetIntValue(sourceBlock), coordinates.GetIntValue(targetBlock) - difference));
						}
						else
						{
							int difference = (int)UtilityHelpers.RoundToEven(targetX - sourceX);
							minLengths.SetInt(toSource, difference);
							minLengths.SetInt(toTarget, 0);
							coordinates.SetInt(bendBlock, Math.Min(coordinates.GetIntValue(sourceBlock) - difference, coordinates.GetIntValue(targetBlock)));
						}
						// Exactly one bend edge is fixed: the source side if it already sits at
						// its minimum length, otherwise the target side.
						if (coordinates.GetIntValue(sourceBlock) - coordinates.GetIntValue(bendBlock) == minLengths.GetIntValue(toSource))
						{
							fixedEdges.SetBool(toSource, true);
						}
						else
						{
							fixedEdges.SetBool(toTarget, true);
						}
					}
					edge = edge.NextOutEdge;
				}
				sources.Advance();
			}
			weights = null;
			// Without chain alignment, both bend edges of each layer link are fixed as well.
			if (!this.alignChains)
			{
				for (layerIndex = 0; layerIndex < layers.Length - 1; layerIndex++)
				{
					Edge link = layerLinks[layerIndex];
					IEdgeCursor linkEdges = edgeBlocks[link.Index].EnumerateInEdgeList();
					while (linkEdges.IsValid)
					{
						fixedEdges.SetBool(linkEdges.Edge, true);
						linkEdges.Advance();
					}
				}
			}
			// alignChains uses ComputeMaxFlowWithLimit without fixed edges; otherwise
			// ComputeFlowWithLimit gets the fixed-edge map.
			if (this.alignChains)
			{
				FlowSolver.ComputeMaxFlowWithLimit(constraintGraph, coordinates, edgeCosts, minLengths, this.maximalDuration);
			}
			else
			{
				FlowSolver.ComputeFlowWithLimit(constraintGraph, coordinates, edgeCosts, minLengths, fixedEdges, null, true, this.maximalDuration);
			}
			INodeCursor placement = this.CurrentGraph.GetNodeCursor();
			while (placement.IsValid)
			{
				Vertex placed = placement.Node;
				// The block coordinate divided by 2520 becomes the center x, and center y is kept.
				this.CurrentGraph.SetCenter(placed, (double)coordinates.GetIntValue(nodeBlocks[placed.Index]) / 2520.0, this.CurrentGraph.GetCenterY(placed));
				placement.Advance();
			}
			// The link edges created above are removed so they do not remain in the layout graph.
			IEdgeCursor added = addedEdges.GetCursor2();
			while (added.IsValid)
			{
				this.CurrentGraph.RemoveEdge(added.Edge);
				added.Advance();
			}
		}

		protected virtual int ComputeCost(Graph2 graph, IMutableStore coordinates, IMutablePropertyStore costs, IMutablePropertyStore lengths)
		{
			int total = 0;
			IEdgeCursor edges = graph.GetEdgeCursor();
			while (edges.IsValid)
			{
				Edge edge = edges.Edge;
				// Adds (target coordinate minus source coordinate minus length) times cost for
				// each edge; coordinates 0 and 30 with length 10 and cost 2 add 40.
				total += (coordinates.GetIntValue(edge.Target) - coordinates.GetIntValue(edge.Source) - lengths.GetIntValue(edge)) * costs.GetIntValue(edge);
				edges.Advance();
			}
			return total;
		}

		private static void Shift(Vertex block, IMutableStore coordinates, int amount)
		{
			coordinates.SetInt(block, coordinates.GetIntValue(block) + amount);
		}

		protected static bool IsChainNode(LayoutGraph graph, Vertex node)
		{
			// A chain node has exactly one in-edge, one out-edge and a width of at most 1; the
			// negated comparison also counts a NaN width.
			return !(graph.GetWidth(node) > 1.0) && node.InDegree == 1 && node.OutDegree == 1;
		}
	}
}
