/*
 * Places all children of a node in a shared layer, so nodes at the same depth under placers
 * sharing one Id line up across the tree. CreateContext gives the layouter a LayerBuilder. Its
 * Apply walks down from the root through nodes with a matching placer, assigns each node to a
 * Layer, and stores that Layer in a node map published under DistanceKey. Each Layer records how
 * far its members reach before and after an alignment line. LayoutSubtree later reads that map to
 * put every child's alignment line at a common position, packs the children side by side, aligns
 * the parent, and clears or builds edge paths. Reset removes the map only if the builder created
 * it.
 */
using System;
using GraphLayout;
using Collections;
using App.Geometry;
using GraphAlgorithms;
using App.Maps;

namespace TreeLayout
{
	internal class LayeredNodePlacer : TreeLayoutBase
	{
		internal class LayerBuilder : ILayoutContext
		{
			private readonly LayeredNodePlacer placer;

			private GenericTreeLayouter layouter;

			private readonly LayoutGraph graph;

			private readonly Vertex root;

			/// <summary>
			/// Set from the placer's spacing in CreateContext and passed on as the collection's
			/// minimum distance.
			/// </summary>
			private double distance;

			/// <summary>
			/// Non-null only when this builder created the map, which is how Reset decides whether
			/// to remove it.
			/// </summary>
			private IMutableStore distanceMap;

			internal LayerBuilder(LayeredNodePlacer placer, GenericTreeLayouter layouter, LayoutGraph graph, Vertex root)
			{
				this.placer = placer;
				this.layouter = layouter;
				this.graph = graph;
				this.root = root;
			}

			public virtual void Apply(IBackingMap nodePlacerMap, IBackingMap portAssignmentMap, IBackingMap comparatorMap)
			{
				// An existing provider under DistanceKey is reused rather than replaced.
				if (this.graph.GetDataProvider(LayeredNodePlacer.DistanceKey) == null)
				{
					this.distanceMap = this.graph.CreateNodeMap();
					this.graph.SetDataProvider(LayeredNodePlacer.DistanceKey, this.distanceMap);
				}
				this.BuildLayers((IMutableStore)this.graph.GetDataProvider(LayeredNodePlacer.DistanceKey), nodePlacerMap);
			}

			internal virtual LayerCollection BuildLayers(IMutableStore layerMap, IBackingMap nodePlacerMap)
			{
				LayerCollection layers = new LayerCollection(this.placer, this.graph);
				layers.SetMinDistance(this.distance);
				NodeList queue = new NodeList();
				queue.Add(this.root);
				while (queue.Count > 0)
				{
					Vertex node = queue.PopNode();
					Layer layer;
					// The root and any node without a parent open layer 0. CreateLayer(0) succeeds
					// only while no layer exists, which holds for the root because it is taken
					// first.
					if (node != this.root && node.FirstInEdge != null)
					{
						Vertex parent = node.FirstInEdge.Source;
						// The parent already has a layer entry, because a node enters the list
						// only after its parent was processed and mapped.
						Layer parentLayer = (Layer)layerMap.GetValue(parent);
						// GetNextLayer creates the layer on first use, so a node two edges below
						// the root lands in layer 2.
						layer = parentLayer.GetNextLayer();
					}
					else
					{
						layer = layers.CreateLayer(0);
					}
					GenericTreeLayouter.SubtreeShape shape = this.layouter.CreateNodeShape(node);
					LayoutNodeWrapper nodeLayout = new LayoutNodeWrapper(this.placer.modificationMatrix, shape);
					layer.AddNode(node, nodeLayout, this.placer.modificationMatrix);
					layerMap.SetObject(node, layer);
					ILayoutStage stage = (ILayoutStage)nodePlacerMap.GetValue(node);
					// Only a node whose placer is a LayeredNodePlacer with an equal Id passes its
					// children on. A child with another placer is still put in a layer, but its
					// descendants are not. Equals is used, so two string ids with the same text
					// match.
					if (stage is LayeredNodePlacer && this.placer.Id.Equals(((LayeredNodePlacer)stage).Id))
					{
						Edge outEdge = node.FirstOutEdge;
						while (outEdge != null)
						{
							Vertex target = outEdge.Target;
							queue.Add(target);
							outEdge = outEdge.NextOutEdge;
						}
					}
				}
				return layers;
			}

