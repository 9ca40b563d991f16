/*
 * Assigns each node a layer after making the graph acyclic. In LayerWithLengths, the connected
 * components are shown one at a time: each is made acyclic by reversing the edges that
 * EdgeAlgorithms.MarkIncreasingEdges marks, then layered by a FlowSolver call that uses optional
 * per-edge lengths and a time limit. Measure looks up the length accessor from the graph under the
 * constructor key. LayerGraph runs the same two steps on a whole graph without splitting it. Every
 * flipped edge is appended to the caller's list. The edgeLengths field is set by those entry
 * points and read by the later layering steps.
 */
using System;
using GraphLayout;
using GraphAlgorithms;
using App.Maps;
using App.Grid.Layout;
using Algorithms;

namespace Hierarchic.Layering
{
	internal class AcyclicLayerer : IDistanceCalculator, IRouter
	{
		/// <summary>
		/// Per-edge lengths for the current run, set by LayerWithLengths or LayerGraph; Measure
		/// passes null here when no key was given.
		/// </summary>
		protected ITypedAccessor edgeLengths;
		/// <summary>
		/// Data provider key; when it is null, Measure layers with null edge lengths.
		/// </summary>
		protected object layoutContext;
		/// <summary>
		/// Limit handed to the flow solver; it defaults to long.MaxValue.
		/// </summary>
		private long maximalDuration = long.MaxValue;

		public AcyclicLayerer()
		{
		}

		public AcyclicLayerer(object key)
		{
			this.layoutContext = key;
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

		public virtual int Measure(LayoutGraph graph, IMutableStore layers, EdgeList2 reversedEdges)
		{
			if (this.layoutContext != null)
			{
				// The cast requires the provider stored under the key to be an ITypedAccessor; any
				// other type makes the cast throw InvalidCastException.
				return this.LayerWithLengths(graph, layers, reversedEdges, (ITypedAccessor)graph.GetDataProvider(this.layoutContext));
			}
			return this.LayerWithLengths(graph, layers, reversedEdges, null);
		}

		public virtual int LayerWithLengths(LayoutGraph graph, IMutableStore layers, EdgeList2 reversedEdges, ITypedAccessor lengths)
		{
			this.edgeLengths = lengths;
			IMutableStore components = graph.CreateNodeMap();
			// Components are numbered 0 to componentCount-1 per node, and PartitionIndex uses that
			// map to hide all but one component at a time.
			int componentCount = ComponentAlgorithms.AssignComponents(graph, components);
			PartitionIndex partitions = new PartitionIndex(graph, components);
			int maxLayers = 0;
			for (int i = 0; i < componentCount; i++)
			{
				// Only component i stays visible, so edge reversal and layering each see a single
				// component.
				partitions.HideOtherPartitions(i);
				Logger.TraceLine(this, "Make acyclic");
				this.MakeAcyclic(graph, reversedEdges);
				Logger.TraceLine(this, "Assign layers");
				// The result is the largest layer count of any component: components needing 3 and
				// 5 layers return 5.
				maxLayers = Math.Max(maxLayers, this.ComputeLayerCount(graph, layers));
				Logger.TraceLine(this, "done");
			}
			// This must run before returning, or the other components stay hidden from the caller.
			partitions.RestoreAll();
			graph.RegisterNodeMap(components);
			return maxLayers;
		}

		public virtual int LayerGraph(Graph2 graph, IMutableStore layers, EdgeList2 reversedEdges, ITypedAccessor lengths)
		{
			this.edgeLengths = lengths;
			Logger.TraceLine(this, "Make acyclic");
			this.RemoveCyclicEdges(graph, reversedEdges);
			Logger.TraceLine(this, "Assign layers");
			int result = this.ComputeLayerCount(graph, layers);
			Logger.TraceLine(this, "done");
			return result;
		}

		public virtual void MakeAcyclic(LayoutGraph graph, EdgeList2 reversedEdges)
		{
			this.RemoveCyclicEdges(graph, reversedEdges);
		}

		public virtual void RemoveCyclicEdges(Graph2 graph, EdgeList2 reversedEdges)
		{
			// One bool per edge, all starting false; MarkIncreasingEdges sets true on the edges to
			// be flipped.
			IMutablePropertyStore cyclicEdges = MapFactory.EdgeMapFromBools(new bool[graph.EdgeTally]);
			EdgeAlgorithms.MarkIncreasingEdges(graph, cyclicEdges);
			IEdgeCursor edges = graph.GetEdgeCursor();
			while (edges.IsValid)
			{
				Edge edge = edges.Edge;
				if (cyclicEdges.GetBoolValue(edge))
				{
					// Each flipped edge is also recorded, so callers know which edges now point
					// the other way.
					graph.ReverseEdge(edge);
					reversedEdges.Add(edge);
				}
				edges.Advance();
			}
		}

		public virtual int ComputeLayerCount(Graph2 graph, IMutableStore layers)
		{
			// Passes null as the fourth argument and maximalDuration as the limit.
			return FlowSolver.ComputeMaxFlowWithLimit(graph, layers, this.edgeLengths, null, this.maximalDuration);
		}

		/// <summary>
		/// Visits nodes in reversed DFS topological order after setting all of them to 0, and
		/// returns the highest layer seen plus one; if every node stays at 0 the result is 1.
		/// </summary>
		public virtual int AssignLongestPathLayers(Graph2 graph, IMutableStore layers)
		{
			NodeList order = GraphSorting.TopologicalSortDfs(graph);
			order.Reverse();
			INodeCursor cursor = order.GetNodeCursor();
			while (cursor.IsValid)
			{
				layers.SetInt(cursor.Node, 0);
				cursor.Advance();
			}
			INodeCursor ordered = order.GetNodeCursor();
			int maxLayer = 0;
			while (ordered.IsValid)
			{
				Vertex node = ordered.Node;
				int layer = layers.GetIntValue(node);
				if (layer > maxLayer)
				{
					maxLayer = layer;
				}
				IEdgeCursor edgeCursor = node.EnumerateInEdgeList();
				while (edgeCursor.IsValid)
				{
					Edge edge = edgeCursor.Edge;
					if (layer + this.edgeLengths.GetIntValue(edge) > layers.GetIntValue(edge.Target))
					{
						layers.SetInt(edge.Target, layer + this.edgeLengths.GetIntValue(edge));
					}
					edgeCursor.Advance();
				}
				ordered.Advance();
			}
			return maxLayer + 1;
		}

		protected virtual void CompactLayers(Graph2 graph, IMutableStore layers, int layerCount)
		{
			// One bucket for each layer index 0..layerCount, so every node's layer must lie in
			// that range or the indexing throws.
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
			// Buckets are visited from layerCount-1 down to 0. A node moves only when the computed
			// bound is above its current layer and it has at least as many out-edges as in-edges.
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
						IEdgeCursor edgeCursor = node.EnumerateInEdgeList();
						while (edgeCursor.IsValid)
						{
							lowest = Math.Min(lowest, layers.GetIntValue(edgeCursor.Edge.Target) - this.edgeLengths.GetIntValue(edgeCursor.Edge));
							edgeCursor.Advance();
						}
						if (lowest > layers.GetIntValue(node) && node.OutDegree >= node.InDegree)
						{
							layers.SetInt(node, lowest);
						}
					}
					items.Advance();
				}
			}
		}

		public virtual void Layer2(LayoutGraph graph, ILayerCollection layerCollection, App.Grid.Layout.INodeLookup lookup)
		{
			// Delegates to a LegacyLayerer built around this instance.
			new LegacyLayerer(this).Layer2(graph, layerCollection, lookup);
		}
	}
}
