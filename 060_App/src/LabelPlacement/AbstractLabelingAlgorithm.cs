/*
 * Places node and edge labels on a graph after an optional core layouter has run. Each label gets
 * a placement group holding candidate positions. Candidates that overlap nodes or edge segments
 * are penalised and can be removed, and a subclass's ApplyPlacements then chooses among what
 * remains. LayoutWithSelection is the shared path: it checks node sizes, builds a GroupTree when
 * group data is registered, creates the groups, applies placements, optionally records candidates
 * and optionally runs a compaction pass. The hierarchy field is shared with the node-overlap
 * callback and exists only during that call.
 */
namespace LabelPlacement
{
	using global::Collections;
	using global::App.Geometry;
	using global::GraphAlgorithms;
	using global::App.Maps;
	using global::Ranking;
	using global::Algorithms;
	using global::GraphLayout;
	using System;

    /// <summary>
    /// Subclasses supply ApplyPlacements; candidate generation, overlap penalties, size checks and
    /// postprocessing are handled here.
    /// </summary>
    internal abstract class AbstractLabelingAlgorithm : LayoutStageBase
    {
		/// <summary>
		/// When the graph has any data provider under this key, TryApply and LayoutWithSelection
		/// skip the zero-size node check.
		/// </summary>
		private static readonly string NodeSizeCheckedKey;

		/// <summary>
		/// Read by GetCandidateProfit. The constructor installs a CenteredPlacementProfitModel, so
		/// the ratio-based fallback scoring applies only after this is set to null.
		/// </summary>
		private ILabelMeasurer profitModel;

		private bool removeEdgeOverlaps;

		private bool removeNodeOverlaps;

		private bool edgeGroupOverlapAllowed;

		private bool applyPostprocessing;

		private bool moveInternalNodeLabels;

		/// <summary>
		/// When false, every node label is marked Active in CreateLabelGroups, whatever the
		/// selection says.
		/// </summary>
		private bool placeNodeLabels = true;

		/// <summary>
		/// When false, every edge label is marked Active in CreateLabelGroups, whatever the
		/// selection says.
		/// </summary>
		private bool placeEdgeLabels = true;

		private bool useAlternativeSideHandling;

		/// <summary>
		/// Key that LayoutSelection looks up on the graph; null until Selection is set.
		/// </summary>
		private object selectionKey;

		/// <summary>
		/// Built in LayoutWithSelection only when group data is registered, then disposed and reset
		/// to null in its finally block. NodeOverlapCallback receives it, or null for a graph
		/// without groups.
		/// </summary>
		internal GroupTree hierarchy;

		/// <summary>
		/// Candidates from the last run made with storeRects on; null until the first such run.
		/// </summary>
		internal ObjectLinkedList rects;

		internal bool storeRects;

		/// <summary>
		/// Called once candidates have been generated and overlap-filtered. The groups array holds
		/// node labels first, then edge labels, each at the index passed to its constructor.
		/// </summary>
		internal abstract void ApplyPlacements(LayoutGraph graph, RouteGroup[] groups);

		public AbstractLabelingAlgorithm()
		{
			profitModel = null;
			selectionKey = null;
			// Default measurer; set ProfitModel to null to use the ratio-based fallback in
			// GetCandidateProfit.
			ProfitModel = new CenteredPlacementProfitModel();
		}

		public virtual ILabelMeasurer ProfitModel
		{
			get
			{
				return profitModel;
			}
			set
			{
				profitModel = value;
			}
		}

		public virtual bool MoveInternalNodeLabels
		{
			get
			{
				return moveInternalNodeLabels;
			}
			set
			{
				moveInternalNodeLabels = value;
			}
		}

		public virtual bool ApplyPostprocessing
		{
			get
			{
				return applyPostprocessing;
			}
			set
			{
				applyPostprocessing = value;
			}
		}

		public virtual bool UseAlternativeSideHandling
		{
			get
			{
				return useAlternativeSideHandling;
			}
			set
			{
				useAlternativeSideHandling = value;
			}
		}

		public virtual bool RemoveNodeOverlaps
		{
			get
			{
				return removeNodeOverlaps;
			}
			set
			{
				removeNodeOverlaps = value;
			}
		}

