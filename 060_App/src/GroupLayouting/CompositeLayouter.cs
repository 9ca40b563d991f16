using GraphLayout;

namespace GroupLayouting
{
	/// <summary>
	/// Layout stage that lays out the contents of each group on its own with the core layouter
	/// and resizes the groups to fit their contents.
	/// </summary>
	class CompositeLayouter : App.Maps.LayoutStageBase
	{
		private GraphAlgorithms.IMutableStore oldGroupLocations;

		private GraphAlgorithms.IMutablePropertyStore portCandidateSet;

		private IRanker groupBoundsCalculator;

		private GraphAlgorithms.ITypedAccessor savedNodeIds;
		private GraphAlgorithms.ITypedAccessor savedParentNodeIds;
		private GraphAlgorithms.ITypedAccessor savedGroupFlags;

		private zaldaNia.yFiles.Util.IMap oldEdgeSources;
		private zaldaNia.yFiles.Util.IMap oldEdgeTargets;
		private zaldaNia.yFiles.Util.IMap oldSourcePorts;
		private zaldaNia.yFiles.Util.IMap oldTargetPorts;

		private GraphAlgorithms.ITypedAccessor sourcePortConstraints;
		private GraphAlgorithms.ITypedAccessor targetPortConstraints;

	    /// <summary>
		/// Initializes a new instance of the <see cref="CompositeLayouter"/> class.
	    ///	</summary>
		public CompositeLayouter() : this(null, new DefaultGroupBoundsCalculator())
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CompositeLayouter"/> class.
		/// </summary>
		/// <param name="core">Specifies the core layouter that should be invoked to perform
		/// the layout.</param>
		public CompositeLayouter(App.Maps.ILayoutStep core) : this(core, new DefaultGroupBoundsCalculator())
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CompositeLayouter"/> class
		/// with the given calculator that determines the bounds of a group from its contents.
		/// </summary>
		/// <param name="core">Specifies the core layouter that should be invoked to perform the layout.</param>
		/// <param name="gbc">Specifies the group bounds calculator.</param>
		public CompositeLayouter(App.Maps.ILayoutStep core, IRanker gbc)
		{
			CoreLayouter = core;
			groupBoundsCalculator = gbc;
		}

		public override bool TryApply(App.Maps.LayoutGraph graph)
		{
			// Only a null graph is rejected.
			return graph != null;
		}

