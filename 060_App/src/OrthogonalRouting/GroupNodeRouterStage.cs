/*
 * Routes edges that end at group nodes in rounds, after first routing all other edges with the
 * groups removed. Apply hides every group node, optionally leaving a small border node whose
 * self-loop traces the group outline. It routes the remaining edges under an edge filter, then
 * repeatedly re-inserts a batch of group edges with their groups, routes them, pins the group ends
 * to dummy nodes and hides the groups again. Finally it restores groups, edge ends, the caller's
 * selection provider and router setting, and removes the temporary nodes. TryApply reuses Apply
 * through a hook that records whether every core call succeeded.
 */
using GraphLayout;
using App.Geometry;
using Collections;
using App.Maps;
using Ranking;
using Algorithms;
using GraphAlgorithms;

namespace OrthogonalRouting
{
	internal class GroupNodeRouterStage : LayoutStageBase
	{
		internal bool forcesReroute;

		/// <summary>
		/// When true, border nodes stand in for hidden groups; Apply also drops them when the
		/// router's crossing cost is zero or less.
		/// </summary>
		internal bool checksCrossingCost = true;

		internal static readonly object GroupBorderNodeKey;

		public GroupNodeRouterStage()
		{
		}

		public GroupNodeRouterStage(ILayoutStep coreLayouter)
			: base(coreLayouter)
		{
		}

		/// <summary>
		/// The hook takes this stage's core-layouter slot, so each CoreLayouter.Apply inside Apply
		/// becomes a TryApply on the real step. hook.TryApply then puts the real step back and
		/// reports whether every call succeeded.
		/// </summary>
		public override bool TryApply(LayoutGraph graph)
		{
			if (CoreLayouter == null)
			{
				return true;
			}
			GroupNodeRouterHook hook = new GroupNodeRouterHook(this, this);
			Apply(graph);
			return hook.TryApply(graph);
		}

