/*
 * Lays out a graph orthogonally with a main flow direction, building source-end and target-end
 * group settings for each edge from port group ids and an optional directed-edge flag. ApplyLayout
 * first decides whether target or source groups dominate. If source groups dominate, every edge is
 * reversed and the two group id providers are swapped, and the same flip undoes this at the end.
 * Settings are assigned per edge, then two merge passes swap some of them for low-priority copies.
 * Both maps sit on the graph only while the orthogonal stage runs inside an orientation stage.
 */
using System;

using GraphLayout;
using GraphAlgorithms;
using App.Maps;
using Algorithms;
using Collections;
using Direction = App.Maps.Direction;
using zaldaNia.yFiles.Util;

namespace Layouts
{
	internal class DirectedOrthogonalLayouter : CanonicalMultiStageLayouter
	{
		/// <summary>
		/// The DataProvider key which may be used to specify the directed edges of the graph.
		/// </summary>
		public static readonly object DirectedEdgeKey = "#DIRECTED_EDGE_DPKEY";

		/// <summary>
		/// Default 20. Copied to the component layouter in Apply and used as the stage's minimum
		/// distance in ApplyLayout.
		/// </summary>
		private int grid = 20;

		private bool useSketchDrawing;

		/// <summary>
		/// True, the default, gives the stage layer spacing 2; false gives 3.
		/// </summary>
		private bool usePostprocessing = true;

		/// <summary>
		/// Backing values for the two label properties. They are kept even while no translator is
		/// active, so each setter can recompute the translator flags from both.
		/// </summary>
		private bool integratedEdgeLabeling;

		private bool considerNodeLabels;

		/// <summary>
		/// Created once and reinstalled whenever either label option is on, so its flags persist
		/// between settings.
		/// </summary>
		private ICoreLayouterHolder labelLayouter;

		/// <summary>
		/// Initializes a new instance of this layout algorithm with default settings.
		/// </summary>
		public DirectedOrthogonalLayouter()
		{
			labelLayouter = new LabelLayoutTranslator();
			// Parallel-edge and self-loop stages of the base layouter are switched off from
			// construction on.
			base.ParallelEdgeLayouterEnabled = false;
			base.SelfLoopLayouterEnabled = false;
		}

		/// <summary>
		/// Gets or sets whether node labels should be considered to contribute to node bounding boxes.
		/// </summary>
		public virtual bool ConsiderNodeLabels
		{
			get
			{
				// The flag is read from the active label layouter, not the field. If some other
				// layouter is installed while the field is true, the state cannot be reported and
				// an exception is thrown.
				ICoreLayouterHolder holder = base.LabelLayouter;
				if (holder is LabelLayoutTranslator translator)
				{
					return translator.TranslateNodeLabels;
				}
				if (considerNodeLabels)
				{
					throw new InvalidOperationException("No LabelLayoutTranslator registered");
				}
				return false;
			}
			set
			{
				considerNodeLabels = value;
				// Re-runs the edge-label setter so the translator's three flags and the enabled
				// state are recomputed from both fields.
				IntegratedEdgeLabeling = integratedEdgeLabeling;
			}
		}

		/// <summary>
		/// Gets or sets whether edge labels should be considered during the layout algorithm.
		/// </summary>
		public virtual bool IntegratedEdgeLabeling
		{
			get
			{
				ICoreLayouterHolder holder = base.LabelLayouter;
				if (holder is LabelLayoutTranslator translator)
				{
					// Counts as on only when edge labels are both translated and written back,
					// matching the setter, which sets both together.
					return translator.TranslateEdgeLabels && translator.WriteBackEdgeLabels;
				}
				if (integratedEdgeLabeling)
				{
					throw new InvalidOperationException("No LabelLayoutTranslator registered");
				}
				return false;
			}
			set
			{
				integratedEdgeLabeling = value;
				// With both options off, the label stage is disabled, but the translator keeps its
				// last flags.
				if (!integratedEdgeLabeling && !considerNodeLabels)
				{
					base.LabelLayouterEnabled = false;
					return;
				}
				// Reinstalls the held translator, replacing any other label layouter set on the
				// base.
				base.LabelLayouter = labelLayouter;
				ICoreLayouterHolder holder = base.LabelLayouter;
				if (holder is LabelLayoutTranslator translator)
				{
					translator.TranslateEdgeLabels = integratedEdgeLabeling;
					translator.WriteBackEdgeLabels = integratedEdgeLabeling;
					translator.TranslateNodeLabels = considerNodeLabels;
				}
				base.LabelLayouterEnabled = true;
			}
		}