		public virtual bool RemoveEdgeOverlaps
		{
			get
			{
				return removeEdgeOverlaps;
			}
			set
			{
				removeEdgeOverlaps = value;
			}
		}

		public virtual bool PlaceNodeLabels
		{
			get
			{
				return placeNodeLabels;
			}
			set
			{
				placeNodeLabels = value;
			}
		}

		public virtual bool PlaceEdgeLabels
		{
			get
			{
				return placeEdgeLabels;
			}
			set
			{
				placeEdgeLabels = value;
			}
		}

		/// <summary>
		/// Write-only. The stored key is read back through SelectionKey and used by
		/// LayoutSelection.
		/// </summary>
		public virtual object Selection
		{
			set
			{
				selectionKey = value;
			}
		}

		public virtual object SelectionKey
		{
			get
			{
				return selectionKey;
			}
		}

		/// <summary>
		/// Returns false instead of throwing when a node or group node has zero width or height,
		/// unless a provider under NodeSizeCheckedKey turns the check off. Otherwise the result is
		/// the core layouter's, or true when none is set.
		/// </summary>
		public override bool TryApply(LayoutGraph graph)
		{
			if (graph.GetDataProvider(NodeSizeCheckedKey) == null)
			{
				try
				{
					CheckNodeSizes(graph);
				}
				catch (ArgumentException)
				{
					return false;
				}
			}
			return CoreLayouter == null || CoreLayouter.TryApply(graph);
		}

		/// <summary>
		/// Unlike TryApply, a zero-size node here makes LayoutSelection throw ArgumentException.
		/// Labels are placed after the core layouter so that they see the final node and edge
		/// geometry.
		/// </summary>
		public override void Apply(LayoutGraph graph)
		{
			if (CoreLayouter != null)
			{
				CoreLayouter.Apply(graph);
			}
			LayoutSelection(graph);
		}

		/// <summary>
		/// The graph serves both as the source of nodes and group flags and as the host that
		/// returns node layouts.
		/// </summary>
		private void CheckNodeSizes(LayoutGraph graph)
		{
			CheckNodeSizes(graph, graph);
		}

		private void CheckNodeSizes(IDataProvider provider, ILabelLayoutHost host)
		{
			ITypedAccessor groupNodes = provider.GetDataProvider(DataKeys.GroupDpKey);
			if (groupNodes == null)
			{
				// Without group data, every node is treated as a regular node.
				groupNodes = ProviderFactory.Constant(false);
			}
			IObjectIterator nodes = provider.GetNodes();
			while (nodes.HasNext)
			{
				object node = nodes.Next();
				if (!groupNodes.GetBoolValue(node))
				{
					CheckNodeSize(host, node);
				}
				else
				{
					CheckGroupNodeSize(host, node);
				}
			}
		}

		/// <summary>
		/// Throws when either side is exactly zero. For example, a 30 x 0 node fails while a 0.5 x
		/// 0.5 node passes; overridable so subclasses can apply their own rule.
		/// </summary>
		protected virtual void CheckNodeSize(ILabelLayoutHost host, object node)
		{
			IRectangle layout = host.GetNodeLayout(node);
			if (layout.Width != 0.0)
			{
				if (layout.Height != 0.0)
				{
					return;
				}
			}
			throw new ArgumentException("Graph contains nodes with zero width/height. Please enlarge those nodes manually or by using LayoutStage y.layout.MinNodeSizeStage.");
		}

		/// <summary>
		/// Same exact-zero test as CheckNodeSize but with a group-specific message, used for nodes
		/// whose group flag is true.
		/// </summary>
		protected virtual void CheckGroupNodeSize(ILabelLayoutHost host, object node)
		{
			IRectangle layout = host.GetNodeLayout(node);
			if (layout.Width != 0.0)
			{
				if (layout.Height != 0.0)
				{
					return;
				}
			}
			throw new ArgumentException("Graph contains group nodes with zero width/height. Please enlarge those nodes manually or by using LayoutStage y.layout.MinNodeSizeStage.");
		}