		public override void Apply(LayoutGraph graph)
		{
			OrthogonalEdgeRouter router = FindOrientationStage();
			ITypedAccessor groupNodes = graph.GetDataProvider(DataKeys.GroupDpKey);
			bool addBorderNodes = checksCrossingCost;
			if (router != null && router.CrossingCost <= 0.0)
			{
				addBorderNodes = false;
			}
			// Flat graphs, and chains with no orthogonal router, go straight to the core layouter
			// at the end.
			if (!GroupTree.IsFlat(graph) && router != null)
			{
				IMutablePropertyStore sourceGroups = graph.CreateEdgeMap();
				IMutablePropertyStore targetGroups = graph.CreateEdgeMap();
				EdgeList2 groupEdges = new EdgeList2();
				NodeList hiddenGroups = new NodeList();
				IMutableStore borderNodes = graph.CreateNodeMap();
				if (addBorderNodes)
				{
					graph.SetDataProvider(GroupBorderNodeKey, borderNodes);
				}
				GroupTree tree = new GroupTree(graph);
				INodeCursor nodes = graph.GetNodeCursor();
				while (nodes.IsValid)
				{
					Vertex node = nodes.Node;
					if (groupNodes.GetBoolValue(node))
					{
						groupEdges.AddFromCursor(node.EnumerateIncidentEdges());
						hiddenGroups.Add(node);
						if (addBorderNodes)
						{
							// The border node sits at the group's top-left corner, sized to the
							// router's minimum distance. Its self-loop bends through the other
							// three corners, so the loop outlines the group rectangle.
							Vertex border = graph.CreateNode();
							IRectangle layout = graph.GetNodeLayout(node);
							graph.SetSize(border, router.MinimumDistance, router.MinimumDistance);
							graph.SetLocation(border, layout.X, layout.Y);
							ObjectLinkedList borderPoints = new ObjectLinkedList();
							borderPoints.Add(new Point2(layout.X + layout.Width, layout.Y));
							borderPoints.Add(new Point2(layout.X + layout.Width, layout.Y + layout.Height));
							borderPoints.Add(new Point2(layout.X, layout.Y + layout.Height));
							Edge loop = graph.CreateEdge(border, border);
							graph.SetPoints(loop, borderPoints);
							borderNodes.SetBool(border, true);
						}
						// The group object stays in hiddenGroups and is added back later with
						// AddNodeSilently.
						graph.RemoveNodeSilently(node);
					}
					nodes.Advance();
				}
				ITypedAccessor selectedEdges = graph.GetDataProvider(LayouterKeys.SelectedEdgesKey);
				ITypedAccessor selectedNodes = graph.GetDataProvider(LayouterKeys.SelectedNodesKey);
				// The caller's sphere of action and selection provider are saved here and put back
				// after routing.
				sbyte sphereOfAction = (sbyte)router.SphereOfAction;
				ITypedAccessor edgeFilter = new BorderEdgeFilter(sphereOfAction, selectedEdges, selectedNodes, borderNodes);
				router.SphereOfAction = Stroke.Parallel;
				graph.SetDataProvider(LayouterKeys.SelectedEdgesKey, edgeFilter);
				CoreLayouter.Apply(graph);
				// From here on only edges with a group node at one end or both are admitted, on
				// top of the selection rules.
				edgeFilter = new ContainedEdgeFilter(sphereOfAction, selectedEdges, selectedNodes, borderNodes, groupNodes);
				graph.SetDataProvider(LayouterKeys.SelectedEdgesKey, edgeFilter);
				EdgeList2 pending = new EdgeList2(groupEdges.GetCursor2());
				IObjectSet blockedNodes = new HashSet();
				EdgeList2 batch = new EdgeList2();
				// blockedNodes is empty at the start of each round, so the first pending edge is
				// always taken. A round therefore comes back empty only once pending is empty.
				// Blocking the ancestors and descendants of each hidden endpoint keeps a group and
				// a group nested in or around it out of the same round.
				while (true)
				{
					batch.Clear();
					blockedNodes.Clear();
					for (ChainLink cell = pending.FirstCell; cell != null; cell = cell.GetPrevious())
					{
						Edge edge = (Edge)cell.Info;
						if (!blockedNodes.Contains(edge.Source) && !blockedNodes.Contains(edge.Target))
						{
							if (!graph.Contains(edge.Source))
							{
								for (Vertex parent = tree.GetParent(edge.Source); parent != null; parent = tree.GetParent(parent))
								{
									blockedNodes.Add(parent);
								}
								blockedNodes.AddAll(tree.GetDescendants(edge.Source));
							}
							if (!graph.Contains(edge.Target))
							{
								for (Vertex parent2 = tree.GetParent(edge.Target); parent2 != null; parent2 = tree.GetParent(parent2))
								{
									blockedNodes.Add(parent2);
								}
								blockedNodes.AddAll(tree.GetDescendants(edge.Target));
							}
							batch.Add(edge);
							pending.RemoveCell(cell);
						}
					}
					if (batch.Empty)
					{
						break;
					}
					// The batch's hidden groups and edges are re-inserted so the core layouter can
					// route them.
					IEdgeCursor batchEdges = batch.GetCursor2();
					while (batchEdges.IsValid)
					{
						Edge edge2 = batchEdges.Edge;
						if (!graph.Contains(edge2.Source))
						{
							graph.AddNodeSilently(edge2.Source);
						}
						if (!graph.Contains(edge2.Target))
						{
							graph.AddNodeSilently(edge2.Target);
						}
						if (!graph.Contains(edge2))
						{
							graph.AddEdgeSilently(edge2);
						}
						batchEdges.Advance();
					}
					CoreLayouter.Apply(graph);
					IEdgeCursor routedEdges = batch.GetCursor2();
					while (routedEdges.IsValid)
					{
						// Each group end of a routed edge moves to a new 5 by 5 node centered on
						// the edge's first or last point, and the group is recorded in
						// sourceGroups or targetGroups. The routed edge stays in the graph while
						// the group is hidden again.
						Edge edge3 = routedEdges.Edge;
						if (groupNodes.GetBoolValue(edge3.Source))
						{
							Vertex dummySource = graph.CreateNode();
							graph.SetSize(dummySource, 5.0, 5.0);
							ObjectLinkedList sourcePoints = graph.GetPointList(edge3);
							graph.SetCenter(dummySource, (Point2)sourcePoints.First);
							Vertex groupSource = edge3.Source;
							// SetEdgeEnds can change the bends, so the point list is saved first
							// and set again after.
							graph.SetEdgeEnds(edge3, dummySource, edge3.Target);
							graph.SetPoints(edge3, sourcePoints);
							sourceGroups.SetObject(edge3, groupSource);
						}
						if (groupNodes.GetBoolValue(edge3.Target))
						{
							Vertex dummyTarget = graph.CreateNode();
							graph.SetSize(dummyTarget, 5.0, 5.0);
							ObjectLinkedList targetPoints = graph.GetPointList(edge3);
							graph.SetCenter(dummyTarget, (Point2)targetPoints.Last);
							Vertex groupTarget = edge3.Target;
							graph.SetEdgeEnds(edge3, edge3.Source, dummyTarget);
							graph.SetPoints(edge3, targetPoints);
							targetGroups.SetObject(edge3, groupTarget);
						}
						routedEdges.Advance();
					}
					INodeCursor groups = hiddenGroups.GetNodeCursor();
					for (; groups.IsValid; groups.Advance())
					{
						if (graph.Contains(groups.Node))
						{
							graph.RemoveNodeSilently(groups.Node);
						}
					}
				}
				// Groups must be back in the graph before edges are reattached to them.
				INodeCursor restoredGroups = hiddenGroups.GetNodeCursor();
				for (; restoredGroups.IsValid; restoredGroups.Advance())
				{
					if (!graph.Contains(restoredGroups.Node))
					{
						graph.AddNodeSilently(restoredGroups.Node);
					}
				}
				// Each group edge is reattached to its recorded group ends with its points kept,
				// and its dummy nodes are deleted.
				IEdgeCursor edges = groupEdges.GetCursor2();
				while (edges.IsValid)
				{
					Edge edge4 = edges.Edge;
					Vertex source = (Vertex)sourceGroups.GetValue(edge4);
					Vertex tempSource = null;
					Vertex tempTarget = null;
					if (source == null)
					{
						source = edge4.Source;
					}
					else
					{
						tempSource = edge4.Source;
					}
					Vertex target = (Vertex)targetGroups.GetValue(edge4);
					if (target == null)
					{
						target = edge4.Target;
					}
					else
					{
						tempTarget = edge4.Target;
					}
					ObjectLinkedList points = graph.GetPointList(edge4);
					graph.SetEdgeEnds(edge4, source, target);
					graph.SetPoints(edge4, points);
					if (tempSource != null)
					{
						graph.RemoveNode(tempSource);
					}
					// Skips a node that was already deleted as the dummy source.
					if (tempTarget != null && (object)tempTarget != (object)tempSource)
					{
						graph.RemoveNode(tempTarget);
					}
					edges.Advance();
				}
				// Border nodes are deleted only after all routing rounds are done.
				INodeCursor allNodes = graph.GetNodeCursor();
				for (; allNodes.IsValid; allNodes.Advance())
				{
					if (borderNodes.GetBoolValue(allNodes.Node))
					{
						graph.RemoveNode(allNodes.Node);
					}
				}
				router.SphereOfAction = (Stroke)sphereOfAction;
				// The filter is removed, and the original provider is reinstalled only if one
				// existed.
				graph.RemoveDataProvider(LayouterKeys.SelectedEdgesKey);
				if (selectedEdges != null)
				{
					graph.SetDataProvider(LayouterKeys.SelectedEdgesKey, selectedEdges);
				}
				graph.RegisterEdgeMap(sourceGroups);
				graph.RegisterEdgeMap(targetGroups);
				graph.RegisterNodeMap(borderNodes);
				tree.Dispose();
				return;
			}
			CoreLayouter.Apply(graph);
		}