		/// <summary>
		/// Gets or sets the grid spacing.
		/// </summary>
		public virtual int Grid
		{
			get
			{
				return grid;
			}
			set
			{
				grid = value;
			}
		}

		/// <summary>
		/// Gets or sets whether or not the diagram should be drawn similar to a manual drawing.
		/// </summary>
		public virtual bool UseSketchDrawing
		{
			get
			{
				return useSketchDrawing;
			}
			set
			{
				useSketchDrawing = value;
			}
		}

		/// <summary>
		/// Gets or sets whether or not postprocessing should be performed on the layout.
		/// </summary>
		public virtual bool UsePostprocessing
		{
			get
			{
				return usePostprocessing;
			}
			set
			{
				usePostprocessing = value;
			}
		}

		public override void Apply(LayoutGraph graph)
		{
			((ComponentLayouter)base.ComponentLayouter).GridSpacing = Grid;
			base.Apply(graph);
		}

		/// <summary>
		/// Performs the actual layout calculation.
		/// </summary>
		public override void ApplyLayout(LayoutGraph graph)
		{
			// Per-edge group settings for the source end and the target end. Both are filled below
			// and handed to the stage through the GroupSettings keys.
			IMutablePropertyStore sourceGroups = graph.CreateEdgeMap();
			IMutablePropertyStore targetGroups = graph.CreateEdgeMap();
			// Ties and a missing source provider keep the direction. Otherwise the graph is
			// flipped so the more common groups sit at the target end.
			bool keepDirection = PrefersTargetGroups(graph);
			if (!keepDirection)
			{
				// The flip must precede AssignGroupSettings, which reads the swapped id providers
				// and the reversed edge ends.
				FlipPreferredPlacements(graph);
			}
			AssignGroupSettings(graph, sourceGroups, targetGroups);
			// Directed merging runs first; the undirected pass then sees the settings the first
			// pass replaced.
			MergeDirectedEdgeEnds(graph, sourceGroups, targetGroups);
			MergeUndirectedEdgeEnds(graph, sourceGroups, targetGroups);
			graph.SetDataProvider(GroupSettings.SourceGroupKey, sourceGroups);
			graph.SetDataProvider(GroupSettings.TargetGroupKey, targetGroups);
			OrthogonalLayoutStage stage = new OrthogonalLayoutStage();
			stage.IsFixedLayout(graph.GetDataProvider(LabelLayoutKeys.NodeLabelLayoutKey) != null);
			stage.IsCompact(graph.GetDataProvider(LabelLayoutKeys.EdgeLabelLayoutKey) != null);
			stage.BendCost(0);
			if (usePostprocessing)
			{
				stage.LayerSpacing(2);
			}
			else
			{
				stage.LayerSpacing(3);
			}
			stage.IsBalanced(true);
			stage.IsEdgeRouting(UseSketchDrawing);
			stage.MinimumDistance(Grid);
			// Flow is left-to-right when the direction was kept and top-to-bottom when the graph
			// was flipped.
			PartitionOrientationStage orientationStage = new PartitionOrientationStage(keepDirection ? Direction.FlowLeftToRight : Direction.TopToBottom);
			orientationStage.CoreLayouter = stage;
			orientationStage.Apply(graph);
			// Each provider is removed before its map is given back through RegisterEdgeMap.
			graph.RemoveDataProvider(GroupSettings.SourceGroupKey);
			graph.RegisterEdgeMap(sourceGroups);
			graph.RemoveDataProvider(GroupSettings.TargetGroupKey);
			graph.RegisterEdgeMap(targetGroups);
			// The second flip reverses every edge again and swaps the id providers back, restoring
			// the caller's directions and label preferences.
			if (!keepDirection)
			{
				FlipPreferredPlacements(graph);
			}
		}

