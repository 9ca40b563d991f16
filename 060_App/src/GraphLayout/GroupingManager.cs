/*
 * Reroutes bundled edges of a layout graph through small dummy nodes and later undoes the change.
 * RouteGroupedEdges groups each node's incident edges by their GroupSettings, adds a dummy node
 * per bundle joined to the node by a dummy edge, replaces each bundled edge by an edge ending at
 * the dummy, hides the original and records the pieces in an EdgeTraces entry per edge.
 * MarkEdgesForRouting then labels edges in an EdgeOrientation using a minimum spanning tree.
 * RestoreGroupEdges re-adds the hidden edges, rebuilds their bends from their traces and deletes
 * the dummy nodes. Registered IArrayMutator listeners hear of each split and merge, and
 * RouteGroupedEdges must run first because it builds the maps the other methods read.
 */
using System;
using System.Collections;

namespace GraphLayout
{
	internal class GroupingManager
	{
		protected const int DefaultSpacing = 2;

		/// <summary>
		/// Key under which RouteGroupedEdges publishes nodeGroupMap as a graph data provider, so
		/// code holding the graph can map a dummy node to its NodeGroup; RestoreGroupEdges removes
		/// it again.
		/// </summary>
		public static readonly object DummyNodeGroupKey = "y.layout.orthogonal.mixed.GroupingManager: Dummy Node Group";

		/// <summary>
		/// Size given to every dummy node that RouteGroupedEdges creates.
		/// </summary>
		protected static readonly App.Geometry.Extent DummyNodeSize = new App.Geometry.Extent(2.0, 2.0);

		/// <summary>
		/// When true, dummy nodes are placed at a bend chosen by ChooseBestGroupPort and one-sided
		/// replacement edges inherit the old bends; when false, dummies are centered at the origin
		/// and replacements get no copied path.
		/// </summary>
		private bool useGroupRouting;

		/// <summary>
		/// GroupSettings of each edge at its source end, copied from the caller's accessor and
		/// extended to dummy and replacement edges.
		/// </summary>
		private GraphAlgorithms.IMutablePropertyStore sourceGroupMap;

		/// <summary>
		/// GroupSettings of each edge at its target end, filled the same way as sourceGroupMap.
		/// </summary>
		private GraphAlgorithms.IMutablePropertyStore targetGroupMap;

		/// <summary>
		/// Original edges removed by RouteGroupedEdges; it stays null until that runs, which
		/// RestoreGroupEdges uses as its nothing-to-undo test.
		/// </summary>
		private GraphAlgorithms.EdgeList2 hiddenEdges;

		private GraphAlgorithms.EdgeList2 groupEdges;

		/// <summary>
		/// Maps each original edge to its EdgeTraces, the edges that stand in for it while it is
		/// hidden.
		/// </summary>
		private GraphAlgorithms.IMutablePropertyStore edgeTraceMap;

		/// <summary>
		/// True for every dummy edge and replacement edge created during routing.
		/// </summary>
		private GraphAlgorithms.IMutablePropertyStore dummyEdgeMap;

		/// <summary>
		/// Maps each dummy node to the NodeGroup it bundles; MarkEdgesForRouting reads it to find a
		/// dummy's group.
		/// </summary>
		private GraphAlgorithms.IMutableStore nodeGroupMap;

		/// <summary>
		/// IArrayMutator instances told of each edge split and merge.
		/// </summary>
		private ObjectList listeners;

		public GroupingManager()
		{
			this.listeners = new ObjectList();
		}

		public virtual GraphAlgorithms.IMutablePropertyStore DummyEdges
		{
			get { return this.dummyEdgeMap; }
		}

		public virtual bool UseGroupRouting
		{
			get { return this.useGroupRouting; }
			set { this.useGroupRouting = value; }
		}

		public virtual void AddListener(IArrayMutator listener)
		{
			this.listeners.Add(listener);
		}

		/// <summary>
		/// Only the first occurrence is removed; a listener that was never added is ignored.
		/// </summary>
		public virtual void RemoveListener(IArrayMutator listener)
		{
			int index = this.listeners.IndexOf(listener);
			if (index >= 0)
			{
				this.listeners.Remove(index);
			}
		}

		/// <summary>
		/// Tells each listener, in registration order, that the hidden edge is now represented by
		/// parts, given in source trace, replacement, target trace order.
		/// </summary>
		protected virtual void NotifyEdgeSplit(GraphAlgorithms.Edge edge, GraphAlgorithms.Edge[] parts)
		{
			for (int i = 0; i < this.listeners.Count; i++)
			{
				IArrayMutator listener = (IArrayMutator)this.listeners.GetElementAt(i);
				listener.InsertAfter(edge, parts);
			}
		}

		/// <summary>
		/// Counterpart of NotifyEdgeSplit, sent as each hidden edge is re-added.
		/// </summary>
		protected virtual void NotifyEdgesMerged(GraphAlgorithms.Edge[] parts, GraphAlgorithms.Edge edge)
		{
			for (int i = 0; i < this.listeners.Count; i++)
			{
				IArrayMutator listener = (IArrayMutator)this.listeners.GetElementAt(i);
				listener.InsertBefore(parts, edge);
			}
		}