		/// <summary>
		/// Walks the core-layouter chain and returns the first OrthogonalEdgeRouter. The walk stops
		/// with null at the first step that is not an ICoreLayouterHolder.
		/// </summary>
		internal virtual OrthogonalEdgeRouter FindOrientationStage()
		{
			ILayoutStep coreLayouter = CoreLayouter;
			while (coreLayouter is ICoreLayouterHolder)
			{
				if (coreLayouter is OrthogonalEdgeRouter)
				{
					return (OrthogonalEdgeRouter)coreLayouter;
				}
				coreLayouter = ((ICoreLayouterHolder)coreLayouter).CoreLayouter;
			}
			return null;
		}

		static GroupNodeRouterStage()
		{
			GroupBorderNodeKey = "GroupNodeRouterStage#GROUP_BORDER_NODE_DBKEY";
		}

		/// <summary>
		/// Constructing the hook swaps it into the holder's core-layouter slot, and TryApply must
		/// be called afterwards to undo that swap.
		/// </summary>
		internal class GroupNodeRouterHook : LayoutStageBase
		{
			internal ILayoutStep originalCoreLayouter;

			internal ICoreLayouterHolder holder;

			internal bool allRouted = true;

			private readonly GroupNodeRouterStage owner;

			public GroupNodeRouterHook(GroupNodeRouterStage owner, ICoreLayouterHolder holder)
			{
				this.owner = owner;
				this.holder = holder;
				originalCoreLayouter = holder.CoreLayouter;
				holder.CoreLayouter = this;
			}