		/// <summary>
		/// Reverses all edges and mirrors the preferred placements of their labels.
		/// </summary>
		internal virtual void FlipPreferredPlacements(LayoutGraph graph)
		{
			ITypedAccessor labelProvider = graph.GetDataProvider(LabelLayoutKeys.EdgeLabelLayoutKey);
			IEdgeCursor cursor = graph.GetEdgeCursor();
			while (cursor.IsValid)
			{
				Edge edge = cursor.Edge;
				// The path is read before reversal and stored reversed, so the bends keep their
				// geometry while the point order follows the new direction.
				App.Geometry.PointPath patternLayout = graph.GetPath(edge);
				graph.ReverseEdge(edge);
				patternLayout = patternLayout.Reversed();
				graph.SetPath(edge, patternLayout);
				if (labelProvider != null)
				{
					LabelCandidate2[] array = (LabelCandidate2[])labelProvider.GetValue(edge);
					if (array != null)
					{
						for (int i = 0; i < array.Length; i++)
						{
							LabelCandidate2 label = array[i];
							// The bits under mask 7 and under mask 56 are handled separately; only
							// 1/2 and 16/32 swap, and other values stay. Bits outside both masks
							// are not carried into the result. Example: placement 17 splits into 1
							// and 16, which become 2 and 32, giving 34.
							int side = (int)label.PreferredPlacement & 7;
							if (side == 1)
							{
								side = 2;
							}
							else if (side == 2)
							{
								side = 1;
							}
							int position = (int)label.PreferredPlacement & 56;
							if (position == 16)
							{
								position = 32;
							}
							else if (position == 32)
							{
								position = 16;
							}
							label.PreferredPlacement = (LabelPlacement2)(side | position);
						}
					}
				}
				cursor.Advance();
			}
			// Swapping the providers matches the reversed edges, so two calls restore both the
			// edges and the providers.
			ITypedAccessor sourceGroupIds = graph.GetDataProvider(PortConstraintKeys.SourceGroupIdKey);
			graph.SetDataProvider(PortConstraintKeys.SourceGroupIdKey, graph.GetDataProvider(PortConstraintKeys.TargetGroupIdKey));
			graph.SetDataProvider(PortConstraintKeys.TargetGroupIdKey, sourceGroupIds);
		}