		/// <summary>
		/// Steps run in order: copy group ids into edge maps, give each edge an empty EdgeTraces,
		/// build NodeGroups per node and add dummy nodes, then replace every redirected edge. Each
		/// dummy node gets 1 in nodeTypeMap and true in groupDummyMarker.
		/// </summary>
		public virtual void RouteGroupedEdges(App.Maps.LayoutGraph graph, GraphAlgorithms.IMutableStore groupDummyMarker, GraphAlgorithms.ITypedAccessor sourceGroupIds, GraphAlgorithms.ITypedAccessor targetGroupIds, GraphAlgorithms.IMutableStore nodeTypeMap)
		{
			this.nodeGroupMap = graph.CreateNodeMap();
			graph.SetDataProvider(DummyNodeGroupKey, this.nodeGroupMap);
			this.sourceGroupMap = graph.CreateEdgeMap();
			// A null accessor leaves all source groups null, and edges with a null group at a node
			// are never bundled there.
			if (sourceGroupIds != null)
			{
				for (GraphAlgorithms.IEdgeCursor cursor = graph.GetEdgeCursor(); cursor.IsValid; cursor.Advance())
				{
					GraphAlgorithms.Edge edge = cursor.Edge;
					this.sourceGroupMap.SetObject(edge, sourceGroupIds.GetValue(edge));
				}
			}
			this.targetGroupMap = graph.CreateEdgeMap();
			if (targetGroupIds != null)
			{
				for (GraphAlgorithms.IEdgeCursor cursor = graph.GetEdgeCursor(); cursor.IsValid; cursor.Advance())
				{
					GraphAlgorithms.Edge edge = cursor.Edge;
					this.targetGroupMap.SetObject(edge, targetGroupIds.GetValue(edge));
				}
			}
			// The arrays are taken before any dummy is created, so the replacement loop below
			// visits only original edges.
			GraphAlgorithms.Vertex[] nodes = graph.GetNodeArray();
			GraphAlgorithms.Edge[] edges = graph.GetEdgeArray();
			this.groupEdges = new GraphAlgorithms.EdgeList2();
			HashMap groups = new HashMap();
			// For each original edge, these record the dummy node that should become its new
			// source or new target.
			GraphAlgorithms.IMutablePropertyStore newSources = graph.CreateEdgeMap();
			GraphAlgorithms.IMutablePropertyStore newTargets = graph.CreateEdgeMap();
			this.dummyEdgeMap = graph.CreateEdgeMap();
			this.edgeTraceMap = graph.CreateEdgeMap();
			for (GraphAlgorithms.IEdgeCursor cursor = graph.GetEdgeCursor(); cursor.IsValid; cursor.Advance())
			{
				this.edgeTraceMap.SetObject(cursor.Edge, new GroupingManager.EdgeTraces(this));
			}
			for (int i = 0; i < nodes.Length; i++)
			{
				GraphAlgorithms.Vertex node = nodes[i];
				// Rebuilt per node: the key is the GroupSettings of the edge end at this node, the
				// value the NodeGroup collecting those edges.
				groups.Clear();
				for (GraphAlgorithms.IEdgeCursor cursor = node.EnumerateIncidentEdges(); cursor.IsValid; cursor.Advance())
				{
					GraphAlgorithms.Edge edge = cursor.Edge;
					GroupSettings group;
					// An edge is filed under the group of whichever end touches this node; a
					// self-loop uses its source group and is filed as incoming.
					if (edge.Source == node)
					{
						group = (GroupSettings)this.sourceGroupMap.GetValue(edge);
					}
					else
					{
						group = (GroupSettings)this.targetGroupMap.GetValue(edge);
					}
					GroupingManager.NodeGroup nodeGroup;
					if (groups.ContainsKey(group))
					{
						nodeGroup = (GroupingManager.NodeGroup)groups.Get(group);
					}
					else
					{
						nodeGroup = new GroupingManager.NodeGroup(this, node, group);
						groups.Put(group, nodeGroup);
					}
					if (edge.Target == node)
					{
						nodeGroup.AddIncomingEdge(edge);
					}
					else
					{
						nodeGroup.AddOutgoingEdge(edge);
					}
				}
				Collections.IObjectIterator iterator = groups.GetValues().GetIterator();
				while (iterator.HasNext)
				{
					GroupingManager.NodeGroup nodeGroup = (GroupingManager.NodeGroup)groups.Get(iterator.Next());
					GroupSettings group = nodeGroup.Group;
					// Stays at the origin unless group routing picks a port, so without group
					// routing every dummy is centered at the origin.
					App.Geometry.Point2 port = App.Geometry.Point2.Origin;
					if (group != null && group.IsNotSingleton())
					{
						// Source-role groups bundle incoming and outgoing edges separately, each
						// bundle with its own dummy; other groups send all their edges at this
						// node through one dummy.
						if (group.IsSourceRole())
						{
							if (nodeGroup.IncomingCount() > 1)
							{
								GraphAlgorithms.EdgeList2 incoming = new GraphAlgorithms.EdgeList2();
								// With group routing, ChooseBestGroupPort decides which incoming
								// edges join the bundle and returns the dummy's position;
								// otherwise every incoming edge of the group joins.
								if (this.useGroupRouting)
								{
									port = this.ChooseBestGroupPort(graph, nodeGroup, incoming, false);
									this.CreateAlignmentEdges(graph, nodeGroup);
								}
								else
								{
									incoming = nodeGroup.incomingEdges;
								}
								// A bundle needs at least two edges; with fewer, the edge keeps
								// its end at the node.
								if (incoming.Count > 1)
								{
									GraphAlgorithms.Vertex dummy = graph.CreateNode();
									graph.SetSize(dummy, DummyNodeSize);
									nodeTypeMap.SetInt(dummy, 1);
									graph.SetCenter(dummy, port);
									groupDummyMarker.SetBool(dummy, true);
									this.nodeGroupMap.SetObject(dummy, nodeGroup);
									// The dummy edge points into the node, matching the incoming
									// edges it stands in for, and carries the group at its target
									// end.
									GraphAlgorithms.Edge dummyEdge = graph.CreateEdge(dummy, node);
									this.groupEdges.Add(dummyEdge);
									this.dummyEdgeMap.SetBool(dummyEdge, true);
									this.targetGroupMap.SetObject(dummyEdge, group);
									for (GraphAlgorithms.IEdgeCursor cursor = incoming.GetCursor2(); cursor.IsValid; cursor.Advance())
									{
										GraphAlgorithms.Edge edge = cursor.Edge;
										GroupingManager.EdgeTraces traces = (GroupingManager.EdgeTraces)this.edgeTraceMap.GetValue(edge);
										// The redirect is only recorded here; the edge itself is
										// replaced after all nodes are processed.
										newTargets.SetObject(edge, dummy);
										traces.TargetTrace = dummyEdge;
									}
								}
							}
							if (nodeGroup.OutgoingCount() > 1)
							{
								GraphAlgorithms.EdgeList2 outgoing = new GraphAlgorithms.EdgeList2();
								if (this.useGroupRouting)
								{
									port = this.ChooseBestGroupPort(graph, nodeGroup, outgoing, true);
									this.CreateAlignmentEdges(graph, nodeGroup);
								}
								else
								{
									outgoing = nodeGroup.outgoingEdges;
								}
								if (outgoing.Count > 1)
								{
									GraphAlgorithms.Vertex dummy = graph.CreateNode();
									groupDummyMarker.SetBool(dummy, true);
									this.nodeGroupMap.SetObject(dummy, nodeGroup);
									graph.SetSize(dummy, DummyNodeSize);
									nodeTypeMap.SetInt(dummy, 1);
									graph.SetCenter(dummy, port);
									// For an outgoing bundle the dummy edge leaves the node and
									// carries the group at its source end.
									GraphAlgorithms.Edge dummyEdge = graph.CreateEdge(node, dummy);
									this.groupEdges.Add(dummyEdge);
									this.dummyEdgeMap.SetBool(dummyEdge, true);
									this.sourceGroupMap.SetObject(dummyEdge, group);
									for (GraphAlgorithms.IEdgeCursor cursor = outgoing.GetCursor2(); cursor.IsValid; cursor.Advance())
									{
										GraphAlgorithms.Edge edge = cursor.Edge;
										GroupingManager.EdgeTraces traces = (GroupingManager.EdgeTraces)this.edgeTraceMap.GetValue(edge);
										newSources.SetObject(edge, dummy);
										traces.SourceTrace = dummyEdge;
									}
								}
							}
						}
						else if (nodeGroup.EdgeCount() > 1)
						{
							// Incoming and outgoing edges share one dummy here, and the dummy edge
							// points from the dummy to the node whatever the edges' directions.
							GraphAlgorithms.EdgeList2 combined = nodeGroup.CombinedEdges;
							if (combined.Count > 1)
							{
								GraphAlgorithms.Vertex dummy = graph.CreateNode();
								graph.SetSize(dummy, DummyNodeSize);
								nodeTypeMap.SetInt(dummy, 1);
								graph.SetCenter(dummy, port);
								groupDummyMarker.SetBool(dummy, true);
								this.nodeGroupMap.SetObject(dummy, nodeGroup);
								GraphAlgorithms.Edge dummyEdge = graph.CreateEdge(dummy, node);
								this.groupEdges.Add(dummyEdge);
								this.dummyEdgeMap.SetBool(dummyEdge, true);
								this.targetGroupMap.SetObject(dummyEdge, group);
								for (GraphAlgorithms.IEdgeCursor cursor = combined.GetCursor2(); cursor.IsValid; cursor.Advance())
								{
									GraphAlgorithms.Edge edge = cursor.Edge;
									GroupingManager.EdgeTraces traces = (GroupingManager.EdgeTraces)this.edgeTraceMap.GetValue(edge);
									// Each edge is redirected at the end that touches this node,
									// and the dummy edge becomes its trace on that side.
									if (edge.Target == node)
									{
										newTargets.SetObject(edge, dummy);
										traces.TargetTrace = dummyEdge;
									}
									else
									{
										newSources.SetObject(edge, dummy);
										traces.SourceTrace = dummyEdge;
									}
								}
							}
						}
					}
				}
			}
			this.hiddenEdges = new GraphAlgorithms.EdgeList2();
			GraphAlgorithms.IMutablePropertyStore labelLayouts = (GraphAlgorithms.IMutablePropertyStore)graph.GetDataProvider(App.Maps.LabelLayoutKeys.EdgeLabelLayoutKey);
			for (int i = 0; i < edges.Length; i++)
			{
				GraphAlgorithms.Edge edge = edges[i];
				GroupSettings sourceGroup = (GroupSettings)this.sourceGroupMap.GetValue(edge);
				GroupSettings targetGroup = (GroupSettings)this.targetGroupMap.GetValue(edge);
				GraphAlgorithms.Vertex newSource = (GraphAlgorithms.Vertex)newSources.GetValue(edge);
				GraphAlgorithms.Vertex newTarget = (GraphAlgorithms.Vertex)newTargets.GetValue(edge);
				// Edges touched by no bundle stay in the graph unchanged.
				if (newSource != null || newTarget != null)
				{
					GraphAlgorithms.Edge replacement = null;
					// Both ends bundled: the replacement joins the two dummies and keeps both
					// groups; no bends are copied for it.
					if (newSource != null && newTarget != null)
					{
						replacement = graph.CreateEdge(newSource, newTarget);
						this.sourceGroupMap.SetObject(replacement, sourceGroup);
						this.targetGroupMap.SetObject(replacement, targetGroup);
					}
					else if (newSource != null)
					{
						replacement = graph.CreateEdge(newSource, edge.Target);
						this.sourceGroupMap.SetObject(replacement, sourceGroup);
						if (this.useGroupRouting)
						{
							// Copies the old bends except the first. Walking back from the target
							// drops consecutive duplicates and bends equal to the target point;
							// for example bends [P0, A, A, B] give [B, A], reversed below to [A,
							// B].
							App.Maps.IPathLayout path = graph.GetEdgeLayout(edge);
							ObjectList points = new ObjectList();
							App.Geometry.Point2 last = graph.GetTargetPointAbs(edge);
							int count = path.GetPointCount();
							for (int j = 1; j < count; j++)
							{
								App.Geometry.Point2 point = path.GetPoint(count - j);
								if (!point.Equals(last))
								{
									points.Add(point);
									last = point;
								}
							}
							graph.SetTargetPointAbs(replacement, graph.GetTargetPointAbs(edge));
							// The source end is put at the dummy's center while the target end
							// keeps the original absolute point.
							graph.SetSourcePointRel(replacement, App.Geometry.Point2.Origin);
							App.Geometry.PointPath reversedPath = new App.Geometry.PointPath((Collections.IObjectList)points);
							graph.SetPoints(replacement, reversedPath.Reversed());
							App.Maps.LayoutUtilities.ClipEdge(graph, replacement);
						}
					}
					else if (newTarget != null)
					{
						replacement = graph.CreateEdge(edge.Source, newTarget);
						this.targetGroupMap.SetObject(replacement, targetGroup);
						if (this.useGroupRouting)
						{
							// Mirror of the source case: keeps bends from the first up to but not
							// including the last, skipping consecutive duplicates and bends equal
							// to the source point.
							App.Maps.IPathLayout path = graph.GetEdgeLayout(edge);
							ObjectList points = new ObjectList();
							App.Geometry.Point2 last = graph.GetSourcePointAbs(edge);
							for (int j = 0; j < path.GetPointCount() - 1; j++)
							{
								App.Geometry.Point2 point = path.GetPoint(j);
								if (!point.Equals(last))
								{
									points.Add(point);
									last = point;
								}
							}
							graph.SetSourcePointAbs(replacement, graph.GetSourcePointAbs(edge));
							graph.SetTargetPointRel(replacement, App.Geometry.Point2.Origin);
							graph.SetPoints(replacement, new App.Geometry.PointPath((Collections.IObjectList)points));
							App.Maps.LayoutUtilities.ClipEdge(graph, replacement);
						}
					}
					// The replacement completes the traces, so listeners receive the full set
					// before the original is removed.
					GroupingManager.EdgeTraces traces = (GroupingManager.EdgeTraces)this.edgeTraceMap.GetValue(edge);
					traces.OriginalTrace = replacement;
					if (labelLayouts != null)
					{
						labelLayouts.SetObject(replacement, labelLayouts.GetValue(edge));
					}
					this.dummyEdgeMap.SetBool(replacement, true);
					this.NotifyEdgeSplit(edge, traces.Traces);
					// The original is taken out silently and kept in hiddenEdges so
					// RestoreGroupEdges can add it back.
					graph.RemoveEdgeSilently(edge);
					this.hiddenEdges.Add(edge);
				}
			}
			// The two temporary maps are handed back to the graph once every replacement exists.
			graph.RegisterEdgeMap(newSources);
			graph.RegisterEdgeMap(newTargets);
		}

