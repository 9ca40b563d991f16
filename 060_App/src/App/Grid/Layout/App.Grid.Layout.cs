/*
 * Adds nested-group and swimlane handling to a layered graph layout. Each group is tracked by a
 * GroupBounds wrapper inside a HierarchyLayout. The layered pipeline calls the methods here at its
 * stages to place group border nodes, keep group members together across layers, order nodes
 * inside groups and lanes, write group boxes and hand edges back to the real group nodes. Most
 * entry points first check Active and do nothing when the hierarchy needs no routing. BeginSession
 * and EndSession bracket the work: when inactive they hide group nodes, and when active they
 * collect group nodes in a GraphMutator whose pending work EndSession applies.
 */
using System;
using System.Collections;
using System.Text;
using Algorithms;
using App.Geometry;
using App.Maps;
using Collections;
using Geometry;
using GraphAlgorithms;
using GraphLayout;
using Ranking;
using zaldaNia.yFiles.Util;

namespace App.Grid.Layout
{
	/// <summary>
	/// Holds the layout graph, node lookup and group hierarchy that every stage shares. After
	/// Dispose the hierarchy is gone, so Active and every stage that reads it can no longer be
	/// called.
	/// </summary>
	internal class SwimLaneLayouter
	{
		/// <summary>
		/// Callback for VisitGroup: it receives each non-group vertex below a group together with
		/// the node of the group that directly holds it.
		/// </summary>
		public interface IParentVisitor
		{
			void Visit(Vertex node, Vertex parent);
		}

		/// <summary>
		/// Climbs from each visited vertex through GetParentNode until a node with no parent is
		/// reached, and adds that top node to roots. The same top node is added once per
		/// descendant, so roots may hold duplicates.
		/// </summary>
		private sealed class ParentChainCollector : IParentVisitor
		{
			private readonly IObjectList roots;

			private readonly SwimLaneLayouter owner;

			public ParentChainCollector(SwimLaneLayouter owner, IObjectList roots)
			{
				this.owner = owner;
				this.roots = roots;
			}

			public void Visit(Vertex node, Vertex parent)
			{
				if (parent == null)
				{
					this.roots.Add(node);
				}
				else
				{
					((IParentVisitor)this).Visit(parent, this.owner.GetParentNode(parent));
				}
			}
		}

		/// <summary>
		/// Appends every visited vertex and ignores the parent, so a VisitGroup walk yields all
		/// non-group descendants in visiting order.
		/// </summary>
		private sealed class NodeListCollector : IParentVisitor
		{
			private readonly NodeList nodes;

			public NodeListCollector(NodeList nodes)
			{
				this.nodes = nodes;
			}

			public void Visit(Vertex node, Vertex parent)
			{
				this.nodes.Add(node);
			}
		}

		/// <summary>
		/// Installed as the graph's group data provider while this layouter lives. A node reports
		/// true only if the hierarchy has a wrapper for it, so every node reports false whenever
		/// Active is false.
		/// </summary>
		private sealed class GroupNodeFilter : DataProviderBase2
		{
			private readonly SwimLaneLayouter owner;

			public GroupNodeFilter(SwimLaneLayouter owner)
			{
				this.owner = owner;
			}

			public override bool GetBoolValue(object item)
			{
				return this.owner.IsGroupedNode((Vertex)item);
			}
		}

		/// <summary>
		/// Orders a layer's mixed content of vertices and child groups by position. A vertex is the
		/// single point positions[Index]; a group is the range [minPositions, maxPositions] filled
		/// by ComputeChildRange. Two points compare by their difference, disjoint ranges by which
		/// lies first, and overlapping ones by whether one ends where the other begins, otherwise
		/// they tie.
		/// </summary>
		private sealed class LaneOrderComparer : IComparer
		{
			private readonly int[] positions;

			private readonly int[] minPositions;

			private readonly int[] maxPositions;

			public LaneOrderComparer(int[] positions, int[] minPositions, int[] maxPositions)
			{
				this.positions = positions;
				this.minPositions = minPositions;
				this.maxPositions = maxPositions;
			}

			int IComparer.Compare(object x, object y)
			{
				int xMin = 0;
				int xMax = 0;
				int yMin = 0;
				int yMax = 0;
				bool xSpans;
				// Worked cases: vertex 3 against group [5,8] gives -1 because 3 < 5; groups [2,5]
				// and [5,7] give -1 because 5 <= 5; vertex 4 against group [2,6] gives 0.
				if (x is Vertex)
				{
					xMin = (xMax = this.positions[((Vertex)x).Index]);
					xSpans = false;
				}
				else
				{
					GroupBounds xBounds = (GroupBounds)x;
					// Index must hold the group's index into the min/max arrays. ComputeEdgeOrder
					// assigns it before this comparer is used.
					xMin = this.minPositions[xBounds.Index];
					xMax = this.maxPositions[xBounds.Index];
					xSpans = (xMin != xMax);
				}
				bool ySpans;
				if (y is Vertex)
				{
					yMin = (yMax = this.positions[((Vertex)y).Index]);
					ySpans = false;
				}
				else
				{
					GroupBounds yBounds = (GroupBounds)y;
					yMin = this.minPositions[yBounds.Index];
					yMax = this.maxPositions[yBounds.Index];
					ySpans = (yMin != yMax);
				}
				int result;
				// Neither side spans a range, so both are points and the sign of xMax - yMax
				// orders them; equal positions give 0.
				if (!xSpans && !ySpans)
				{
					result = xMax - yMax;
				}
				else if (xMax < yMin)
				{
					result = -1;
				}
				else if (yMax < xMin)
				{
					result = 1;
				}
				else
				{
					// Both sides span and overlap: the range that ends exactly where the other
					// begins comes first, and any deeper overlap is a tie.
					if (xSpans)
					{
						if (ySpans)
						{
							if (xMax <= yMin)
							{
								return -1;
							}
							if (yMax <= xMin)
							{
								return 1;
							}
							return 0;
						}
					}
					// One side is a point and the other a range overlapping it. The point goes
					// before the range when it sits at or below the range's start, after it when
					// at or above the range's end, and ties when strictly inside.
					if (xSpans)
					{
						if (yMin >= xMax)
						{
							result = -1;
						}
						else if (yMax <= xMin)
						{
							result = 1;
						}
						else
						{
							result = 0;
						}
					}
					else if (xMin >= yMax)
					{
						result = 1;
					}
					else if (xMax <= yMin)
					{
						result = -1;
					}
					else
					{
						result = 0;
					}
				}
				return result;
			}
		}

		/// <summary>
		/// Graph that every stage reads and edits; its group data provider is swapped in the
		/// constructor.
		/// </summary>
		internal LayoutGraph LayoutGraph;

		/// <summary>
		/// Exists only between BeginSession and EndSession while Active, holding the group nodes
		/// registered at BeginSession until ProcessPending.
		/// </summary>
		private GraphMutator mutator;

		/// <summary>
		/// Per-node source of lane values, read by ComputeLaneRange when a node's descriptor has no
		/// SwimLaneDescriptor. When null, GetMinLane and GetMaxLane return null and RearrangeNodes
		/// does nothing.
		/// </summary>
		internal ITypedAccessor descriptorMap;

		internal INodeLookup nodeLookup;

		/// <summary>
		/// Set by BeginSession when not Active and read by EndSession under the same condition, so
		/// a session must open and close in the same Active state.
		/// </summary>
		internal GroupNodeHiderStage Snapshot;

		/// <summary>
		/// The group data provider found at construction; Dispose puts it back.
		/// </summary>
		internal ITypedAccessor originalGroupNodeMap;

		/// <summary>
		/// Set through SetLayerMap and handed to the hierarchy when layers are weighted and sorted.
		/// </summary>
		internal ITypedAccessor layerMap;

		private double minimumGroupDistance;

		/// <summary>
		/// Root wrapper of the group tree. Its Wrappers list holds the group wrappers, its groupMap
		/// maps group nodes to their wrapper, and its NeedsRouting result is Active.
		/// </summary>
		private HierarchyLayout hierarchy;

		/// <summary>
		/// Memo for ComputeLaneRange: maps a node to a two-entry array of {lowest lane, highest
		/// lane}. Each entry is stored once and is not refreshed by this class.
		/// </summary>
		private readonly IMap laneRangeCache;

		/// <summary>
		/// Fixed seed 0, so the random fallback in ApplyLayerOrder yields the same sequence on
		/// every run from a fresh instance.
		/// </summary>
		private LcgRandom random = new LcgRandom(0L);

		/// <summary>
		/// The filter is installed only when the graph already has a group provider. Until Dispose
		/// restores that provider, group queries are answered from the hierarchy's group map.
		/// </summary>
		internal SwimLaneLayouter(LayoutGraph graph, INodeLookup nodeLookup, ITypedAccessor descriptorMap)
		{
			this.LayoutGraph = graph;
			this.nodeLookup = nodeLookup;
			this.descriptorMap = descriptorMap;
			this.hierarchy = new HierarchyLayout(this, graph, nodeLookup);
			this.laneRangeCache = new HashMap();
			this.originalGroupNodeMap = graph.GetDataProvider(DataKeys.GroupDpKey);
			if (this.originalGroupNodeMap != null)
			{
				ITypedAccessor filter = new GroupNodeFilter(this);
				graph.SetDataProvider(DataKeys.GroupDpKey, filter);
			}
		}

		internal virtual bool HasDescriptorMap()
		{
			return this.descriptorMap != null;
		}

		/// <summary>
		/// Inactive: a new GroupNodeHiderStage hides the group nodes. Active: a fresh GraphMutator
		/// receives each wrapper node that is still in a graph; wrappers with no node, or whose
		/// node has no graph, are skipped.
		/// </summary>
		public virtual void BeginSession()
		{
			if (!this.Active)
			{
				this.Snapshot = new GroupNodeHiderStage();
				this.Snapshot.Hide(this.LayoutGraph);
			}
			else
			{
				this.mutator = new GraphMutator(this.LayoutGraph);
				for (int i = 0; i < this.hierarchy.Wrappers.Count; i++)
				{
					GroupBounds bounds = (GroupBounds)this.hierarchy.Wrappers.GetElementAt(i);
					if (bounds.Node != null && bounds.Node.Graph != null)
					{
						this.mutator.AddVertex(bounds.Node);
					}
				}
			}
		}

		/// <summary>
		/// Reverses BeginSession, either by unhiding through the stored Snapshot or by applying the
		/// mutator's pending work and dropping it. A second EndSession while Active does nothing,
		/// because mutator is then null.
		/// </summary>
		public virtual void EndSession()
		{
			if (!this.Active)
			{
				this.Snapshot.Unhide(this.LayoutGraph);
			}
			else if (this.mutator != null)
			{
				this.mutator.ProcessPending();
				this.mutator = null;
			}
		}

		/// <summary>
		/// Reassigns lanes with no per-node store. RearrangeGroup and DetachLaneEdges call this
		/// after they move nodes between layers.
		/// </summary>
		internal virtual void ApplyLayout(ILayerCollection layers)
		{
			this.ApplyLayoutWithMap(layers, null);
		}

		internal virtual void ApplyLayoutWithMap(ILayerCollection layers, IMutableStore store)
		{
			if (this.Active)
			{
				this.hierarchy.AssignLanes(layers, store);
			}
		}

		internal virtual void ClearGroupLinks(ILayerCollection layers)
		{
			if (this.Active)
			{
				this.hierarchy.ResolveEdgeChains(this.nodeLookup);
			}
		}

		/// <summary>
		/// ApplyNodeLayering and DetachLaneEdges run this right after lanes are reassigned.
		/// </summary>
		internal virtual void UpdateLaneNodes(ILayerCollection layers)
		{
			if (this.Active)
			{
				this.hierarchy.AssignBorderNodes(layers, this.nodeLookup, this.hierarchy);
			}
		}

