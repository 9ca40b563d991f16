/*
 * Lays out a grouped graph one group at a time and then fits each group around its contents. With
 * grouping data providers removed and all other partitions hidden, each group's children are laid
 * out on their own, the group is resized from them and its position is recorded in
 * oldGroupLocations, and the top level is laid out last. Edges that cross a group boundary are
 * temporarily reattached to the group node by FixPortConstraints and reattached to their real ends
 * by ShiftGroupsBack, with port points corrected through CompensatePorts. ShiftGroupsBackOutside
 * finally moves every group's contents by how far the group moved since it was recorded, and
 * strong ports and grouping providers are restored.
 */
using GraphLayout;
using Ranking;

namespace GroupLayouting
{
	/// <summary>
	/// Layout stage that lays out the contents of each group on its own with the core layouter
	/// and resizes the groups to fit their contents.
	/// </summary>
	class CompositeLayouter : App.Maps.LayoutStageBase
	{
		/// <summary>
		/// Per group node, the location recorded right after its contents were laid out; created
		/// only when a core layouter is set, and null outside Apply.
		/// </summary>
		private GraphAlgorithms.IMutableStore oldGroupLocations;

		/// <summary>
		/// Per-edge "already shifted" flag, live only while ShiftGroupsBackOutside runs so that an
		/// edge reached from both of its ends is moved once.
		/// </summary>
		private GraphAlgorithms.IMutablePropertyStore portCandidateSet;

		private IRanker groupBoundsCalculator;

		/// <summary>
		/// Grouping providers saved by RemoveGroupingMappers and put back by
		/// RestoreGroupingMappers; the two calls must stay paired.
		/// </summary>
		private GraphAlgorithms.ITypedAccessor savedNodeIds;
		private GraphAlgorithms.ITypedAccessor savedParentNodeIds;
		private GraphAlgorithms.ITypedAccessor savedGroupFlags;

		/// <summary>
		/// Original source and target of each edge that FixPortConstraints rerouted onto a group
		/// node, read by ShiftGroupsBack to reattach the edge.
		/// </summary>
		private zaldaNia.yFiles.Util.IMap oldEdgeSources;
		private zaldaNia.yFiles.Util.IMap oldEdgeTargets;
		/// <summary>
		/// Relative port points of edges whose port constraint is strong, taken before any layout
		/// and written back at the end.
		/// </summary>
		private zaldaNia.yFiles.Util.IMap oldSourcePorts;
		private zaldaNia.yFiles.Util.IMap oldTargetPorts;

		/// <summary>
		/// May be null when the graph has no such provider, in which case no ports are saved for
		/// that end.
		/// </summary>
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
			// A null core is accepted and turns off every layout and shift step in Apply.
			CoreLayouter = core;
			groupBoundsCalculator = gbc;
		}

		public override bool TryApply(App.Maps.LayoutGraph graph)
		{
			// Accepts any non-null graph, grouped or not.
			return graph != null;
		}