		/// <summary>
		/// Performs the layout with group bound corrections.
		/// </summary>
		/// <param name="graph">The graph to layout.</param>
		public override void Apply(App.Maps.LayoutGraph graph)
		{
			App.Maps.ILayoutStep coreLayouter = CoreLayouter;
			if (GroupTree.IsGrouped(graph))
			{
				GroupTree wrapper = new GroupTree(graph);
				PrepareMapper(graph);

				// Both accessors are read before RemoveGroupingMappers takes their keys off the
				// graph; the local references stay usable for partitioning and hiding.
				GraphAlgorithms.ITypedAccessor parentIdMapper = graph.imethod_4(DataKeys.ParentNodeIdDpKey);
				Algorithms.PartitionIndex partitions = new Algorithms.PartitionIndex(graph, parentIdMapper);

				GraphAlgorithms.ITypedAccessor nodeIdMapper = graph.imethod_4(DataKeys.NodeIdDpKey);

				if (coreLayouter != null)
				{
					// Only filled when a core layouter runs; the compensation methods treat a null
					// store as "no shift".
					oldGroupLocations = graph.vmethod_38();
				}

				// remove the grouping mappers while the core layouter runs
				RemoveGroupingMappers(graph);

				// save the ports of edges with strong port constraints
				StorePortPositions(graph);

				GraphAlgorithms.NodeList groups = wrapper.GetDescendants(wrapper.Root);
				for (GraphAlgorithms.ChainLink rootCell = groups.LastCell;
					 rootCell != null; rootCell = rootCell.GetNext())
				{
					GraphAlgorithms.Vertex contentNode = (GraphAlgorithms.Vertex)rootCell.Info;
					if(wrapper.IsGroupNode(contentNode)) 
					{
						// The partition index is keyed by parent id, so passing this group's id
						// leaves only its direct contents visible to the core layouter.
						partitions.HideOtherPartitions(nodeIdMapper.GetValue(contentNode));
						if (coreLayouter != null)
						{
							FixPortConstraints(graph, wrapper);
							coreLayouter.Apply(graph);
						}
						if (groupBoundsCalculator != null)
						{
							Geometry.RectangleBase newFolderBounds = 
								groupBoundsCalculator.Rank(graph, contentNode, 
								wrapper.GetChildren(contentNode));
							graph.vmethod_16(contentNode);
							graph.vmethod_67(contentNode, newFolderBounds.Width, newFolderBounds.Height);
							graph.vmethod_69(contentNode, newFolderBounds.X, newFolderBounds.Y);
						}
						else 
						{
							graph.vmethod_16(contentNode);
						}
						if(coreLayouter != null) 
						{
							// remember where the group was placed together with its contents
							App.Maps.IRectangle groupLayout = graph.imethod_5(contentNode);
							// This point must be stored before ShiftGroupsBack and before the
							// top-level layout moves the group, since every later compensation is
							// measured against it.
							oldGroupLocations.SetObject(contentNode, new Geometry.PointBase.MutablePoint(groupLayout.X, groupLayout.Y));
							ShiftGroupsBack(graph, wrapper);
						}
					}
				}
				
				// lay out the top level
				GraphAlgorithms.NodeList rootNodes = wrapper.GetChildren(wrapper.Root);
				// The top level is the partition of the root's children, found through the parent
				// id of any one of them; with no root children the key is null.
				object root = rootNodes != null && rootNodes.Count > 0 ? parentIdMapper.GetValue(rootNodes.GetFirstNode()) : null;
				partitions.HideOtherPartitions(root);
				if (coreLayouter != null)
				{
					FixPortConstraints(graph, wrapper);
					coreLayouter.Apply(graph);
					ShiftGroupsBack(graph, wrapper);
				}

				// show the whole graph again
				partitions.RestoreAll();

				// move the group contents along with their groups
				if (coreLayouter != null) 
				{
					portCandidateSet = graph.vmethod_39();
					// The offset starts at zero because top-level nodes were placed by the last
					// core run and are already final.
					ShiftGroupsBackOutside(graph, wrapper, wrapper.Root, 0d, 0d);
					graph.vmethod_41(portCandidateSet);
					portCandidateSet = null;
				}

				// This runs after RestoreAll so that edges hidden during the partial layouts get
				// their ports back too.
				RestorePortPositions(graph);

				// restore grouping mappers
				RestoreGroupingMappers(graph);

				if (coreLayouter != null)
				{
					graph.vmethod_40(oldGroupLocations);
				}
				// Cleared so GetCompensationVector and CompensatePorts return zero vectors outside
				// this pass.
				oldGroupLocations = null;

				wrapper.Dispose();
			}
			else 
			{
				if (coreLayouter != null)
				{
					// This branch is taken when smethod_0 returns false, and the core layouter
					// then runs on the whole graph at once.
					coreLayouter.Apply(graph);
				}
			}
		}

