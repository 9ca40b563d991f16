/*
 * Replaces grouped edges that span layers with dummy "group" nodes and connector edges, then puts
 * the real edges back with bends taken from those connectors. RouteLayerEdges walks each pair of
 * adjacent layers. It inserts a layer of source-group dummies and a layer of target-group dummies
 * between them, links same-key dummies across layers into chains, and hides the original edges.
 * ApplyRoutes then walks each hidden edge's chain of connectors, copying their points into the
 * restored edge, and removes the dummies. The fields built by RouteLayerEdges are shared state
 * that ApplyRoutes reads, so the calls must run in that order, with ReleaseState last.
 */
using Algorithms;
using App.Geometry;
using App.Grid.Layout;
using App.Maps;
using Collections;
using GraphAlgorithms;
using IMap = zaldaNia.yFiles.Util.IMap;

namespace GraphLayout
{
	internal class EdgeRouter
	{
		/// <summary>
		/// One dummy node standing for all edges that share a group key in one inserted layer,
		/// linked to the dummies of the same key in earlier and later layers.
		/// </summary>
		internal sealed class EdgeGroup
		{
			public object groupKey;

			/// <summary>
			/// The original edges this group collected from its layer, in collection order.
			/// </summary>
			public ObjectLinkedList edges;

			/// <summary>
			/// Source groups only: edges whose target end lies in a target group not built yet. The
			/// set is handed to the next same-key group and then set to null.
			/// </summary>
			public IObjectSet pendingEdges;

			public Vertex dummyNode;

			/// <summary>
			/// Connector leaving this dummy toward the next same-key dummy in the chain.
			/// </summary>
			public Edge firstEdge;

			/// <summary>
			/// Connector entering this dummy from the previous same-key dummy in the chain.
			/// </summary>
			public Edge lastEdge;

			public EdgeGroup previousGroup;

			public EdgeGroup nextGroup;

			/// <summary>
			/// Maps an original edge to the segment that carries it out of this dummy (source
			/// groups) or into it (target groups). The chain walks in ApplyRoutes follow it.
			/// </summary>
			public IMap edgeMap;

			public EdgeGroup(object key)
			{
				edges = new ObjectLinkedList();
				pendingEdges = new HashSet();
				edgeMap = new HashMap();
				groupKey = key;
			}
		}

		/// <summary>
		/// Source-group and target-group lists in creation order; ApplyRoutes iterates them to
		/// rebuild paths and delete dummies.
		/// </summary>
		private ObjectLinkedList sourceGroups;

		private ObjectLinkedList targetGroups;

		/// <summary>
		/// Edge map holding label candidates for the connector edges created here; it stays null
		/// when the graph has no edge-label data.
		/// </summary>
		private IMutablePropertyStore labelStore;

		private ITypedAccessor edgeLabelAccessor;

		private ProviderWrapper labelProvider;

		/// <summary>
		/// Dummy node to group lookups that the chain walks use to tell whether a node is a group
		/// dummy.
		/// </summary>
		private IMap sourceGroupsByNode;

		private IMap targetGroupsByNode;

		/// <summary>
		/// Optional lane sorter; lanes are assigned to dummies only when it is set and the graph
		/// carries lane descriptors.
		/// </summary>
		private SwimLaneSorter laneSorter;

		public EdgeRouter()
		{
		}

		internal virtual SwimLaneSorter GetLaneSet()
		{
			return laneSorter;
		}

		internal virtual void SetLaneSet(SwimLaneSorter sorter)
		{
			laneSorter = sorter;
		}