		public virtual void LayoutSelection(LayoutGraph graph)
		{
			LayoutByKey(graph, selectionKey);
		}

		/// <summary>
		/// Labels for which the key's provider returns false are held in place. When the graph
		/// returns null for the key, the selection is null and all labels of the enabled kinds may
		/// move.
		/// </summary>
		public virtual void LayoutByKey(LayoutGraph graph, object key)
		{
			LayoutWithSelection(graph, graph.GetDataProvider(key));
		}

		/// <summary>
		/// Order matters here. Groups must exist before ApplyPlacements, candidates are recorded
		/// after placement, and compaction runs last over the placed labels. The size check is not
		/// caught, so a zero-size node aborts with ArgumentException before any group is made.
		/// </summary>
		private void LayoutWithSelection(LayoutGraph graph, ITypedAccessor selection)
		{
			if (graph.GetDataProvider(NodeSizeCheckedKey) == null)
			{
				CheckNodeSizes(graph);
			}
			try
			{
				if (graph.GetDataProvider(DataKeys.GroupDpKey) != null)
				{
					hierarchy = new GroupTree(graph);
				}
				RouteGroup[] groups = CreateLabelGroups(graph, selection);
				ApplyPlacements(graph, groups);
				StoreCandidateRects(groups);
				if (applyPostprocessing)
				{
					PostprocessLabels(graph, selection, groups.Length);
				}
			}
			finally
			{
				// Clearing the tree in finally keeps a stale hierarchy from reaching a later call
				// on a graph without group data.
				if (hierarchy != null)
				{
					hierarchy.Dispose();
					hierarchy = null;
				}
			}
		}

		/// <summary>
		/// Moves only the listed labels by turning them into a selection predicate. Each listed
		/// label maps to one shared non-null marker, so membership becomes a non-null lookup.
		/// </summary>
		public virtual void LayoutNodesAndEdges(LayoutGraph graph, ObjectLinkedList nodeLabels, ObjectLinkedList edgeLabels)
		{
			HashMap selectedLabels = new HashMap();
			object marker = new object();
			GraphAlgorithms.ICursor nodeCursor = nodeLabels.GetCursor();
			while (nodeCursor.IsValid)
			{
				ILabelHolder label = (ILabelHolder)nodeCursor.Current;
				selectedLabels.Put(label, marker);
				nodeCursor.Advance();
			}
			GraphAlgorithms.ICursor edgeCursor = edgeLabels.GetCursor();
			while (edgeCursor.IsValid)
			{
				IEdgeLabelHolder label = (IEdgeLabelHolder)edgeCursor.Current;
				selectedLabels.Put(label, marker);
				edgeCursor.Advance();
			}
			ITypedAccessor selection = new MappedNodePredicate(selectedLabels);
			LayoutWithSelection(graph, selection);
		}

		/// <summary>
		/// Compacts the selected labels, using more passes for larger inputs. labelCount is the
		/// number of groups, which equals the number of labels.
		/// </summary>
		internal virtual void PostprocessLabels(LayoutGraph graph, ITypedAccessor selection, int labelCount)
		{
			CompactLayouter layouter = new CompactLayouter();
			// Example: 800 nodes, 300 edges and 0 labels sum to 1100, which takes the 10-pass
			// branch. A sum of exactly 1000 still gets 5 passes because the tests are strict.
			int num = graph.NodeCount + graph.EdgeCount + labelCount;
			if (num > 5000)
			{
				layouter.SetPasses(20.0);
			}
			else if (num > 1000)
			{
				layouter.SetPasses(10.0);
			}
			else
			{
				layouter.SetPasses(5.0);
			}
			layouter.SetStepLimit(35.0);
			layouter.SetSpacing(5.0);
			layouter.SetHorizontalEnabled(true);
			layouter.SetVerticalEnabled(true);
			layouter.SetPreferOriginal(false);
			layouter.Run(graph, selection);
		}

		/// <summary>
		/// A label counts as internal when its box lies inside the node box and its model is not an
		/// OffsetLabelModel.
		/// </summary>
		private bool IsInternalLabel(Rectangle2 nodeBox, ILabelHolder label)
		{
			return nodeBox.Contains(label.Box) && !(label.LabelModel is OffsetLabelModel);
		}