		/// <summary>
		/// For a fixed group with two or more incoming edges, links source nodes that are
		/// neighbours in x order and whose boxes overlap in y, then neighbours in y order whose
		/// boxes overlap in x, unless FindEdgeBetween already finds an edge.
		/// </summary>
		internal virtual void CreateAlignmentEdges(App.Maps.LayoutGraph graph, GroupingManager.NodeGroup nodeGroup)
		{
			if (nodeGroup.Group.IsFixed() && nodeGroup.IncomingCount() > 1)
			{
				GraphAlgorithms.EdgeList2 sorted = new GraphAlgorithms.EdgeList2(nodeGroup.IncomingEdges);
				sorted.SortWith(new GroupingManager.SourceXComparer(graph));
				// The first edge is read without a validity check, which the count test above
				// makes safe to rely on.
				GraphAlgorithms.IEdgeCursor cursor = sorted.GetCursor2();
				GraphAlgorithms.Edge previous = cursor.Edge;
				App.Geometry.Rectangle2 previousBox = graph.GetRectangle(previous.Source);
				cursor.Advance();
				while (cursor.IsValid)
				{
					GraphAlgorithms.Edge current = cursor.Edge;
					App.Geometry.Rectangle2 currentBox = graph.GetRectangle(current.Source);
					// Overlap is strict: boxes at Top 0, height 10 and Top 10, height 5 touch, but
					// 10 < 10 fails, so no edge is made.
					if (previousBox.Top < currentBox.Top + currentBox.heightValue && currentBox.Top < previousBox.Top + previousBox.heightValue && previous.Source.FindEdgeBetween(current.Source) == null)
					{
						graph.CreateEdge(previous.Source, current.Source);
					}
					previous = current;
					previousBox = currentBox;
					cursor.Advance();
				}
				sorted.SortWith(new GroupingManager.SourceYComparer(graph));
				cursor = sorted.GetCursor2();
				previous = cursor.Edge;
				previousBox = graph.GetRectangle(previous.Source);
				cursor.Advance();
				while (cursor.IsValid)
				{
					GraphAlgorithms.Edge current = cursor.Edge;
					App.Geometry.Rectangle2 currentBox = graph.GetRectangle(current.Source);
					if (previousBox.Left < currentBox.Left + currentBox.widthValue && currentBox.Left < previousBox.Left + previousBox.widthValue && previous.Source.FindEdgeBetween(current.Source) == null)
					{
						graph.CreateEdge(previous.Source, current.Source);
					}
					previous = current;
					previousBox = currentBox;
					cursor.Advance();
				}
			}
		}