		internal virtual void ApplyEdgeLayout(ILayerCollection layers)
		{
			if (this.Active)
			{
				this.hierarchy.IndexNodeLanes(layers, this.nodeLookup);
			}
		}

		/// <summary>
		/// Builds each group's box from its BEGIN/END border nodes (GroupBegin/GroupEnd), then writes
		/// that box as the group node's size and location. The root wrapper is skipped.
		/// </summary>
		internal virtual void ApplyGroupBounds(ILayerCollection layers)
		{
			if (this.Active)
			{
				for (int i = 0; i < layers.GetLayerCount(); i++)
				{
					ILayerList layer = layers.GetLayer(i);
					// Layers of types SourceGroupNodes and TargetGroupNodes are left out when the box is
					// accumulated.
					if (layer.Type != Level.SourceGroupNodes && layer.Type != Level.TargetGroupNodes)
					{
						// Each layer is walked from FirstCell through GetPrevious, the same walk
						// used throughout this class.
						ChainLink cell = layer.List.FirstCell;
						while (cell != null)
						{
							Vertex node = (Vertex)cell.Info;
							INodeDescriptor descriptor = this.nodeLookup.GetNodeInfo(node);
							// Only BEGIN (FixedCenter) and END (FixedLeft) nodes count. A BEGIN
							// node contributes its x, and an END node contributes x plus its
							// width, so the box spans from the BEGIN side to the far edge of the
							// END node.
							if (descriptor.Type == NodeKind.FixedCenter || descriptor.Type == NodeKind.FixedLeft)
							{
								double x = this.LayoutGraph.GetX(node);
								if (descriptor.Type == NodeKind.FixedLeft)
								{
									x += this.LayoutGraph.GetWidth(node);
								}
								GroupBounds bounds = this.GetGroupNodeData(descriptor.GroupNode);
								// The first border node met creates a zero-sized box at its point;
								// every later one grows that box through Add.
								if (object.ReferenceEquals(bounds.Box, null))
								{
									bounds.Box = new RectangleBase.FrameRectangle(x, this.LayoutGraph.GetY(node), 0.0, 0.0);
								}
								else
								{
									bounds.Box.Add(x, this.LayoutGraph.GetY(node));
								}
								if (descriptor.Type == NodeKind.FixedCenter)
								{
									// In the group's top and bottom layers, the BEGIN node's y is
									// pushed out by the stored upper and lower insets (TopInset
									// and BottomInset). SetPositionsOnGroup computes those insets.
									if (object.ReferenceEquals(bounds.FirstRegularLayer, layer))
									{
										bounds.Box.Add(x, this.LayoutGraph.GetY(node) - bounds.TopInset);
									}
									if (object.ReferenceEquals(bounds.LastRegularLayer, layer))
									{
										bounds.Box.Add(x, this.LayoutGraph.GetY(node) + bounds.BottomInset);
									}
								}
							}
							cell = cell.GetPrevious();
						}
					}
				}
				// Boxes are written to the graph only after every layer is scanned. Each non-root
				// wrapper needs a Box by now, meaning at least one border node in a counted layer.
				IObjectIterator iterator = this.hierarchy.Wrappers.GetIterator();
				while (iterator.HasNext)
				{
					GroupBounds bounds = (GroupBounds)iterator.Next();
					if (bounds != this.hierarchy)
					{
						this.LayoutGraph.SetSize(bounds.Node, bounds.Box.Width, bounds.Box.Height);
						this.LayoutGraph.SetLocation(bounds.Node, bounds.Box.X, bounds.Box.Y);
					}
				}
			}
		}

		/// <summary>
		/// Runs only with a descriptor map, because lane ranges come from it. The collector yields
		/// the top-level ancestor of each vertex once per descendant, so visited filters repeats
		/// before each top-level group is rearranged.
		/// </summary>
		internal virtual void RearrangeNodes(ILayerCollection layers)
		{
			if (this.Active && this.HasDescriptorMap())
			{
				IObjectList roots = new NodeList();
				this.VisitGroup(this.hierarchy, new ParentChainCollector(this, roots));
				IObjectSet visited = new HashSet();
				IObjectIterator iterator = roots.GetIterator();
				while (iterator.HasNext)
				{
					Vertex node = (Vertex)iterator.Next();
					if (!visited.Contains(node))
					{
						visited.Add(node);
						if (this.IsGroupedNode(node))
						{
							this.RearrangeGroup(node, layers);
						}
					}
				}
				// Layers emptied by the moves are removed from the end backwards, so a removal
				// never shifts an index still waiting to be checked.
				int index = layers.GetLayerCount();
				while (index-- > 0)
				{
					ILayerList layer = layers.GetLayer(index);
					if (layer.List.Empty)
					{
						layers.Remove(index);
					}
				}
			}
		}

		/// <summary>
		/// Makes room for nodes of other groups whose lanes run through this group's lane span. The
		/// group's own members are pulled into consecutive new layers, the other groups' leaves go
		/// into new layers just before or after them, lanes are reassigned, and each child group is
		/// then handled the same way.
		/// </summary>
		private void RearrangeGroup(Vertex groupNode, ILayerCollection layers)
		{
			GroupBounds bounds = this.GetGroupNodeData(groupNode);
			// Nodes without a wrapper are left as they are.
			if (object.ReferenceEquals(bounds, null))
			{
				return;
			}
			Vertex parent = this.GetParentNode(groupNode);
			SwimlaneLane lane = this.GetMinLane(groupNode);
			// A group with no laned descendants gets lane 0 at both ends.
			int minLane = (lane != null) ? lane.ComputedLaneIndex : 0;
			lane = this.GetMaxLane(groupNode);
			int maxLane = (lane != null) ? lane.ComputedLaneIndex : 0;
			int lastLayer = bounds.LastLayer.Index;
			int firstLayer = bounds.FirstLayer.Index;
			// One list per layer of the group's span, with index 0 standing for firstLayer; a
			// group spanning layers 4 to 7 gets four lists.
			ObjectLinkedList[] members = new ObjectLinkedList[lastLayer + 1 - firstLayer];
			int minOtherLayer = int.MaxValue;
			int maxOtherLayer = int.MinValue;
			IObjectList crossing = new NodeList();
			IObjectSet crossingSet = new HashSet();
			IObjectList crossingParents = new NodeList();
			IObjectSet crossingParentSet = new HashSet();
			for (int i = firstLayer; i < lastLayer + 1; i++)
			{
				members[i - firstLayer] = new ObjectLinkedList();
				ILayerList layer = layers.GetLayer(i);
				INodeCursor cursor = layer.List.GetNodeCursor();
				while (cursor.IsValid)
				{
					Vertex node = cursor.Node;
					lane = this.nodeLookup.GetNodeInfo(node).SwimLaneDescriptor;
					// Descendants of the group become members; other nodes are tested only when
					// they carry a lane.
					if (this.IsDescendantOf(node, groupNode))
					{
						members[i - firstLayer].Add(node);
					}
					else if (lane != null)
					{
						int laneIndex = lane.ComputedLaneIndex;
						bool crosses = false;
						// A node crosses when its lane lies strictly between the group's outer
						// lanes, as lanes 3 and 4 do for a group on lanes 2 to 5. A node on an
						// outer lane also crosses when its own parent group reaches past that lane
						// into the span, for example a node on lane 2 whose parent's highest lane
						// is 4.
						if (minLane < laneIndex && maxLane > laneIndex)
						{
							crosses = true;
						}
						else if (minLane != maxLane)
						{
							Vertex nodeParent = this.GetParentNode(node);
							if (nodeParent != null)
							{
								if (minLane == laneIndex)
								{
									SwimlaneLane parentMax = this.GetMaxLane(nodeParent);
									crosses |= (parentMax != null && parentMax.ComputedLaneIndex > minLane);
								}
								if (maxLane == laneIndex)
								{
									SwimlaneLane parentMin = this.GetMinLane(nodeParent);
									crosses |= (parentMin != null && parentMin.ComputedLaneIndex < maxLane);
								}
							}
						}
						if (crosses && !crossingSet.Contains(node))
						{
							crossing.Add(node);
							crossingSet.Add(node);
							Vertex crossingParent = this.GetParentNode(node);
							// The group's own parent is never collected. Every other parent widens
							// the layer window [minOtherLayer, maxOtherLayer] that will receive
							// the moved leaves.
							if (crossingParent != null && !object.ReferenceEquals(crossingParent, parent) && !crossingParentSet.Contains(crossingParent))
							{
								crossingParents.Add(crossingParent);
								crossingParentSet.Add(crossingParent);
								GroupBounds parentBounds = this.GetGroupNodeData(crossingParent);
								if (parentBounds != null)
								{
									if (minOtherLayer > parentBounds.FirstLayer.Index)
									{
										minOtherLayer = parentBounds.FirstLayer.Index;
									}
									if (maxOtherLayer < parentBounds.LastLayer.Index)
									{
										maxOtherLayer = parentBounds.LastLayer.Index;
									}
								}
							}
						}
					}
					cursor.Advance();
				}
			}
			// When nothing crosses, the layers stay unchanged and only the child groups are
			// visited.
			if (!crossing.Empty)
			{
				bool hasUpper = false;
				bool hasLower = false;
				int upperLayer = int.MinValue;
				int lowerLayer = int.MaxValue;
				IObjectSet memberSet = new HashSet();
				for (int j = 0; j < members.Length; j++)
				{
					memberSet.AddAll(members[j]);
				}
				IObjectIterator crossingIterator = crossing.GetIterator();
				while (crossingIterator.HasNext)
				{
					Vertex node = (Vertex)crossingIterator.Next();
					Vertex nodeParent = this.GetParentNode(node);
					// Only crossing nodes at the group's own nesting level, with no parent or the
					// same parent, vote on the split. upperLayer ends as the highest layer index
					// voting upper, and lowerLayer as the lowest layer index voting lower.
					if (nodeParent == null || object.ReferenceEquals(nodeParent, parent))
					{
						int layerIndex = this.nodeLookup.GetNodeInfo(node).Layer;
						if (this.PrefersUpperPlacement(memberSet, node))
						{
							hasUpper = true;
							if (upperLayer < layerIndex)
							{
								upperLayer = layerIndex;
							}
						}
						else
						{
							hasLower = true;
							if (lowerLayer > layerIndex)
							{
								lowerLayer = layerIndex;
							}
						}
					}
				}
				int count = maxOtherLayer - minOtherLayer + 1;
				ObjectLinkedList[] leadingLayers = new ObjectLinkedList[count];
				ObjectLinkedList[] trailingLayers = new ObjectLinkedList[count];
				for (int k = 0; k < count; k++)
				{
					leadingLayers[k] = new ObjectLinkedList();
					trailingLayers[k] = new ObjectLinkedList();
				}
				IObjectIterator parentIterator = crossingParents.GetIterator();
				while (parentIterator.HasNext)
				{
					Vertex crossingParent = (Vertex)parentIterator.Next();
					// Only the outermost crossing parents are moved, and MoveLeafNodes takes the
					// leaves of their nested groups along. PrefersLeadingPlacement decides for
					// each parent whether its leaves go before or after the group.
					if (!this.HasAncestorIn(crossingParent, crossingParentSet))
					{
						if (this.PrefersLeadingPlacement(this.CollectDescendants(crossingParent), firstLayer, lastLayer))
						{
							this.MoveLeafNodes(crossingParent, layers, leadingLayers, minOtherLayer);
						}
						else
						{
							this.MoveLeafNodes(crossingParent, layers, trailingLayers, minOtherLayer);
						}
					}
				}
				int splitLayer;
				// When both kinds vote, the split is the rounded-up midpoint: upper 3 and lower 6
				// give sum 9 and 9/2+1 = 5, and upper 3 and lower 7 also give 5. With only upper
				// votes it is the layer after the highest one, with only lower votes the lowest
				// one, and with no votes the group's first layer.
				if (hasUpper && hasLower)
				{
					int sum = upperLayer + lowerLayer;
					splitLayer = ((sum % 2 != 0) ? (sum / 2 + 1) : (sum / 2));
				}
				else if (hasUpper)
				{
					splitLayer = upperLayer + 1;
				}
				else if (hasLower)
				{
					splitLayer = lowerLayer;
				}
				else
				{
					splitLayer = firstLayer;
				}
				int afterMembers;
				// With no votes the members stay in place, and trailing layers start right after
				// the group's last layer.
				if (!hasUpper && !hasLower)
				{
					afterMembers = lastLayer + 1;
				}
				else
				{
					// Members are taken out of every layer before anything is inserted, so the
					// indices used for removal still match the layers.
					for (int l = 0; l < members.Length; l++)
					{
						if (!members[l].Empty)
						{
							ILayerList layer = layers.GetLayer(firstLayer + l);
							GraphAlgorithms.ICursor cursor = members[l].GetCursor();
							while (cursor.IsValid)
							{
								layer.Remove((Vertex)cursor.Current);
								cursor.Advance();
							}
						}
					}
					afterMembers = 0;
					// Each non-empty member list becomes one new Append layer from splitLayer on,
					// keeping their order. afterMembers ends as the first index after them:
					// splitLayer 5 with three non-empty lists gives 8.
					for (int m = 0; m < members.Length; m++)
					{
						if (!members[m].Empty)
						{
							ILayerList layer = layers.Insert(Level.Append, splitLayer + afterMembers);
							GraphAlgorithms.ICursor cursor = members[m].GetCursor();
							while (cursor.IsValid)
							{
								layer.Add((Vertex)cursor.Current);
								cursor.Advance();
							}
							afterMembers++;
						}
					}
					afterMembers += splitLayer;
				}
				// Trailing layers are inserted before leading ones. Inserting leading layers at
				// splitLayer shifts everything after them down by count, so afterMembers would
				// point into the members if the leading layers went in first.
				for (int n = 0; n < count; n++)
				{
					ILayerList layer = layers.Insert(Level.Append, afterMembers + n);
					GraphAlgorithms.ICursor cursor = trailingLayers[n].GetCursor();
					while (cursor.IsValid)
					{
						layer.Add((Vertex)cursor.Current);
						cursor.Advance();
					}
				}
				for (int n = 0; n < count; n++)
				{
					ILayerList layer = layers.Insert(Level.Append, splitLayer + n);
					GraphAlgorithms.ICursor cursor = leadingLayers[n].GetCursor();
					while (cursor.IsValid)
					{
						layer.Add((Vertex)cursor.Current);
						cursor.Advance();
					}
				}
				// Lanes are reassigned for the changed layers before the child groups are
				// rearranged.
				this.ApplyLayout(layers);
			}
			// Child groups are processed after this level, so outer groups are always rearranged
			// before their inner groups.
			INodeCursor children = this.CollectChildren(groupNode).GetNodeCursor();
			while (children.IsValid)
			{
				if (this.IsGroupedNode(children.Node))
				{
					this.RearrangeGroup(children.Node, layers);
				}
				children.Advance();
			}
		}