		/// <summary>
		/// Builds one group per label: node labels in node-array order, then edge labels in
		/// edge-cursor order, with num serving as both array index and group id. Setting Active
		/// holds a label where it is. For OffsetLabelModel node labels and RadialLabelModel edge
		/// labels, an Active group gets a single candidate at the current position, while the
		/// others get generated candidates. Labels with other models go through the group's Apply
		/// instead. Overlap penalties are computed over all candidates before returning.
		/// </summary>
		private RouteGroup[] CreateLabelGroups(LayoutGraph graph, ITypedAccessor selection)
		{
			// Sized by CountLabels, so the loops below must visit exactly the same labels; checked
			// arithmetic raises OverflowException instead of wrapping.
			RouteGroup[] groups = new RouteGroup[CountLabels(graph)];
			checked
			{
				int num = 0;
				Vertex[] nodes = graph.GetNodeArray();
				int lastNode = nodes.Length - 1;
				for (int i = 0; i <= lastNode; i++)
				{
					Rectangle2 nodeBox = graph.GetRectangle(nodes[i]);
					ILabelHolder[] labels = graph.GetNodeLabels(nodes[i]);
					int j = 0;
					while (j < labels.Length)
					{
						groups[num] = new NodeLabelPlacement(num, labels[j]);
						if (placeNodeLabels)
						{
							// Internal labels are held unless MoveInternalNodeLabels is set;
							// beyond that, labels outside a non-null selection are held.
							if (!moveInternalNodeLabels && IsInternalLabel(nodeBox, labels[j]))
							{
								groups[num].Active = true;
							}
							else if (selection != null && !selection.GetBoolValue(labels[j]))
							{
								groups[num].Active = true;
							}
						}
						else
						{
							groups[num].Active = true;
						}
						if (labels[j].LabelModel is OffsetLabelModel)
						{
							ObjectLinkedList candidates;
							if (groups[num].Active)
							{
								IEdgeLabelModel model = labels[j].LabelModel;
								// A label without a model parameter falls back to the model's
								// default, so a position can still be computed for its single
								// candidate.
								object parameter = (labels[j].ModelParameter == null) ? model.DefaultParameter : labels[j].ModelParameter;
								Point2 position = model.GetPosition(labels[j].Box, graph.GetNodeLayout(nodes[i]), parameter);
								OwnedLabel label = new OwnedLabel(position, (Extent)labels[j].Box, parameter, labels[j]);
								candidates = new ObjectLinkedList();
								candidates.Add(label);
							}
							else
							{
								candidates = LabelCandidates.PlaceAroundBox(labels[j], graph);
							}
							groups[num].AssignItems(candidates);
						}
						else
						{
							groups[num].Apply(graph);
						}
						j++;
						num++;
					}
				}
				IEdgeCursor edges = graph.GetEdgeCursor();
				while (edges.IsValid)
				{
					Edge edge = edges.Edge;
					IPathLayout path = graph.GetEdgeLayout(edge);
					IRectangle source = graph.GetNodeLayout(edge.Source);
					IRectangle target = graph.GetNodeLayout(edge.Target);
					IEdgeLabelHolder[] edgeLabels = graph.GetEdgeLabels(edge);
					int k = 0;
					while (k < edgeLabels.Length)
					{
						// Edge labels are held when edge labeling is off or when they fall outside
						// a non-null selection; unlike node labels, they have no internal-label
						// rule.
						groups[num] = new LabelGroup(num, edgeLabels[k]);
						if (!placeEdgeLabels)
						{
							groups[num].Active = true;
						}
						else if (selection != null && !selection.GetBoolValue(edgeLabels[k]))
						{
							groups[num].Active = true;
						}
						if (edgeLabels[k].LabelModel is RadialLabelModel)
						{
							ObjectLinkedList candidates;
							if (groups[num].Active)
							{
								INodeLabelModel model = edgeLabels[k].LabelModel;
								object parameter = (edgeLabels[k].ModelParameter == null) ? model.DefaultParameter : edgeLabels[k].ModelParameter;
								Point2 position = model.ComputePosition(edgeLabels[k].Box, path, source, target, parameter);
								EdgePlacedLabel label = new EdgePlacedLabel(position, (Extent)edgeLabels[k].Box, parameter, edgeLabels[k]);
								candidates = new ObjectLinkedList();
								candidates.Add(label);
							}
							else
							{
								// useAlternativeSideHandling is passed straight through to
								// candidate generation.
								candidates = LabelCandidates.GenerateLabelCandidates(edgeLabels[k], graph, useAlternativeSideHandling);
							}
							groups[num].AssignItems(candidates);
						}
						else
						{
							groups[num].Apply(graph);
						}
						k++;
						num++;
					}
					edges.Advance();
				}
				// Node overlaps are resolved before edge overlaps, so candidates removed for
				// touching a node are not swept again against edges.
				ResolveNodeOverlaps(graph, groups);
				ResolveEdgeOverlaps(graph, groups);
				return groups;
			}
		}

