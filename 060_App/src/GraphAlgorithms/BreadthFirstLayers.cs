/*
 * Splits a graph into breadth-first layers from a set of start nodes. Layer 0 holds the start
 * nodes, and layer k holds the nodes first reached in k steps. All overloads funnel into the
 * Orientation variant, which defaults to undirected with no layer limit. Besides returning the
 * layers, it writes each node's layer index into layerMap and leaves -1 on nodes never reached.
 */
using System;
using Algorithms;

namespace GraphAlgorithms
{
	internal class BreadthFirstLayers
	{
		public static NodeList[] ComputeLayers(Graph2 graph, NodeList startNodes)
		{
			// The map is backed by a fresh int array sized by NodeTally and is not returned, so
			// only the layer lists reach the caller.
			IMutableStore layerMap = MapFactory.NodeMapFromInts(new int[graph.NodeTally]);
			return BreadthFirstLayers.ComputeLayers(graph, startNodes, layerMap);
		}

		public static NodeList[] ComputeLayers(Graph2 graph, ITypedAccessor isStartNode)
		{
			return BreadthFirstLayers.ComputeLayers(graph, new NodeList(graph.GetNodeCursor(), isStartNode));
		}

		public static NodeList[] ComputeLayers(Graph2 graph, ITypedAccessor isStartNode, IMutableStore layerMap)
		{
			return BreadthFirstLayers.ComputeLayers(graph, new NodeList(graph.GetNodeCursor(), isStartNode), layerMap);
		}

		public static NodeList[] ComputeLayers(Graph2 graph, NodeList startNodes, IMutableStore layerMap)
		{
			return BreadthFirstLayers.ComputeLayers(graph, startNodes, false, layerMap);
		}

		public static NodeList[] ComputeLayers(Graph2 graph, NodeList startNodes, bool directed, IMutableStore layerMap)
		{
			return BreadthFirstLayers.ComputeLayers(graph, startNodes, directed, layerMap, 0);
		}

		public static NodeList[] ComputeLayers(Graph2 graph, NodeList startNodes, bool directed, IMutableStore layerMap, int maxLayers)
		{
			// Directed follows outgoing edges only; otherwise edges are followed both ways.
			return BreadthFirstLayers.ComputeLayers(graph, startNodes, directed ? Orientation.Outgoing : Orientation.Undirected, layerMap, maxLayers);
		}

		public static NodeList[] ComputeLayers(Graph2 graph, NodeList startNodes, Orientation orientation, IMutableStore layerMap, int maxLayers)
		{
			switch (orientation)
			{
			case Orientation.Incoming:
			case Orientation.Outgoing:
			case Orientation.Undirected:
			{
				ObjectLinkedList layers = new ObjectLinkedList();
				NodeList[] result;
				// An empty graph yields an empty array and leaves layerMap untouched.
				if (graph.Empty)
				{
					result = new NodeList[0];
				}
				else
				{
					NodeList nextLayer = new NodeList();
					int layer = 0;
					INodeCursor allNodes = graph.GetNodeCursor();
					// Every node is reset to -1 first, because -1 is the not-yet-reached mark
					// tested when neighbors are expanded.
					while (allNodes.IsValid)
					{
						Vertex node = allNodes.Node;
						layerMap.SetInt(node, -1);
						allNodes.Advance();
					}
					INodeCursor startCursor = startNodes.GetNodeCursor();
					while (startCursor.IsValid)
					{
						Vertex startNode = startCursor.Node;
						layerMap.SetInt(startNode, layer);
						nextLayer.AddLast(startNode);
						startCursor.Advance();
					}
					while (!nextLayer.Empty)
					{
						NodeList currentLayer = nextLayer;
						layers.AddLast(currentLayer);
						nextLayer = new NodeList();
						layer++;
						INodeCursor layerCursor = currentLayer.GetNodeCursor();
						while (layerCursor.IsValid)
						{
							Vertex current = layerCursor.Node;
							INodeCursor neighbors;
							switch (orientation)
							{
								case Orientation.Incoming:
									neighbors = current.EnumerateInSourceNodes();
									break;
								case Orientation.Outgoing:
									neighbors = current.EnumerateOutTargetNodes();
									break;
								default:
									neighbors = current.EnumerateNeighborNodes();
									break;
							}
							while (neighbors.IsValid)
							{
								Vertex neighbor = neighbors.Node;
								// Only the first discovery assigns a layer, so each node lands in
								// the lowest layer that reaches it.
								if (layerMap.GetIntValue(neighbor) == -1)
								{
									layerMap.SetInt(neighbor, layer);
									nextLayer.AddLast(neighbor);
								}
								neighbors.Advance();
							}
							layerCursor.Advance();
						}
						// maxLayers 0 means no limit. With maxLayers 2 the loop stops once layer 1
						// has been expanded, so the result holds layers 0 and 1. The nodes just
						// found already carry 2 in layerMap but belong to no returned layer.
						if (maxLayers > 0 && maxLayers == layer)
						{
							break;
						}
					}
					result = (NodeList[])layers.CopyToTypedArray(new NodeList[layers.Count]);
				}
				return result;
			}
			}
			// Reached for any Orientation value other than the three handled above.
			throw new ArgumentException("Unsupported direction: " + (int)orientation);
		}
	}
}