		/// <summary>
		/// For edges running forward in topological order, settings with the target role are
		/// replaced by low-priority copies. The copies keep both ids and pass 1 as the third
		/// argument.
		/// </summary>
		internal virtual void MergeDirectedEdgeEnds(LayoutGraph graph, IMutablePropertyStore sourceGroups, IMutablePropertyStore targetGroups)
		{
			GraphMutator mutator = new GraphMutator(graph);
			IEdgeCursor cursor = graph.GetEdgeCursor();
			while (cursor.IsValid)
			{
				GroupSettings sourceSettings = (GroupSettings)sourceGroups.GetValue(cursor.Edge);
				GroupSettings targetSettings = (GroupSettings)targetGroups.GetValue(cursor.Edge);
				// AssignGroupSettings gave every edge settings in both maps, so these casts find a
				// value. Edges where neither end has the target role are registered with the
				// mutator. ProcessPending is called only after all replacements are stored.
				if (!sourceSettings.IsTargetRole() && !targetSettings.IsTargetRole())
				{
					mutator.AddEdge(cursor.Edge);
				}
				cursor.Advance();
			}
			int[] order = new int[graph.NodeTally];
			// One index per node, looked up by node Index. An edge counts as forward when its
			// source index is lower than its target index.
			GraphSorting.ComputeTopologicalIndices(graph, order);
			IMap replacements = new HashMap();
			IEdgeCursor forwardCursor = graph.GetEdgeCursor();
			while (forwardCursor.IsValid)
			{
				Edge edge = forwardCursor.Edge;
				if (order[edge.Source.Index] < order[edge.Target.Index])
				{
					GroupSettings sourceSettings = (GroupSettings)sourceGroups.GetValue(forwardCursor.Edge);
					// Replacements are keyed by the settings object. Edges sharing one object,
					// whether members of a port group or an edge's two ends, therefore get the
					// same copy.
					GroupSettings replacement = (GroupSettings)replacements.Get(sourceSettings);
					if (replacement == null && sourceSettings.IsTargetRole())
					{
						replacement = new GroupSettings(sourceSettings.SourceGroupId(), sourceSettings.TargetGroupId(), 1, false, GroupSettings.LowPriority);
						replacements.Put(sourceSettings, replacement);
					}
					GroupSettings targetSettings = (GroupSettings)targetGroups.GetValue(forwardCursor.Edge);
					replacement = (GroupSettings)replacements.Get(targetSettings);
					if (replacement == null && targetSettings.IsTargetRole())
					{
						replacement = new GroupSettings(targetSettings.SourceGroupId(), targetSettings.TargetGroupId(), 1, false, GroupSettings.LowPriority);
						replacements.Put(targetSettings, replacement);
					}
				}
				forwardCursor.Advance();
			}
			// Replacement runs over all edges, not only forward ones, so a group touched by one
			// forward edge is replaced for every member.
			IEdgeCursor replaceCursor = graph.GetEdgeCursor();
			while (replaceCursor.IsValid)
			{
				Edge edge = replaceCursor.Edge;
				GroupSettings sourceSettings = (GroupSettings)sourceGroups.GetValue(edge);
				if (sourceSettings != null && replacements.ContainsKey(sourceSettings))
				{
					GroupSettings sourceReplacement = (GroupSettings)replacements.Get(sourceSettings);
					sourceGroups.SetObject(edge, sourceReplacement);
				}
				GroupSettings targetSettings = (GroupSettings)targetGroups.GetValue(edge);
				if (targetSettings != null && replacements.ContainsKey(targetSettings))
				{
					GroupSettings targetReplacement = (GroupSettings)replacements.Get(targetSettings);
					targetGroups.SetObject(edge, targetReplacement);
				}
				replaceCursor.Advance();
			}
			mutator.ProcessPending();
		}

