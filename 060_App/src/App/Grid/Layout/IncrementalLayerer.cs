/*
 * Assigns layers to the nodes marked as incremental while keeping the existing layering in the
 * ILayerCollection and inserting layers where needed. Every connected component that already holds
 * a layered node is merged into one fixed component. Its incremental nodes are placed with an
 * auxiliary graph holding one node per existing layer and one per incremental node, with weighted
 * edges. FlowSolver.ComputeMaxFlow stores a layer value for each auxiliary node, and those values
 * are shifted and written back into the collection. Each other component is then hidden from the
 * rest, layered alone into a clone of the layers by SeparateComponentsLayerer, and merged back by
 * LayeredComponentsMerger.
 */
using System;
using Collections;
using GraphAlgorithms;
using App.Maps;
using Hierarchic.Layering;
using Ranking;
using GraphLayout;
using Algorithms;
using zaldaNia.yFiles.Util;
namespace App.Grid.Layout
{
	internal class IncrementalLayerer : IRouter
	{
		/// <summary>
		/// Lays out each component that holds no already-layered node.
		/// </summary>
		private IRouter separateComponentsLayerer;

		/// <summary>
		/// Folds each separately layered component's clone of the layers back into the main
		/// collection.
		/// </summary>
		private IRouteAdjuster layeredComponentsMerger;

		public IncrementalLayerer()
		{
			separateComponentsLayerer = new LegacyLayerer(new AcyclicLayerer());
			layeredComponentsMerger = new LaneAlignmentAssigner();
		}

		/// <summary>
		/// A strategy is replaced only when the map holds a value of the right type under its key;
		/// missing or mistyped entries keep the current strategy.
		/// </summary>
		internal virtual void ApplyOptions(IMap options)
		{
			object layerer = options.Get("IncrementalLayerer.separateComponentsLayerer");
			if (layerer is IRouter)
			{
				SeparateComponentsLayerer = (IRouter)layerer;
			}
			object merger = options.Get("IncrementalLayerer.layeredComponentsMerger");
			if (merger is IRouteAdjuster)
			{
				LayeredComponentsMerger = (IRouteAdjuster)merger;
			}
		}

