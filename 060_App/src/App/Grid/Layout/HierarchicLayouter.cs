namespace App.Grid.Layout
{
	using System;
	using System.Collections.Generic;
	using Algorithms;
	using App.Geometry;
	using App.Maps;
	using GraphAlgorithms;
	using GraphLayout;
	using Hierarchic.Layering;
	using zaldaNia.yFiles.Util;

	/// <summary>
	/// The hierarchic (layered) layouter. Its core runs the stages in turn on the layout graph:
	/// the layerer puts each node into a layer, edges that point upwards are turned round and
	/// edges inside one layer are set aside, the port constraint optimizer may run, each edge that
	/// spans more than one layer is split by the graph editor into a chain of bend nodes, one a
	/// layer, the sequencer orders the nodes of each layer, the node placer gives the layers
	/// their heights and the nodes their places in them (kept apart by the drawing distance
	/// calculator), and the edges are routed through their bend nodes. At the end the bend nodes
	/// go and every edge is as it came, with its new path.
	/// </summary>
	internal class HierarchicLayouter : CanonicalMultiStageLayouter
	{
		public static readonly object IncrementalHintsDpKey = "y.layout.hierarchic.incremental.HierarchicLayouter.INCREMENTAL_HINTS_DPKEY";

		public static readonly object LayerValueHolderDpKey = "y.layout.hierarchic.incremental.HierarchicLayouter.LAYER_VALUE_HOLDER_DPKEY";

		public static readonly object EdgeLayoutDescriptorDpKey = "y.layout.hierarchic.incremental.HierarchicLayouter.EDGE_LAYOUT_DESCRIPTOR_DPKEY";

		public static readonly object NodeLayoutDescriptorDpKey = "y.layout.hierarchic.incremental.HierarchicLayouter.NODE_LAYOUT_DESCRIPTOR_DPKEY";

		public static readonly object SwimLaneDescriptorDpKey = "y.layout.hierarchic.incremental.HierarchicLayouter.SWIMLANE_DESCRIPTOR_DPKEY";

		/// <summary>
		/// Bound to the graph during a run; its value (for the graph) is the grouping support (a
		/// SwimLaneLayouter, inactive for a graph without groups). HierarchicalLayerer reads it
		/// under this name.
		/// </summary>
		internal static readonly object GroupingSupportDpKey = "groupingSupport";

		/// <summary>
		/// Bound to the graph during a run; its value (for the graph) is the sequence constraint
		/// support, or null when there are no sequence constraints.
		/// </summary>
		internal static readonly object ConstraintSupportDpKey = "y.layout.hierarchic.incremental.HierarchicLayouter.CONSTRAINT_SUPPORT_DPKEY";

		/// <summary>
		/// Marks, with true, the nodes to be inserted into an existing layering and sequence.
		/// </summary>
		internal static readonly object IncrementalNodesDpKey = "y.layout.hierarchic.incremental.HierarchicLayouter.INCREMENTAL_NODES_DPKEY";

		private IRouter layerer;

		private IRouteFinisher sequencer;

		private IRouteLayerStep nodePlacer;

		private IRouteCostModel drawingDistanceCalculator;

		private IRouteStep portConstraintOptimizer;

		private long maximalDuration = long.MaxValue;

		private readonly IMap nodeValues = new HashMap();

		/// <summary>
		/// Components are layered side by side by the layerer, so the component stage is off.
		/// </summary>
		public HierarchicLayouter()
		{
			this.ComponentLayouterEnabled = false;
			this.layerer = new ComponentLayerer(new AcyclicLayerer());
			this.sequencer = new LayerOrderer();
			this.nodePlacer = new LayerNodePlacer();
			this.drawingDistanceCalculator = new SpacingPolicy();
		}

		public virtual IRouter Layerer
		{
			get
			{
				return this.layerer;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException();
				}
				this.layerer = value;
			}
		}

		public virtual IRouteFinisher Sequencer
		{
			get
			{
				return this.sequencer;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException();
				}
				this.sequencer = value;
			}
		}

		public virtual IRouteLayerStep NodePlacer
		{
			get
			{
				return this.nodePlacer;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException();
				}
				this.nodePlacer = value;
			}
		}

		public virtual IRouteCostModel DrawingDistanceCalculator
		{
			get
			{
				return this.drawingDistanceCalculator;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException();
				}
				this.drawingDistanceCalculator = value;
			}
		}

		/// <summary>
		/// Runs after the layering (Execute) and after the sequencing (Finish); null for none.
		/// </summary>
		public virtual IRouteStep PortConstraintOptimizer
		{
			get
			{
				return this.portConstraintOptimizer;
			}
			set
			{
				this.portConstraintOptimizer = value;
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

		/// <summary>
		/// Named settings the stages read, such as "DefaultEdgeRouter.defaultMinLayerDistance".
		/// </summary>
		public virtual object GetNodeValue(object key)
		{
			return this.nodeValues.Get(key);
		}

		public virtual void SetNodeValue(object key, object value)
		{
			this.nodeValues.Put(key, value);
		}

		/// <summary>
		/// The sequence constraints for the graph, bound to it until the returned object is
		/// disposed.
		/// </summary>
		public virtual IRouteMemento CreateNodeCoordinator(LayoutGraph graph)
		{
			return new SequenceConstraints(graph);
		}

		public virtual IPriorityMemento CreateEdgeCoordinator(Graph2 graph)
		{
			return new MementoRecorder(graph);
		}

		/// <summary>
		/// Makes the incremental hints a caller binds to nodes under IncrementalHintsDpKey.
		/// </summary>
		public virtual IRouteScorer GetLayerHintProvider()
		{
			return new IncrementalHint.Factory();
		}

		public override bool CanApplyLayout(LayoutGraph graph)
		{
			return true;
		}

		public override void ApplyLayout(LayoutGraph graph)
		{
			if (graph.NodeCount == 0)
			{
				return;
			}
			IMutableStore nodeStore = MapFactory.CreateDefaultNodeMap();
			IMutablePropertyStore edgeStore = MapFactory.CreateDefaultWritableNodeMap();
			INodeLookup lookup = new FeedbackEdgeReverser.LayoutDataProvider(nodeStore, edgeStore);
			ILayerCollection layers = new FeedbackEdgeReverser.LayerList(lookup);
			LayeredGraphEditor editor = new LayeredGraphEditor(graph, layers, lookup, nodeStore, edgeStore);
			ITypedAccessor nodeDescriptors = graph.GetDataProvider(NodeLayoutDescriptorDpKey);
			ITypedAccessor laneDescriptors = graph.GetDataProvider(SwimLaneDescriptorDpKey);
			ITypedAccessor hints = graph.GetDataProvider(IncrementalHintsDpKey);
			for (INodeCursor cursor = graph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
			{
				Vertex node = cursor.Node;
				nodeStore.SetObject(node, new FeedbackEdgeReverser.LayoutNodeInfo(
					(nodeDescriptors != null) ? nodeDescriptors.GetValue(node) as LayeringSettings : null,
					(laneDescriptors != null) ? laneDescriptors.GetValue(node) as SwimlaneLane : null,
					(hints != null) ? hints.GetValue(node) as IncrementalHint : null));
			}
			for (IEdgeCursor cursor = graph.GetEdgeCursor(); cursor.IsValid; cursor.Advance())
			{
				editor.CreateNormalEdgeDescriptor(cursor.Edge);
			}
			// The stages read these two without a null check; the grouping support is inactive
			// without group providers, and a graph without sequence constraints has null for them.
			bool groupingBound = graph.GetDataProvider(GroupingSupportDpKey) == null;
			SwimLaneLayouter grouping = null;
			if (groupingBound)
			{
				grouping = new SwimLaneLayouter(graph, lookup, laneDescriptors);
				graph.SetDataProvider(GroupingSupportDpKey, ProviderFactory.Constant(grouping));
			}
			bool constraintsBound = graph.GetDataProvider(ConstraintSupportDpKey) == null;
			if (constraintsBound)
			{
				graph.SetDataProvider(ConstraintSupportDpKey, ProviderFactory.Constant(null));
			}
			EdgeList2 sameLayerEdges = new EdgeList2();
			EdgeList2 reversedEdges = new EdgeList2();
			bool routed = false;
			try
			{
				this.layerer.Layer2(graph, layers, lookup);
				for (int i = layers.GetLayerCount() - 1; i >= 0; i--)
				{
					if (layers.GetLayer(i).List.Count == 0)
					{
						layers.Remove(i);
					}
				}
				foreach (Edge edge in graph.GetEdgeArray())
				{
					int sourceLayer = lookup.GetNodeInfo(edge.Source).Layer;
					int targetLayer = lookup.GetNodeInfo(edge.Target).Layer;
					if (sourceLayer > targetLayer)
					{
						editor.ReverseEdge(edge);
						reversedEdges.Add(edge);
					}
					else if (sourceLayer == targetLayer)
					{
						// Edges inside one layer take no part in the sequencing; they are put
						// back and drawn straight at the end.
						graph.RemoveEdge(edge);
						sameLayerEdges.Add(edge);
					}
				}
				if (this.portConstraintOptimizer != null)
				{
					this.portConstraintOptimizer.Execute(graph, layers, lookup, editor);
				}
				IDictionary<Edge, EdgeList2> chains = new Dictionary<Edge, EdgeList2>();
				foreach (Edge edge in graph.GetEdgeArray())
				{
					if (lookup.GetNodeInfo(edge.Target).Layer - lookup.GetNodeInfo(edge.Source).Layer > 1)
					{
						chains[edge] = editor.SplitEdge(edge);
					}
				}
				this.sequencer.Sequence(graph, layers, lookup, editor);
				if (this.portConstraintOptimizer != null)
				{
					this.portConstraintOptimizer.Finish(graph, layers, lookup, editor);
				}
				LayerNodePlacer placer = this.nodePlacer as LayerNodePlacer;
				if (placer != null && this.GetNodeValue("DefaultEdgeRouter.defaultMinLayerDistance") is double)
				{
					placer.MinimumLayerDistance = (double)this.GetNodeValue("DefaultEdgeRouter.defaultMinLayerDistance");
				}
				this.nodePlacer.ApplyLayout(graph, lookup, layers);
				this.drawingDistanceCalculator.Initialize(graph, layers, lookup);
				this.nodePlacer.ComputeLayout(graph, lookup, layers, this.drawingDistanceCalculator);
				this.drawingDistanceCalculator.Dispose(graph, layers, lookup);
				this.RouteEdges(graph, editor, chains, reversedEdges, sameLayerEdges);
				routed = true;
			}
			finally
			{
				editor.RestoreEdges();
				// A stage that failed leaves the turned edges turned; they go back as they came.
				for (ChainLink cell = reversedEdges.FirstCell; cell != null && !routed; cell = cell.GetPrevious())
				{
					Edge edge = (Edge)cell.Info;
					if (edge.Graph == graph)
					{
						graph.ReverseEdge(edge);
					}
				}
				for (ChainLink cell = sameLayerEdges.FirstCell; cell != null; cell = cell.GetPrevious())
				{
					Edge edge = (Edge)cell.Info;
					if (edge.Graph == null)
					{
						graph.AddEdge(edge);
					}
				}
				if (groupingBound)
				{
					graph.RemoveDataProvider(GroupingSupportDpKey);
					grouping.Dispose();
				}
				if (constraintsBound)
				{
					graph.RemoveDataProvider(ConstraintSupportDpKey);
				}
			}
		}

		/// <summary>
		/// Gives every edge its path: from the bottom of the upper node's box through the centres
		/// of its bend nodes to the top of the lower node's box. Reversed edges are turned back
		/// first, so their paths run upwards; edges inside one layer join the two centres.
		/// </summary>
		private void RouteEdges(LayoutGraph graph, LayeredGraphEditor editor, IDictionary<Edge, EdgeList2> chains, EdgeList2 reversedEdges, EdgeList2 sameLayerEdges)
		{
			IDictionary<Edge, ObjectLinkedList> bends = new Dictionary<Edge, ObjectLinkedList>();
			foreach (KeyValuePair<Edge, EdgeList2> chain in chains)
			{
				ObjectLinkedList points = new ObjectLinkedList();
				for (ChainLink cell = chain.Value.FirstCell; cell != null; cell = cell.GetPrevious())
				{
					Vertex bend = ((Edge)cell.Info).Target;
					if (bend != chain.Key.Target)
					{
						points.Add(new Point2(graph.GetCenterX(bend), graph.GetCenterY(bend)));
					}
				}
				bends[chain.Key] = points;
			}
			editor.RestoreEdges();
			ICollection<Edge> reversed = new HashSet<Edge>();
			for (ChainLink cell = reversedEdges.FirstCell; cell != null; cell = cell.GetPrevious())
			{
				Edge edge = (Edge)cell.Info;
				graph.ReverseEdge(edge);
				reversed.Add(edge);
			}
			foreach (Edge edge in graph.GetEdgeArray())
			{
				ObjectLinkedList points;
				if (!bends.TryGetValue(edge, out points))
				{
					points = new ObjectLinkedList();
				}
				double sourceHalf = graph.GetHeight(edge.Source) / 2.0;
				double targetHalf = graph.GetHeight(edge.Target) / 2.0;
				if (reversed.Contains(edge))
				{
					ObjectLinkedList upwards = new ObjectLinkedList();
					for (ChainLink cell = points.FirstCell; cell != null; cell = cell.GetPrevious())
					{
						upwards.AddFirst(cell.Info);
					}
					points = upwards;
					sourceHalf = -sourceHalf;
					targetHalf = -targetHalf;
				}
				graph.SetPoints(edge, points);
				graph.SetSourcePointRel(edge, new Point2(0.0, sourceHalf));
				graph.SetTargetPointRel(edge, new Point2(0.0, -targetHalf));
			}
			for (ChainLink cell = sameLayerEdges.FirstCell; cell != null; cell = cell.GetPrevious())
			{
				Edge edge = (Edge)cell.Info;
				graph.AddEdge(edge);
				graph.SetPoints(edge, new ObjectLinkedList());
				graph.SetSourcePointRel(edge, new Point2(0.0, 0.0));
				graph.SetTargetPointRel(edge, new Point2(0.0, 0.0));
			}
		}

		/// <summary>
		/// How a node is to be inserted when the layout runs incrementally; Default leaves it to
		/// the layout.
		/// </summary>
		internal sealed class IncrementalHint
		{
			public static readonly IncrementalHint Default = new IncrementalHint(Bend.Invalid);

			/// <summary>
			/// The hint's type; SwimLaneLayerPlacer keeps a node's place for TerminationSameOrigin
			/// (both coordinates), TerminationGreaterThan (layer coordinate) and TerminationLessThan
			/// (sequence coordinate). Default has none (Invalid).
			/// </summary>
			public readonly Bend Type;

			private IncrementalHint(Bend type)
			{
				this.Type = type;
			}

			/// <summary>
			/// One hint type a method, in the order both are declared (the five types Bend
			/// defines besides Invalid); the item is not kept. A reading: nothing in the tree calls
			/// these methods or IncrementalLayouter.CreateLayoutDataProvider to settle the pairing.
			/// </summary>
			internal sealed class Factory : IRouteScorer
			{
				public object Evaluate(object item) => new IncrementalHint(Bend.SameOrigin);

				public object EvaluateSource(object item) => new IncrementalHint(Bend.LessThan);

				public object EvaluateTarget(object item) => new IncrementalHint(Bend.TerminationSameOrigin);

				public object EvaluateNode(object item) => new IncrementalHint(Bend.TerminationLessThan);

				public object EvaluateEdge(object item) => new IncrementalHint(Bend.TerminationGreaterThan);
			}
		}

		/// <summary>
		/// The descriptor of a group's border node in a layer (GroupBegin or GroupEnd): it belongs
		/// to the group it borders, whose node is both its GroupNode and its AssociatedNode
		/// (SwimLaneLayouter reads the one for the group's box and the other for its name).
		/// </summary>
		internal sealed class GroupBoundaryData : FeedbackEdgeReverser.LayoutNodeInfoBase
		{
			private readonly NodeKind kind;

			private Vertex groupNode;

			internal GroupBoundaryData(NodeKind kind, Vertex groupNode) : base(null, null)
			{
				this.kind = kind;
				this.groupNode = groupNode;
				this.SetGroupNode(groupNode);
			}

			public override NodeKind Type
			{
				get
				{
					return this.kind;
				}
			}

			public override Vertex AssociatedNode
			{
				get
				{
					return this.groupNode;
				}
			}

			public override void SetAssociatedNode(Vertex node)
			{
				this.groupNode = node;
			}
		}

		/// <summary>
		/// The descriptor of the proxy a group node gets in one of its layers for the edges at it
		/// (GroupNodeProxy): its GroupNode is the group it stands for, and it keeps the
		/// same-layer edges it takes over as a normal node does.
		/// </summary>
		internal sealed class GroupNodeData : FeedbackEdgeReverser.LayoutNodeInfo
		{
			private readonly object groupId;

			internal GroupNodeData(Vertex groupNode, object groupId) : base(null, null, null)
			{
				this.groupId = groupId;
				this.SetGroupNode(groupNode);
			}

			public override NodeKind Type
			{
				get
				{
					return NodeKind.GroupNodeProxy;
				}
			}

			public override object GroupId
			{
				get
				{
					return this.groupId;
				}
			}
		}

		/// <summary>
		/// Places the layers one below the other, each as high as its highest node with the
		/// minimum layer distance between them, nodes centred in their layer; then places the
		/// nodes of each layer in their order, at least the drawing distance calculator's
		/// distance apart, each as near as that allows to the mean centre of its neighbours in
		/// the layers above and below (bend nodes weigh more, so long edges run straight).
		/// </summary>
		internal class LayerNodePlacer : IRouteLayerStep
		{
			private double minimumLayerDistance = 20.0;

			private int rounds = 8;

			public virtual double MinimumLayerDistance
			{
				get
				{
					return this.minimumLayerDistance;
				}
				set
				{
					this.minimumLayerDistance = value;
				}
			}

			public virtual void ApplyLayout(LayoutGraph graph, INodeLookup lookup, ILayerCollection layers)
			{
				double top = 0.0;
				for (int i = 0; i < layers.GetLayerCount(); i++)
				{
					Vertex[] nodes = layers.GetLayer(i).List.ToArray2();
					double height = 0.0;
					foreach (Vertex node in nodes)
					{
						height = Math.Max(height, graph.GetHeight(node));
					}
					foreach (Vertex node in nodes)
					{
						graph.SetLocation(node, graph.GetX(node), top + (height - graph.GetHeight(node)) / 2.0);
					}
					top += height + this.minimumLayerDistance;
				}
			}

			public virtual void ComputeLayout(LayoutGraph graph, INodeLookup lookup, ILayerCollection layers, IRouteCostModel costModel)
			{
				int count = layers.GetLayerCount();
				Vertex[][] nodes = new Vertex[count][];
				double[][] offsets = new double[count][];
				for (int i = 0; i < count; i++)
				{
					ILayerList layer = layers.GetLayer(i);
					nodes[i] = layer.List.ToArray2();
					// offsets[i][k] is the least distance from the left of the layer's first node
					// to the left of node k.
					offsets[i] = new double[nodes[i].Length];
					for (int k = 1; k < nodes[i].Length; k++)
					{
						Vertex left = nodes[i][k - 1];
						offsets[i][k] = offsets[i][k - 1] + graph.GetWidth(left) + costModel.GetMinimumDistance(graph, layer, lookup, left, nodes[i][k]);
					}
					for (int k = 0; k < nodes[i].Length; k++)
					{
						graph.SetLocation(nodes[i][k], offsets[i][k], graph.GetY(nodes[i][k]));
					}
				}
				for (int round = 0; round < this.rounds; round++)
				{
					for (int i = 1; i < count; i++)
					{
						this.PlaceLayer(graph, lookup, nodes[i], offsets[i], true, false);
					}
					for (int i = count - 2; i >= 0; i--)
					{
						this.PlaceLayer(graph, lookup, nodes[i], offsets[i], false, true);
					}
				}
				for (int i = 0; i < count; i++)
				{
					this.PlaceLayer(graph, lookup, nodes[i], offsets[i], true, true);
				}
				double minX = double.MaxValue;
				for (int i = 0; i < count; i++)
				{
					foreach (Vertex node in nodes[i])
					{
						minX = Math.Min(minX, graph.GetX(node));
					}
				}
				for (int i = 0; i < count; i++)
				{
					foreach (Vertex node in nodes[i])
					{
						graph.SetLocation(node, graph.GetX(node) - minX, graph.GetY(node));
					}
				}
			}

			/// <summary>
			/// Moves the layer's nodes as near to their wanted places as their order and distances
			/// allow (least squares over the ordered places: pooled adjacent blocks).
			/// </summary>
			private void PlaceLayer(LayoutGraph graph, INodeLookup lookup, Vertex[] nodes, double[] offsets, bool above, bool below)
			{
				int n = nodes.Length;
				if (n == 0)
				{
					return;
				}
				double[] targets = new double[n];
				double[] weights = new double[n];
				for (int k = 0; k < n; k++)
				{
					Vertex node = nodes[k];
					double sum = 0.0;
					int degree = 0;
					if (above)
					{
						for (Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge)
						{
							sum += graph.GetCenterX(edge.Source);
							degree++;
						}
					}
					if (below)
					{
						for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
						{
							sum += graph.GetCenterX(edge.Target);
							degree++;
						}
					}
					double left = (degree > 0) ? (sum / degree - graph.GetWidth(node) / 2.0) : graph.GetX(node);
					// The places are shifted by the offsets, so that they only have to keep
					// their order.
					targets[k] = left - offsets[k];
					weights[k] = (degree == 0) ? 0.01 : ((lookup.GetNodeInfo(node).Type == NodeKind.Bend) ? 4.0 : 1.0);
				}
				double[] blockValue = new double[n];
				double[] blockWeight = new double[n];
				int[] blockSize = new int[n];
				int blocks = 0;
				for (int k = 0; k < n; k++)
				{
					blockValue[blocks] = targets[k];
					blockWeight[blocks] = weights[k];
					blockSize[blocks] = 1;
					blocks++;
					while (blocks > 1 && blockValue[blocks - 2] > blockValue[blocks - 1])
					{
						double weight = blockWeight[blocks - 2] + blockWeight[blocks - 1];
						blockValue[blocks - 2] = (blockValue[blocks - 2] * blockWeight[blocks - 2] + blockValue[blocks - 1] * blockWeight[blocks - 1]) / weight;
						blockWeight[blocks - 2] = weight;
						blockSize[blocks - 2] += blockSize[blocks - 1];
						blocks--;
					}
				}
				int index = 0;
				for (int b = 0; b < blocks; b++)
				{
					for (int j = 0; j < blockSize[b]; j++)
					{
						graph.SetLocation(nodes[index], blockValue[b] + offsets[index], graph.GetY(nodes[index]));
						index++;
					}
				}
			}
		}
	}
}