		/// <summary>
		/// Counts edges from EnumerateOutEdgeList whose Source is a member in the same or an
		/// earlier layer, and edges from EnumerateInEdgeList whose Target is a member in the same
		/// or a later layer. Returns true when the counts tie or the second count is higher, for
		/// example 1 against 2.
		/// </summary>
		private bool PrefersUpperPlacement(IObjectSet members, Vertex node)
		{
			int fromAbove = 0;
			int toBelow = 0;
			int layer = this.nodeLookup.GetNodeInfo(node).Layer;
			IEdgeCursor outEdges = node.EnumerateOutEdgeList();
			while (outEdges.IsValid)
			{
				Vertex source = outEdges.Edge.Source;
				if (members.Contains(source))
				{
					int otherLayer = this.nodeLookup.GetNodeInfo(source).Layer;
					if (otherLayer <= layer)
					{
						fromAbove++;
					}
				}
				outEdges.Advance();
			}
			IEdgeCursor inEdges = node.EnumerateInEdgeList();
			while (inEdges.IsValid)
			{
				Vertex target = inEdges.Edge.Target;
				if (members.Contains(target))
				{
					int otherLayer = this.nodeLookup.GetNodeInfo(target).Layer;
					if (otherLayer >= layer)
					{
						toBelow++;
					}
				}
				inEdges.Advance();
			}
			return fromAbove <= toBelow;
		}

		/// <summary>
		/// The same vote for a whole set of nodes. Only edges whose other end lies outside the set
		/// count, and only when that end's layer lies in [firstLayer, node layer] for the first
		/// count or [node layer, lastLayer] for the second. A tie favours leading placement,
		/// including the case where no edge counts.
		/// </summary>
		private bool PrefersLeadingPlacement(NodeList nodes, int firstLayer, int lastLayer)
		{
			int fromAbove = 0;
			int toBelow = 0;
			IObjectSet nodeSet = new HashSet((IObjectCollection)nodes);
			INodeCursor cursor = nodes.GetNodeCursor();
			while (cursor.IsValid)
			{
				int layer = this.nodeLookup.GetNodeInfo(cursor.Node).Layer;
				IEdgeCursor outEdges = cursor.Node.EnumerateOutEdgeList();
				while (outEdges.IsValid)
				{
					Vertex source = outEdges.Edge.Source;
					if (!nodeSet.Contains(source))
					{
						int otherLayer = this.nodeLookup.GetNodeInfo(source).Layer;
						if (otherLayer >= firstLayer && otherLayer <= layer)
						{
							fromAbove++;
						}
					}
					outEdges.Advance();
				}
				IEdgeCursor inEdges = cursor.Node.EnumerateInEdgeList();
				while (inEdges.IsValid)
				{
					Vertex target = inEdges.Edge.Target;
					if (!nodeSet.Contains(target))
					{
						int otherLayer = this.nodeLookup.GetNodeInfo(target).Layer;
						if (otherLayer <= lastLayer && otherLayer >= layer)
						{
							toBelow++;
						}
					}
					inEdges.Advance();
				}
				cursor.Advance();
			}
			return fromAbove <= toBelow;
		}

		internal virtual Vertex FindCommonGroup(Vertex first, Vertex second)
		{
			return this.hierarchy.FindCommonAncestor(first, second);
		}

		/// <summary>
		/// Descends through nested groups and moves each leaf from its current layer into
		/// targets[layer - firstLayer]. Every leaf's layer must lie in the window that starts at
		/// firstLayer and has targets.Length entries.
		/// </summary>
		private void MoveLeafNodes(Vertex groupNode, ILayerCollection layers, ObjectLinkedList[] targets, int firstLayer)
		{
			INodeCursor cursor = this.CollectChildren(groupNode).GetNodeCursor();
			while (cursor.IsValid)
			{
				Vertex node = cursor.Node;
				if (this.IsGroupedNode(node))
				{
					this.MoveLeafNodes(node, layers, targets, firstLayer);
				}
				else
				{
					int layer = this.nodeLookup.GetNodeInfo(node).Layer;
					layers.GetLayer(layer).Remove(node);
					targets[layer - firstLayer].Add(node);
				}
				cursor.Advance();
			}
		}