        private void ShiftGroupsBackOutside(App.Maps.LayoutGraph graph, GroupTree wrapper, 
			GraphAlgorithms.Vertex group, double x, double y) 
		{
			for (GraphAlgorithms.ChainLink cell = wrapper.GetChildren(group).FirstCell; cell != null; cell = cell.GetPrevious()) 
			{
				GraphAlgorithms.Vertex node = (GraphAlgorithms.Vertex)cell.Info;
				App.Maps.IRectangle nodeLayout = graph.imethod_5(node);
				nodeLayout.SetLocation(nodeLayout.X + x, nodeLayout.Y + y);
				for (GraphAlgorithms.IEdgeCursor eit = node.EnumerateIncidentEdges(); eit.Ok;
					eit.imethod_0())
				{
					GraphAlgorithms.Edge edge = eit.Edge;
					// An edge is reached from both of its end nodes and from group edge lists, so
					// this flag keeps it from being shifted twice.
					if(portCandidateSet.GetBoolValue(edge)) 
					{
						// this edge was already processed
						continue;
					}

					GraphAlgorithms.Vertex srcNode = edge.GetOpposite(node);
					if(wrapper.GetParent(srcNode) == group ||
						wrapper.GetRepresentative(srcNode, wrapper.GetParent(node)) != null) 
					{
						// shift bend points and ports
						ShiftEdge(graph, edge, x, y);

						// mark edge as processed
						portCandidateSet.SetBool(edge, true);
					}
				}
				if (wrapper.IsGroupNode(node))
				{
					for (GraphAlgorithms.IEdgeCursor outEnum = wrapper.GetEdgesGoingOut(node).GetCursor2(); outEnum.Ok; outEnum.imethod_0())
					{
						GraphAlgorithms.Edge edge = outEnum.Edge;
						if(portCandidateSet.GetBoolValue(edge))
						{
							// this edge was already processed
							continue;
						}

						GraphAlgorithms.Vertex sce = edge.Source;
						GraphAlgorithms.Vertex tge = edge.Target;
						if(wrapper.GetRepresentative(sce, wrapper.GetParent(tge)) == null && 
							wrapper.GetRepresentative(tge, wrapper.GetParent(sce)) == null)
						{
							// shift bend points and ports
							ShiftEdge(graph, edge, x, y);

							// mark edge as processed
							portCandidateSet.SetBool(edge, true);
						}
					}
					for (GraphAlgorithms.IEdgeCursor inEnum = wrapper.GetEdgesGoingIn(node).GetCursor2(); inEnum.Ok; inEnum.imethod_0())
					{
						GraphAlgorithms.Edge edge = inEnum.Edge;
						if(portCandidateSet.GetBoolValue(edge))
						{
							// this edge was already processed
							continue;
						}

						GraphAlgorithms.Vertex sce = edge.Source;
						GraphAlgorithms.Vertex tge = edge.Target;
						if(wrapper.GetRepresentative(sce, wrapper.GetParent(tge)) == null &&
							wrapper.GetRepresentative(tge, wrapper.GetParent(sce)) == null)
						{
							// shift bend points and ports
							ShiftEdge(graph, edge, x, y);
							// mark edge as processed
							portCandidateSet.SetBool(edge, true);
						}
					}

					// shift the group contents recursively
					Geometry.PointBase.MutablePoint r = (Geometry.PointBase.MutablePoint)oldGroupLocations.GetValue(node);
					// Groups are recorded right after their own contents were laid out, and later
					// layouts move only the group node. The difference between its current and
					// recorded location is how far its contents still have to move. For example,
					// recorded (10,20) and now (110,70) shifts the contents by (100,50), and
					// deeper levels build on the already shifted position.
					ShiftGroupsBackOutside(graph, wrapper, node, nodeLayout.X - r.pointX, nodeLayout.Y - r.pointY);
				}
			}
		}

        private void ShiftEdge(App.Maps.LayoutGraph graph, GraphAlgorithms.Edge edge, double dx, double dy) 
		{
			App.Maps.IPathLayout eel = graph.imethod_6(edge);
			for(int i = 0; i < eel.GetPointCount(); i++) 
			{
				App.Geometry.Point2 point = eel.GetPoint(i);
				eel.SetPoint(i, point.XCoord + dx, point.YCoord + dy);
			}
		}

		public virtual IRanker GroupBoundsCalculator
		{
			get
			{
				return groupBoundsCalculator;
			}
			set
			{
				this.groupBoundsCalculator = value;
			}
		}