		public virtual void Layer2(LayoutGraph graph, ILayerCollection layers, INodeLookup lookup)
		{
			ITypedAccessor incrementalHints = graph.GetDataProvider(HierarchicLayouter.IncrementalNodesDpKey);
			// Without the incremental-node provider no node is marked, so the existing layering is
			// left as it is.
			if (incrementalHints == null)
			{
				return;
			}
			ObjectList incrementalNodes = new ObjectList(64);
			INodeCursor nodeCursor = graph.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				Vertex node = nodeCursor.Node;
				if (incrementalHints.GetBoolValue(node))
				{
					incrementalNodes.Add(node);
				}
				nodeCursor.Advance();
			}
			Graph2 flowGraph = new Graph2();
			IMutableStore componentIds = graph.CreateNodeMap();
			// Component ids run from 0 to componentCount - 1. components[i] starts as i and
			// becomes fixedComponent for every component that contains an already-layered node.
			int componentCount = ComponentAlgorithms.AssignComponents(graph, componentIds);
			int[] components = new int[componentCount];
			for (int i = 0; i < components.Length; i++)
			{
				components[i] = i;
			}
			Vertex[] flowNodes = new Vertex[graph.NodeTally];
			IMutablePropertyStore edgeCosts = flowGraph.CreateEdgeMap();
			IMutablePropertyStore minLengths = flowGraph.CreateEdgeMap();
			IMutableStore flowLayers = flowGraph.CreateNodeMap();
			IMutableStore helperNodes = flowGraph.CreateNodeMap();
			Vertex[] layerNodes = new Vertex[layers.GetLayerCount()];
			// costFactor scales the cost of the re-ended original edges below; for example, 3
			// layers and 2 incremental nodes give 3 + 2 + 2 = 7.
			int costFactor = layers.GetLayerCount() + incrementalNodes.Count + 2;
			// The fixed component is the one holding the first node of layer 0. With no layers it
			// is -1, which matches no component id, so every component goes to the separate
			// layerer.
			int fixedComponent = (layers.GetLayerCount() <= 0) ? (-1) : componentIds.GetIntValue(layers.GetLayer(0).List.GetFirstNode());
			int maxCost = costFactor;
			for (int j = 0; j < layerNodes.Length; j++)
			{
				Vertex layerNode = flowGraph.CreateNode();
				layerNodes[j] = layerNode;
				int inDegreeSum = 0;
				// Each layered member maps to its layer's flow node, and its whole component is
				// marked as fixed.
				for (ChainLink cell = layers.GetLayer(j).List.FirstCell; cell != null; cell = cell.GetPrevious())
				{
					Vertex member = (Vertex)cell.Info;
					inDegreeSum += member.InDegree;
					flowNodes[member.Index] = layerNode;
					components[componentIds.GetIntValue(member)] = fixedComponent;
				}
				// Consecutive layer nodes are chained with minimum length 1, so the existing layer
				// order is kept. The chain edge into layer j costs that layer's summed in-degree,
				// and maxCost keeps the largest cost seen.
				if (j > 0)
				{
					Vertex previousLayerNode = layerNodes[j - 1];
					Edge layerEdge = flowGraph.CreateEdge(previousLayerNode, layerNode);
					minLengths.SetInt(layerEdge, 1);
					edgeCosts.SetInt(layerEdge, inDegreeSum);
					maxCost = System.Math.Max(maxCost, inDegreeSum);
				}
			}
			// Relabels every node of a marked component with fixedComponent, so all components
			// touching existing layers count as one from here on.
			INodeCursor componentCursor = graph.GetNodeCursor();
			while (componentCursor.IsValid)
			{
				Vertex node2 = componentCursor.Node;
				if (components[componentIds.GetIntValue(node2)] == fixedComponent)
				{
					componentIds.SetInt(node2, fixedComponent);
				}
				componentCursor.Advance();
			}
			IObjectList newEdges = new ObjectList(incrementalNodes.Count + 32);
			IObjectIterator iterator = incrementalNodes.GetIterator();
			while (iterator.HasNext)
			{
				Vertex incrementalNode = (Vertex)iterator.Next();
				// Only incremental nodes of the fixed component get their own flow node; the
				// others are layered with their component at the end.
				if (componentIds.GetIntValue(incrementalNode) == fixedComponent)
				{
					Vertex flowNode = flowGraph.CreateNode();
					flowNodes[incrementalNode.Index] = flowNode;
					// Parallel connections to the same flow node share one flow edge whose cost
					// counts them. A neighbour with no flow node yet is skipped; if it is a later
					// incremental node, it adds the connection from its own side.
					for (Edge inEdge = incrementalNode.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge)
					{
						if (inEdge.SelfLoop)
						{
							continue;
						}
						Vertex source = inEdge.Source;
						Vertex sourceFlowNode = flowNodes[source.Index];
						if (sourceFlowNode != null)
						{
							Edge existing = sourceFlowNode.FindOutEdgeTo(flowNode);
							if (existing == null)
							{
								Edge created = flowGraph.CreateEdge(sourceFlowNode, flowNode);
								newEdges.Add(created);
								edgeCosts.SetInt(created, 1);
							}
							else
							{
								edgeCosts.SetInt(existing, edgeCosts.GetIntValue(existing) + 1);
							}
						}
					}
					for (Edge outEdge = incrementalNode.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge)
					{
						if (outEdge.SelfLoop)
						{
							continue;
						}
						Vertex target = outEdge.Target;
						Vertex targetFlowNode = flowNodes[target.Index];
						if (targetFlowNode != null)
						{
							Edge existing2 = flowNode.FindOutEdgeTo(targetFlowNode);
							if (existing2 == null)
							{
								Edge created2 = flowGraph.CreateEdge(flowNode, targetFlowNode);
								newEdges.Add(created2);
								edgeCosts.SetInt(created2, 1);
							}
							else
							{
								edgeCosts.SetInt(existing2, edgeCosts.GetIntValue(existing2) + 1);
							}
						}
					}
				}
			}
			// Each new edge u->v of weight w gets a helper node h. The helper edge h->v has
			// minimum length 1 and cost w*maxCost, and the original edge is re-ended as h->u with
			// cost costFactor*w*maxCost. For example, w = 2, maxCost = 9 and costFactor = 7 give
			// costs 18 and 126.
			for (int k = 0; k < newEdges.Count; k++)
			{
				Edge edge = (Edge)newEdges.GetElementAt(k);
				int cost = edgeCosts.GetIntValue(edge) * maxCost;
				Vertex helper = flowGraph.CreateNode();
				helperNodes.SetBool(helper, true);
				Edge helperEdge = flowGraph.CreateEdge(helper, edge.Target);
				minLengths.SetInt(helperEdge, 1);
				edgeCosts.SetInt(helperEdge, cost);
				edgeCosts.SetInt(edge, costFactor * cost);
				flowGraph.SetEdgeEnds(edge, helper, edge.Source);
			}
			FlowSolver.ComputeMaxFlow(flowGraph, flowLayers, edgeCosts, minLengths);
			// Helper nodes are left out, so subtracting minLayer puts the topmost layer or
			// incremental flow node at index 0.
			int minLayer = int.MaxValue;
			INodeCursor flowCursor = flowGraph.GetNodeCursor();
			while (flowCursor.IsValid)
			{
				if (!helperNodes.GetBoolValue(flowCursor.Node))
				{
					minLayer = System.Math.Min(minLayer, flowLayers.GetIntValue(flowCursor.Node));
				}
				flowCursor.Advance();
			}
			// Where the shifted solver values leave a gap, empty layers are inserted before the
			// later existing layer. For example, layer nodes at 0 and 2 cause one new layer at
			// index 1.
			int layerIndex = 0;
			int n = 0;
			while (n < layerNodes.Length)
			{
				Vertex existingLayerNode = layerNodes[n];
				for (int targetIndex = flowLayers.GetIntValue(existingLayerNode) - minLayer; targetIndex > layerIndex; layerIndex++)
				{
					layers.Insert(Level.Append, layerIndex);
				}
				n++;
				layerIndex++;
			}
			IObjectIterator iterator2 = incrementalNodes.GetIterator();
			while (iterator2.HasNext)
			{
				Vertex incrementalNode2 = (Vertex)iterator2.Next();
				if (componentIds.GetIntValue(incrementalNode2) != fixedComponent)
				{
					continue;
				}
				Vertex representative = flowNodes[incrementalNode2.Index];
				if (representative != null)
				{
					int newLayer = flowLayers.GetIntValue(representative) - minLayer;
					// Layers are appended until the target index exists, for incremental nodes
					// placed below every existing layer.
					while (newLayer >= layers.GetLayerCount())
					{
						layers.Insert(Level.Append, layers.GetLayerCount());
					}
					layers.GetLayer(newLayer).Add(incrementalNode2);
				}
				else
				{
					// An incremental node without a flow node goes into layer 0, which is created
					// if the collection is empty.
					if (layers.GetLayerCount() == 0)
					{
						layers.Insert(Level.Append, 0);
					}
					layers.GetLayer(0).Add(incrementalNode2);
				}
			}
			// Each remaining component is laid out alone by hiding the other partitions, layering
			// a clone of the current layers, and merging that clone into layers. RestoreAll after
			// the loop undoes the hiding.
			PartitionIndex partitions = new PartitionIndex(graph, componentIds);
			for (int m = 0; m < components.Length; m++)
			{
				int component = components[m];
				if (component != fixedComponent)
				{
					partitions.HideOtherPartitions(component);
					ILayerCollection componentLayers = layers.Clone();
					separateComponentsLayerer.Layer2(graph, componentLayers, lookup);
					layeredComponentsMerger.ApplyPolicy(graph, lookup, componentLayers, layers);
				}
			}
			partitions.RestoreAll();
		}

		public virtual IRouter SeparateComponentsLayerer
		{
			get
			{
				return separateComponentsLayerer;
			}
			set
			{
				// Null is rejected here and in LayeredComponentsMerger, and the constructor sets
				// both fields, so Layer2 never finds a missing strategy.
				if (value == null)
				{
					throw new ArgumentNullException();
				}
				separateComponentsLayerer = value;
			}
		}

		public virtual IRouteAdjuster LayeredComponentsMerger
		{
			get
			{
				return layeredComponentsMerger;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException();
				}
				layeredComponentsMerger = value;
			}
		}
	}
}