			public virtual void Reset()
			{
				// Only a map this builder created is removed, leaving a provider supplied by
				// others in place.
				if (this.distanceMap != null)
				{
					this.graph.RegisterNodeMap(this.distanceMap);
					this.graph.RemoveDataProvider(LayeredNodePlacer.DistanceKey);
				}
			}

			[System.Runtime.CompilerServices.SpecialName]
			public virtual double GetDistance()
			{
				return this.distance;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public virtual void SetDistance(double value)
			{
				this.distance = value;
			}
		}

		/// <summary>
		/// Ordered list of layers numbered from 0, created only in index order.
		/// </summary>
		internal class LayerCollection
		{
			private readonly LayeredNodePlacer placer;

			private IObjectList layers;

			private LayoutGraph graph;

			private double minDistance;

			internal LayerCollection(LayeredNodePlacer placer, LayoutGraph graph)
			{
				this.placer = placer;
				this.layers = new ObjectList();
				this.graph = graph;
			}

			internal virtual Layer CreateLayer(int index)
			{
				// Example: with two layers present, CreateLayer(2) succeeds while CreateLayer(3)
				// throws.
				if (this.layers.Count != index)
				{
					throw new InvalidOperationException("Cannot try to create layer with index " + index + ". First create layer " + this.layers.Count);
				}
				Layer layer = new Layer(index, this);
				// Each new layer takes the placer's layerSpacing, and uses the placer's
				// verticalAlignment as its bus alignment.
				layer.SetSpacing(this.placer.layerSpacing);
				layer.SetBusAlignment(this.placer.verticalAlignment);
				this.layers.Add(layer);
				return layer;
			}

			internal virtual Layer GetLayer(int index)
			{
				// Returns null past the end instead of creating a layer, unlike GetOrCreateLayer.
				if (this.layers.Count > index)
				{
					return (Layer)this.layers.GetElementAt(index);
				}
				return null;
			}

			internal Layer GetOrCreateLayer(int index)
			{
				if (this.layers.Count > index)
				{
					return (Layer)this.layers.GetElementAt(index);
				}
				return this.CreateLayer(index);
			}

			internal virtual LayoutGraph GetGraph()
			{
				return this.graph;
			}

			internal virtual double GetMinDistance()
			{
				return this.minDistance;
			}

			internal virtual void SetMinDistance(double value)
			{
				this.minDistance = value;
			}

			internal virtual IObjectList GetLayers()
			{
				return this.layers;
			}
		}

		internal class Layer
		{
			private int index;

			private LayerCollection owner;

			private NodeList nodes;

			private double spacing;

			/// <summary>
			/// Largest distance any member reaches before and after the alignment line; both start
			/// at 0 and only grow.
			/// </summary>
			private double leftExtent;

			private double rightExtent;

			private double busAlignment;

			internal Layer(int index, LayerCollection owner)
			{
				this.nodes = new NodeList();
				this.owner = owner;
				this.index = index;
			}

			internal virtual void AddNode(Vertex node, LayoutNodeWrapper nodeLayout, OrientationMatrix matrix)
			{
				this.nodes.Add(node);
				BoxExtent extent = new BoxExtent(matrix.GetInverse(), this.owner.GetGraph().GetNodeLayout(node));
				double busPosition = extent.GetY() + extent.GetHeight() * this.busAlignment;
				double before = busPosition - nodeLayout.GetMinY();
				double after = nodeLayout.GetMaxY() - busPosition;
				if (before > this.leftExtent)
				{
					this.leftExtent = before;
				}
				if (after > this.rightExtent)
				{
					this.rightExtent = after;
				}
			}