		/// <summary>
		/// Sweeps node rectangles and all candidates together, and NodeOverlapCallback sets
		/// NodeOverlapPenalty to 1.0 for each label-node pair it does not excuse. When
		/// RemoveNodeOverlaps is set, a second pass removes penalised candidates from their group
		/// lists.
		/// </summary>
		internal virtual void ResolveNodeOverlaps(LayoutGraph graph, RouteGroup[] groups)
		{
			checked
			{
				ObjectLinkedList obstacles = new ObjectLinkedList();
				INodeCursor nodes = graph.GetNodeCursor();
				while (nodes.IsValid)
				{
					// Each node rectangle is wrapped in a NodeArea so the callback can tell nodes
					// from labels and recover the node.
					obstacles.Add(new NodeArea(graph.GetRectangle(nodes.Node), nodes.Node));
					nodes.Advance();
				}
				int last = groups.Length - 1;
				for (int i = 0; i <= last; i++)
				{
					ObjectLinkedList candidates = groups[i].Items;
					GraphAlgorithms.ICursor cursor = candidates.GetCursor();
					while (cursor.IsValid)
					{
						obstacles.Add(cursor.Current);
						cursor.Advance();
					}
				}
				IntervalSweep.SweepIntersections(obstacles, new NodeOverlapCallback(graph, hierarchy));
				if (removeNodeOverlaps)
				{
					int lastGroup = groups.Length - 1;
					for (int j = 0; j <= lastGroup; j++)
					{
						ObjectLinkedList candidates = groups[j].Items;
						ChainLink cell = candidates.FirstCell;
						while (cell != null)
						{
							PlacedLabel label = (PlacedLabel)cell.Info;
							if (label.NodeOverlapPenalty > 0.0)
							{
								candidates.RemoveCell(cell);
							}
							cell = cell.GetPrevious();
						}
					}
				}
			}
		}

		/// <summary>
		/// Same pattern as ResolveNodeOverlaps, but for edges: every candidate and every segment of
		/// every edge route are swept together. Segments carry their edge so the callback can
		/// compare owners and group ids.
		/// </summary>
		internal virtual void ResolveEdgeOverlaps(LayoutGraph graph, RouteGroup[] groups)
		{
			checked
			{
				ObjectLinkedList obstacles = new ObjectLinkedList();
				int last = groups.Length - 1;
				for (int i = 0; i <= last; i++)
				{
					ObjectLinkedList candidates = groups[i].Items;
					GraphAlgorithms.ICursor cursor = candidates.GetCursor();
					while (cursor.IsValid)
					{
						obstacles.Add(cursor.Current);
						cursor.Advance();
					}
				}
				IEdgeCursor edges = graph.GetEdgeCursor();
				while (edges.IsValid)
				{
					// The route is rebuilt per edge, and each of its segments becomes a separate
					// obstacle.
					PointPath route = LayoutUtilities.CreateEdgeRouteFor(graph, edges.Edge);
					ILineSegmentHolder segments = route.GetSegments();
					LineSegment segment;
					while (segments.IsValid)
					{
						segment = segments.LineSegment;
						obstacles.Add(new OwnedLineSegment(segment, edges.Edge));
						segments.Advance();
					}
					edges.Advance();
				}
				IntervalSweep.SweepIntersections(obstacles, new EdgeOverlapCallback(graph, edgeGroupOverlapAllowed));
				if (removeEdgeOverlaps)
				{
					int lastGroup = groups.Length - 1;
					for (int j = 0; j <= lastGroup; j++)
					{
						ObjectLinkedList candidates = groups[j].Items;
						ChainLink cell = candidates.FirstCell;
						while (cell != null)
						{
							PlacedLabel label = (PlacedLabel)cell.Info;
							if (label.EdgeOverlapPenalty > 0.0)
							{
								candidates.RemoveCell(cell);
							}
							cell = cell.GetPrevious();
						}
					}
				}
			}
		}