		private void RemoveGroupingMappers(App.Maps.LayoutGraph graph)
		{
			savedGroupFlags = graph.imethod_4(DataKeys.GroupDpKey);
			savedNodeIds = graph.imethod_4(DataKeys.NodeIdDpKey);
			savedParentNodeIds = graph.imethod_4(DataKeys.ParentNodeIdDpKey);
			graph.vmethod_43(DataKeys.GroupDpKey);
			graph.vmethod_43(DataKeys.NodeIdDpKey);
			graph.vmethod_43(DataKeys.ParentNodeIdDpKey);
		}

		private void RestoreGroupingMappers(App.Maps.LayoutGraph graph)
		{
			graph.vmethod_42(DataKeys.GroupDpKey, savedGroupFlags);
			graph.vmethod_42(DataKeys.NodeIdDpKey, savedNodeIds);
			graph.vmethod_42(DataKeys.ParentNodeIdDpKey, savedParentNodeIds);
		}

		private void StorePortPositions(App.Maps.LayoutGraph graph)
		{
			GraphAlgorithms.IEdgeCursor edges = graph.vmethod_25();
			while (edges.Ok)
			{
				GraphAlgorithms.Edge currentEdge = edges.Edge;
				// Only end points under strong constraints are saved, and only they are written
				// back after layout.
				if (sourcePortConstraints != null && IsTightEdge(currentEdge, sourcePortConstraints))
					oldSourcePorts.Put(currentEdge, graph.vmethod_81(currentEdge));
				if (targetPortConstraints != null && IsTightEdge(currentEdge, targetPortConstraints))
					oldTargetPorts.Put(currentEdge, graph.vmethod_82(currentEdge));
				edges.imethod_0();
			}
		}

		private void RestorePortPositions(App.Maps.LayoutGraph graph)
		{
			App.Geometry.Point2 oldPort;
			GraphAlgorithms.IEdgeCursor edges = graph.vmethod_25();
			while (edges.Ok)
			{
				GraphAlgorithms.Edge currentEdge = edges.Edge;
				oldPort = (App.Geometry.Point2)oldSourcePorts.Get(currentEdge);
				// The saved point is written back only when it differs from the current one.
				if (oldPort != null && graph.vmethod_81(currentEdge).CompareTo(oldPort) != 0)
					graph.vmethod_83(currentEdge, oldPort);
				oldPort = (App.Geometry.Point2)oldTargetPorts.Get(currentEdge);
				if (oldPort != null && graph.vmethod_82(currentEdge).CompareTo(oldPort) != 0)
					graph.vmethod_84(currentEdge, oldPort);
				edges.imethod_0();
			}
		}

		private void PrepareMapper(App.Maps.LayoutGraph graph)
		{
			// New maps for every Apply, so edge ends and ports from an earlier run are not carried
			// over.
			oldEdgeSources = new HashMap();
			oldEdgeTargets = new HashMap();
			oldSourcePorts = new HashMap();
			oldTargetPorts = new HashMap();
			sourcePortConstraints = graph.imethod_4(App.Maps.PortConstraintKeys.SourcePortConstraintKey);
			targetPortConstraints = graph.imethod_4(App.Maps.PortConstraintKeys.TargetPortConstraintKey);
		}