		/// <summary>
		/// Buckets the group's edges by their bend at the node, the first bend for outgoing and the
		/// last for incoming, then picks the bucket with the most edges; edges without bends join
		/// no bucket.
		/// </summary>
		internal virtual App.Geometry.Point2 ChooseBestGroupPort(App.Maps.LayoutGraph graph, GroupingManager.NodeGroup nodeGroup, GraphAlgorithms.EdgeList2 bestEdges, bool outgoing)
		{
			App.Geometry.Point2 bestPort = App.Geometry.Point2.Origin;
			HashMap edgesByPort = new HashMap();
			GraphAlgorithms.IEdgeCursor cursor = outgoing ? nodeGroup.OutgoingEdges : nodeGroup.IncomingEdges;
			while (cursor.IsValid)
			{
				GraphAlgorithms.Edge edge = cursor.Edge;
				App.Maps.IPathLayout path = graph.GetEdgeLayout(edge);
				if (path.GetPointCount() > 0)
				{
					App.Geometry.Point2 port = outgoing ? path.GetPoint(0) : path.GetPoint(path.GetPointCount() - 1);
					ObjectList portEdges = (ObjectList)edgesByPort.Get(port);
					if (portEdges == null)
					{
						portEdges = new ObjectList();
						portEdges.Add(edge);
						edgesByPort.Put(port, portEdges);
					}
					else
					{
						portEdges.Add(edge);
					}
				}
				cursor.Advance();
			}
			// If no edge has a bend, bestEdges stays empty and the origin is returned, so the
			// caller creates no dummy for that bundle.
			int bestCount = 0;
			ObjectList bestBucket = null;
			Collections.IObjectIterator iterator = edgesByPort.GetValues().GetIterator();
			while (iterator.HasNext)
			{
				App.Geometry.Point2 port = (App.Geometry.Point2)iterator.Next();
				ObjectList portEdges = (ObjectList)edgesByPort.Get(port);
				int count = portEdges.Count;
				// Only a strictly larger bucket replaces the best one, so on a tie the bucket met
				// first in iteration wins. Only the final best bucket is added to bestEdges.
				if (count > bestCount)
				{
					bestPort = port;
					bestCount = count;
					bestBucket = portEdges;
				}
			}
			if (bestBucket != null)
			{
				bestEdges.AddAll(bestBucket);
			}
			return bestPort;
		}