		/// <summary>
		/// Total number of labels over all nodes and edges; the checked addition throws
		/// OverflowException instead of wrapping.
		/// </summary>
		private static int CountLabels(LayoutGraph graph)
		{
			int num = 0;
			checked
			{
				for (INodeCursor nodes = graph.GetNodeCursor(); nodes.IsValid; nodes.Advance())
				{
					num += graph.GetNodeLabels(nodes.Node).Length;
				}
				for (IEdgeCursor edges = graph.GetEdgeCursor(); edges.IsValid; edges.Advance())
				{
					num += graph.GetEdgeLabels(edges.Edge).Length;
				}
				return num;
			}
		}

		/// <summary>
		/// Returns the measurer's cost when one is set. Without a measurer, candidates with a
		/// segment parameter score by how close they sit to the middle of the segment, and every
		/// other candidate scores 1.0.
		/// </summary>
		public virtual double GetCandidateProfit(PlacedLabel label)
		{
			double result;
			if (profitModel != null)
			{
				result = profitModel.GetCost(label);
			}
			else
			{
				object parameter = label.Parameter;
				if (parameter is SegmentLabelModel.SegmentLabelParameter)
				{
					SegmentLabelModel.SegmentLabelParameter segmentParameter = (SegmentLabelModel.SegmentLabelParameter)parameter;
					// Example: an AbsRatio of 0.5 gives 1.0, 0.25 gives 1 - |0.25 * 2| = 0.5, and
					// 0 or 1 gives 0.
					result = 1.0 - Math.Abs((0.5 - segmentParameter.AbsRatio) * 2.0);
				}
				else
				{
					result = 1.0;
				}
			}
			return result;
		}

		public virtual ObjectLinkedList Rects
		{
			get
			{
				return rects;
			}
		}

		public virtual bool StoreRects
		{
			get
			{
				return storeRects;
			}
			set
			{
				storeRects = value;
			}
		}

		/// <summary>
		/// Records the candidates left after overlap removal and ApplyPlacements. The list object
		/// is reused and cleared, so Rects reflects only the latest run.
		/// </summary>
		private void StoreCandidateRects(RouteGroup[] groups)
		{
			if (storeRects)
			{
				if (rects == null)
				{
					rects = new ObjectLinkedList();
				}
				else
				{
					rects.Clear();
				}
				checked
				{
					int last = groups.Length - 1;
					for (int i = 0; i <= last; i++)
					{
						ObjectLinkedList candidates = groups[i].Items;
						GraphAlgorithms.ICursor cursor = candidates.GetCursor();
						while (cursor.IsValid)
						{
							rects.Add(cursor.Current);
							cursor.Advance();
						}
					}
				}
			}
		}

		/// <summary>
		/// Passed to EdgeOverlapCallback. When true, an edge label may overlap segments of edges
		/// that share its edge's source or target group id.
		/// </summary>
		public virtual bool EdgeGroupOverlapAllowed
		{
			get
			{
				return edgeGroupOverlapAllowed;
			}
			set
			{
				edgeGroupOverlapAllowed = value;
			}
		}

		static AbstractLabelingAlgorithm()
		{
			NodeSizeCheckedKey = "y.layout.labeling.ABSTRACT_LABELING_ALGORITHM_NODE_SIZE_CHECKED_DPKEY";
		}