		private void FixPortConstraints(App.Maps.LayoutGraph graph, GroupTree wrapper)
		{
			GraphAlgorithms.INodeCursor it = graph.vmethod_24();
			while (it.Ok)
			{
				GraphAlgorithms.Vertex node = it.Node;
				if (wrapper.IsGroupNode(node))
				{
					GraphAlgorithms.IEdgeCursor oe = wrapper.GetEdgesGoingOut(node).GetCursor2();
					while (oe.Ok)
					{
						GraphAlgorithms.Edge edge = oe.Edge;
						if (edge.Target != node)
						{
							// Edges whose source is currently part of a graph are rerouted
							// directly; otherwise the source's vmethod_10 result must be in a
							// graph.
							if (edge.Source.Graph != null)
							{
								oldEdgeTargets.Put(edge, edge.Target);
								App.Geometry.Point2 oldEdgePos = graph.vmethod_86(edge);
								App.Geometry.Point2 delta = CompensatePorts(graph, wrapper, edge.Target, node);
								// The edge is rerouted to end at the group node and the original
								// target is remembered in oldEdgeTargets, so ShiftGroupsBack can
								// put it back. The end point is moved by the ancestors'
								// compensation so it keeps its place relative to the real target.
								graph.vmethod_11(edge, edge.Source, node);
								graph.vmethod_88(edge, new App.Geometry.Point2(oldEdgePos.XCoord + delta.XCoord, oldEdgePos.YCoord + delta.YCoord));
								if (edge.Graph == null)
									graph.vmethod_14(edge);
							}
							else
							{
								GraphAlgorithms.Vertex predDesc = wrapper.GetRepresentative(edge.Source, wrapper.GetParent(node));
								if (predDesc != null && predDesc.Graph != null)
								{
									oldEdgeTargets.Put(edge, edge.Target);
									App.Geometry.Point2 oldEdgePos = graph.vmethod_86(edge);
									App.Geometry.Point2 delta = CompensatePorts(graph, wrapper, edge.Target, node);
									graph.vmethod_11(edge, edge.Source, node);
									graph.vmethod_88(edge, new App.Geometry.Point2(oldEdgePos.XCoord + delta.XCoord, oldEdgePos.YCoord + delta.YCoord));
								}
							}
						}
						oe.imethod_0();
					}
					oe = wrapper.GetEdgesGoingIn(node).GetCursor2();
					while (oe.Ok)
					{
						GraphAlgorithms.Edge edge = oe.Edge;
						if (edge.Source != node)
						{
							if (edge.Target.Graph != null)
							{
								oldEdgeSources.Put(edge, edge.Source);
								App.Geometry.Point2 oldEdgePos = graph.vmethod_85(edge);
								App.Geometry.Point2 delta = CompensatePorts(graph, wrapper, edge.Source, node);
								graph.vmethod_11(edge, node, edge.Target);
								graph.vmethod_87(edge, new App.Geometry.Point2(oldEdgePos.XCoord + delta.XCoord, oldEdgePos.YCoord + delta.YCoord));
								if (edge.Graph == null)
									graph.vmethod_14(edge);
							}
							else
							{
								GraphAlgorithms.Vertex succDesc = wrapper.GetRepresentative(edge.Target, wrapper.GetParent(node));
								if (succDesc != null && succDesc.Graph != null)
								{
									oldEdgeSources.Put(edge, edge.Source);
									App.Geometry.Point2 oldEdgePos = graph.vmethod_85(edge);
									App.Geometry.Point2 delta = CompensatePorts(graph, wrapper, edge.Source, node);
									graph.vmethod_11(edge, node, edge.Target);
									graph.vmethod_87(edge, new App.Geometry.Point2(oldEdgePos.XCoord + delta.XCoord, oldEdgePos.YCoord + delta.YCoord));
								}
							}
						}
						oe.imethod_0();
					}
				}
				it.imethod_0();
			}
		}