		/// <summary>
		/// Hands the four edge maps this manager keeps back to the graph; RestoreGroupEdges and
		/// MarkEdgesForRouting read these maps.
		/// </summary>
		public virtual void ClearEdgeData(GraphAlgorithms.Graph2 graph)
		{
			graph.RegisterEdgeMap(this.edgeTraceMap);
			graph.RegisterEdgeMap(this.dummyEdgeMap);
			graph.RegisterEdgeMap(this.sourceGroupMap);
			graph.RegisterEdgeMap(this.targetGroupMap);
		}

		/// <summary>
		/// Re-adds each hidden edge and notifies listeners, rebuilds bends from traces, then
		/// deletes every node flagged in groupDummyMarker, which should flag the dummies as
		/// RouteGroupedEdges set it.
		/// </summary>
		public virtual void RestoreGroupEdges(App.Maps.LayoutGraph graph, GraphAlgorithms.IMutableStore groupDummyMarker)
		{
			if (this.hiddenEdges == null)
			{
				return;
			}
			for (GraphAlgorithms.IEdgeCursor cursor = this.hiddenEdges.GetCursor2(); cursor.IsValid; cursor.Advance())
			{
				GraphAlgorithms.Edge edge = cursor.Edge;
				graph.AddEdgeSilently(edge);
				GroupingManager.EdgeTraces traces = (GroupingManager.EdgeTraces)this.edgeTraceMap.GetValue(edge);
				this.NotifyEdgesMerged(traces.Traces, edge);
			}
			// Paths are rebuilt while the dummy nodes and trace edges still exist, since the
			// rebuild reads their centers and bends.
			this.RestoreEdgePaths(graph);
			GraphAlgorithms.INodeCursor nodeCursor = graph.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				GraphAlgorithms.Vertex node = nodeCursor.Node;
				if (groupDummyMarker.GetBoolValue(node))
				{
					graph.RemoveNode(node);
				}
				nodeCursor.Advance();
			}
			graph.RemoveDataProvider(DummyNodeGroupKey);
			graph.RegisterNodeMap(this.nodeGroupMap);
		}