		/// <summary>
		/// Same scheme as the directed pass, but keyed on fixed settings, and the copy keeps the
		/// original source group type. Edges where neither end is fixed go to the mutator.
		/// </summary>
		internal virtual void MergeUndirectedEdgeEnds(LayoutGraph graph, IMutablePropertyStore sourceGroups, IMutablePropertyStore targetGroups)
		{
			GraphMutator mutator = new GraphMutator(graph);
			IEdgeCursor cursor = graph.GetEdgeCursor();
			while (cursor.IsValid)
			{
				GroupSettings sourceSettings = (GroupSettings)sourceGroups.GetValue(cursor.Edge);
				GroupSettings targetSettings = (GroupSettings)targetGroups.GetValue(cursor.Edge);
				if (!sourceSettings.IsFixed() && !targetSettings.IsFixed())
				{
					mutator.AddEdge(cursor.Edge);
				}
				cursor.Advance();
			}
			// Marks the first incoming edge of each target node in cursor order; every other edge
			// is a candidate. Example: with edges a→x, b→x, c→y in that order, a→x and c→y are
			// marked, and only b→x can have its fixed settings replaced.
			IMutablePropertyStore firstInEdges = MapFactory.EdgeMapFromBools(new bool[graph.EdgeCount]);
			IMutableStore reachedTargets = MapFactory.NodeMapFromBools(new bool[graph.NodeCount]);
			IEdgeCursor markCursor = graph.GetEdgeCursor();
			while (markCursor.IsValid)
			{
				Edge edge = markCursor.Edge;
				if (!reachedTargets.GetBoolValue(edge.Target))
				{
					firstInEdges.SetBool(edge, value: true);
					reachedTargets.SetBool(edge.Target, value: true);
				}
				markCursor.Advance();
			}
			IMap replacements = new HashMap();
			IEdgeCursor collectCursor = graph.GetEdgeCursor();
			while (collectCursor.IsValid)
			{
				Edge edge = collectCursor.Edge;
				if (!firstInEdges.GetBoolValue(edge))
				{
					GroupSettings sourceSettings = (GroupSettings)sourceGroups.GetValue(collectCursor.Edge);
					GroupSettings replacement = (GroupSettings)replacements.Get(sourceSettings);
					if (replacement == null && sourceSettings.IsFixed())
					{
						replacement = new GroupSettings(sourceSettings.SourceGroupId(), sourceSettings.TargetGroupId(), sourceSettings.SourceGroupType(), false, GroupSettings.LowPriority);
						replacements.Put(sourceSettings, replacement);
					}
					GroupSettings targetSettings = (GroupSettings)targetGroups.GetValue(collectCursor.Edge);
					replacement = (GroupSettings)replacements.Get(targetSettings);
					if (replacement == null && targetSettings.IsFixed())
					{
						replacement = new GroupSettings(targetSettings.SourceGroupId(), targetSettings.TargetGroupId(), targetSettings.SourceGroupType(), false, GroupSettings.LowPriority);
						replacements.Put(targetSettings, replacement);
					}
				}
				collectCursor.Advance();
			}
			// As in the directed pass, every edge holding a replaced object is updated, including
			// first-in edges that share it.
			IEdgeCursor replaceCursor = graph.GetEdgeCursor();
			while (replaceCursor.IsValid)
			{
				Edge edge = replaceCursor.Edge;
				GroupSettings sourceSettings = (GroupSettings)sourceGroups.GetValue(edge);
				if (sourceSettings != null && replacements.ContainsKey(sourceSettings))
				{
					GroupSettings sourceReplacement = (GroupSettings)replacements.Get(sourceSettings);
					sourceGroups.SetObject(edge, sourceReplacement);
				}
				GroupSettings targetSettings = (GroupSettings)targetGroups.GetValue(edge);
				if (targetSettings != null && replacements.ContainsKey(targetSettings))
				{
					GroupSettings targetReplacement = (GroupSettings)replacements.Get(targetSettings);
					targetGroups.SetObject(edge, targetReplacement);
				}
				replaceCursor.Advance();
			}
			mutator.ProcessPending();
		}

		/// <summary>
		/// Each edge gets one new settings object, stored in both maps. Edges flagged true under
		/// DirectedEdgeKey get the directed form; with no such provider, every edge gets the
		/// undirected form. Port groups then overwrite single ends.
		/// </summary>
		private void AssignGroupSettings(LayoutGraph graph, IMutablePropertyStore sourceGroups, IMutablePropertyStore targetGroups)
		{
			ITypedAccessor directedEdges = graph.GetDataProvider(DirectedEdgeKey);
			ITypedAccessor sourceGroupIds = graph.GetDataProvider(PortConstraintKeys.SourceGroupIdKey);
			ITypedAccessor targetGroupIds = graph.GetDataProvider(PortConstraintKeys.TargetGroupIdKey);
			IEdgeCursor cursor = graph.GetEdgeCursor();
			while (cursor.IsValid)
			{
				Edge edge = cursor.Edge;
				if (directedEdges != null && directedEdges.GetBoolValue(edge))
				{
					GroupSettings settings = new GroupSettings(1, 2, 2, false, GroupSettings.LowPriority);
					sourceGroups.SetObject(edge, settings);
					targetGroups.SetObject(edge, settings);
				}
				else
				{
					GroupSettings settings = new GroupSettings(0, 2, 1, false, GroupSettings.LowPriority);
					sourceGroups.SetObject(edge, settings);
					targetGroups.SetObject(edge, settings);
				}
				cursor.Advance();
			}
			GroupEdgesByPortGroup(graph, sourceGroupIds, true, directedEdges, sourceGroups);
			GroupEdgesByPortGroup(graph, targetGroupIds, false, directedEdges, targetGroups);
		}