		/// <summary>
		/// Walks the parent chain up to the top; the node itself is not tested.
		/// </summary>
		private bool HasAncestorIn(Vertex node, IObjectSet candidates)
		{
			for (Vertex ancestor = this.GetParentNode(node); ancestor != null; ancestor = this.GetParentNode(ancestor))
			{
				if (candidates.Contains(ancestor))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Both lane getters return null without a descriptor map, and also when the node's subtree
		/// holds no lane.
		/// </summary>
		internal virtual SwimlaneLane GetMinLane(Vertex node)
		{
			if (this.HasDescriptorMap())
			{
				this.ComputeLaneRange(node);
				return ((SwimlaneLane[])this.laneRangeCache.Get(node))[0];
			}
			return null;
		}

		internal virtual SwimlaneLane GetMaxLane(Vertex node)
		{
			if (this.HasDescriptorMap())
			{
				this.ComputeLaneRange(node);
				return ((SwimlaneLane[])this.laneRangeCache.Get(node))[1];
			}
			return null;
		}

		/// <summary>
		/// Recursive and memoised. A child group's range is computed first and folded in; a leaf
		/// contributes its descriptor lane or, failing that, a SwimlaneLane taken from
		/// descriptorMap. Lanes compare by ComputedLaneIndex, so leaves on lanes 3, 1 and 4 give
		/// {1, 4}, and a subtree with no lanes caches {null, null}.
		/// </summary>
		private void ComputeLaneRange(Vertex node)
		{
			if (this.laneRangeCache.ContainsKey(node))
			{
				return;
			}
			SwimlaneLane[] range = new SwimlaneLane[2];
			INodeCursor cursor = this.CollectChildren(node).GetNodeCursor();
			while (cursor.IsValid)
			{
				if (this.IsGroupedNode(cursor.Node))
				{
					this.ComputeLaneRange(cursor.Node);
					SwimlaneLane[] childRange = (SwimlaneLane[])this.laneRangeCache.Get(cursor.Node);
					if (childRange[0] != null && (range[0] == null || range[0].ComputedLaneIndex > childRange[0].ComputedLaneIndex))
					{
						range[0] = childRange[0];
					}
					if (childRange[1] != null && (range[1] == null || range[1].ComputedLaneIndex < childRange[1].ComputedLaneIndex))
					{
						range[1] = childRange[1];
					}
				}
				else
				{
					INodeDescriptor descriptor = this.nodeLookup.GetNodeInfo(cursor.Node);
					SwimlaneLane lane = descriptor.SwimLaneDescriptor;
					if (lane == null)
					{
						object value = this.descriptorMap.GetValue(cursor.Node);
						if (value is SwimlaneLane)
						{
							lane = (SwimlaneLane)value;
						}
					}
					if (lane != null)
					{
						if (range[0] == null || range[0].ComputedLaneIndex > lane.ComputedLaneIndex)
						{
							range[0] = lane;
						}
						if (range[1] == null || range[1].ComputedLaneIndex < lane.ComputedLaneIndex)
						{
							range[1] = lane;
						}
					}
				}
				cursor.Advance();
			}
			this.laneRangeCache.Put(node, range);
		}

		/// <summary>
		/// For each layer in the root's span, a node's current place in its layer becomes its
		/// weight. The hierarchy sorts the layer's content by those weights and writes the order
		/// back from FirstCell, and group weights are then cleared. Nothing happens when the root
		/// has no layer span.
		/// </summary>
		internal virtual void ApplyLayerCoordinates(ILayerCollection layers)
		{
			if (!this.Active)
			{
				return;
			}
			// Sized by NodeCount and indexed by node Index; entries for nodes outside the
			// processed layers stay 0.
			float[] positions = new float[this.LayoutGraph.NodeCount];
			this.ResetLayerFlags(0, layers.GetLayerCount());
			if (this.hierarchy.FirstLayer != null && this.hierarchy.LastLayer != null)
			{
				int first = this.hierarchy.FirstLayer.Index;
				int last = this.hierarchy.LastLayer.Index;
				for (int i = first; i <= last; i++)
				{
					ObjectLinkedList list = layers.GetLayer(i).List;
					int position = 0;
					ChainLink cell = list.FirstCell;
					while (cell != null)
					{
						Vertex node = (Vertex)cell.Info;
						positions[node.Index] = (float)position;
						cell = cell.GetPrevious();
						position++;
					}
					this.hierarchy.AssignLayerWeights(i, positions, this.GetLayerMap(), this.nodeLookup);
					this.hierarchy.SortLayerContent(i, this.GetLayerMap());
					this.hierarchy.WriteLayerOrder(i, list.FirstCell);
				}
				this.RefreshGroupState();
			}
		}

		internal virtual void SetLayerMap(ITypedAccessor map)
		{
			this.layerMap = map;
		}

		internal virtual ITypedAccessor GetLayerMap()
		{
			return this.layerMap;
		}

		internal virtual void UpdateLayer(int layerIndex)
		{
			if (this.Active)
			{
				this.hierarchy.MarkStartLayer(layerIndex);
			}
		}

		/// <summary>
		/// With useOrder, weights are copied from order by node Index, so order needs at least
		/// NodeCount entries; otherwise each node gets a random float. Unlike
		/// ApplyLayerCoordinates, this requires the root to have both a first and a last layer.
		/// StoreOrder then overwrites order with each processed layer's new sequence.
		/// </summary>
		internal virtual void ApplyLayerOrder(ObjectLinkedList[] layerLists, int[] order, bool useOrder)
		{
			if (!this.Active)
			{
				return;
			}
			ITypedAccessor map = this.GetLayerMap();
			float[] positions = new float[this.LayoutGraph.NodeCount];
			if (useOrder)
			{
				for (int i = 0; i < positions.Length; i++)
				{
					positions[i] = order[i];
				}
			}
			else
			{
				for (int j = 0; j < positions.Length; j++)
				{
					positions[j] = this.random.NextFloat();
				}
			}
			this.ResetLayerFlags(0, layerLists.Length);
			int first = this.hierarchy.FirstLayer.Index;
			int last = this.hierarchy.LastLayer.Index;
			for (int k = first; k <= last; k++)
			{
				ObjectLinkedList list = layerLists[k];
				this.hierarchy.AssignLayerWeights(k, positions, map, this.nodeLookup);
				this.hierarchy.SortLayerContent(k, map);
				this.hierarchy.WriteLayerOrder(k, list.FirstCell);
				this.StoreOrder(list, order);
			}
			this.RefreshGroupState();
		}

		/// <summary>
		/// Resets LayerMark to -1 on every group whose layer range lies within [firstLayer, lastLayer].
		/// Callers pass the layer count as the upper bound.
		/// </summary>
		internal virtual void ResetLayerFlags(int firstLayer, int lastLayer)
		{
			if (!this.Active)
			{
				return;
			}
			ObjectList wrappers = this.hierarchy.Wrappers;
			for (int i = wrappers.Count - 1; i >= 0; i--)
			{
				GroupBounds bounds = (GroupBounds)wrappers.GetElementAt(i);
				if (bounds.FirstLayer != null && bounds.LastLayer != null && bounds.FirstLayer.Index >= firstLayer && bounds.LastLayer.Index <= lastLayer)
				{
					bounds.LayerMark = -1;
				}
			}
		}

		/// <summary>
		/// order[node.Index] becomes the node's zero-based place in the list.
		/// </summary>
		private void StoreOrder(ObjectLinkedList list, int[] order)
		{
			if (!this.Active)
			{
				return;
			}
			int position = 0;
			ChainLink cell = list.FirstCell;
			while (cell != null)
			{
				Vertex node = (Vertex)cell.Info;
				order[node.Index] = position;
				cell = cell.GetPrevious();
				position++;
			}
		}

		/// <summary>
		/// Performs the same weighting, sorting and write-back as ApplyLayerOrder for one layer
		/// with caller-supplied weights, and does not call RefreshGroupState.
		/// </summary>
		internal virtual void ApplyLayerSlice(ObjectLinkedList list, int layerIndex, float[] positions, int[] order)
		{
			if (!this.Active)
			{
				return;
			}
			ITypedAccessor map = this.GetLayerMap();
			this.hierarchy.AssignLayerWeights(layerIndex, positions, map, this.nodeLookup);
			this.hierarchy.SortLayerContent(layerIndex, map);
			this.hierarchy.WriteLayerOrder(layerIndex, list.FirstCell);
			this.StoreOrder(list, order);
		}

		internal virtual void ResetRootGroup()
		{
			if (!this.Active)
			{
				return;
			}
			this.hierarchy.ClearLayerLists();
		}

		/// <summary>
		/// After this call hierarchy is null, so Active and every method that reads it would throw;
		/// this must be the last call.
		/// </summary>
		internal virtual void Dispose()
		{
			this.hierarchy = null;
			if (this.originalGroupNodeMap != null)
			{
				this.LayoutGraph.SetDataProvider(DataKeys.GroupDpKey, this.originalGroupNodeMap);
			}
		}

		/// <summary>
		/// Strips every edge from BEGIN and END nodes. Each removal lowers the degree, so both
		/// loops end.
		/// </summary>
		internal virtual void RemoveDanglingEdges()
		{
			if (!this.Active)
			{
				return;
			}
			INodeCursor cursor = this.LayoutGraph.GetNodeCursor();
			while (cursor.IsValid)
			{
				Vertex node = cursor.Node;
				INodeDescriptor descriptor = this.nodeLookup.GetNodeInfo(node);
				if (descriptor.Type == NodeKind.FixedCenter || descriptor.Type == NodeKind.FixedLeft)
				{
					while (node.InDegree > 0)
					{
						this.LayoutGraph.RemoveEdge(node.FirstInEdge);
					}
					while (node.OutDegree > 0)
					{
						this.LayoutGraph.RemoveEdge(node.FirstOutEdge);
					}
				}
				cursor.Advance();
			}
		}

		/// <summary>
		/// Walks the layers in order and, for each group (keyed by AssociatedNode), links every
		/// BEGIN node to the next BEGIN node met and every END node to the next END node, unless
		/// that edge already exists. A group with BEGIN nodes in layers 2, 3 and 5 gets edges from
		/// 2 to 3 and from 3 to 5. Separate maps keep the two chains apart.
		/// </summary>
		internal virtual void LinkGroupEdges(ILayerCollection layers, IGraphEditor editor)
		{
			if (!this.Active)
			{
				return;
			}
			HashMap lastBegin = new HashMap();
			HashMap lastEnd = new HashMap();
			for (int i = 0; i < layers.GetLayerCount(); i++)
			{
				ILayerList layer = layers.GetLayer(i);
				NodeList list = layer.List;
				ChainLink cell = list.FirstCell;
				while (cell != null)
				{
					Vertex node = (Vertex)cell.Info;
					INodeDescriptor descriptor = this.nodeLookup.GetNodeInfo(node);
					if (descriptor.Type == NodeKind.FixedCenter)
					{
						object associatedNode = descriptor.AssociatedNode;
						Vertex previous = (Vertex)lastBegin.Get(associatedNode);
						if (previous != null && previous.FindOutEdgeTo(node) == null)
						{
							editor.ConnectNodes(previous, node);
						}
						lastBegin.Put(associatedNode, node);
					}
					if (descriptor.Type == NodeKind.FixedLeft)
					{
						object associatedNode = descriptor.AssociatedNode;
						Vertex previous = (Vertex)lastEnd.Get(associatedNode);
						if (previous != null && previous.FindOutEdgeTo(node) == null)
						{
							editor.ConnectNodes(previous, node);
						}
						lastEnd.Put(associatedNode, node);
					}
					cell = cell.GetPrevious();
				}
			}
		}

		internal virtual void RefreshAndReset(ILayerCollection layers, IGraphEditor editor)
		{
			if (!this.Active)
			{
				return;
			}
			this.RefreshGroupState();
			this.hierarchy.RouteSegments(layers, editor);
		}

		/// <summary>
		/// Clears the layer weights of the root and of every wrapper, without checking Active.
		/// </summary>
		internal virtual void RefreshGroupState()
		{
			this.hierarchy.ClearLayerWeights();
			IObjectIterator iterator = this.hierarchy.Wrappers.GetIterator();
			while (iterator.HasNext)
			{
				GroupBounds bounds = (GroupBounds)iterator.Next();
				bounds.ClearLayerWeights();
			}
		}

		/// <summary>
		/// Removes the border nodes from every layer and then from the graph. The list is rebuilt
		/// with ReorderTo, and RemoveBorderNodes runs while the border nodes are still in the graph.
		/// </summary>
		internal virtual void RemoveGroupNodeEdges(ILayerCollection layers)
		{
			if (!this.Active)
			{
				return;
			}
			for (int i = 0; i < layers.GetLayerCount(); i++)
			{
				ILayerList layer = layers.GetLayer(i);
				NodeList list = layer.List;
				ChainLink cell = list.FirstCell;
				while (cell != null)
				{
					Vertex node = (Vertex)cell.Info;
					NodeKind kind = this.nodeLookup.GetNodeInfo(node).Type;
					if (kind == NodeKind.FixedCenter || kind == NodeKind.FixedLeft)
					{
						list.RemoveCell(cell);
					}
					cell = cell.GetPrevious();
				}
				// The layer is resynced to the list after the border cells are removed from it.
				layer.ReorderTo(list);
			}
			this.hierarchy.RemoveBorderNodes(this.nodeLookup);
			INodeCursor cursor = this.LayoutGraph.GetNodeCursor();
			while (cursor.IsValid)
			{
				Vertex node = cursor.Node;
				NodeKind kind = this.nodeLookup.GetNodeInfo(node).Type;
				if (kind == NodeKind.FixedCenter || kind == NodeKind.FixedLeft)
				{
					this.LayoutGraph.RemoveNode(node);
				}
				cursor.Advance();
			}
		}

		/// <summary>
		/// Writes the labels on one console line, separated by spaces.
		/// </summary>
		internal virtual void PrintNodeList(NodeList nodes)
		{
			INodeCursor cursor = nodes.GetNodeCursor();
			while (cursor.IsValid)
			{
				System.Console.Out.Write(this.NodeLabel(cursor.Node) + " ");
				cursor.Advance();
			}
			System.Console.Out.WriteLine();
		}

		/// <summary>
		/// Any non-null node needs the label provider to exist. A null label falls back to
		/// node.ToString().
		/// </summary>
		internal virtual string NodeLabel(Vertex node)
		{
			ITypedAccessor labels = this.LayoutGraph.GetDataProvider(DataKeys.NodeIdDpKey);
			string result;
			if (node == null)
			{
				result = "<null>";
			}
			else
			{
				object label = labels.GetValue(node);
				if (!object.ReferenceEquals(label, null))
				{
					result = label.ToString();
				}
				else
				{
					result = node.ToString();
				}
			}
			return result;
		}

		/// <summary>
		/// Closes the session around the dump and reopens it, so pending mutator work is applied
		/// first. A session must already be open, and one is open again afterwards. The result is
		/// the title line followed by one line per layer.
		/// </summary>
		internal virtual string ToString(ILayerCollection layers, string title)
		{
			this.EndSession();
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append(title + "\n");
			for (int i = 0; i < layers.GetLayerCount(); i++)
			{
				stringBuilder.Append(this.ToString(layers.GetLayer(i)));
				stringBuilder.Append('\n');
			}
			this.BeginSession();
			return stringBuilder.ToString();
		}

		internal virtual string ToString(ObjectLinkedList[] layerLists, string title)
		{
			this.EndSession();
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append(title + "\n");
			for (int i = 0; i < layerLists.Length; i++)
			{
				stringBuilder.Append(this.ToString(layerLists[i]));
				stringBuilder.Append('\n');
			}
			this.BeginSession();
			return stringBuilder.ToString();
		}

		internal virtual string ToString(ObjectLinkedList list)
		{
			StringBuilder stringBuilder = new StringBuilder();
			GraphAlgorithms.ICursor cursor = list.GetCursor();
			while (cursor.IsValid)
			{
				Vertex node = (Vertex)cursor.Current;
				INodeDescriptor descriptor = this.nodeLookup.GetNodeInfo(node);
				stringBuilder.Append(this.ToString(node, descriptor) + "  ");
				cursor.Advance();
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// The layer type is printed as its numeric value.
		/// </summary>
		internal virtual string ToString(ILayerList layer)
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("TYPE=" + (sbyte)layer.Type + ": ");
			INodeCursor cursor = layer.List.GetNodeCursor();
			while (cursor.IsValid)
			{
				Vertex node = cursor.Node;
				INodeDescriptor descriptor = this.nodeLookup.GetNodeInfo(node);
				stringBuilder.Append(this.ToString(node, descriptor) + "  ");
				cursor.Advance();
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Returns an empty string when the graph has no label provider. Plain nodes print
		/// N(label)[parent label], BEGIN and END nodes print BEGIN(group label) or END(group
		/// label), and any other kind prints ?(node)[parent label]. The parent label is ? when the
		/// node has no parent wrapper or the wrapper has no node.
		/// </summary>
		internal virtual string ToString(Vertex node, INodeDescriptor descriptor)
		{
			ITypedAccessor labels = this.LayoutGraph.GetDataProvider(DataKeys.NodeIdDpKey);
			if (labels == null)
			{
				return string.Empty;
			}
			string text = "?(" + node.ToString() + ")";
			GroupBounds bounds = this.hierarchy.GetParentWrapper(node);
			object parentLabel = "?";
			if (bounds != null && bounds.Node != null)
			{
				parentLabel = labels.GetValue(bounds.Node);
			}
			text = text + "[" + parentLabel + "]";
			NodeKind kind = descriptor.Type;
			if (kind == NodeKind.FixedCenter)
			{
				// Border-node descriptors must be GroupBoundaryData for these casts to succeed.
				HierarchicLayouter.GroupBoundaryData data = (HierarchicLayouter.GroupBoundaryData)descriptor;
				text = "BEGIN(" + labels.GetValue(data.AssociatedNode) + ")";
			}
			else if (kind == NodeKind.FixedLeft)
			{
				HierarchicLayouter.GroupBoundaryData data = (HierarchicLayouter.GroupBoundaryData)descriptor;
				text = "END(" + labels.GetValue(data.AssociatedNode) + ")";
			}
			else if (kind == default(NodeKind))
			{
				text = "N(" + labels.GetValue(node) + ")[" + parentLabel + "]";
			}
			return text;
		}

		/// <summary>
		/// Concatenating with string.Empty turns a null label into an empty string.
		/// </summary>
		internal virtual string NodeName(Vertex node)
		{
			ITypedAccessor labels = this.LayoutGraph.GetDataProvider(DataKeys.NodeIdDpKey);
			return string.Concat(string.Empty, labels.GetValue(node));
		}

		/// <summary>
		/// Returns null when not Active. Otherwise returns the insets from the group-node insets
		/// provider, or all-zero insets when there is no provider or no value for the node.
		/// </summary>
		internal virtual Insets GetNodeBounds(Vertex node)
		{
			if (!this.Active)
			{
				return null;
			}
			Insets insets = null;
			ITypedAccessor accessor = this.LayoutGraph.GetDataProvider(DataKeys.GroupNodeInsetsDpKey);
			if (accessor != null)
			{
				insets = UtilityHelpers.AsSyncToken(accessor.GetValue(node));
			}
			if (object.ReferenceEquals(insets, null))
			{
				insets = new Insets(0.0, 0.0, 0.0, 0.0);
			}
			return insets;
		}

		internal virtual void SetGroupDimension(IntervalCompactor compactor, ILayerList layer, bool upper, double spacing)
		{
			if (!this.Active)
			{
				return;
			}
			this.hierarchy.AddGroupIntervals(compactor, layer, upper, spacing);
		}

		/// <summary>
		/// Handles each BEGIN node whose group has an interval in the compactor. With upper true,
		/// only the group's first regular layer is handled; with upper false, only its last. Each
		/// case stores the outer position and the inset that ApplyGroupBounds later adds to the
		/// BEGIN node's y.
		/// </summary>
		internal virtual void SetPositionsOnGroup(IntervalCompactor compactor, ILayerList layer, bool upper, double spacing)
		{
			if (!this.Active)
			{
				return;
			}
			PiecewiseFunction boundary = compactor.UpperBoundary();
			ChainLink cell = layer.List.FirstCell;
			while (cell != null)
			{
				Vertex node = (Vertex)cell.Info;
				INodeDescriptor descriptor = this.nodeLookup.GetNodeInfo(node);
				if (descriptor.Type == NodeKind.FixedCenter)
				{
					GroupBounds bounds = this.GetGroupNodeData(descriptor.GroupNode);
					if (compactor.ContainsKey(bounds))
					{
						double position = compactor.GetPosition(bounds);
						Insets insets = this.GetNodeBounds(bounds.Node);
						if (upper && object.ReferenceEquals(bounds.FirstRegularLayer, layer))
						{
							double top = position;
							// Example: BEGIN y 100, spacing 10 and compactor position 60 give
							// TopInset 50, so ApplyGroupBounds extends the box up to y 50, one
							// spacing beyond the stored Top.
							bounds.TopInset = this.LayoutGraph.GetY(node) + spacing - top;
							bounds.Top = top;
							if (!object.ReferenceEquals(boundary, null))
							{
								IntervalCompactor.Interval interval = compactor.GetInterval(bounds);
								// Skipped when the compactor has no upper boundary; otherwise
								// ApplyMaxRange receives the group's interval and top plus the
								// group's own top inset.
								boundary.ApplyMaxRange(interval.Start, interval.End, top + insets.top);
							}
						}
						else if (!upper && object.ReferenceEquals(bounds.LastRegularLayer, layer))
						{
							double bottom = position;
							// Example: compactor position 200, spacing 10 and BEGIN y 150 give
							// Bottom 210 and BottomInset 40.
							bounds.Bottom = bottom + spacing;
							// This is the distance from the BEGIN node to the bottom, with spacing
							// taken off. Bottom holds the outer bottom position including
							// spacing.
							bounds.BottomInset = bottom - spacing - this.LayoutGraph.GetY(node);
							if (!object.ReferenceEquals(boundary, null))
							{
								IntervalCompactor.Interval interval = compactor.GetInterval(bounds);
								boundary.ApplyMaxRange(interval.Start, interval.End, bottom);
							}
						}
					}
				}
				cell = cell.GetPrevious();
			}
		}

		public virtual double MinimumGroupDistance
		{
			get
			{
				return this.minimumGroupDistance;
			}
			set
			{
				this.minimumGroupDistance = value;
			}
		}

		internal virtual void ApplyNodeOrdering(ILayerCollection layers)
		{
			if (this.Active)
			{
				this.hierarchy.RouteEdgeGroups(layers, this.nodeLookup);
			}
		}

		internal virtual void ApplyLaneSpacing(ILayerCollection layers)
		{
			if (this.Active)
			{
				this.hierarchy.AssignNodeLanes(layers, this.nodeLookup);
			}
		}

		/// <summary>
		/// Flags every BEGIN and END node true in store, reassigns lanes with that store and
		/// updates border nodes. It then sets the flag back to false for border nodes whose layer
		/// lies within their group's span. A group spanning layers 3 to 6 leaves its border node in
		/// layer 7 flagged true and those in layers 3 to 6 false.
		/// </summary>
		internal virtual void ApplyNodeLayering(ILayerCollection layers, IMutableStore store)
		{
			if (!this.Active)
			{
				return;
			}
			INodeCursor cursor = this.LayoutGraph.GetNodeCursor();
			while (cursor.IsValid)
			{
				Vertex node = cursor.Node;
				INodeDescriptor descriptor = this.nodeLookup.GetNodeInfo(node);
				if (descriptor.Type == NodeKind.FixedCenter || descriptor.Type == NodeKind.FixedLeft)
				{
					store.SetBool(node, true);
				}
				cursor.Advance();
			}
			this.ApplyLayoutWithMap(layers, store);
			this.UpdateLaneNodes(layers);
			INodeCursor secondCursor = this.LayoutGraph.GetNodeCursor();
			while (secondCursor.IsValid)
			{
				Vertex node = secondCursor.Node;
				INodeDescriptor descriptor = this.nodeLookup.GetNodeInfo(node);
				if (descriptor.Type == NodeKind.FixedCenter || descriptor.Type == NodeKind.FixedLeft)
				{
					GroupBounds bounds = this.GetGroupNodeData(descriptor.GroupNode);
					if (bounds.FirstLayer != null && bounds.LastLayer != null)
					{
						if (bounds.FirstLayer.Index <= descriptor.Layer && bounds.LastLayer.Index >= descriptor.Layer)
						{
							store.SetBool(node, false);
						}
					}
				}
				secondCursor.Advance();
			}
		}

		public virtual void AttachLaneEdges(ILayerCollection layers)
		{
			if (!this.Active)
			{
				return;
			}
			for (int i = 0; i < layers.GetLayerCount(); i++)
			{
				ILayerList layer = layers.GetLayer(i);
				ChainLink cell = layer.List.FirstCell;
				while (cell != null)
				{
					Vertex node = (Vertex)cell.Info;
					INodeDescriptor descriptor = this.nodeLookup.GetNodeInfo(node);
					// Nodes of kinds FreeBottomRight and FreeAnywhere join the group of their single neighbour:
					// the source of the first in-edge or the target of the first out-edge. That
					// edge must exist.
					if (descriptor.Type == NodeKind.FreeBottomRight)
					{
						Vertex source = node.FirstInEdge.Source;
						INodeDescriptor sourceInfo = this.nodeLookup.GetNodeInfo(source);
						((FeedbackEdgeReverser.IMutableNodeInfo)descriptor).SetGroupNode(sourceInfo.GroupNode);
						// The node is registered under its neighbour's group wrapper before
						// ClampToLane is applied from that group to its descriptor.
						this.hierarchy.AddItem(node, this.GetGroupNodeData(sourceInfo.GroupNode));
						this.hierarchy.ClampToLane(sourceInfo.GroupNode, (FeedbackEdgeReverser.IMutableNodeInfo)descriptor);
					}
					else if (descriptor.Type == NodeKind.FreeAnywhere)
					{
						Vertex target = node.FirstOutEdge.Target;
						INodeDescriptor targetInfo = this.nodeLookup.GetNodeInfo(target);
						((FeedbackEdgeReverser.IMutableNodeInfo)descriptor).SetGroupNode(targetInfo.GroupNode);
						this.hierarchy.AddItem(node, this.GetGroupNodeData(targetInfo.GroupNode));
						this.hierarchy.ClampToLane(targetInfo.GroupNode, (FeedbackEdgeReverser.IMutableNodeInfo)descriptor);
					}
					cell = cell.GetPrevious();
				}
			}
		}

		/// <summary>
		/// Undoes AttachLaneEdges: FreeBottomRight and FreeAnywhere nodes lose their group and
		/// return to the root wrapper, and then lanes and border nodes are recomputed.
		/// </summary>
		public virtual void DetachLaneEdges(ILayerCollection layers)
		{
			if (!this.Active)
			{
				return;
			}
			INodeCursor cursor = this.LayoutGraph.GetNodeCursor();
			while (cursor.IsValid)
			{
				Vertex node = cursor.Node;
				INodeDescriptor descriptor = this.nodeLookup.GetNodeInfo(node);
				if (descriptor.Type == NodeKind.FreeBottomRight || descriptor.Type == NodeKind.FreeAnywhere)
				{
					FeedbackEdgeReverser.IMutableNodeInfo data = (FeedbackEdgeReverser.IMutableNodeInfo)descriptor;
					data.SetGroupNode(null);
					this.hierarchy.SetGroupNode(node, this.hierarchy);
				}
				cursor.Advance();
			}
			this.ApplyLayout(layers);
			this.UpdateLaneNodes(layers);
		}

		/// <summary>
		/// True only while Active, and only for nodes that have a wrapper in the hierarchy's group
		/// map.
		/// </summary>
		public virtual bool IsGroupedNode(Vertex node)
		{
			return this.Active && !object.ReferenceEquals(this.hierarchy.groupMap.GetValue(node), null);
		}

		/// <summary>
		/// Moves each edge end that sits on a group node onto a new dummy node inside that group,
		/// in a layer chosen from where the other end lies. The dummy is centred on the old
		/// absolute port, and the port becomes the relative origin. The session is closed while
		/// edges are rewired and reopened at the end.
		/// </summary>
		internal virtual void RouteEdgesAcrossLanes(ILayerCollection layers, IGraphEditor editor)
		{
			if (!this.Active)
			{
				return;
			}
			this.EndSession();
			IEdgeCursor cursor = this.LayoutGraph.GetEdgeCursor();
			while (cursor.IsValid)
			{
				Edge edge = cursor.Edge;
				this.nodeLookup.GetEdgeInfo(edge);
				Vertex source = edge.Source;
				Vertex target = edge.Target;
				// Source side with a plain target: the group's first layer when the target's layer
				// index is below the group's span, and the last layer when above it. A target
				// inside the group gets the last layer plus south/north port descriptors, and any
				// other target gets its own layer.
				if (this.IsGroupedNode(source))
				{
					GroupBounds sourceBounds = this.GetGroupNodeData(source);
					ILayerList firstLayer = sourceBounds.FirstLayer;
					ILayerList lastLayer = sourceBounds.LastLayer;
					INodeDescriptor targetInfo = this.nodeLookup.GetNodeInfo(target);
					// Every edge end needs a node descriptor; a missing one stops the pass with an
					// exception.
					if (targetInfo == null)
					{
						throw new InvalidOperationException("nodeData == null for node " + target);
					}
					ILayerList layer = null;
					if (!this.IsGroupedNode(target))
					{
						if (firstLayer.Index > targetInfo.Layer)
						{
							layer = firstLayer;
						}
						else if (lastLayer.Index < targetInfo.Layer)
						{
							layer = lastLayer;
						}
						else if (this.IsDescendantOf(target, source))
						{
							layer = lastLayer;
							editor.CreatePortEdgeDescriptor(edge, true, PortSide.ForSide(SideKind.South));
							editor.CreatePortEdgeDescriptor(edge, false, PortSide.ForSide(SideKind.North));
						}
						else
						{
							layer = layers.GetLayer(targetInfo.Layer);
						}
					}
					else
					{
						GroupBounds targetBounds = this.GetGroupNodeData(target);
						if (this.IsDescendantOf(target, source))
						{
							layer = lastLayer;
							editor.CreatePortEdgeDescriptor(edge, true, PortSide.ForSide(SideKind.South));
							editor.CreatePortEdgeDescriptor(edge, false, PortSide.ForSide(SideKind.North));
						}
						else if (this.IsDescendantOf(source, targetBounds.Node))
						{
							layer = lastLayer;
							editor.CreatePortEdgeDescriptor(edge, true, PortSide.ForSide(SideKind.South));
							editor.CreatePortEdgeDescriptor(edge, false, PortSide.ForSide(SideKind.North));
						}
						else if (object.ReferenceEquals(source, targetBounds.Node))
						{
							layer = firstLayer;
							editor.CreatePortEdgeDescriptor(edge, true, PortSide.ForSide(SideKind.South));
							editor.CreatePortEdgeDescriptor(edge, false, PortSide.ForSide(SideKind.North));
						}
						else if (firstLayer.Index > targetBounds.LastLayer.Index)
						{
							layer = firstLayer;
						}
						else if (lastLayer.Index < targetBounds.FirstLayer.Index)
						{
							layer = lastLayer;
						}
						else
						{
							// Overlapping spans take the middle of the shared layers: a source
							// group on 2 to 8 and a target group on 5 to 12 share 5 to 8, giving
							// layer (5+8)/2 = 6.
							int lower = Math.Max(firstLayer.Index, targetBounds.FirstLayer.Index);
							int upper = Math.Min(lastLayer.Index, targetBounds.LastLayer.Index);
							if (upper < lower)
							{
								throw new InvalidOperationException("huh?");
							}
							int index = (lower + upper) / 2;
							layer = layers.GetLayer(index);
						}
					}
					// The dummy is added to the group's wrapper and takes over the edge's source
					// end at the former port position.
					Vertex dummy = editor.CreateGroupNode(source, sourceBounds, layer, edge);
					Point2 port = this.LayoutGraph.GetSourcePointAbs(edge);
					this.hierarchy.AddItem(dummy, sourceBounds);
					this.LayoutGraph.SetEdgeEnds(edge, dummy, edge.Target);
					this.LayoutGraph.SetCenter(dummy, port);
					this.LayoutGraph.SetSourcePointRel(edge, Point2.Origin);
				}
				// This block uses the source and target captured before the first block. An edge
				// between two groups therefore gets a dummy at each end, even though its source
				// has already moved to the first dummy.
				if (this.IsGroupedNode(target))
				{
					GroupBounds targetBounds = this.GetGroupNodeData(target);
					ILayerList firstLayer = targetBounds.FirstLayer;
					ILayerList lastLayer = targetBounds.LastLayer;
					INodeDescriptor sourceInfo = this.nodeLookup.GetNodeInfo(source);
					if (sourceInfo == null)
					{
						throw new InvalidOperationException("nodeData == null for node " + source);
					}
					ILayerList layer = null;
					if (!this.IsGroupedNode(source))
					{
						if (firstLayer.Index > sourceInfo.Layer)
						{
							layer = firstLayer;
						}
						else if (lastLayer.Index < sourceInfo.Layer)
						{
							layer = lastLayer;
						}
						else if (this.IsDescendantOf(source, target))
						{
							layer = firstLayer;
							editor.CreatePortEdgeDescriptor(edge, true, PortSide.ForSide(SideKind.South));
							editor.CreatePortEdgeDescriptor(edge, false, PortSide.ForSide(SideKind.North));
						}
						else
						{
							layer = layers.GetLayer(sourceInfo.Layer);
						}
					}
					else
					{
						GroupBounds sourceBounds = this.GetGroupNodeData(source);
						if (this.IsDescendantOf(source, target))
						{
							layer = firstLayer;
							editor.CreatePortEdgeDescriptor(edge, true, PortSide.ForSide(SideKind.South));
							editor.CreatePortEdgeDescriptor(edge, false, PortSide.ForSide(SideKind.North));
						}
						else if (this.IsDescendantOf(target, sourceBounds.Node))
						{
							layer = firstLayer;
							editor.CreatePortEdgeDescriptor(edge, true, PortSide.ForSide(SideKind.South));
							editor.CreatePortEdgeDescriptor(edge, false, PortSide.ForSide(SideKind.North));
						}
						else if (object.ReferenceEquals(target, sourceBounds.Node))
						{
							layer = firstLayer;
							editor.CreatePortEdgeDescriptor(edge, true, PortSide.ForSide(SideKind.South));
							editor.CreatePortEdgeDescriptor(edge, false, PortSide.ForSide(SideKind.North));
						}
						else if (firstLayer.Index > sourceBounds.LastLayer.Index)
						{
							layer = firstLayer;
						}
						else if (lastLayer.Index < sourceBounds.FirstLayer.Index)
						{
							layer = lastLayer;
						}
						else
						{
							int lower = Math.Max(firstLayer.Index, sourceBounds.FirstLayer.Index);
							int upper = Math.Min(lastLayer.Index, sourceBounds.LastLayer.Index);
							if (upper < lower)
							{
								throw new InvalidOperationException("huh?");
							}
							int index = (lower + upper) / 2;
							layer = layers.GetLayer(index);
						}
					}
					Vertex dummy = editor.CreateGroupNode(target, targetBounds, layer, edge);
					Point2 port = this.LayoutGraph.GetTargetPointAbs(edge);
					this.hierarchy.AddItem(dummy, targetBounds);
					this.LayoutGraph.SetEdgeEnds(edge, edge.Source, dummy);
					this.LayoutGraph.SetCenter(dummy, port);
					this.LayoutGraph.SetTargetPointRel(edge, Point2.Origin);
				}
				cursor.Advance();
			}
			this.BeginSession();
		}

		/// <summary>
		/// Moves the same-layer edges of Fixed nodes to the first or last member of the group in
		/// that layer, depending on which side the opposite node lies. A Fixed node that has no
		/// edges left is deleted. The edge move is skipped when the node lies in the group's top or
		/// bottom layer and the edge points that way.
		/// </summary>
		internal virtual void CompactLanes(ILayerCollection layers)
		{
			if (!this.Active)
			{
				return;
			}
			for (int i = 0; i < layers.GetLayerCount(); i++)
			{
				ILayerList layer = layers.GetLayer(i);
				ObjectLinkedList groupMembers = null;
				bool removed = false;
				ChainLink cell = layer.List.FirstCell;
				while (cell != null)
				{
					Vertex node = (Vertex)cell.Info;
					INodeDescriptor descriptor = this.nodeLookup.GetNodeInfo(node);
					if (descriptor.Type == NodeKind.Fixed)
					{
						ChainLink edgeCell = descriptor.FirstSameLayerEdgeCell;
						if (edgeCell != null)
						{
							HierarchicLayouter.GroupNodeData data = (HierarchicLayouter.GroupNodeData)descriptor;
							GroupBounds bounds = this.GetGroupNodeData(data.GroupNode);
							Edge edge = (Edge)edgeCell.Info;
							IEdgeDescriptor edgeInfo = this.nodeLookup.GetEdgeInfo(edge);
							// The move happens for TwoEdges edges. Otherwise it happens only when
							// the node is not at the group's first layer with an upper same-layer
							// edge, and not at its last layer with a lower one.
							if (edgeInfo.Type == EdgeKind.TwoEdges || ((bounds.FirstLayer.Index != data.Layer || !edgeInfo.UpperSameLayerEdge) && (bounds.LastLayer.Index != data.Layer || edgeInfo.UpperSameLayerEdge)))
							{
								groupMembers = bounds.GetLayerContent(data.Layer);
								Vertex first = (Vertex)groupMembers.First;
								Vertex last = (Vertex)groupMembers.Last;
								FeedbackEdgeReverser.IMutableNodeInfo firstInfo = (FeedbackEdgeReverser.IMutableNodeInfo)this.nodeLookup.GetNodeInfo(first);
								FeedbackEdgeReverser.IMutableNodeInfo lastInfo = (FeedbackEdgeReverser.IMutableNodeInfo)this.nodeLookup.GetNodeInfo(last);
								while (edgeCell != null)
								{
									edge = (Edge)edgeCell.Info;
									Vertex opposite = edge.GetOpposite(node);
									FeedbackEdgeReverser.IMutableNodeInfo oppositeInfo = (FeedbackEdgeReverser.IMutableNodeInfo)this.nodeLookup.GetNodeInfo(opposite);
									// Example: members at positions 2 to 9 and the Fixed node at
									// 5. An opposite node at 1 goes to first, at 11 to last, at 4
									// to last and at 7 to first.
									Vertex anchor = null;
									FeedbackEdgeReverser.IMutableNodeInfo anchorInfo = null;
									// Opposite nodes outside the member span attach to the nearer
									// end. Inside the span, the choice depends on which side of
									// the Fixed node they lie.
									if (oppositeInfo.Position < firstInfo.Position)
									{
										anchor = first;
										anchorInfo = firstInfo;
									}
									else if (oppositeInfo.Position > lastInfo.Position)
									{
										anchor = last;
										anchorInfo = lastInfo;
									}
									else if (data.Position > oppositeInfo.Position)
									{
										anchor = last;
										anchorInfo = lastInfo;
									}
									else
									{
										anchor = first;
										anchorInfo = firstInfo;
									}
									anchorInfo.AddEdgeCell(edge);
									data.RemoveEdgeCell(edgeCell);
									if (object.ReferenceEquals(edge.Source, node))
									{
										this.LayoutGraph.SetEdgeEnds(edge, anchor, edge.Target);
									}
									else
									{
										this.LayoutGraph.SetEdgeEnds(edge, edge.Source, anchor);
									}
									edgeCell = edgeCell.GetPrevious();
								}
								// A Fixed node left with no edges and no same-layer edges is
								// deleted from the graph, its layer and the member list.
								if (node.Degree == 0 && data.CountSameLayerEdges() == 0)
								{
									this.LayoutGraph.RemoveNode(node);
									layer.List.RemoveCell(cell);
									groupMembers.Remove((object)node);
									removed = true;
								}
							}
						}
					}
					cell = cell.GetPrevious();
				}
				// After deletions the layer is resynced, and member entries whose vertex has left
				// the graph are dropped.
				if (removed)
				{
					layer.ReorderTo(layer.List);
					ChainLink memberCell = groupMembers.FirstCell;
					while (memberCell != null)
					{
						if (memberCell.Info is Vertex)
						{
							Vertex member = (Vertex)memberCell.Info;
							if (member.Graph == null)
							{
								groupMembers.RemoveCell(memberCell);
							}
						}
						memberCell = memberCell.GetPrevious();
					}
				}
			}
			this.ApplyLaneOrdering(layers);
		}

		/// <summary>
		/// Lets the hierarchy reapply its layer content, then writes each layer's order into its
		/// list and has the layer follow that list.
		/// </summary>
		internal virtual void ApplyLaneOrdering(ILayerCollection layers)
		{
			if (!this.Active)
			{
				return;
			}
			this.hierarchy.ApplyLayers(layers, this.nodeLookup);
			for (int i = 0; i < layers.GetLayerCount(); i++)
			{
				ObjectLinkedList list = layers.GetLayer(i).List;
				this.hierarchy.WriteLayerOrder(i, list.FirstCell);
				layers.GetLayer(i).ReorderTo(list);
			}
		}

		/// <summary>
		/// Hands edges from Fixed and border nodes back to the real group node, keeping their
		/// bends. Clipping trims the bend points inside the group box to a single point on the box
		/// border.
		/// </summary>
		internal virtual void UpdateEdgeBends()
		{
			if (!this.Active)
			{
				return;
			}
			bool skipClipping = false;
			INodeCursor cursor = this.LayoutGraph.GetNodeCursor();
			while (cursor.IsValid)
			{
				Vertex node = cursor.Node;
				INodeDescriptor descriptor = this.nodeLookup.GetNodeInfo(node);
				if (descriptor.Type == NodeKind.Fixed)
				{
					// The edges are walked from a copy in EdgeList2, so rewiring them inside the
					// loop leaves the walk intact.
					IEdgeCursor outEdges = new EdgeList2(node.EnumerateOutEdgeList()).GetCursor2();
					while (outEdges.IsValid)
					{
						Edge edge = outEdges.Edge;
						this.nodeLookup.GetEdgeInfo(edge);
						GroupBounds bounds = this.GetGroupNodeData(descriptor.GroupNode);
						Vertex groupNode = bounds.Node;
						RectangleBase box = bounds.Box;
						ObjectLinkedList points = this.LayoutGraph.GetPathList(edge);
						if (!skipClipping)
						{
							this.ClipBendsToLane(points, false, true, new Rectangle2(box.X, box.Y, box.Width, box.Height));
						}
						this.LayoutGraph.SetEdgeEnds(edge, edge.Source, groupNode);
						this.LayoutGraph.SetPath(edge, points);
						outEdges.Advance();
					}
					IEdgeCursor inEdges = new EdgeList2(node.EnumerateInEdgeList()).GetCursor2();
					while (inEdges.IsValid)
					{
						Edge edge = inEdges.Edge;
						this.nodeLookup.GetEdgeInfo(edge);
						GroupBounds bounds = this.GetGroupNodeData(descriptor.GroupNode);
						Vertex groupNode = bounds.Node;
						ObjectLinkedList points = this.LayoutGraph.GetPathList(edge);
						RectangleBase box = bounds.Box;
						this.LayoutGraph.SetEdgeEnds(edge, groupNode, edge.Target);
						if (!skipClipping)
						{
							this.ClipBendsToLane(points, true, false, new Rectangle2(box.X, box.Y, box.Width, box.Height));
						}
						this.LayoutGraph.SetPath(edge, points);
						inEdges.Advance();
					}
					// The Fixed node is removed once all its edges have been moved. BEGIN and END
					// nodes are not removed here.
					this.LayoutGraph.RemoveNode(node);
				}
				else if (descriptor.Type == NodeKind.FixedCenter || descriptor.Type == NodeKind.FixedLeft)
				{
					IEdgeCursor edges = new EdgeList2(node.EnumerateIncidentEdges()).GetCursor2();
					while (edges.IsValid)
					{
						Edge edge = edges.Edge;
						this.nodeLookup.GetNodeInfo(edge.GetOpposite(node));
						IEdgeDescriptor edgeInfo = this.nodeLookup.GetEdgeInfo(edge);
						// Edges of kind NodeEdges keep their ends. For any other edge, the end on
						// the border node moves to the real group node, and the bends near that
						// end are clipped to the group box.
						if (edgeInfo.Type != EdgeKind.NodeEdges)
						{
							GroupBounds bounds = this.GetGroupNodeData(descriptor.GroupNode);
							Vertex groupNode = bounds.Node;
							if (object.ReferenceEquals(edge.Target, node))
							{
								ObjectLinkedList points = this.LayoutGraph.GetPathList(edge);
								RectangleBase box = bounds.Box;
								if (!skipClipping)
								{
									this.ClipBendsToLane(points, false, true, new Rectangle2(box.X, box.Y, box.Width, box.Height));
								}
								this.LayoutGraph.SetEdgeEnds(edge, edge.Source, groupNode);
								this.LayoutGraph.SetPath(edge, points);
							}
							else if (object.ReferenceEquals(edge.Source, node))
							{
								ObjectLinkedList points = this.LayoutGraph.GetPathList(edge);
								RectangleBase box = bounds.Box;
								this.LayoutGraph.SetEdgeEnds(edge, groupNode, edge.Target);
								if (!skipClipping)
								{
									this.ClipBendsToLane(points, true, false, new Rectangle2(box.X, box.Y, box.Width, box.Height));
								}
								this.LayoutGraph.SetPath(edge, points);
							}
						}
						edges.Advance();
					}
				}
				cursor.Advance();
			}
		}

		internal virtual void ClearLayerEdges(ILayerCollection layers)
		{
			if (!this.Active)
			{
				return;
			}
			for (int i = 0; i < layers.GetLayerCount(); i++)
			{
				this.hierarchy.ClearBorderEdges(layers.GetLayer(i), this.LayoutGraph);
			}
		}

		/// <summary>
		/// position counts every node in the layer, so a node whose descriptor is not mutable still
		/// takes up a slot.
		/// </summary>
		internal virtual void AssignLayerIndices(ILayerCollection layers)
		{
			if (!this.Active)
			{
				return;
			}
			for (int i = 0; i < layers.GetLayerCount(); i++)
			{
				ILayerList layer = layers.GetLayer(i);
				int position = 0;
				ChainLink cell = layer.List.FirstCell;
				while (cell != null)
				{
					Vertex node = (Vertex)cell.Info;
					INodeDescriptor descriptor = this.nodeLookup.GetNodeInfo(node);
					if (descriptor is FeedbackEdgeReverser.IMutableNodeInfo)
					{
						((FeedbackEdgeReverser.IMutableNodeInfo)descriptor).SetPosition(position);
					}
					cell = cell.GetPrevious();
					position++;
				}
			}
		}

		/// <summary>
		/// Paths with fewer than two points are left alone. With clipStart, the leading run of
		/// points inside the box is replaced by one point on the box border; clipEnd does the same
		/// at the tail. For example, (5,5), (8,5), (20,5) with a box of 0 to 10 on both axes and
		/// clipStart give (10,5), (20,5).
		/// </summary>
		internal virtual void ClipBendsToLane(ObjectLinkedList points, bool clipStart, bool clipEnd, Rectangle2 box)
		{
			if (points.Count < 2)
			{
				return;
			}
			ObjectLinkedList original = new ObjectLinkedList(points.GetCursor());
			if (clipStart)
			{
				Point2 lastInside = null;
				Point2 firstOutside = null;
				while (!points.Empty && box.Contains((Point2)points.First))
				{
					lastInside = (Point2)points.PopFirst();
				}
				if (!points.Empty)
				{
					firstOutside = (Point2)points.First;
				}
				if (lastInside != null)
				{
					points.AddFirst(this.ClipPoint(lastInside, firstOutside, box));
				}
			}
			if (clipEnd)
			{
				Point2 lastInside = null;
				Point2 firstOutside = null;
				while (!points.Empty && box.Contains((Point2)points.Last))
				{
					lastInside = (Point2)points.PopLast();
				}
				if (!points.Empty)
				{
					firstOutside = (Point2)points.Last;
				}
				if (lastInside != null)
				{
					points.AddLast(this.ClipPoint(lastInside, firstOutside, box));
				}
			}
			// If every point was inside, ClipPoint returns null and fewer than two entries remain,
			// so the copied original path is restored.
			if (points.Count < 2)
			{
				points.Clear();
				points.AppendList(original);
			}
		}

		/// <summary>
		/// Each axis is handled on its own. The inside point's coordinate is snapped to the box
		/// edge on whichever side the outside point lies past, and kept when the outside point is
		/// within the box on that axis. Inside (8,5) and outside (20,5) against a box of 0 to 10
		/// give (10,5).
		/// </summary>
		private Point2 ClipPoint(Point2 inside, Point2 outside, Rectangle2 box)
		{
			if (inside != null && outside != null)
			{
				double x = inside.X;
				double y = inside.Y;
				if (outside.XCoord < box.X)
				{
					x = box.X;
				}
				else if (outside.XCoord > box.X + box.Width)
				{
					x = box.X + box.Width;
				}
				if (outside.YCoord < box.Y)
				{
					y = box.Y;
				}
				else if (outside.YCoord > box.Y + box.Height)
				{
					y = box.Y + box.Height;
				}
				return new Point2(x, y);
			}
			return null;
		}

		public virtual void ApplyPortRoutes(ILayerCollection layers, IGraphEditor editor)
		{
			if (!this.Active)
			{
				return;
			}
			bool changed = false;
			for (int i = 0; i < layers.GetLayerCount(); i++)
			{
				ILayerList layer = layers.GetLayer(i);
				// Only layers of type NodeLabel are reassigned. If any exist, lane indices and
				// node positions are recomputed afterwards.
				if (layer.Type == Level.NodeLabel)
				{
					changed = true;
					GroupBounds bounds = this.hierarchy;
					ChainLink cell = layer.List.FirstCell;
					while (cell != null)
					{
						Vertex node = (Vertex)cell.Info;
						FeedbackEdgeReverser.IMutableNodeInfo data = (FeedbackEdgeReverser.IMutableNodeInfo)this.nodeLookup.GetNodeInfo(node);
						if (data.Type == NodeKind.Free || data.Type == NodeKind.FreeTopRight)
						{
							data.SetGroupNode(bounds.Node);
							bounds.AddChild(node);
						}
						// The group for the next cell is taken from the current node's group. Each
						// Free/FreeTopRight node is therefore moved into the group of the node
						// before it in the layer, or into the root for the first node.
						bounds = this.GetGroupNodeData(data.GroupNode);
						cell = cell.GetPrevious();
					}
				}
			}
			if (changed)
			{
				this.ApplyEdgeLayout(layers);
				this.AssignLayerIndices(layers);
			}
		}

		/// <summary>
		/// True for BEGIN and END nodes.
		/// </summary>
		internal virtual bool IsLayerBoundary(Vertex node)
		{
			NodeKind kind = this.nodeLookup.GetNodeInfo(node).Type;
			return kind == NodeKind.FixedCenter || kind == NodeKind.FixedLeft;
		}

		/// <summary>
		/// Runs without checking Active. IsGroupedNode is false when inactive, so in that case no
		/// constraint is touched.
		/// </summary>
		internal virtual void ResetEdgeSegments()
		{
			IEdgeCursor cursor = this.LayoutGraph.GetEdgeCursor();
			while (cursor.IsValid)
			{
				Edge edge = cursor.Edge;
				if (this.IsGroupedNode(edge.Source) || this.IsGroupedNode(edge.Target))
				{
					IEdgeDescriptor descriptor = this.nodeLookup.GetEdgeInfo(edge);
					// The edge descriptor (LayeredGraphEditor.EdgeData) drops its port constraint
					// at this end; it keeps no port candidates, so there are none to drop.
					if (descriptor is LayeredGraphEditor.EdgeData)
					{
						LayeredGraphEditor.EdgeData data = (LayeredGraphEditor.EdgeData)descriptor;
						data.sourcePortConstraint = null;
					}
				}
				if (this.IsGroupedNode(edge.Target) || this.IsGroupedNode(edge.Source))
				{
					IEdgeDescriptor descriptor = this.nodeLookup.GetEdgeInfo(edge);
					if (descriptor is LayeredGraphEditor.EdgeData)
					{
						LayeredGraphEditor.EdgeData data = (LayeredGraphEditor.EdgeData)descriptor;
						data.targetPortConstraint = null;
					}
				}
				cursor.Advance();
			}
		}

		/// <summary>
		/// Measures the smallest gap between the mirrored upper and lower boundaries. If that gap
		/// is below minimum, everything shifts by the shortfall and the extent grows by the same
		/// amount: minimum 20, gap 12 and extent 100 give a shift of 8 and a result of 108. When
		/// inactive, the extent is returned unchanged.
		/// </summary>
		internal virtual double EnsureMinimumLength(IntervalCompactor compactor, double minimum, double extent)
		{
			if (!this.Active)
			{
				return extent;
			}
			PiecewiseFunction upper = compactor.UpperBoundary().Mirror(false, false);
			PiecewiseFunction lower = compactor.LowerBoundary().Mirror(false, false);
			double distance = upper.MinimumDifference(lower);
			double result;
			if (distance >= minimum)
			{
				result = extent;
			}
			else
			{
				double shift = minimum - distance;
				compactor.ShiftAll(shift);
				result = extent + shift;
			}
			return result;
		}

		/// <summary>
		/// Per layer, computes each group's position range from the root down, then lets
		/// ShiftPositions spread positions around spanning groups. The root's total shift is added
		/// to shifts[j]. positions is indexed by node Index.
		/// </summary>
		internal virtual void ComputeEdgeOrder(ObjectLinkedList[] layerLists, int[] positions, int[] shifts)
		{
			int[] minPositions = new int[this.hierarchy.Wrappers.Count];
			int[] maxPositions = new int[this.hierarchy.Wrappers.Count];
			IComparer comparer = new LaneOrderComparer(positions, minPositions, maxPositions);
			for (int i = 0; i < this.hierarchy.Wrappers.Count; i++)
			{
				GroupBounds bounds = (GroupBounds)this.hierarchy.Wrappers.GetElementAt(i);
				bounds.Index = i;
			}
			for (int j = 0; j < layerLists.Length; j++)
			{
				GroupBounds root = this.hierarchy;
				this.ComputeChildRange(root, positions, j, minPositions, maxPositions);
				shifts[j] += this.ShiftPositions(root, j, positions, minPositions, maxPositions, comparer, 0);
			}
		}

		/// <summary>
		/// Sorts the group's content for the layer with the comparer and walks it, adding the
		/// running offset to each positioned vertex. Around a child group that spans more than one
		/// position, the offset grows by one before the group when the previous item touches its
		/// start, and by one after it when the next item starts at or before its end. Returns the
		/// offset so the caller can continue with it.
		/// </summary>
		private int ShiftPositions(GroupBounds group, int layerIndex, int[] positions, int[] minPositions, int[] maxPositions, IComparer comparer, int offset)
		{
			WeightedList items = group.GetLayerContent(layerIndex);
			ObjectList sorted = new ObjectList((IObjectCollection)items);
			CollectionUtils.SortListWith(sorted, comparer);
			for (int i = 0; i < sorted.Count; i++)
			{
				object item = sorted.GetElementAt(i);
				if (item is GroupBounds)
				{
					GroupBounds child = (GroupBounds)item;
					bool spansRange = minPositions[child.Index] != maxPositions[child.Index];
					if (spansRange && i > 0)
					{
						object previous = sorted.GetElementAt(i - 1);
						if (previous is Vertex)
						{
							Vertex node = (Vertex)previous;
							// The previous vertex has already been shifted, so the offset is taken
							// back off before comparing with the unshifted group start.
							int position = positions[node.Index] - offset;
							if (position == -1 || position == minPositions[child.Index])
							{
								offset++;
							}
						}
						else if (maxPositions[((GroupBounds)previous).Index] == minPositions[child.Index])
						{
							offset++;
						}
					}
					offset = this.ShiftPositions(child, layerIndex, positions, minPositions, maxPositions, comparer, offset);
					if (spansRange)
					{
						if (i < sorted.Count - 1)
						{
							object next = sorted.GetElementAt(i + 1);
							if (next is Vertex)
							{
								Vertex node = (Vertex)next;
								// Example with offset 0: a vertex at 4, a child group spanning 4
								// to 6 and a vertex at 6. The first vertex stays at 4, the offset
								// becomes 1 and the group's vertices move up by one. The last
								// vertex then touches the group's end, the offset becomes 2, and
								// it lands at 8.
								if (positions[node.Index] <= maxPositions[child.Index])
								{
									offset++;
								}
							}
							else if (minPositions[((GroupBounds)next).Index] <= maxPositions[child.Index])
							{
								offset++;
							}
						}
					}
				}
				else
				{
					Vertex node = (Vertex)item;
					int position = positions[node.Index];
					// Negative positions are never shifted.
					if (position >= 0)
					{
						position += offset;
						positions[node.Index] = position;
					}
				}
			}
			return offset;
		}

		/// <summary>
		/// Post-order: children are handled first, then their ranges and this group's positioned
		/// vertices give [min, max]. A group with nothing positioned keeps int.MaxValue and -1, and
		/// neither value changes its parent's range.
		/// </summary>
		private void ComputeChildRange(GroupBounds group, int[] positions, int layerIndex, int[] minPositions, int[] maxPositions)
		{
			minPositions[group.Index] = int.MaxValue;
			maxPositions[group.Index] = -1;
			ObjectLinkedList items = group.GetLayerContent(layerIndex);
			ChainLink cell = items.FirstCell;
			while (cell != null)
			{
				if (cell.Info is GroupBounds)
				{
					GroupBounds child = (GroupBounds)cell.Info;
					this.ComputeChildRange(child, positions, layerIndex, minPositions, maxPositions);
					int childMin = minPositions[child.Index];
					if (childMin >= 0)
					{
						minPositions[group.Index] = Math.Min(minPositions[group.Index], childMin);
					}
					int childMax = maxPositions[child.Index];
					if (childMax >= 0)
					{
						maxPositions[group.Index] = Math.Max(maxPositions[group.Index], childMax);
					}
				}
				else
				{
					Vertex node = (Vertex)cell.Info;
					int position = positions[node.Index];
					if (position >= 0)
					{
						minPositions[group.Index] = Math.Min(minPositions[group.Index], position);
						maxPositions[group.Index] = Math.Max(maxPositions[group.Index], position);
					}
				}
				cell = cell.GetPrevious();
			}
		}

		/// <summary>
		/// Returns null when not Active or when the node has no wrapper.
		/// </summary>
		internal virtual GroupBounds GetGroupNodeData(Vertex node)
		{
			if (!this.Active)
			{
				return null;
			}
			GroupBounds bounds = (GroupBounds)this.hierarchy.groupMap.GetValue(node);
			return bounds;
		}

		/// <summary>
		/// Every gated method reads this. It asks the hierarchy each time, so the value is not
		/// cached.
		/// </summary>
		public virtual bool Active
		{
			get
			{
				return this.hierarchy.NeedsRouting();
			}
		}

		public virtual void VisitChildNodes(Vertex node, IParentVisitor visitor)
		{
			if (!this.Active)
			{
				return;
			}
			GroupBounds bounds = this.GetGroupNodeData(node);
			this.VisitGroup(bounds, visitor);
		}

		/// <summary>
		/// Depth-first over the group's children in their stored order. Vertices go to the visitor
		/// with this group's node as parent; nested wrappers are descended into but not reported.
		/// </summary>
		private void VisitGroup(GroupBounds group, IParentVisitor visitor)
		{
			if (!this.Active)
			{
				return;
			}
			IObjectIterator iterator = group.Children.GetIterator();
			while (iterator.HasNext)
			{
				object item = iterator.Next();
				if (item is Vertex)
				{
					visitor.Visit((Vertex)item, group.Node);
				}
				else if (item is GroupBounds)
				{
					GroupBounds child = (GroupBounds)item;
					this.VisitGroup(child, visitor);
				}
			}
		}

		/// <summary>
		/// Returns every vertex below the group at any depth, with nested wrappers reported only
		/// through their vertices; returns null when inactive.
		/// </summary>
		public virtual NodeList CollectDescendants(Vertex node)
		{
			if (!this.Active)
			{
				return null;
			}
			NodeList nodes = new NodeList();
			this.VisitGroup(this.GetGroupNodeData(node), new NodeListCollector(nodes));
			return nodes;
		}

		/// <summary>
		/// Returns the direct children only, with a nested group appearing as its group node. The
		/// node must have a wrapper.
		/// </summary>
		public virtual NodeList CollectChildren(Vertex node)
		{
			if (!this.Active)
			{
				return null;
			}
			GroupBounds bounds = this.GetGroupNodeData(node);
			NodeList children = new NodeList();
			IObjectIterator iterator = bounds.Children.GetIterator();
			while (iterator.HasNext)
			{
				object next = iterator.Next();
				if (next is Vertex)
				{
					children.Add(next);
				}
				else
				{
					GroupBounds child = (GroupBounds)next;
					children.Add(child.Node);
				}
			}
			return children;
		}

		/// <summary>
		/// Returns the node of the wrapper that directly holds this node; that parent wrapper must
		/// exist.
		/// </summary>
		public virtual Vertex GetParentNode(Vertex node)
		{
			if (!this.Active)
			{
				return null;
			}
			GroupBounds bounds = this.hierarchy.GetParentWrapper(node);
			return bounds.Node;
		}

		/// <summary>
		/// The climb starts at the parent, so a node is not its own descendant. With a null
		/// ancestor the climb ends at null, and the result is true for any node.
		/// </summary>
		public virtual bool IsDescendantOf(Vertex node, Vertex ancestor)
		{
			Vertex current = this.GetParentNode(node);
			while (!object.ReferenceEquals(current, null) && !object.ReferenceEquals(ancestor, current))
			{
				current = this.GetParentNode(current);
			}
			return object.ReferenceEquals(current, ancestor);
		}

		/// <summary>
		/// A null group accepts every edge; otherwise both ends must be strict descendants of the
		/// group.
		/// </summary>
		internal virtual bool IsEdgeInside(Vertex group, Edge edge)
		{
			if (object.ReferenceEquals(group, null))
			{
				return true;
			}
			Vertex source = edge.Source;
			Vertex target = edge.Target;
			return this.IsDescendantOf(source, group) && this.IsDescendantOf(target, group);
		}
	}
}