		/// <summary>
		/// Appends one trace edge's geometry to edge's path; the endpoint they share tells which
		/// part of edge the trace covers, and a trace running the other way has its bends reversed.
		/// A null trace adds nothing.
		/// </summary>
		private void AppendTracePath(App.Maps.LayoutGraph graph, GraphAlgorithms.Edge edge, GraphAlgorithms.Edge trace)
		{
			if (trace != null)
			{
				App.Geometry.PointPath tracePath = graph.GetPath(trace);
				App.Maps.IPathLayout layout = graph.GetEdgeLayout(edge);
				// Trace leaves edge's source: take its source point, its bends, then the center of
				// the node at its far end.
				if (trace.Source == edge.Source)
				{
					App.Geometry.Point2[] points = tracePath.ToArray();
					layout.SourcePoint = graph.GetEdgeLayout(trace).SourcePoint;
					for (int i = 0; i < points.Length; i++)
					{
						layout.AddPoint(points[i].X, points[i].Y);
					}
					layout.AddPoint(graph.GetCenterX(trace.Target), graph.GetCenterY(trace.Target));
					return;
				}
				if (trace.Target == edge.Target)
				{
					App.Geometry.Point2[] points = tracePath.ToArray();
					App.Geometry.Point2 lastPoint = layout.GetPoint(layout.GetPointCount() - 1);
					// Skips the far node center when the path already ends there, as when the
					// source trace appended it just before.
					if (!lastPoint.Equals(graph.GetCenter(trace.Source)))
					{
						layout.AddPoint(graph.GetCenterX(trace.Source), graph.GetCenterY(trace.Source));
					}
					for (int i = 0; i < points.Length; i++)
					{
						layout.AddPoint(points[i].X, points[i].Y);
					}
					layout.TargetPoint = graph.GetEdgeLayout(trace).TargetPoint;
					return;
				}
				if (trace.Source == edge.Target)
				{
					// Trace starts where edge ends, so it runs backwards: its bends are reversed
					// and its source point becomes edge's target point.
					App.Geometry.Point2[] points = tracePath.Reversed().ToArray();
					App.Geometry.Point2 firstPoint = layout.GetPoint(0);
					if (!firstPoint.Equals(graph.GetCenter(trace.Target)))
					{
						layout.AddPoint(graph.GetCenterX(trace.Target), graph.GetCenterY(trace.Target));
					}
					for (int i = 0; i < points.Length; i++)
					{
						layout.AddPoint(points[i].X, points[i].Y);
					}
					layout.TargetPoint = graph.GetEdgeLayout(trace).SourcePoint;
					return;
				}
				if (trace.Target == edge.Source)
				{
					App.Geometry.Point2[] points = tracePath.Reversed().ToArray();
					// Trace ends where edge starts: its target point becomes edge's source point,
					// followed by its reversed bends and the center of its source node.
					layout.SourcePoint = graph.GetEdgeLayout(trace).TargetPoint;
					for (int i = 0; i < points.Length; i++)
					{
						layout.AddPoint(points[i].X, points[i].Y);
					}
					layout.AddPoint(graph.GetCenterX(trace.Source), graph.GetCenterY(trace.Source));
					return;
				}
				// No shared endpoint, as with a replacement joining two dummy nodes: the two dummy
				// centers bracket its bends.
				layout.AddPoint(graph.GetCenterX(trace.Source), graph.GetCenterY(trace.Source));
				App.Geometry.Point2[] middlePoints = tracePath.ToArray();
				for (int i = 0; i < middlePoints.Length; i++)
				{
					layout.AddPoint(middlePoints[i].X, middlePoints[i].Y);
				}
				layout.AddPoint(graph.GetCenterX(trace.Target), graph.GetCenterY(trace.Target));
			}
		}

		/// <summary>
		/// Clears each hidden edge's bends and rebuilds them from its traces in source,
		/// replacement, target order, so consecutive pieces meet at dummy centers.
		/// </summary>
		private void RestoreEdgePaths(App.Maps.LayoutGraph graph)
		{
			for (GraphAlgorithms.IEdgeCursor cursor = this.hiddenEdges.GetCursor2(); cursor.IsValid; cursor.Advance())
			{
				GraphAlgorithms.Edge edge = cursor.Edge;
				App.Maps.IPathLayout layout = graph.GetEdgeLayout(edge);
				layout.ClearPoints();
				GroupingManager.EdgeTraces traces = (GroupingManager.EdgeTraces)this.edgeTraceMap.GetValue(edge);
				this.AppendTracePath(graph, edge, traces.SourceTrace);
				this.AppendTracePath(graph, edge, traces.OriginalTrace);
				this.AppendTracePath(graph, edge, traces.TargetTrace);
			}
		}