        private void ShiftGroupsBack(App.Maps.LayoutGraph graph, GroupTree wrapper)
        {
            // Both passes walk the same copied list, so changing edge ends does not change which
            // edges are visited.
            var enumerator = new GraphAlgorithms.EdgeList2(graph.vmethod_25());
			var edgeEnumerator = enumerator.GetCursor2();
			// shift the edges back
			while (edgeEnumerator.Ok)
			{
				GraphAlgorithms.Edge edge = edgeEnumerator.Edge;
				var otherEnd = (GraphAlgorithms.Vertex)oldEdgeSources.Get(edge);
				if (otherEnd != null)
				{
					App.Geometry.Point2 oldEdgePos = graph.vmethod_85(edge);
					App.Geometry.Point2 delta = CompensatePorts(graph, wrapper, otherEnd, wrapper.GetParent(edge.Source));
					graph.vmethod_11(edge, otherEnd, edge.Target);
					// Subtracting the delta undoes the one added in FixPortConstraints when the
					// edge was rerouted.
					graph.vmethod_87(edge, new App.Geometry.Point2(oldEdgePos.XCoord - delta.XCoord, oldEdgePos.YCoord - delta.YCoord));
					if (edge.Graph != null)
						graph.vmethod_13(edge);
				}
				edgeEnumerator.imethod_0();
			}
			
			edgeEnumerator = enumerator.GetCursor2();
            while (edgeEnumerator.Ok)
            {
                GraphAlgorithms.Edge edge = edgeEnumerator.Edge;
                var otherEnd = (GraphAlgorithms.Vertex)oldEdgeTargets.Get(edge);
                if (otherEnd != null)
                {
                    App.Geometry.Point2 oldEdgePos = graph.vmethod_86(edge);
                    App.Geometry.Point2 delta = CompensatePorts(graph, wrapper, otherEnd, wrapper.GetParent(edge.Target));
                    graph.vmethod_11(edge, edge.Source, otherEnd);
                    graph.vmethod_88(edge, new App.Geometry.Point2(oldEdgePos.XCoord - delta.XCoord, oldEdgePos.YCoord - delta.YCoord));
                    if (edge.Graph != null)
                        graph.vmethod_13(edge);
                }
                edgeEnumerator.imethod_0();
            }
		}


		private bool IsTightEdge(GraphAlgorithms.Edge edge, GraphAlgorithms.ITypedAccessor tightMapper)
		{
            // Only a strong port side counts; a missing value gives false, and a value of another
            // type makes the cast throw InvalidCastException.
            var weak = (App.Maps.PortSide)tightMapper.GetValue(edge);
            if (weak == null)
				return false;
			return weak.Strong;
		}

		private App.Geometry.Point2 GetCompensationVector(App.Maps.LayoutGraph graph, GraphAlgorithms.Vertex node)
		{
			App.Geometry.Point2 result = null;
			var folder = graph.imethod_5(node);
			if (oldGroupLocations != null)
			{
				var oldContentVec = (Geometry.PointBase.MutablePoint)oldGroupLocations.GetValue(node);
				if (oldContentVec != null)
				{
					// Current group location minus the location recorded after its content layout.
					// For example, recorded (10,20) and now at (40,20) gives (30,0).
					result = new App.Geometry.Point2(folder.X - oldContentVec.pointX, 
						folder.Y - oldContentVec.pointY);
				}
			}
			// Groups with no recorded location contribute a zero vector.
			if (result == null)
				return new App.Geometry.Point2();
			return result;
		}

		private App.Geometry.Point2 CompensatePorts(App.Maps.LayoutGraph graph, GroupTree wrapper, GraphAlgorithms.Vertex node, GraphAlgorithms.Vertex lastNode)
		{
			var o = new App.Geometry.Point2();
			// Without recorded group locations, which happens when there is no core layouter, no
			// compensation is applied.
			if (oldGroupLocations != null)
			{
				// Only ancestors strictly between the node and lastNode count; the walk starts at
				// the node's parent and also stops at the root. For a node in G2 inside G1 with
				// lastNode G1, the result is G2's vector alone.
				for (var currentNode = wrapper.GetParent(node); currentNode != null; currentNode = wrapper.GetParent(currentNode))
				{
					if (currentNode == lastNode)
					{
						break;
					}
					o = App.Geometry.Point2.Add(o, GetCompensationVector(graph, currentNode));
				}
			}
			return o;
		}
	}
}