		/// <summary>
		/// Connector edges are created per group, labels are redistributed onto them, and every
		/// grouped original edge is removed at the end. Lane bookkeeping runs only when useLanes is
		/// true.
		/// </summary>
		public virtual void RouteLayerEdges(LayoutGraph layoutGraph, ILayerCollection layers, App.Grid.Layout.INodeLookup nodeLookup, App.Grid.Layout.IGraphEditor graphEditor)
		{
			ITypedAccessor groupingAccessor = layoutGraph.GetDataProvider(HierarchicLayouter.GroupingSupportDpKey);
			SwimLaneLayouter swimLanes = groupingAccessor != null ? (SwimLaneLayouter)groupingAccessor.GetValue(layoutGraph) : null;
			// Lanes are used only if all three conditions hold: a swim-lane layouter is
			// registered, it has a descriptor map, and a sorter was set.
			bool useLanes = swimLanes != null && swimLanes.HasDescriptorMap() && laneSorter != null;
			ITypedAccessor labelData = layoutGraph.GetDataProvider(LabelLayoutKeys.EdgeLabelLayoutKey);
			if (labelData != null)
			{
				labelStore = layoutGraph.CreateEdgeMap();
				labelProvider = new ProviderWrapper(labelStore, layoutGraph, LabelLayoutKeys.EdgeLabelLayoutKey);
			}
			sourceGroupsByNode = new HashMap();
			targetGroupsByNode = new HashMap();
			// hiddenEdges keeps the removal order, and handledEdges stops an edge that belongs to
			// both a source and a target group from being queued twice.
			ObjectList hiddenEdges = new ObjectList(255);
			IObjectSet handledEdges = new HashSet();
			sourceGroups = new ObjectLinkedList();
			targetGroups = new ObjectLinkedList();
			// Newest group per key that still has unresolved edges (source side), or simply the
			// newest group per key (target side); both persist across all layer pairs.
			IMap openSourceGroups = new HashMap();
			IMap openTargetGroups = new HashMap();
			IMap groupsByKey = new HashMap();
			IObjectList newGroups = new ObjectList(255);
			IObjectList sourceLabels = new ObjectList();
			IObjectList targetLabels = new ObjectList();
			IObjectList edgeLabels = new ObjectList();
			// The layer count is re-read on each pass because insertions grow it. With layers L0,
			// L1: i=0 inserts S at 1 and T at 2, giving L0,S,T,L1. The loop's own i++ then moves
			// to 3, so the inserted layers are never treated as a source layer.
			for (int i = 0; i < layers.GetLayerCount() - 1; i++)
			{
				ILayerList layer = layers.GetLayer(i);
				ILayerList nextLayer = layers.GetLayer(i + 1);
				groupsByKey.Clear();
				newGroups.Clear();
				ChainLink cell = layer.List.FirstCell;
				while (cell != null)
				{
					Vertex node = (Vertex)cell.Info;
					for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
					{
						// Only edges pointing to a later layer are grouped; same-layer and
						// backward edges are ignored.
						if (nodeLookup.GetNodeInfo(edge.Target).Layer > layer.Index)
						{
							object sourceGroup = nodeLookup.GetEdgeInfo(edge).SourceGroup;
							if (sourceGroup != null)
							{
								EdgeGroup group = (EdgeGroup)groupsByKey.Get(sourceGroup);
								if (group == null)
								{
									group = new EdgeGroup(sourceGroup);
									groupsByKey.Put(sourceGroup, group);
									newGroups.Add(group);
								}
								group.edges.Add(edge);
							}
						}
					}
					cell = cell.GetPrevious();
				}
				// Incrementing i before inserting places the new layer directly after the current
				// one.
				if (groupsByKey.Size() > 0)
				{
					i++;
					ILayerList groupLayer = layers.Insert(Level.SourceGroupNodes, i);
					for (int j = newGroups.Count - 1; j >= 0; j--)
					{
						EdgeGroup group = (EdgeGroup)newGroups.GetElementAt(j);
						sourceGroups.Add(group);
						Vertex dummy = graphEditor.CreateNode(groupLayer, group.groupKey);
						group.dummyNode = dummy;
						sourceGroupsByNode.Put(dummy, group);
						// A group stays in openSourceGroups only while its pending set is
						// non-empty. So a previous group found here has pending edges, and they
						// move to the new group, which replaces it in that map below.
						EdgeGroup previous = (EdgeGroup)openSourceGroups.Get(group.groupKey);
						if (previous != null)
						{
							// Any one pending edge, or null when none, is passed to
							// CreateRedirectedEdge together with the two dummies.
							Edge representative = previous.pendingEdges.Empty ? null : (Edge)previous.pendingEdges.GetIterator().Next();
							Edge connector = graphEditor.CreateRedirectedEdge(previous.dummyNode, dummy, representative);
							group.lastEdge = connector;
							previous.firstEdge = connector;
							group.previousGroup = previous;
							previous.nextGroup = group;
							group.pendingEdges.AddAll(previous.pendingEdges);
							previous.pendingEdges.Clear();
							previous.pendingEdges = null;
						}
						SwimlaneLane minSourceLane = null;
						SwimlaneLane maxSourceLane = null;
						SwimlaneLane minTargetLane = null;
						SwimlaneLane maxTargetLane = null;
						Edge sourceConnector = null;
						sourceLabels.Clear();
						ChainLink edgeCell = group.edges.FirstCell;
						while (edgeCell != null)
						{
							Edge edge = (Edge)edgeCell.Info;
							edgeLabels.Clear();
							Vertex source = edge.Source;
							// Edges of one source node were added together, so each source node
							// gets one connector into the dummy. Node-placed labels gathered for
							// the previous source are written to that source's connector before a
							// new connector is started.
							if (sourceConnector == null || source != sourceConnector.Source)
							{
								if (sourceLabels.Count > 0 && sourceConnector != null)
								{
									labelStore.SetObject(sourceConnector, sourceLabels.CopyToTypedArray(new LabelCandidate2[sourceLabels.Count]));
									sourceLabels.Clear();
								}
								sourceConnector = graphEditor.CreateEdge(source, dummy, edge, true, false);
								if (useLanes)
								{
									INodeDescriptor sourceInfo = nodeLookup.GetNodeInfo(source);
									if (sourceInfo != null)
									{
										SwimlaneLane lane = sourceInfo.SwimLaneDescriptor;
										if (lane != null)
										{
											int laneIndex = lane.ComputedLaneIndex;
											if (minSourceLane == null || minSourceLane.ComputedLaneIndex > laneIndex)
											{
												minSourceLane = lane;
											}
											if (maxSourceLane == null || maxSourceLane.ComputedLaneIndex < laneIndex)
											{
												maxSourceLane = lane;
											}
										}
									}
								}
							}
							if (labelStore != null)
							{
								LabelCandidate2[] labels = (LabelCandidate2[])labelProvider.GetValue(edge);
								if (labels != null && labels.Length > 0)
								{
									// Labels whose preferred placement has the Node flag gather on
									// the shared source connector; all other labels travel on with
									// this edge toward its target side.
									for (int index = labels.Length - 1; index >= 0; index--)
									{
										if ((labels[index].PreferredPlacement & LabelPlacement2.Node) != 0)
										{
											sourceLabels.Add(labels[index]);
										}
										else
										{
											edgeLabels.Add(labels[index]);
										}
									}
								}
							}
							object targetGroup = nodeLookup.GetEdgeInfo(edge).TargetGroup;
							// Without a target group the edge ends here: the dummy connects
							// straight to the real target, and edgeMap records that segment.
							// Otherwise the edge stays pending until its target group is built.
							if (targetGroup == null)
							{
								Edge targetConnector = graphEditor.CreateEdge(dummy, edge.Target, edge, false, true);
								group.edgeMap.Put(edge, targetConnector);
								if (edgeLabels.Count > 0)
								{
									labelStore.SetObject(targetConnector, edgeLabels.CopyToTypedArray(new LabelCandidate2[edgeLabels.Count]));
								}
							}
							else
							{
								group.pendingEdges.Add(edge);
							}
							if (useLanes)
							{
								INodeDescriptor targetInfo = nodeLookup.GetNodeInfo(edge.Target);
								if (targetInfo != null)
								{
									SwimlaneLane lane = targetInfo.SwimLaneDescriptor;
									if (lane != null)
									{
										int laneIndex = lane.ComputedLaneIndex;
										if (minTargetLane == null || minTargetLane.ComputedLaneIndex > laneIndex)
										{
											minTargetLane = lane;
										}
										if (maxTargetLane == null || maxTargetLane.ComputedLaneIndex < laneIndex)
										{
											maxTargetLane = lane;
										}
									}
								}
							}
							// The first time an edge is seen it is queued for hiding; the
							// target-group pass may see it again.
							if (handledEdges.Add(edge))
							{
								hiddenEdges.Add(edge);
							}
							edgeCell = edgeCell.GetPrevious();
						}
						// The loop flushes labels only when the source changes, so the last
						// source's labels are written here.
						if (sourceLabels.Count > 0 && sourceConnector != null)
						{
							labelStore.SetObject(sourceConnector, sourceLabels.CopyToTypedArray(new LabelCandidate2[sourceLabels.Count]));
							sourceLabels.Clear();
						}
						if (!group.pendingEdges.Empty)
						{
							openSourceGroups.Put(group.groupKey, group);
						}
						if (useLanes)
						{
							int groupLaneIndex;
							if (minTargetLane != null)
							{
								// The dummy takes the middle of the target lanes, clamped into the
								// source lane range. For example, target lanes 2..6 give 4, and
								// source lanes 0..1 clamp it to 1. If no target lanes are known,
								// the lowest source lane is used.
								groupLaneIndex = (minTargetLane.ComputedLaneIndex + maxTargetLane.ComputedLaneIndex) / 2;
								if (minSourceLane != null)
								{
									if (groupLaneIndex < minSourceLane.ComputedLaneIndex)
									{
										groupLaneIndex = minSourceLane.ComputedLaneIndex;
									}
									else if (groupLaneIndex > maxSourceLane.ComputedLaneIndex)
									{
										groupLaneIndex = maxSourceLane.ComputedLaneIndex;
									}
								}
							}
							else if (minSourceLane != null)
							{
								groupLaneIndex = minSourceLane.ComputedLaneIndex;
							}
							else
							{
								// -1 means no lane could be derived, and the dummy's lane is left
								// unchanged.
								groupLaneIndex = -1;
							}
							if (groupLaneIndex > -1)
							{
								SwimlaneLane groupLane = laneSorter.GetLaneDescriptor(groupLaneIndex);
								if (groupLane != null)
								{
									((FeedbackEdgeReverser.IMutableNodeInfo)nodeLookup.GetNodeInfo(dummy)).SetSwimLane(groupLane);
								}
							}
						}
					}
				}
				groupsByKey.Clear();
				newGroups.Clear();
				// The target pass mirrors the source pass over incoming edges of the next layer.
				// nextLayer still refers to that layer even after the source-group layer was
				// inserted before it.
				ChainLink nextCell = nextLayer.List.FirstCell;
				while (nextCell != null)
				{
					Vertex node = (Vertex)nextCell.Info;
					for (Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge)
					{
						if (nodeLookup.GetNodeInfo(edge.Source).Layer < nextLayer.Index)
						{
							object targetGroup = nodeLookup.GetEdgeInfo(edge).TargetGroup;
							if (targetGroup != null)
							{
								EdgeGroup group = (EdgeGroup)groupsByKey.Get(targetGroup);
								if (group == null)
								{
									group = new EdgeGroup(targetGroup);
									groupsByKey.Put(targetGroup, group);
									newGroups.Add(group);
								}
								group.edges.Add(edge);
							}
						}
					}
					nextCell = nextCell.GetPrevious();
				}
				if (groupsByKey.Size() > 0)
				{
					i++;
					ILayerList groupLayer = layers.Insert(Level.TargetGroupNodes, i);
					for (int j = newGroups.Count - 1; j >= 0; j--)
					{
						EdgeGroup group = (EdgeGroup)newGroups.GetElementAt(j);
						targetGroups.Add(group);
						Vertex dummy = graphEditor.CreateNode(groupLayer, group.groupKey);
						group.dummyNode = dummy;
						targetGroupsByNode.Put(dummy, group);
						// Target chains only record neighbours here; connectors between same-key
						// target dummies are created on demand when a source-grouped edge needs
						// them.
						EdgeGroup previous = (EdgeGroup)openTargetGroups.Get(group.groupKey);
						if (previous != null)
						{
							previous.nextGroup = group;
							group.previousGroup = previous;
						}
						// Entries are never removed, so each key always maps to its newest target
						// dummy.
						openTargetGroups.Put(group.groupKey, group);
						SwimlaneLane minSourceLane = null;
						SwimlaneLane maxSourceLane = null;
						SwimlaneLane minTargetLane = null;
						SwimlaneLane maxTargetLane = null;
						Edge targetConnector = null;
						targetLabels.Clear();
						ChainLink edgeCell = group.edges.FirstCell;
						while (edgeCell != null)
						{
							edgeLabels.Clear();
							sourceLabels.Clear();
							Edge edge = (Edge)edgeCell.Info;
							Vertex target = edge.Target;
							// One connector runs from the dummy to each distinct target node,
							// since edges of one target node were collected together.
							if (targetConnector == null || target != targetConnector.Target)
							{
								if (targetLabels.Count > 0 && targetConnector != null)
								{
									labelStore.SetObject(targetConnector, targetLabels.CopyToTypedArray(new LabelCandidate2[targetLabels.Count]));
									targetLabels.Clear();
								}
								targetConnector = graphEditor.CreateEdge(dummy, target, edge, false, true);
								if (useLanes)
								{
									INodeDescriptor targetInfo = nodeLookup.GetNodeInfo(target);
									if (targetInfo != null)
									{
										SwimlaneLane lane = targetInfo.SwimLaneDescriptor;
										if (lane != null)
										{
											int laneIndex = lane.ComputedLaneIndex;
											if (minTargetLane == null || minTargetLane.ComputedLaneIndex > laneIndex)
											{
												minTargetLane = lane;
											}
											if (maxTargetLane == null || maxTargetLane.ComputedLaneIndex < laneIndex)
											{
												maxTargetLane = lane;
											}
										}
									}
								}
							}
							if (labelStore != null)
							{
								LabelCandidate2[] labels = (LabelCandidate2[])labelProvider.GetValue(edge);
								if (labels != null && labels.Length > 0)
								{
									for (int index = labels.Length - 1; index >= 0; index--)
									{
										// Labels are split three ways by placement bits: those
										// whose low three bits equal 2 go on the target connector,
										// those with bit 1 set go on the source side, and the rest
										// are edge labels.
										sbyte placement = (sbyte)labels[index].PreferredPlacement;
										if ((placement & 7) == 2)
										{
											targetLabels.Add(labels[index]);
										}
										else if ((placement & 1) != 0)
										{
											sourceLabels.Add(labels[index]);
										}
										else
										{
											edgeLabels.Add(labels[index]);
										}
									}
								}
							}
							object sourceGroup = nodeLookup.GetEdgeInfo(edge).SourceGroup;
							EdgeGroup chainGroup = group;
							// With no source group the edge starts at its real source. Its source
							// connector receives the source-side labels and the edge labels
							// together, or whichever set is non-empty.
							if (sourceGroup == null)
							{
								Edge sourceConnector = graphEditor.CreateEdge(edge.Source, chainGroup.dummyNode, edge, true, false);
								chainGroup.edgeMap.Put(edge, sourceConnector);
								if (edgeLabels.Count > 0)
								{
									if (sourceLabels.Count > 0)
									{
										sourceLabels.AddAll(edgeLabels);
										labelStore.SetObject(sourceConnector, sourceLabels.CopyToTypedArray(new LabelCandidate2[sourceLabels.Count]));
									}
									else
									{
										labelStore.SetObject(sourceConnector, edgeLabels.CopyToTypedArray(new LabelCandidate2[edgeLabels.Count]));
									}
								}
								else if (sourceLabels.Count > 0)
								{
									labelStore.SetObject(sourceConnector, sourceLabels.CopyToTypedArray(new LabelCandidate2[sourceLabels.Count]));
								}
							}
							else
							{
								// The newest open source group for the key holds this edge in its
								// pending set, because pending edges are handed forward at each
								// new same-key dummy.
								EdgeGroup sourceGroupData = (EdgeGroup)openSourceGroups.Get(sourceGroup);
								Vertex sourceDummy = sourceGroupData.dummyNode;
								int sourceLayer = nodeLookup.GetNodeInfo(sourceDummy).Layer;
								// Walks back along the target chain while the previous dummy lies
								// below the source dummy's layer, adding missing chain connectors
								// on the way. Example: source dummy in layer 3, target dummies in
								// layers 6, 9, 12; from 12 it links 9→12 and 6→9, then stops at 6.
								for (; chainGroup.previousGroup != null; chainGroup = chainGroup.previousGroup)
								{
									if (nodeLookup.GetNodeInfo(chainGroup.previousGroup.dummyNode).Layer <= sourceLayer)
									{
										break;
									}
									if (chainGroup.lastEdge == null)
									{
										Edge connector = graphEditor.CreateRedirectedEdge(chainGroup.previousGroup.dummyNode, chainGroup.dummyNode, edge);
										chainGroup.previousGroup.firstEdge = connector;
										chainGroup.lastEdge = connector;
									}
								}
								// Edges sharing both groups reuse one connector between the two
								// dummies, and their edge labels are merged onto it.
								Edge groupEdge = sourceGroupData.dummyNode.FindOutEdgeTo(chainGroup.dummyNode);
								if (groupEdge == null)
								{
									groupEdge = graphEditor.CreateRedirectedEdge(sourceGroupData.dummyNode, chainGroup.dummyNode, edge);
									if (edgeLabels.Count > 0)
									{
										labelStore.SetObject(groupEdge, edgeLabels.CopyToTypedArray(new LabelCandidate2[edgeLabels.Count]));
									}
								}
								else if (edgeLabels.Count > 0)
								{
									LabelCandidate2[] existing = (LabelCandidate2[])labelStore.GetValue(groupEdge);
									if (existing != null)
									{
										for (int index = existing.Length - 1; index >= 0; index--)
										{
											edgeLabels.Add(existing[index]);
										}
									}
									labelStore.SetObject(groupEdge, edgeLabels.CopyToTypedArray(new LabelCandidate2[edgeLabels.Count]));
								}
								// Storing the connector in both maps lets the source walk step
								// onto it from the source dummy. It also lets the target walk
								// recognise it and stop there.
								sourceGroupData.edgeMap.Put(edge, groupEdge);
								chainGroup.edgeMap.Put(edge, groupEdge);
								// Once every pending edge of a source group is resolved, the group
								// is removed from the open map.
								sourceGroupData.pendingEdges.Remove(edge);
								if (sourceGroupData.pendingEdges.Empty)
								{
									openSourceGroups.Remove(sourceGroup);
								}
							}
							if (useLanes)
							{
								INodeDescriptor sourceInfo = nodeLookup.GetNodeInfo(edge.Source);
								if (sourceInfo != null)
								{
									SwimlaneLane lane = sourceInfo.SwimLaneDescriptor;
									if (lane != null)
									{
										int laneIndex = lane.ComputedLaneIndex;
										if (minSourceLane == null || minSourceLane.ComputedLaneIndex > laneIndex)
										{
											minSourceLane = lane;
										}
										if (maxSourceLane == null || maxSourceLane.ComputedLaneIndex < laneIndex)
										{
											maxSourceLane = lane;
										}
									}
								}
							}
							if (handledEdges.Add(edge))
							{
								hiddenEdges.Add(edge);
							}
							edgeCell = edgeCell.GetPrevious();
						}
						if (targetLabels.Count > 0 && targetConnector != null)
						{
							labelStore.SetObject(targetConnector, targetLabels.CopyToTypedArray(new LabelCandidate2[targetLabels.Count]));
							targetLabels.Clear();
						}
						// Same lane rule as the source pass with roles swapped: middle of the
						// source lanes, clamped to the target lanes.
						if (useLanes)
						{
							int groupLaneIndex;
							if (minSourceLane != null)
							{
								groupLaneIndex = (minSourceLane.ComputedLaneIndex + maxSourceLane.ComputedLaneIndex) / 2;
								if (minTargetLane != null)
								{
									if (groupLaneIndex < minTargetLane.ComputedLaneIndex)
									{
										groupLaneIndex = minTargetLane.ComputedLaneIndex;
									}
									else if (groupLaneIndex > maxTargetLane.ComputedLaneIndex)
									{
										groupLaneIndex = maxTargetLane.ComputedLaneIndex;
									}
								}
							}
							else if (minTargetLane != null)
							{
								groupLaneIndex = minTargetLane.ComputedLaneIndex;
							}
							else
							{
								groupLaneIndex = -1;
							}
							if (groupLaneIndex > -1)
							{
								SwimlaneLane groupLane = laneSorter.GetLaneDescriptor(groupLaneIndex);
								if (groupLane != null)
								{
									((FeedbackEdgeReverser.IMutableNodeInfo)nodeLookup.GetNodeInfo(dummy)).SetSwimLane(groupLane);
								}
							}
						}
					}
				}
			}
			// Original edges are removed without events only after all groups are built, because
			// the loops above read them; ApplyRoutes adds them back.
			for (int index = hiddenEdges.Count - 1; index >= 0; index--)
			{
				layoutGraph.RemoveEdgeSilently((Edge)hiddenEdges.GetElementAt(index));
			}
		}