		/// <summary>
		/// Labels edge 1 when either end has a target-role group and 0 otherwise, then relabels to
		/// 1 the spanning-tree edges that link labeled ones, and finally forces 1 on all edges of
		/// target-role dummies. fixedEdges is true where the target group is fixed.
		/// </summary>
		public virtual void MarkEdgesForRouting(App.Maps.LayoutGraph graph, EdgeOrientation orientation, GraphAlgorithms.IMutablePropertyStore fixedEdges, GraphAlgorithms.IMutableStore groupDummyMarker, GraphAlgorithms.IMutablePropertyStore forcedEdges)
		{
			GraphAlgorithms.IMutablePropertyStore costs = graph.CreateEdgeMap();
			for (GraphAlgorithms.IEdgeCursor cursor = graph.GetEdgeCursor(); cursor.IsValid; cursor.Advance())
			{
				GraphAlgorithms.Edge edge = cursor.Edge;
				// Labeled edges cost 0 and others 5, so the minimum spanning tree prefers labeled
				// edges.
				costs.SetDouble(edge, 5.0);
				GroupSettings sourceGroup = (GroupSettings)this.sourceGroupMap.GetValue(edge);
				GroupSettings targetGroup = (GroupSettings)this.targetGroupMap.GetValue(edge);
				bool sourceInTargetRole = sourceGroup != null && sourceGroup.IsTargetRole();
				bool targetInTargetRole = targetGroup != null && targetGroup.IsTargetRole();
				if (!sourceInTargetRole && !targetInTargetRole)
				{
					orientation.SetEdgeLabel(edge, 0);
				}
				else
				{
					orientation.SetEdgeLabel(edge, 1);
					costs.SetDouble(edge, 0.0);
				}
				fixedEdges.SetBool(edge, targetGroup != null && targetGroup.IsFixed());
			}
			GraphAlgorithms.EdgeList2 tree = GraphAlgorithms.SpanningTrees.MinimumSpanningTree(graph, costs);
			graph.RegisterEdgeMap(costs);
			// Both arrays are indexed by edge Index and sized by EdgeCount.
			bool[] inTree = new bool[graph.EdgeCount];
			for (GraphAlgorithms.IEdgeCursor cursor = tree.GetCursor2(); cursor.IsValid; cursor.Advance())
			{
				inTree[cursor.Edge.Index] = true;
			}
			bool[] visited = new bool[graph.EdgeCount];
			if (tree.Count > 0)
			{
				// Each unvisited labeled tree edge starts a walk from its source; MarkSubtree
				// removes from inTree the branches that reach no labeled edge.
				for (GraphAlgorithms.IEdgeCursor cursor = tree.GetCursor2(); cursor.IsValid; cursor.Advance())
				{
					GraphAlgorithms.Edge edge = cursor.Edge;
					if (!visited[edge.Index] && orientation.GetEdgeLabel(edge) != 0)
					{
						this.MarkSubtree(edge.Source, inTree, visited, orientation);
					}
				}
				// Example: tree a-b(1), b-c(0), c-d(1), b-e(0). From a, the walk prunes b-e, which
				// leads to nothing labeled, and keeps b-c, which joins two labeled edges, so b-c
				// becomes 1 here and b-e stays 0.
				for (GraphAlgorithms.IEdgeCursor cursor = tree.GetCursor2(); cursor.IsValid; cursor.Advance())
				{
					GraphAlgorithms.Edge edge = cursor.Edge;
					if (visited[edge.Index] && inTree[edge.Index] && orientation.GetEdgeLabel(edge) == 0)
					{
						orientation.SetEdgeLabel(edge, 1);
					}
				}
			}
			for (GraphAlgorithms.INodeCursor nodeCursor = graph.GetNodeCursor(); nodeCursor.IsValid; nodeCursor.Advance())
			{
				GraphAlgorithms.Vertex node = nodeCursor.Node;
				if (groupDummyMarker.GetBoolValue(node))
				{
					// A target-role dummy gets all its edges labeled 1; those that were 0 are also
					// flagged in forcedEdges.
					GraphAlgorithms.IEdgeCursor cursor = node.EnumerateIncidentEdges();
					GroupSettings group = ((GroupingManager.NodeGroup)this.nodeGroupMap.GetValue(node)).Group;
					if (group.IsTargetRole())
					{
						while (cursor.IsValid)
						{
							GraphAlgorithms.Edge edge = cursor.Edge;
							if (orientation.GetEdgeLabel(edge) == 0)
							{
								orientation.SetEdgeLabel(edge, 1);
								forcedEdges.SetBool(edge, true);
							}
							cursor.Advance();
						}
					}
				}
			}
		}

		/// <summary>
		/// Depth-first walk over unvisited tree edges; returns true if any tree edge reached from
		/// node has a nonzero label. When none does, every label-0 edge at node is dropped from
		/// inTree, including the one back to its parent.
		/// </summary>
		private bool MarkSubtree(GraphAlgorithms.Vertex node, bool[] inTree, bool[] visited, EdgeOrientation orientation)
		{
			bool hasLabeledEdge = false;
			for (GraphAlgorithms.IEdgeCursor cursor = node.EnumerateIncidentEdges(); cursor.IsValid; cursor.Advance())
			{
				GraphAlgorithms.Edge edge = cursor.Edge;
				if (inTree[edge.Index] && !visited[edge.Index])
				{
					visited[edge.Index] = true;
					if (this.MarkSubtree(edge.GetOpposite(node), inTree, visited, orientation))
					{
						hasLabeledEdge = true;
					}
					if (orientation.GetEdgeLabel(edge) != 0)
					{
						hasLabeledEdge = true;
					}
				}
			}
			if (!hasLabeledEdge)
			{
				for (GraphAlgorithms.IEdgeCursor cursor = node.EnumerateIncidentEdges(); cursor.IsValid; cursor.Advance())
				{
					GraphAlgorithms.Edge edge = cursor.Edge;
					if (orientation.GetEdgeLabel(edge) == 0)
					{
						inTree[edge.Index] = false;
					}
				}
			}
			return hasLabeledEdge;
		}

		/// <summary>
		/// One node's incident edges that share a GroupSettings at that node, split into incoming
		/// and outgoing lists; a dummy node maps back to it through nodeGroupMap.
		/// </summary>
		public class NodeGroup
		{
			public virtual GroupSettings Group
			{
				get { return this.groupTrace; }
			}

			/// <summary>
			/// Built fresh on each call, incoming edges first, so changing the result does not
			/// change the group's lists.
			/// </summary>
			public virtual GraphAlgorithms.EdgeList2 CombinedEdges
			{
				get
				{
					GraphAlgorithms.EdgeList2 list = new GraphAlgorithms.EdgeList2();
					list.AddFromCursor(this.IncomingEdges);
					list.AddFromCursor(this.OutgoingEdges);
					return list;
				}
			}