			/// <summary>
			/// Widens the extents like AddNode, with extra margins added, but does not add the node
			/// to the node list.
			/// </summary>
			internal virtual void AddSubtree(Vertex node, GenericTreeLayouter layouter, OrientationMatrix matrix, double extraBefore, double extraAfter)
			{
				GenericTreeLayouter.SubtreeShape shape = layouter.CreateNodeShape(node);
				LayoutNodeWrapper nodeLayout = new LayoutNodeWrapper(matrix, shape);
				BoxExtent extent = new BoxExtent(matrix.GetInverse(), this.owner.GetGraph().GetNodeLayout(node));
				double busPosition = extent.GetY() + extent.GetHeight() * this.busAlignment;
				double before = busPosition - nodeLayout.GetMinY() + extraBefore;
				double after = nodeLayout.GetMaxY() - busPosition + extraAfter;
				if (before > this.leftExtent)
				{
					this.leftExtent = before;
				}
				if (after > this.rightExtent)
				{
					this.rightExtent = after;
				}
			}

			[System.Runtime.CompilerServices.SpecialName]
			public virtual double GetRightExtent()
			{
				return this.rightExtent;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public virtual double GetLeftExtent()
			{
				return this.leftExtent;
			}

			internal virtual NodeList GetNodes()
			{
				return this.nodes;
			}

			internal virtual int GetIndex()
			{
				return this.index;
			}

			internal virtual LayerCollection GetOwner()
			{
				return this.owner;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public virtual double GetBusAlignment()
			{
				return this.busAlignment;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public virtual void SetBusAlignment(double value)
			{
				this.busAlignment = value;
			}

			internal virtual Layer GetNextLayer()
			{
				return this.GetOwner().GetOrCreateLayer(this.index + 1);
			}

			/// <summary>
			/// Example: right extent 20, spacing 40 and a next layer with left extent 15 give 75.
			/// Calling it creates the next layer if missing, whose extents are then 0.
			/// </summary>
			public virtual double GetLayerExtent()
			{
				Layer nextLayer = this.GetNextLayer();
				double nextLeftExtent = nextLayer.GetLeftExtent();
				return this.GetRightExtent() + this.spacing + nextLeftExtent;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public virtual double GetSpacing()
			{
				return this.spacing;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public virtual void SetSpacing(double value)
			{
				this.spacing = value;
			}
		}

		internal const double DefaultSpacing = 40.0;

		/// <summary>
		/// The map under this key holds each node's Layer object.
		/// </summary>
		public static readonly object DistanceKey = "LayeredNodePlacer.DP_KEY_DISTANCE_TO_PARENT_MAP";

		private TreeLayoutBase.Alignment rootAlignment;

		private double verticalAlignment = 0.5;

		private double busAlignment = 0.3;

		private bool polylineLabelingEnabled;

		/// <summary>
		/// Placers with equal ids share one layering; the parameterless constructor always uses the
		/// same fixed id, so all such instances share it.
		/// </summary>
		private object id;

		/// <summary>
		/// Value 0 skips incoming edge setup and value 1 selects bus routing; the property exposes
		/// it through a cast.
		/// </summary>
		private int routingStyle;

		private double layerSpacing = 40.0;

		public LayeredNodePlacer(OrientationMatrix modificationMatrix, object id) : base(modificationMatrix)
		{
			this.rootAlignment = TreeLayoutBase.Alignment.ChildrenMidpoint;
			this.id = id;
		}

		public LayeredNodePlacer() : this(OrientationMatrix.Identity, "TheDefaultKey")
		{
		}

		/// <summary>
		/// Returns 0 for every node.
		/// </summary>
		protected override sbyte ComputeDirection(Vertex node)
		{
			return 0;
		}

		protected override LayoutNodeWrapper LayoutSubtree(Vertex node, sbyte direction)
		{
			LayoutNodeWrapper nodeLayout = this.CreateNodeLayout(node);
			if (node.OutDegree == 0)
			{
				this.ConfigureIncomingEdge(node, direction, nodeLayout);
				return nodeLayout;
			}
			ITypedAccessor distances = this.graph.GetDataProvider(LayeredNodePlacer.DistanceKey);
			if (distances == null)
			{
				// The layer map must already be published, which LayerBuilder.Apply does before
				// layout.
				throw new InvalidOperationException("distances not set!");
			}
			Layer layer = (Layer)distances.GetValue(node);
			double layerExtent = layer.GetLayerExtent();
			BoxExtent extent = new BoxExtent(this.ModificationMatrix.GetInverse(), this.graph.GetNodeLayout(node));
			// Example: node y 100, height 40, alignment 0.5 give 120; a layer extent of 75 puts
			// every child's alignment line at 195.
			double alignedPosition = extent.GetY() + extent.GetHeight() * this.verticalAlignment;
			double childPosition = alignedPosition + layerExtent;
			double busBase = alignedPosition + layer.GetRightExtent();
			// The bus point sits below the layer's lower extent. Example: 120 plus right extent 20
			// gives 140; adding 40 times 0.3 gives y 152.
			Point2 point = new Point2(0.0, busBase + this.layerSpacing * this.busAlignment);
			EdgeRouting.ParentAnchor anchor = new EdgeRouting.ParentAnchor(point);
			LayoutNodeWrapper combined = null;
			for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
			{
				Vertex target = edge.Target;
				LayoutNodeWrapper childLayout = this.CreateAndRegisterNodeLayout(target);
				BoxExtent childExtent = new BoxExtent(this.ModificationMatrix.GetInverse(), this.graph.GetNodeLayout(target));
				double childAligned = childExtent.GetY() + childExtent.GetHeight() * this.verticalAlignment;
				double dist = childPosition - childAligned;
				childLayout.ShiftY(dist);
				if (combined != null)
				{
					// The first child keeps its shifted position; each later child goes a spacing
					// gap beside the shape merged so far.
					childLayout.PlaceAtPort3Gap(combined.GetPoint(1), this.spacing);
				}
				childLayout.Commit();
				childLayout.Apply();
				if (combined == null)
				{
					combined = childLayout;
				}
				else
				{
					combined.AbsorbShape(childLayout);
				}
			}
			// The parent is aligned only after all children are placed, since alignment uses their
			// registered layouts.
			this.rootAlignment.Align(nodeLayout, this.nodeLayouts, this.spacing);
			nodeLayout.Apply();
			for (Edge outEdge = node.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge)
			{
				Vertex child = outEdge.Target;
				// Without bus routing and polyline labeling the bends are cleared; otherwise a
				// path is built, and the bus anchor and extensions are added only for bus routing.
				if (!this.UsesBusRouting() && !this.PolylineLabelingEnabled)
				{
					this.graph.GetEdgeLayout(outEdge).ClearPoints();
				}
				else
				{
					LayoutNodeWrapper childLayout = this.CreateAndRegisterNodeLayout(child);
					EdgeRouting.EdgeLayoutPath path = this.CreateEdgeLayout(outEdge, childLayout);
					if (this.UsesBusRouting())
					{
						path.SetAnchor(anchor);
						path.ExtendNorth(1);
						path.ExtendWest(0);
					}
					path.Finish();
				}
			}
			// Child shapes are merged into the parent's before its own incoming edge is
			// configured.
			nodeLayout.AbsorbChildShapes(this.nodeLayouts);
			this.ConfigureIncomingEdge(node, direction, nodeLayout);
			return nodeLayout;
		}

		private bool UsesBusRouting()
		{
			return this.routingStyle == 1;
		}

		private void ConfigureIncomingEdge(Vertex node, sbyte direction, LayoutNodeWrapper nodeLayout)
		{
			// Routing style 0 leaves the incoming edge unanchored.
			if (this.routingStyle == 0)
			{
				return;
			}
			if (node.FirstInEdge == null)
			{
				return;
			}
			App.Maps.PortSide incomingSide = this.GetIncomingSide(node);
			EdgeRouting.EdgeEndpointPair endpoints = this.CreateEdgeEndpoints(node, nodeLayout);
			// Sides without a case get no anchor, except in direction 2, where they anchor at
			// border 1.
			switch (direction)
			{
			case 0:
				switch (incomingSide.Side)
				{
				case SideKind.South:
					endpoints.AnchorAtCorner(0, true);
					endpoints.AnchorAtBorder(0, true);
					break;
				case SideKind.East:
					endpoints.AnchorAtCenter(0, true);
					break;
				case SideKind.West:
					endpoints.AnchorAtBorder(0, true);
					break;
				}
				break;
			case 1:
				switch (incomingSide.Side)
				{
				case SideKind.North:
					endpoints.AnchorAtConnector(1, true);
					break;
				case SideKind.South:
					endpoints.AnchorAtCorner(0, true);
					break;
				case SideKind.West:
					endpoints.AnchorAtBorder(0, true);
					endpoints.AnchorAtConnector(1, true);
					break;
				}
				break;
			case 2:
				switch (incomingSide.Side)
				{
				case SideKind.North:
					endpoints.AnchorAtConnector(0, true);
					endpoints.AnchorAtBorder(1, true);
					break;
				case SideKind.South:
					endpoints.AnchorAtCorner(0, true);
					endpoints.AnchorAtBorder(1, true);
					break;
				case SideKind.East:
					endpoints.AnchorAtCenter(1, true);
					break;
				default:
					endpoints.AnchorAtBorder(1, true);
					break;
				}
				break;
			case 3:
				switch (incomingSide.Side)
				{
				case SideKind.North:
					endpoints.AnchorAtConnector(0, true);
					break;
				case SideKind.South:
					endpoints.AnchorAtCorner(0, true);
					break;
				case SideKind.East:
					endpoints.AnchorAtCenter(0, true);
					endpoints.AnchorAtConnector(1, true);
					break;
				}
				break;
			}
			nodeLayout.Commit();
		}

		public override ILayoutContext CreateContext(GenericTreeLayouter layouter, LayoutGraph layoutGraph, Vertex root)
		{
			ITypedAccessor distances = layoutGraph.GetDataProvider(LayeredNodePlacer.DistanceKey);
			// No new builder is made when the root already has a layer entry, which BuildLayers
			// gives to every node it reaches.
			if (distances != null && distances.GetValue(root) != null)
			{
				return null;
			}
			LayeredNodePlacer.LayerBuilder builder = new LayeredNodePlacer.LayerBuilder(this, layouter, layoutGraph, root);
			builder.SetDistance(this.spacing);
			return builder;
		}

		public virtual TreeLayoutBase.Alignment RootAlignment
		{
			get
			{
				return this.rootAlignment;
			}
			set
			{
				this.rootAlignment = value;
			}
		}

		/// <summary>
		/// Fraction of node height at which the alignment line lies, in unrotated coordinates; 0.5
		/// is the middle.
		/// </summary>
		public virtual double VerticalAlignment
		{
			get
			{
				return this.verticalAlignment;
			}
			set
			{
				this.verticalAlignment = value;
			}
		}

		public virtual object Id
		{
			get
			{
				return this.id;
			}
		}

		public virtual double LayerSpacing
		{
			get
			{
				return this.layerSpacing;
			}
			set
			{
				this.layerSpacing = value;
			}
		}

		public virtual NodeVisibility RoutingStyle
		{
			get
			{
				return (NodeVisibility)this.routingStyle;
			}
			set
			{
				this.routingStyle = (int)value;
			}
		}

		/// <summary>
		/// Fraction of layerSpacing by which the bus point lies past the layer's lower extent.
		/// </summary>
		public virtual double BusAlignment
		{
			get
			{
				return this.busAlignment;
			}
			set
			{
				this.busAlignment = value;
			}
		}

		/// <summary>
		/// When set, outgoing edges get built paths even without bus routing instead of having
		/// their bends cleared.
		/// </summary>
		public virtual bool PolylineLabelingEnabled
		{
			get
			{
				return this.polylineLabelingEnabled;
			}
			set
			{
				this.polylineLabelingEnabled = value;
			}
		}
	}
}