		/// <summary>
		/// Rebuilds each original edge's path from the layouts of the connectors that stood in for
		/// it, then deletes every group dummy. Edges in both a source and a target group get their
		/// source half in the first loop and their target half appended in the second.
		/// </summary>
		public virtual void ApplyRoutes(LayoutGraph layoutGraph, ILayerCollection layers, App.Grid.Layout.INodeLookup nodeLookup)
		{
			ChainLink groupCell = sourceGroups.FirstCell;
			while (groupCell != null)
			{
				EdgeGroup group = (EdgeGroup)groupCell.Info;
				ChainLink edgeCell = group.edges.FirstCell;
				while (edgeCell != null)
				{
					Edge edge = (Edge)edgeCell.Info;
					IPathLayout path;
					// A hidden edge is re-added with its old bends cleared. An edge already
					// present keeps the points appended by the source pass.
					if (!layoutGraph.Contains(edge))
					{
						layoutGraph.AddEdgeSilently(edge);
						path = layoutGraph.GetEdgeLayout(edge);
						path.ClearPoints();
					}
					else
					{
						path = layoutGraph.GetEdgeLayout(edge);
					}
					// Starts at the source connector into the group dummy and follows the chain
					// segment by segment until it reaches the real target or leaves the group
					// dummies.
					for (Edge segment = group.dummyNode.FindInEdgeFrom(edge.Source); segment != null; segment = FollowSourceChain(segment.Target, edge))
					{
						IPathLayout segmentPath = layoutGraph.GetEdgeLayout(segment);
						// The real end points come from segments touching the original nodes;
						// every intermediate dummy contributes its absolute port position as a
						// bend.
						if (segment.Source == edge.Source)
						{
							path.SourcePoint = segmentPath.SourcePoint;
						}
						else
						{
							Point2 start = layoutGraph.GetSourcePointAbs(segment);
							path.AddPoint(start.XCoord, start.YCoord);
						}
						for (int i = 0; i < segmentPath.GetPointCount(); i++)
						{
							Point2 point = segmentPath.GetPoint(i);
							path.AddPoint(point.XCoord, point.YCoord);
						}
						if (segment.Target == edge.Target)
						{
							path.TargetPoint = segmentPath.TargetPoint;
						}
						else
						{
							Point2 end = layoutGraph.GetTargetPointAbs(segment);
							path.AddPoint(end.XCoord, end.YCoord);
						}
					}
					edgeCell = edgeCell.GetPrevious();
				}
				groupCell = groupCell.GetPrevious();
			}
			// The target walk runs from the target back toward the source, so points are buffered
			// in reverse and appended back-to-front.
			IObjectList points = new ObjectList(50);
			ChainLink targetGroupCell = targetGroups.FirstCell;
			while (targetGroupCell != null)
			{
				EdgeGroup group = (EdgeGroup)targetGroupCell.Info;
				ChainLink edgeCell = group.edges.FirstCell;
				while (edgeCell != null)
				{
					Edge edge = (Edge)edgeCell.Info;
					IPathLayout path;
					if (!layoutGraph.Contains(edge))
					{
						layoutGraph.AddEdgeSilently(edge);
						path = layoutGraph.GetEdgeLayout(edge);
						path.ClearPoints();
					}
					else
					{
						path = layoutGraph.GetEdgeLayout(edge);
					}
					points.Clear();
					for (Edge segment = group.dummyNode.FindOutEdgeTo(edge.Target); segment != null; segment = FollowTargetChain(segment.Source, edge))
					{
						IPathLayout segmentPath = layoutGraph.GetEdgeLayout(segment);
						if (segment.Target == edge.Target)
						{
							path.TargetPoint = segmentPath.TargetPoint;
						}
						else
						{
							points.Add(layoutGraph.GetTargetPointAbs(segment));
						}
						for (int j = segmentPath.GetPointCount() - 1; j >= 0; j--)
						{
							points.Add(segmentPath.GetPoint(j));
						}
						if (segment.Source == edge.Source)
						{
							path.SourcePoint = segmentPath.SourcePoint;
						}
						else
						{
							points.Add(layoutGraph.GetSourcePointAbs(segment));
						}
					}
					for (int i = points.Count - 1; i >= 0; i--)
					{
						Point2 point = (Point2)points.GetElementAt(i);
						path.AddPoint(point.XCoord, point.YCoord);
					}
					edgeCell = edgeCell.GetPrevious();
				}
				targetGroupCell = targetGroupCell.GetPrevious();
			}
			// Dummies are deleted only after all paths have been read from their connectors.
			ChainLink sourceDummyCell = sourceGroups.FirstCell;
			while (sourceDummyCell != null)
			{
				Vertex dummy = ((EdgeGroup)sourceDummyCell.Info).dummyNode;
				if (layoutGraph.Contains(dummy))
				{
					layoutGraph.RemoveNode(dummy);
				}
				sourceDummyCell = sourceDummyCell.GetPrevious();
			}
			ChainLink targetDummyCell = targetGroups.FirstCell;
			while (targetDummyCell != null)
			{
				Vertex dummy = ((EdgeGroup)targetDummyCell.Info).dummyNode;
				if (layoutGraph.Contains(dummy))
				{
					layoutGraph.RemoveNode(dummy);
				}
				targetDummyCell = targetDummyCell.GetPrevious();
			}
		}