		/// <summary>
		/// Example: no source provider returns true, and a source provider alone returns false.
		/// With both present, 4 edges with a source id and 4 with a target id return true, while 5
		/// and 4 return false.
		/// </summary>
		private bool PrefersTargetGroups(LayoutGraph graph)
		{
			ITypedAccessor sourceGroupIds = graph.GetDataProvider(PortConstraintKeys.SourceGroupIdKey);
			ITypedAccessor targetGroupIds = graph.GetDataProvider(PortConstraintKeys.TargetGroupIdKey);
			if (sourceGroupIds == null)
			{
				return true;
			}
			if (targetGroupIds == null)
			{
				return false;
			}
			int targetCount = 0;
			int sourceCount = 0;
			IEdgeCursor cursor = graph.GetEdgeCursor();
			while (cursor.IsValid)
			{
				Edge edge = cursor.Edge;
				if (sourceGroupIds.GetValue(edge) != null)
				{
					sourceCount++;
				}
				if (targetGroupIds.GetValue(edge) != null)
				{
					targetCount++;
				}
				cursor.Advance();
			}
			return targetCount >= sourceCount;
		}

		/// <summary>
		/// Buckets edges by the pair of group id and end node, using the source node when atSource.
		/// Edges without an id, and groups of one edge, keep their existing settings.
		/// </summary>
		private void GroupEdgesByPortGroup(Graph2 graph, ITypedAccessor groupIds, bool atSource, ITypedAccessor directedEdges, IMutablePropertyStore settings)
		{
			if (groupIds == null)
			{
				return;
			}
			IMap map = new HashMap();
			IEdgeCursor cursor = graph.GetEdgeCursor();
			while (cursor.IsValid)
			{
				Edge edge = cursor.Edge;
				if (groupIds != null && groupIds.GetValue(edge) != null)
				{
					object key = new zaldaNia.yFiles.Algorithms.Util.Tuple(groupIds.GetValue(edge), atSource ? edge.Source : edge.Target);
					EdgeList2 edges = (EdgeList2)map.Get(key);
					if (edges == null)
					{
						edges = new EdgeList2(edge);
						map.Put(key, edges);
					}
					else
					{
						edges.Add(edge);
					}
				}
				cursor.Advance();
			}
			IObjectIterator iterator = map.GetEntries().GetIterator();
			while (iterator.HasNext)
			{
				EdgeList2 group = (EdgeList2)iterator.Next();
				if (group.Count <= 1)
				{
					continue;
				}
				// A group counts as directed when any member is flagged directed.
				bool flag = false;
				IEdgeCursor groupCursor = group.GetCursor2();
				while (groupCursor.IsValid)
				{
					if (directedEdges != null && directedEdges.GetBoolValue(groupCursor.Edge))
					{
						flag = true;
						break;
					}
					groupCursor.Advance();
				}
				// One object is shared by all members and written only to this end's map. From
				// here on, an edge's two maps can hold different objects. The fourth argument is
				// true for target-end groups.
				GroupSettings value = new GroupSettings(flag ? ((short)1) : ((short)0), 1, flag ? ((short)2) : ((short)1), !atSource, GroupSettings.LowPriority);
				IEdgeCursor assignCursor = group.GetCursor2();
				while (assignCursor.IsValid)
				{
					settings.SetObject(assignCursor.Edge, value);
					assignCursor.Advance();
				}
			}
		}

		/// <summary>
		/// Returns true.
		/// </summary>
		public override bool CanApplyLayout(LayoutGraph graph)
		{
			return true;
		}
	}
}
