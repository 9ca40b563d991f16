/*
 * Computes, for each node in a layered graph, a minimum horizontal distance to the node that
 * follows it in its layer, and returns those values through GetMinimumDistance. Initialize
 * allocates the per-node map and fills it through ComputeDistances, and Dispose drops it, so
 * distance queries work only between those two calls. ComputeDistances first links each edge
 * inside a chain of bend nodes to the edge at the chain's end on a non-bend node. It then compares
 * neighbouring nodes in each layer whose chains start or end at the same node, and stores the gap
 * between their port points.
 */
using System;
using Algorithms;
using App.Grid.Layout;
using App.Maps;
using GraphAlgorithms;

namespace GraphLayout
{
	internal class EdgeWeightAssigner : IRouteCostModel
	{
		internal double weightValue;

		/// <summary>
		/// Per-node distance map; null before Initialize and again after Dispose.
		/// </summary>
		private IMutableStore distances;

		public EdgeWeightAssigner()
		{
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void SetWeight(double weight)
		{
			this.weightValue = weight;
		}

		public virtual void Initialize(LayoutGraph graph, ILayerCollection layers, App.Grid.Layout.INodeLookup lookup)
		{
			// One double per node; ComputeDistances fills it before any query can read it.
			this.distances = MapFactory.NodeMapFromDoubles(new double[graph.NodeCount]);
			this.ComputeDistances(graph, layers, lookup, this.distances);
		}

		public virtual void Dispose(LayoutGraph graph, ILayerCollection layers, App.Grid.Layout.INodeLookup lookup)
		{
			this.distances = null;
		}

		private void ComputeDistances(LayoutGraph graph, ILayerCollection layers, App.Grid.Layout.INodeLookup lookup, IMutableStore distanceMap)
		{
			// Both arrays are indexed by edge index and each slot starts as the edge itself, so an
			// edge that is not inside a bend chain resolves to itself.
			Edge[] firstChainEdges = new Edge[graph.EdgeCount];
			Edge[] lastChainEdges = new Edge[graph.EdgeCount];
			IEdgeCursor edgeCursor = graph.GetEdgeCursor();
			while (edgeCursor.IsValid)
			{
				firstChainEdges[edgeCursor.Edge.Index] = edgeCursor.Edge;
				lastChainEdges[edgeCursor.Edge.Index] = edgeCursor.Edge;
				edgeCursor.Advance();
			}
			for (int i = 0; i < layers.GetLayerCount(); i++)
			{
				ChainLink cell = layers.GetLayer(i).List.FirstCell;
				while (cell != null)
				{
					Vertex node = (Vertex)cell.Info;
					// Every node in a layer starts at -1, and that is what GetMinimumDistance
					// returns when no shared chain end was found for it.
					distanceMap.SetDouble(node, -1.0);
					INodeDescriptor descriptor = lookup.GetNodeInfo(node);
					if (descriptor.Type != NodeKind.Bend)
					{
						// Walks back from each in-edge through bend nodes; every edge upstream of
						// the in-edge is mapped to it in lastChainEdges, so the edge leaving the
						// chain's start resolves to the edge that finally enters this non-bend
						// node.
						for (Edge inEdge = node.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge)
						{
							Edge chainEdge = inEdge;
							for (Vertex source = chainEdge.Source; lookup.GetNodeInfo(source).Type == NodeKind.Bend; source = chainEdge.Source)
							{
								chainEdge = source.FirstInEdge;
								lastChainEdges[chainEdge.Index] = inEdge;
							}
						}
						// The mirror walk forwards through bend nodes maps every downstream edge
						// of the chain to the out-edge that leaves this node, in firstChainEdges.
						for (Edge outEdge = node.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge)
						{
							Edge chainEdge = outEdge;
							for (Vertex target = chainEdge.Target; lookup.GetNodeInfo(target).Type == NodeKind.Bend; target = chainEdge.Target)
							{
								chainEdge = target.FirstOutEdge;
								firstChainEdges[chainEdge.Index] = outEdge;
							}
						}
					}
					cell = cell.GetPrevious();
				}
			}
			for (int j = 0; j < layers.GetLayerCount(); j++)
			{
				ChainLink cell = layers.GetLayer(j).List.FirstCell;
				if (cell != null)
				{
					Vertex previousNode = (Vertex)cell.Info;
					INodeDescriptor previousInfo = lookup.GetNodeInfo(previousNode);
					cell = cell.GetPrevious();
					while (cell != null)
					{
						Vertex currentNode = (Vertex)cell.Info;
						INodeDescriptor currentInfo = lookup.GetNodeInfo(currentNode);
						// Only pairs whose kinds both pass AreChainNodes are compared; any other
						// pair keeps the -1 from the first pass.
						if (this.AreChainNodes(currentInfo, previousInfo))
						{
							bool distanceSet = false;
							// With exactly one in-edge each, firstChainEdges leads back past any
							// bends to the first edge of each chain; if both chains leave the same
							// node, the gap between their source ports is stored, e.g. relative X
							// offsets 10 and 25 give 15.
							if (currentNode.InDegree == 1 && previousNode.InDegree == 1)
							{
								Edge previousIn = previousNode.FirstInEdge;
								Edge currentIn = currentNode.FirstInEdge;
								previousIn = firstChainEdges[previousIn.Index];
								currentIn = firstChainEdges[currentIn.Index];
								if (previousIn.Source == currentIn.Source)
								{
									double sourceGap = System.Math.Abs(graph.GetSourcePointRel(previousIn).X - graph.GetSourcePointRel(currentIn).X);
									distanceMap.SetDouble(previousNode, sourceGap);
									distanceSet = true;
								}
							}
							// The same test on the target side uses lastChainEdges to reach the
							// edge that enters the final non-bend node of each chain.
							if (currentNode.OutDegree == 1 && previousNode.OutDegree == 1)
							{
								Edge previousOut = previousNode.FirstOutEdge;
								Edge currentOut = currentNode.FirstOutEdge;
								previousOut = lastChainEdges[previousOut.Index];
								currentOut = lastChainEdges[currentOut.Index];
								if (previousOut.Target == currentOut.Target)
								{
									double targetGap = System.Math.Abs(graph.GetTargetPointRel(previousOut).X - graph.GetTargetPointRel(currentOut).X);
									if (distanceSet)
									{
										double existing = distanceMap.GetDoubleValue(previousNode);
										targetGap = System.Math.Max(targetGap, existing);
										if (targetGap < existing)
										{
											distanceMap.SetDouble(previousNode, targetGap);
										}
									}
									else
									{
										// Only the target ends matched, so the target port gap
										// becomes the node's distance.
										distanceMap.SetDouble(previousNode, targetGap);
									}
								}
							}
						}
						// The current node becomes the first member of the next pair, so each
						// value describes a node's gap to the node after it.
						previousNode = currentNode;
						previousInfo = currentInfo;
						cell = cell.GetPrevious();
					}
				}
			}
		}

		/// <summary>
		/// True only when both Type values, read as sbyte, lie in the same fixed set of five codes;
		/// the first descriptor is checked first, and a miss there returns false at once.
		/// </summary>
		private bool AreChainNodes(INodeDescriptor first, INodeDescriptor second)
		{
			switch ((sbyte)first.Type)
			{
				case 1:
				case 2:
				case 3:
				case 8:
				case 9:
				break;
				default:
				return false;
			}
			switch ((sbyte)second.Type)
			{
				case 1:
				case 2:
				case 3:
				case 8:
				case 9:
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the value stored for first; second is used only in the null check, and 0 comes
		/// back when either node is null.
		/// </summary>
		public virtual double GetMinimumDistance(LayoutGraph graph, ILayerList layer, App.Grid.Layout.INodeLookup lookup, Vertex first, Vertex second)
		{
			if (first != null && second != null)
			{
				return this.distances.GetDoubleValue(first);
			}
			return 0.0;
		}
	}
}