		/// <summary>
		/// Returns the segment that leaves a source-group dummy for this edge. It returns null once
		/// the real target is reached or the node is not a source dummy. If the group has no own
		/// segment for the edge, the edge was handed on, and the group's connector to the next
		/// same-key dummy is taken.
		/// </summary>
		private Edge FollowSourceChain(Vertex node, Edge edge)
		{
			if (node == edge.Target)
			{
				return null;
			}
			if (!(sourceGroupsByNode.Get(node) is EdgeGroup group))
			{
				return null;
			}
			Edge next = (Edge)group.edgeMap.Get(edge);
			if (next == null)
			{
				next = group.firstEdge;
			}
			return next;
		}

		/// <summary>
		/// Mirror of FollowSourceChain toward the source, taking the incoming chain connector when
		/// the group has no own segment for the edge.
		/// </summary>
		private Edge FollowTargetChain(Vertex node, Edge edge)
		{
			if (node == edge.Source)
			{
				return null;
			}
			if (!(targetGroupsByNode.Get(node) is EdgeGroup group))
			{
				return null;
			}
			Edge next = (Edge)group.edgeMap.Get(edge);
			if (next == null)
			{
				next = group.lastEdge;
			}
			// A segment starting at a source-group dummy was already added by the source pass, so
			// the walk stops before it.
			if (next != null && sourceGroupsByNode.ContainsKey(next.Source))
			{
				return null;
			}
			return next;
		}

		/// <summary>
		/// Must run after ApplyRoutes, which still reads the group lists and maps; this clears them
		/// and hands the label edge map to the graph.
		/// </summary>
		public virtual void ReleaseState(LayoutGraph layoutGraph)
		{
			if (labelProvider != null)
			{
				labelProvider.Detach();
				layoutGraph.RegisterEdgeMap(labelStore);
				labelStore = null;
				labelProvider = null;
			}
			sourceGroupsByNode = null;
			targetGroupsByNode = null;
			sourceGroups = null;
			targetGroups = null;
		}
	}
}