        /// <summary>
        /// Predicate over labels that is true exactly when the item has a non-null mapping in the
        /// HashMap.
        /// </summary>
        private sealed class MappedNodePredicate : DataProviderBase2
        {
			private readonly HashMap map;

			public MappedNodePredicate(HashMap map)
			{
				this.map = map;
			}

			public override bool GetBoolValue(object item)
			{
				return map.Get(item) != null;
			}
		}

		/// <summary>
		/// Decides, for each pair the sweep reports, whether a label candidate gets a node-overlap
		/// penalty. Pairs of two labels or of two nodes are ignored, as are internal owned labels.
		/// Against a group node, a label is excused when that group is its node or an ancestor of
		/// it and the label lies fully inside the group's bounds. Edge labels are excused the same
		/// way against ancestors of the edge's source or target.
		/// </summary>
		internal class NodeOverlapCallback : IntervalSweep.IIntervalVisitor
		{
			internal GroupTree hierarchy;
			internal LayoutGraph graph;

			public NodeOverlapCallback(LayoutGraph graph, GroupTree hierarchy)
			{
				this.hierarchy = hierarchy;
				this.graph = graph;
			}

			public virtual void Report(object first, object second)
			{
				PlacedLabel label = null;
				Vertex node = null;
				if (first is PlacedLabel)
				{
					label = (PlacedLabel)first;
				}
				else if (first is NodeArea)
				{
					node = ((NodeArea)first).node;
				}
				if (second is PlacedLabel)
				{
					if (label != null)
					{
						return;
					}
					label = (PlacedLabel)second;
				}
				else if (second is NodeArea)
				{
					if (node != null)
					{
						return;
					}
					node = ((NodeArea)second).node;
				}
				if (label == null)
				{
					return;
				}
				if (label is OwnedLabel && ((OwnedLabel)label).Internal)
				{
					return;
				}
				if (label is OwnedLabel && hierarchy != null && node != null && hierarchy.IsGroupNode(node))
				{
					OwnedLabel nodeLabel = (OwnedLabel)label;
					IRectangle nodeLayout = graph.GetNodeLayout(node);
					// The walk starts at the label's own node, so a label of the group node itself
					// also qualifies.
					Vertex parent = graph.GetNodeOfLabel((ILabelHolder)nodeLabel.Owner);
					while (parent != null)
					{
						// Containment is inclusive on all four sides. For example, a group at
						// (0,0) of size 100 x 50 excuses a label at (90,40) of size 10 x 10, but
						// not one at (91,40).
						if (parent == node && nodeLayout.X <= nodeLabel.X && nodeLayout.Y <= nodeLabel.Y && nodeLayout.X + nodeLayout.Width >= nodeLabel.X + nodeLabel.Width && nodeLayout.Y + nodeLayout.Height >= nodeLabel.Y + nodeLabel.Height)
						{
							return;
						}
						parent = hierarchy.GetParent(parent);
					}
				}
				else if (label is EdgePlacedLabel && hierarchy != null && node != null && hierarchy.IsGroupNode(node))
				{
					EdgePlacedLabel edgeLabel = (EdgePlacedLabel)label;
					Edge edge = graph.GetEdgeOfLabel((IEdgeLabelHolder)edgeLabel.Owner);
					IRectangle nodeLayout = graph.GetNodeLayout(node);
					// Here the walk starts at the parent of each end node, not at the end node
					// itself.
					Vertex sourceParent = hierarchy.GetParent(edge.Source);
					while (sourceParent != null)
					{
						if (sourceParent == node && nodeLayout.X <= edgeLabel.X && nodeLayout.Y <= edgeLabel.Y && nodeLayout.X + nodeLayout.Width >= edgeLabel.X + edgeLabel.Width && nodeLayout.Y + nodeLayout.Height >= edgeLabel.Y + edgeLabel.Height)
						{
							return;
						}
						sourceParent = hierarchy.GetParent(sourceParent);
					}
					Vertex targetParent = hierarchy.GetParent(edge.Target);
					while (targetParent != null)
					{
						if (targetParent == node && nodeLayout.X <= edgeLabel.X && nodeLayout.Y <= edgeLabel.Y && nodeLayout.X + nodeLayout.Width >= edgeLabel.X + edgeLabel.Width && nodeLayout.Y + nodeLayout.Height >= edgeLabel.Y + edgeLabel.Height)
						{
							return;
						}
						targetParent = hierarchy.GetParent(targetParent);
					}
				}
				// Any label-node pair not excused above marks the candidate; the penalty is a flag
				// value and does not accumulate.
				label.NodeOverlapPenalty = 1.0;
			}
		}