		/// <summary>
		/// Performs the layout with group bound corrections.
		/// </summary>
		/// <param name="graph">The graph to layout.</param>
		public override void Apply(App.Maps.LayoutGraph graph)
		{
			App.Maps.ILayoutStep coreLayouter = CoreLayouter;
			// Ungrouped graphs skip all the partition and port work.
			if (GroupTree.IsGrouped(graph))
			{
				GroupTree wrapper = new GroupTree(graph);
				// Fresh maps are made for each call, and they must exist before StorePortPositions
				// and FixPortConstraints write to them.
				PrepareMapper(graph);

				// The ID providers are read here, before RemoveGroupingMappers drops them from the
				// graph; the local references stay usable for partitioning afterwards.
				GraphAlgorithms.ITypedAccessor parentIdMapper = graph.GetDataProvider(DataKeys.ParentNodeIdDpKey);
				Algorithms.PartitionIndex partitions = new Algorithms.PartitionIndex(graph, parentIdMapper);

				GraphAlgorithms.ITypedAccessor nodeIdMapper = graph.GetDataProvider(DataKeys.NodeIdDpKey);

				if (coreLayouter != null)
				{
					oldGroupLocations = graph.CreateNodeMap();
				}

				// remove the grouping mappers while the core layouter runs
				RemoveGroupingMappers(graph);

				// save the ports of edges with strong port constraints
				StorePortPositions(graph);

				// Each entry is checked with IsGroupNode, so plain leaf descendants are skipped.
				GraphAlgorithms.NodeList groups = wrapper.GetDescendants(wrapper.Root);
				for (GraphAlgorithms.ChainLink rootCell = groups.LastCell;
					 rootCell != null; rootCell = rootCell.GetNext())
				{
					GraphAlgorithms.Vertex contentNode = (GraphAlgorithms.Vertex)rootCell.Info;
					if(wrapper.IsGroupNode(contentNode)) 
					{
						// Keeps only the partition keyed by this group's ID, that is the group's
						// direct children, so the core layouter sees just them.
						partitions.HideOtherPartitions(nodeIdMapper.GetValue(contentNode));
						if (coreLayouter != null)
						{
							FixPortConstraints(graph, wrapper);
							coreLayouter.Apply(graph);
						}
						if (groupBoundsCalculator != null)
						{
							// The returned rectangle becomes the group's new size and location,
							// computed from the children that were just laid out.
							Geometry.RectangleBase newFolderBounds = 
								groupBoundsCalculator.Rank(graph, contentNode, 
								wrapper.GetChildren(contentNode));
							// The group node belongs to its parent's partition and is hidden at
							// this point, so it is added back before its size and location are
							// set.
							graph.AddNodeSilently(contentNode);
							graph.SetSize(contentNode, newFolderBounds.Width, newFolderBounds.Height);
							graph.SetLocation(contentNode, newFolderBounds.X, newFolderBounds.Y);
						}
						else 
						{
							graph.AddNodeSilently(contentNode);
						}
						if(coreLayouter != null) 
						{
							// remember where the group was placed together with its contents
							App.Maps.IRectangle groupLayout = graph.GetNodeLayout(contentNode);
							// Recorded after resizing, so it is the group position that the
							// children's current coordinates match; later offsets are measured
							// against it.
							oldGroupLocations.SetObject(contentNode, new Geometry.PointBase.MutablePoint(groupLayout.X, groupLayout.Y));
							// Reattaches the edges that FixPortConstraints moved onto group nodes
							// and hides them again before the next partition is shown.
							ShiftGroupsBack(graph, wrapper);
						}
					}
				}
				
				// lay out the top level
				GraphAlgorithms.NodeList rootNodes = wrapper.GetChildren(wrapper.Root);
				// The top-level partition is keyed by the parent ID of any top-level node, so the
				// first one is used; with no top-level nodes the key is null.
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
					// The flag map must exist before ShiftGroupsBackOutside runs and is handed
					// back to the graph right after.
					portCandidateSet = graph.CreateEdgeMap();
					// Starts at the root with a zero offset; top-level nodes are already where the
					// last layout put them.
					ShiftGroupsBackOutside(graph, wrapper, wrapper.Root, 0d, 0d);
					graph.RegisterEdgeMap(portCandidateSet);
					portCandidateSet = null;
				}

				// Runs after every shift so strong ports end with their original relative points.
				RestorePortPositions(graph);

				// restore grouping mappers
				RestoreGroupingMappers(graph);

				if (coreLayouter != null)
				{
					// The recorded locations are no longer needed once all contents have been
					// moved.
					graph.RegisterNodeMap(oldGroupLocations);
				}
				oldGroupLocations = null;

				wrapper.Dispose();
			}
			else 
			{
				if (coreLayouter != null)
				{
					// This branch is taken when GroupTree.IsGrouped returns false, and the core layouter
					// then runs on the whole graph at once.
					coreLayouter.Apply(graph);
				}
			}
		}

        /// <summary>
        /// Moves all children of group by (x, y) and then recurses into child groups with that
        /// group's own offset. Example: a group recorded at (10, 20) that the top-level layout
        /// moved to (110, 70) gives its contents an offset of (100, 50). A nested group is first
        /// moved by that same offset, and its own contents then get its new position minus its
        /// recorded one, so parent and child movements add up. Every group reached here needs an
        /// entry in oldGroupLocations.
        /// </summary>
        private void ShiftGroupsBackOutside(App.Maps.LayoutGraph graph, GroupTree wrapper, 
			GraphAlgorithms.Vertex group, double x, double y) 
		{
			for (GraphAlgorithms.ChainLink cell = wrapper.GetChildren(group).FirstCell; cell != null; cell = cell.GetPrevious()) 
			{
				GraphAlgorithms.Vertex node = (GraphAlgorithms.Vertex)cell.Info;
				App.Maps.IRectangle nodeLayout = graph.GetNodeLayout(node);
				nodeLayout.SetLocation(nodeLayout.X + x, nodeLayout.Y + y);
				for (GraphAlgorithms.IEdgeCursor eit = node.EnumerateIncidentEdges(); eit.IsValid;
					eit.Advance())
				{
					GraphAlgorithms.Edge edge = eit.Edge;
					// An edge between two moved nodes is seen from both ends and must be shifted
					// only once.
					if(portCandidateSet.GetBoolValue(edge)) 
					{
						// this edge was already processed
						continue;
					}

					GraphAlgorithms.Vertex srcNode = edge.GetOpposite(node);
					// Shifts the edge when its other end is a sibling inside this group or has a
					// representative at the same level as this node, so it moved together with
					// this node.
					if(wrapper.GetParent(srcNode) == group ||
						wrapper.GetRepresentative(srcNode, wrapper.GetParent(node)) != null) 
					{
						// shift bend points and ports
						ShiftEdge(graph, edge, x, y);

						// mark edge as processed
						portCandidateSet.SetBool(edge, true);
					}
				}
				// Group nodes also carry boundary edges listed by the wrapper that are not
				// incident to them in the graph.
				if (wrapper.IsGroupNode(node))
				{
					for (GraphAlgorithms.IEdgeCursor outEnum = wrapper.GetEdgesGoingOut(node).GetCursor2(); outEnum.IsValid; outEnum.Advance())
					{
						GraphAlgorithms.Edge edge = outEnum.Edge;
						if(portCandidateSet.GetBoolValue(edge))
						{
							// this edge was already processed
							continue;
						}

						GraphAlgorithms.Vertex sce = edge.Source;
						GraphAlgorithms.Vertex tge = edge.Target;
						// Only edges whose ends have no representative in each other's parent
						// level are shifted here; the other edges are left to the incident-edge
						// pass above.
						if(wrapper.GetRepresentative(sce, wrapper.GetParent(tge)) == null && 
							wrapper.GetRepresentative(tge, wrapper.GetParent(sce)) == null)
						{
							// shift bend points and ports
							ShiftEdge(graph, edge, x, y);

							// mark edge as processed
							portCandidateSet.SetBool(edge, true);
						}
					}
					for (GraphAlgorithms.IEdgeCursor inEnum = wrapper.GetEdgesGoingIn(node).GetCursor2(); inEnum.IsValid; inEnum.Advance())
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
					// nodeLayout already includes the shift applied above, so the offset passed
					// down is the group's final position minus its recorded one.
					ShiftGroupsBackOutside(graph, wrapper, node, nodeLayout.X - r.pointX, nodeLayout.Y - r.pointY);
				}
			}
		}

        /// <summary>
        /// Adds (dx, dy) to every point that the edge layout exposes by index; nodes are not
        /// touched here.
        /// </summary>
        private void ShiftEdge(App.Maps.LayoutGraph graph, GraphAlgorithms.Edge edge, double dx, double dy) 
		{
			App.Maps.IPathLayout eel = graph.GetEdgeLayout(edge);
			for(int i = 0; i < eel.GetPointCount(); i++) 
			{
				App.Geometry.Point2 point = eel.GetPoint(i);
				eel.SetPoint(i, point.XCoord + dx, point.YCoord + dy);
			}
		}

		/// <summary>
		/// Setting null makes Apply keep group sizes and only re-add the group nodes.
		/// </summary>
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

		/// <summary>
		/// Drops the grouping providers so the core layouter treats each partition as a flat graph.
		/// </summary>
		private void RemoveGroupingMappers(App.Maps.LayoutGraph graph)
		{
			savedGroupFlags = graph.GetDataProvider(DataKeys.GroupDpKey);
			savedNodeIds = graph.GetDataProvider(DataKeys.NodeIdDpKey);
			savedParentNodeIds = graph.GetDataProvider(DataKeys.ParentNodeIdDpKey);
			graph.RemoveDataProvider(DataKeys.GroupDpKey);
			graph.RemoveDataProvider(DataKeys.NodeIdDpKey);
			graph.RemoveDataProvider(DataKeys.ParentNodeIdDpKey);
		}

		private void RestoreGroupingMappers(App.Maps.LayoutGraph graph)
		{
			graph.SetDataProvider(DataKeys.GroupDpKey, savedGroupFlags);
			graph.SetDataProvider(DataKeys.NodeIdDpKey, savedNodeIds);
			graph.SetDataProvider(DataKeys.ParentNodeIdDpKey, savedParentNodeIds);
		}

		/// <summary>
		/// Saves a relative port point only where the constraint value is present and marked
		/// strong.
		/// </summary>
		private void StorePortPositions(App.Maps.LayoutGraph graph)
		{
			GraphAlgorithms.IEdgeCursor edges = graph.GetEdgeCursor();
			while (edges.IsValid)
			{
				GraphAlgorithms.Edge currentEdge = edges.Edge;
				if (sourcePortConstraints != null && IsTightEdge(currentEdge, sourcePortConstraints))
					oldSourcePorts.Put(currentEdge, graph.GetSourcePointRel(currentEdge));
				if (targetPortConstraints != null && IsTightEdge(currentEdge, targetPortConstraints))
					oldTargetPorts.Put(currentEdge, graph.GetTargetPointRel(currentEdge));
				edges.Advance();
			}
		}

		private void RestorePortPositions(App.Maps.LayoutGraph graph)
		{
			App.Geometry.Point2 oldPort;
			GraphAlgorithms.IEdgeCursor edges = graph.GetEdgeCursor();
			while (edges.IsValid)
			{
				GraphAlgorithms.Edge currentEdge = edges.Edge;
				oldPort = (App.Geometry.Point2)oldSourcePorts.Get(currentEdge);
				// Writes a port back only when it differs from the saved point, and skips edges
				// with nothing saved.
				if (oldPort != null && graph.GetSourcePointRel(currentEdge).CompareTo(oldPort) != 0)
					graph.SetSourcePointRel(currentEdge, oldPort);
				oldPort = (App.Geometry.Point2)oldTargetPorts.Get(currentEdge);
				if (oldPort != null && graph.GetTargetPointRel(currentEdge).CompareTo(oldPort) != 0)
					graph.SetTargetPointRel(currentEdge, oldPort);
				edges.Advance();
			}
		}

		/// <summary>
		/// Reads the port constraint providers while the full graph is still in place.
		/// </summary>
		private void PrepareMapper(App.Maps.LayoutGraph graph)
		{
			oldEdgeSources = new HashMap();
			oldEdgeTargets = new HashMap();
			oldSourcePorts = new HashMap();
			oldTargetPorts = new HashMap();
			sourcePortConstraints = graph.GetDataProvider(App.Maps.PortConstraintKeys.SourcePortConstraintKey);
			targetPortConstraints = graph.GetDataProvider(App.Maps.PortConstraintKeys.TargetPortConstraintKey);
		}

		/// <summary>
		/// For every visible group node, each boundary edge listed by the wrapper is reattached to
		/// the group itself so that the core layouter sees the connection at this level. The
		/// original end is stored so that ShiftGroupsBack can undo this. The port keeps its old
		/// absolute position plus the offset that CompensatePorts computes for the real end,
		/// relative to this group.
		/// </summary>
		private void FixPortConstraints(App.Maps.LayoutGraph graph, GroupTree wrapper)
		{
			GraphAlgorithms.INodeCursor it = graph.GetNodeCursor();
			while (it.IsValid)
			{
				GraphAlgorithms.Vertex node = it.Node;
				if (wrapper.IsGroupNode(node))
				{
					GraphAlgorithms.IEdgeCursor oe = wrapper.GetEdgesGoingOut(node).GetCursor2();
					while (oe.IsValid)
					{
						GraphAlgorithms.Edge edge = oe.Edge;
						// Self-loops on the group are left alone.
						if (edge.Target != node)
						{
							// Edges whose source is currently part of a graph are rerouted
							// directly; otherwise the source's GetRepresentative result must be in a
							// graph.
							if (edge.Source.Graph != null)
							{
								oldEdgeTargets.Put(edge, edge.Target);
								App.Geometry.Point2 oldEdgePos = graph.GetTargetPointAbs(edge);
								App.Geometry.Point2 delta = CompensatePorts(graph, wrapper, edge.Target, node);
								graph.SetEdgeEnds(edge, edge.Source, node);
								graph.SetTargetPointAbs(edge, new App.Geometry.Point2(oldEdgePos.XCoord + delta.XCoord, oldEdgePos.YCoord + delta.YCoord));
								// The edge may be hidden with its old target's partition, so it is
								// made visible for the core layouter.
								if (edge.Graph == null)
									graph.AddEdgeSilently(edge);
							}
							else
							{
								GraphAlgorithms.Vertex predDesc = wrapper.GetRepresentative(edge.Source, wrapper.GetParent(node));
								if (predDesc != null && predDesc.Graph != null)
								{
									oldEdgeTargets.Put(edge, edge.Target);
									App.Geometry.Point2 oldEdgePos = graph.GetTargetPointAbs(edge);
									App.Geometry.Point2 delta = CompensatePorts(graph, wrapper, edge.Target, node);
									graph.SetEdgeEnds(edge, edge.Source, node);
									graph.SetTargetPointAbs(edge, new App.Geometry.Point2(oldEdgePos.XCoord + delta.XCoord, oldEdgePos.YCoord + delta.YCoord));
								}
							}
						}
						oe.Advance();
					}
					oe = wrapper.GetEdgesGoingIn(node).GetCursor2();
					while (oe.IsValid)
					{
						GraphAlgorithms.Edge edge = oe.Edge;
						if (edge.Source != node)
						{
							// Incoming edges are mirrored: the source end is moved onto the group
							// and the original source is stored.
							if (edge.Target.Graph != null)
							{
								oldEdgeSources.Put(edge, edge.Source);
								App.Geometry.Point2 oldEdgePos = graph.GetSourcePointAbs(edge);
								App.Geometry.Point2 delta = CompensatePorts(graph, wrapper, edge.Source, node);
								graph.SetEdgeEnds(edge, node, edge.Target);
								graph.SetSourcePointAbs(edge, new App.Geometry.Point2(oldEdgePos.XCoord + delta.XCoord, oldEdgePos.YCoord + delta.YCoord));
								if (edge.Graph == null)
									graph.AddEdgeSilently(edge);
							}
							else
							{
								GraphAlgorithms.Vertex succDesc = wrapper.GetRepresentative(edge.Target, wrapper.GetParent(node));
								if (succDesc != null && succDesc.Graph != null)
								{
									oldEdgeSources.Put(edge, edge.Source);
									App.Geometry.Point2 oldEdgePos = graph.GetSourcePointAbs(edge);
									App.Geometry.Point2 delta = CompensatePorts(graph, wrapper, edge.Source, node);
									graph.SetEdgeEnds(edge, node, edge.Target);
									graph.SetSourcePointAbs(edge, new App.Geometry.Point2(oldEdgePos.XCoord + delta.XCoord, oldEdgePos.YCoord + delta.YCoord));
								}
							}
						}
						oe.Advance();
					}
				}
				it.Advance();
			}
		}

        private void ShiftGroupsBack(App.Maps.LayoutGraph graph, GroupTree wrapper)
        {
            // The edges are copied into a list first because the loops below remove edges from the
            // graph while walking them.
            var enumerator = new GraphAlgorithms.EdgeList2(graph.GetEdgeCursor());
			var edgeEnumerator = enumerator.GetCursor2();
			// shift the edges back
			while (edgeEnumerator.IsValid)
			{
				GraphAlgorithms.Edge edge = edgeEnumerator.Edge;
				var otherEnd = (GraphAlgorithms.Vertex)oldEdgeSources.Get(edge);
				if (otherEnd != null)
				{
					App.Geometry.Point2 oldEdgePos = graph.GetSourcePointAbs(edge);
					// Reconnecting to the original end reverses the compensation applied in
					// FixPortConstraints, so the same vector is subtracted.
					App.Geometry.Point2 delta = CompensatePorts(graph, wrapper, otherEnd, wrapper.GetParent(edge.Source));
					graph.SetEdgeEnds(edge, otherEnd, edge.Target);
					graph.SetSourcePointAbs(edge, new App.Geometry.Point2(oldEdgePos.XCoord - delta.XCoord, oldEdgePos.YCoord - delta.YCoord));
					// Reattached edges point into hidden partitions, so they are hidden again.
					if (edge.Graph != null)
						graph.RemoveEdgeSilently(edge);
				}
				edgeEnumerator.Advance();
			}
			
			edgeEnumerator = enumerator.GetCursor2();
            while (edgeEnumerator.IsValid)
            {
                GraphAlgorithms.Edge edge = edgeEnumerator.Edge;
                var otherEnd = (GraphAlgorithms.Vertex)oldEdgeTargets.Get(edge);
                if (otherEnd != null)
                {
                    App.Geometry.Point2 oldEdgePos = graph.GetTargetPointAbs(edge);
                    App.Geometry.Point2 delta = CompensatePorts(graph, wrapper, otherEnd, wrapper.GetParent(edge.Target));
                    graph.SetEdgeEnds(edge, edge.Source, otherEnd);
                    graph.SetTargetPointAbs(edge, new App.Geometry.Point2(oldEdgePos.XCoord - delta.XCoord, oldEdgePos.YCoord - delta.YCoord));
                    if (edge.Graph != null)
                        graph.RemoveEdgeSilently(edge);
                }
                edgeEnumerator.Advance();
            }
		}


		private bool IsTightEdge(GraphAlgorithms.Edge edge, GraphAlgorithms.ITypedAccessor tightMapper)
		{
            // A missing constraint value counts as not strong.
            var weak = (App.Maps.PortSide)tightMapper.GetValue(edge);
            if (weak == null)
				return false;
			return weak.Strong;
		}

		/// <summary>
		/// Returns how far a group has moved since its location was recorded; this is the zero
		/// point when there is no record. Example: recorded at (10, 20) and now at (40, 25), the
		/// result is (30, 5).
		/// </summary>
		private App.Geometry.Point2 GetCompensationVector(App.Maps.LayoutGraph graph, GraphAlgorithms.Vertex node)
		{
			App.Geometry.Point2 result = null;
			var folder = graph.GetNodeLayout(node);
			if (oldGroupLocations != null)
			{
				var oldContentVec = (Geometry.PointBase.MutablePoint)oldGroupLocations.GetValue(node);
				if (oldContentVec != null)
				{
					result = new App.Geometry.Point2(folder.X - oldContentVec.pointX, 
						folder.Y - oldContentVec.pointY);
				}
			}
			if (result == null)
				return new App.Geometry.Point2();
			return result;
		}

		/// <summary>
		/// Sums the movement vectors of node's ancestors, starting with its parent and stopping
		/// before lastNode or at the top of the tree. For a node in group B inside group A, with
		/// lastNode being A's parent, the result is B's vector plus A's vector. It is zero when no
		/// locations were recorded.
		/// </summary>
		private App.Geometry.Point2 CompensatePorts(App.Maps.LayoutGraph graph, GroupTree wrapper, GraphAlgorithms.Vertex node, GraphAlgorithms.Vertex lastNode)
		{
			var o = new App.Geometry.Point2();
			if (oldGroupLocations != null)
			{
				for (var currentNode = wrapper.GetParent(node); currentNode != null; currentNode = wrapper.GetParent(currentNode))
				{
					// lastNode itself and everything above it are excluded.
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