			public virtual GraphAlgorithms.Vertex Node
			{
				get { return this.node; }
			}

			public virtual GraphAlgorithms.IEdgeCursor AllEdges
			{
				get { return this.CombinedEdges.GetCursor2(); }
			}

			public virtual GraphAlgorithms.IEdgeCursor IncomingEdges
			{
				get { return this.incomingEdges.GetCursor2(); }
			}

			public virtual GraphAlgorithms.IEdgeCursor OutgoingEdges
			{
				get { return this.outgoingEdges.GetCursor2(); }
			}

			public virtual int EdgeCount()
			{
				return this.IncomingCount() + this.OutgoingCount();
			}

			public virtual int IncomingCount()
			{
				return this.incomingEdges.Count;
			}

			public virtual int OutgoingCount()
			{
				return this.outgoingEdges.Count;
			}

			public virtual void AddIncomingEdge(GraphAlgorithms.Edge edge)
			{
				this.incomingEdges.Add(edge);
			}

			public virtual void AddOutgoingEdge(GraphAlgorithms.Edge edge)
			{
				this.outgoingEdges.Add(edge);
			}

			public NodeGroup(GroupingManager owner, GraphAlgorithms.Vertex node, GroupSettings group)
			{
				this.owner = owner;
				this.incomingEdges = new GraphAlgorithms.EdgeList2();
				this.outgoingEdges = new GraphAlgorithms.EdgeList2();
				this.groupTrace = group;
				this.node = node;
			}

			internal GroupSettings groupTrace;

			internal GraphAlgorithms.Vertex node;

			internal GraphAlgorithms.EdgeList2 incomingEdges;

			internal GraphAlgorithms.EdgeList2 outgoingEdges;

			private readonly GroupingManager owner;
		}

		/// <summary>
		/// The edges standing in for one hidden original: the dummy edge of its source bundle, the
		/// replacement, and the dummy edge of its target bundle. A dummy edge is shared by every
		/// edge of its bundle.
		/// </summary>
		internal class EdgeTraces
		{
			/// <summary>
			/// Non-null traces in source, replacement, target order, the same order
			/// RestoreEdgePaths uses.
			/// </summary>
			public virtual GraphAlgorithms.Edge[] Traces
			{
				get
				{
					GraphAlgorithms.EdgeList2 list = new GraphAlgorithms.EdgeList2();
					if (this.SourceTraceEdge != null)
					{
						list.Add(this.SourceTraceEdge);
					}
					if (this.OriginalTraceEdge != null)
					{
						list.Add(this.OriginalTraceEdge);
					}
					if (this.TargetTraceEdge != null)
					{
						list.Add(this.TargetTraceEdge);
					}
					return list.EdgesToArray();
				}
			}

			public virtual GraphAlgorithms.Edge SourceTrace
			{
				get { return this.SourceTraceEdge; }
				set { this.SourceTraceEdge = value; }
			}

			public virtual GraphAlgorithms.Edge TargetTrace
			{
				get { return this.TargetTraceEdge; }
				set { this.TargetTraceEdge = value; }
			}

			public virtual GraphAlgorithms.Edge OriginalTrace
			{
				get { return this.OriginalTraceEdge; }
				set { this.OriginalTraceEdge = value; }
			}

			public override string ToString()
			{
				object[] array = new object[7];
				array[0] = "\nedge contains:\n  source trace: ";
				array[1] = this.SourceTraceEdge;
				array[2] = "\n  original trace: ";
				array[3] = this.OriginalTraceEdge;
				array[4] = "\n  target trace: ";
				array[5] = this.TargetTraceEdge;
				array[6] = "\n";
				return string.Concat(array);
			}

			internal EdgeTraces(GroupingManager owner)
			{
				this.owner = owner;
			}

			internal GraphAlgorithms.Edge SourceTraceEdge;

			internal GraphAlgorithms.Edge TargetTraceEdge;

			internal GraphAlgorithms.Edge OriginalTraceEdge;

			private readonly GroupingManager owner;
		}

		/// <summary>
		/// Orders edges by their source node's center x; the difference is truncated to int, so
		/// centers less than 1 apart compare equal, e.g. 3.7 and 3.2 give (int)0.5 = 0.
		/// </summary>
		private sealed class SourceXComparer : System.Collections.IComparer
		{
			public SourceXComparer(App.Maps.LayoutGraph graph)
			{
				this.graph = graph;
			}

			int IComparer.Compare(object x, object y)
			{
				GraphAlgorithms.Vertex source = ((GraphAlgorithms.Edge)x).Source;
				GraphAlgorithms.Vertex source2 = ((GraphAlgorithms.Edge)y).Source;
				return (int)(this.graph.GetCenterX(source) - this.graph.GetCenterX(source2));
			}

			private readonly App.Maps.LayoutGraph graph;
		}

		/// <summary>
		/// Same as SourceXComparer, using the center y.
		/// </summary>
		private sealed class SourceYComparer : System.Collections.IComparer
		{
			public SourceYComparer(App.Maps.LayoutGraph graph)
			{
				this.graph = graph;
			}

			int IComparer.Compare(object x, object y)
			{
				GraphAlgorithms.Vertex source = ((GraphAlgorithms.Edge)x).Source;
				GraphAlgorithms.Vertex source2 = ((GraphAlgorithms.Edge)y).Source;
				return (int)(this.graph.GetCenterY(source) - this.graph.GetCenterY(source2));
			}

			private readonly App.Maps.LayoutGraph graph;
		}
	}
}