			public override void Apply(LayoutGraph graph)
			{
				if (!originalCoreLayouter.TryApply(graph))
				{
					allRouted = false;
				}
			}

			public override bool TryApply(LayoutGraph graph)
			{
				holder.CoreLayouter = originalCoreLayouter;
				return allRouted;
			}
		}

		/// <summary>
		/// Edge selection for the first pass. Sphere code 2 requires a selected edge and code 4 a
		/// selected end node. For every other code, edges whose source is a border node are
		/// rejected, so the outline loops are not rerouted.
		/// </summary>
		private sealed class BorderEdgeFilter : DataProviderBase2
		{
			private readonly sbyte sphereOfAction;

			private readonly ITypedAccessor selectedEdges;

			private readonly ITypedAccessor selectedNodes;

			private readonly IMutableStore borderNodes;

			public BorderEdgeFilter(sbyte sphereOfAction, ITypedAccessor selectedEdges, ITypedAccessor selectedNodes, IMutableStore borderNodes)
			{
				this.sphereOfAction = sphereOfAction;
				this.selectedEdges = selectedEdges;
				this.selectedNodes = selectedNodes;
				this.borderNodes = borderNodes;
			}

			public override bool GetBoolValue(object item)
			{
				Edge edge = (Edge)item;
				if (sphereOfAction == 2 && !selectedEdges.GetBoolValue(edge))
				{
					return false;
				}
				if (sphereOfAction == 4)
				{
					if (!selectedNodes.GetBoolValue(edge.Source) && !selectedNodes.GetBoolValue(edge.Target))
					{
						return false;
					}
				}
				else if (borderNodes.GetBoolValue(edge.Source))
				{
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Applies the same rules as BorderEdgeFilter, then admits only edges with a group node at
		/// one end or both.
		/// </summary>
		private sealed class ContainedEdgeFilter : DataProviderBase2
		{
			private readonly sbyte sphereOfAction;

			private readonly ITypedAccessor selectedEdges;

			private readonly ITypedAccessor selectedNodes;

			private readonly IMutableStore borderNodes;

			private readonly ITypedAccessor groupNodes;

			public ContainedEdgeFilter(sbyte sphereOfAction, ITypedAccessor selectedEdges, ITypedAccessor selectedNodes, IMutableStore borderNodes, ITypedAccessor groupNodes)
			{
				this.sphereOfAction = sphereOfAction;
				this.selectedEdges = selectedEdges;
				this.selectedNodes = selectedNodes;
				this.borderNodes = borderNodes;
				this.groupNodes = groupNodes;
			}

			public override bool GetBoolValue(object item)
			{
				Edge edge = (Edge)item;
				if (sphereOfAction == 2 && !selectedEdges.GetBoolValue(edge))
				{
					return false;
				}
				if (sphereOfAction == 4)
				{
					if (!selectedNodes.GetBoolValue(edge.Source) && !selectedNodes.GetBoolValue(edge.Target))
					{
						return false;
					}
				}
				else if (borderNodes.GetBoolValue(edge.Source))
				{
					return false;
				}
				if (!groupNodes.GetBoolValue(edge.Source))
				{
					return groupNodes.GetBoolValue(edge.Target);
				}
				return true;
			}
		}
	}
}