		/// <summary>
		/// Sets EdgeOverlapPenalty to 1.0 on a label candidate when a reported edge segment really
		/// crosses its box, apart from the group and own-edge exceptions.
		/// </summary>
		internal class EdgeOverlapCallback : IntervalSweep.IIntervalVisitor
		{
			internal LayoutGraph graph;

			internal bool groupOverlapAllowed;

			internal EdgeOverlapCallback(LayoutGraph graph, bool groupOverlapAllowed)
			{
				this.groupOverlapAllowed = groupOverlapAllowed;
				this.graph = graph;
			}

			public virtual void Report(object first, object second)
			{
				PlacedLabel label = null;
				OwnedLineSegment segment = null;
				if (first is PlacedLabel)
				{
					label = (PlacedLabel)first;
				}
				if (first is OwnedLineSegment)
				{
					segment = (OwnedLineSegment)first;
				}
				if (second is PlacedLabel)
				{
					if (label != null)
					{
						return;
					}
					label = (PlacedLabel)second;
				}
				if (label == null)
				{
					return;
				}
				if (second is OwnedLineSegment)
				{
					segment = (OwnedLineSegment)second;
				}
				// With group overlap allowed, an edge label is excused against segments of any
				// edge whose source group id, or else whose target group id, matches that of the
				// label's own edge. Ids are compared with Equals.
				if (groupOverlapAllowed && segment.GetOwner() != null && label.Owner is IEdgeLabelHolder)
				{
					Edge edge = segment.GetOwner();
					ITypedAccessor groupIds = graph.GetDataProvider(PortConstraintKeys.SourceGroupIdKey);
					object groupId = (groupIds != null) ? groupIds.GetValue(edge) : null;
					if (groupId != null && groupId.Equals(groupIds.GetValue(graph.GetEdgeOfLabel((IEdgeLabelHolder)label.Owner))))
					{
						return;
					}
					groupIds = graph.GetDataProvider(PortConstraintKeys.TargetGroupIdKey);
					groupId = (groupIds != null) ? groupIds.GetValue(edge) : null;
					if (groupId != null && groupId.Equals(groupIds.GetValue(graph.GetEdgeOfLabel((IEdgeLabelHolder)label.Owner))))
					{
						return;
					}
				}
				// An internal label is not penalised for crossing its own edge.
				if (label.Internal && label.Owner is IEdgeLabelHolder && (object)graph.GetEdgeOfLabel((IEdgeLabelHolder)label.Owner) == (object)segment.GetOwner())
				{
					return;
				}
				// This exact test has the final say: a reported pair whose segment misses the
				// label's bounding box leaves the penalty unchanged.
				if (segment.IntersectsBox(label.BoundingBox))
				{
					label.EdgeOverlapPenalty = 1.0;
				}
			}
		}

		/// <summary>
		/// Line segment that remembers its edge, so overlap checks can look up the edge's group ids
		/// or match it to a label's own edge.
		/// </summary>
		internal class OwnedLineSegment : LineSegment
		{
			internal Edge owner;

			internal OwnedLineSegment(LineSegment segment, Edge owner) : base(segment.FirstEndPoint, segment.SecondEndPoint)
			{
				this.owner = owner;
			}

			internal virtual Edge GetOwner()
			{
				return owner;
			}
		}

		/// <summary>
		/// Copy of a node rectangle tagged with its node, used as an obstacle in the sweep.
		/// </summary>
		internal sealed class NodeArea : Rectangle2
		{
			internal Vertex node;

			public NodeArea(Rectangle2 box, Vertex node) : base(box.Left, box.Top, box.widthValue, box.heightValue)
			{
				this.node = node;
			}
        }
    }
}
