/*
 * Builds a tree of group wrappers over a layered graph from its group, node-id and parent-id data,
 * with this instance as the root wrapper, then keeps that tree in step as the layout adds bends,
 * ports and edge proxies. AssignLanes records which layers each group spans. ResolveEdgeChains,
 * RouteEdgeGroups and AssignNodeLanes read those spans to place each inserted node in an enclosing
 * group. Each placement writes the group's node into the node's info from the lookup and adds the
 * node as a child of that wrapper. IndexNodeLanes rebuilds the per-layer content lists that
 * ApplyLayers walks, so spans must be recorded before the placement passes and lists rebuilt
 * before applying layers.
 */
using System;
using Algorithms;
using App.Grid.Layout;
using App.Maps;
using Collections;
using GraphAlgorithms;
using Ranking;

#pragma warning disable
namespace GraphLayout
{
	/// <summary>
	/// Root of the group tree; its own Node is null, which is how parent walks detect that they
	/// have reached the top.
	/// </summary>
	internal class HierarchyLayout : GroupBounds
	{
		internal LayoutGraph Graph;

		/// <summary>
		/// Source of each node's info record, whose group node decides which wrapper
		/// GetParentWrapper returns.
		/// </summary>
		internal App.Grid.Layout.INodeLookup nodeLookup;

		/// <summary>
		/// Maps each group node to its wrapper, with the null key mapped to the root; it stays null
		/// when the graph lacks grouping data.
		/// </summary>
		internal IMutableStore groupMap;

		/// <summary>
		/// Every wrapper, root first; the constructor adds the root only when all three grouping
		/// data providers exist.
		/// </summary>
		internal ObjectList Wrappers;

		internal Graph2 ReservedData;

		/// <summary>
		/// False when grouping data is missing or no group has children, since then only the root
		/// wrapper exists.
		/// </summary>
		internal bool routingRequired;

		internal HierarchyLayout(SwimLaneLayouter laneLayouter, LayoutGraph graph, App.Grid.Layout.INodeLookup lookup) : base(laneLayouter, null)
		{
			this.routingRequired = true;
			this.Graph = graph;
			this.nodeLookup = lookup;
			this.Wrappers = new ObjectList();
			// All three providers are needed: the group flag picks wrappers, and the node and
			// parent ids link children to parents.
			ITypedAccessor groupFlags = graph.GetDataProvider(DataKeys.GroupDpKey);
			ITypedAccessor nodeIds = graph.GetDataProvider(DataKeys.NodeIdDpKey);
			ITypedAccessor parentIds = graph.GetDataProvider(DataKeys.ParentNodeIdDpKey);
			if (groupFlags == null || nodeIds == null || parentIds == null)
			{
				this.routingRequired = false;
				return;
			}
			this.groupMap = MapFactory.CreateDefaultNodeMap();
			using (GroupTree tree = new GroupTree(graph))
			{
				// Keys are node ids; values are the wrapper for a non-empty group node, or the
				// vertex itself for anything else.
				HashMap itemsById = new HashMap();
				this.Wrappers.Add(this);
				this.groupMap.SetObject(null, this);
				INodeCursor nodeCursor = graph.GetNodeCursor();
				while (nodeCursor.IsValid)
				{
					Vertex node = nodeCursor.Node;
					object id = nodeIds.GetValue(node);
					// A group node without children gets no wrapper and is added as a plain child,
					// like an ordinary node.
					if (tree.IsGroupNode(node) && !tree.GetChildren(node).Empty)
					{
						GroupBounds group = new GroupBounds(laneLayouter, node);
						itemsById.Put(id, group);
						this.Wrappers.Add(group);
						this.groupMap.SetObject(node, group);
					}
					else
					{
						itemsById.Put(id, node);
					}
					nodeCursor.Advance();
				}
				INodeCursor parentCursor = graph.GetNodeCursor();
				while (parentCursor.IsValid)
				{
					Vertex node = parentCursor.Node;
					object parentId = parentIds.GetValue(node);
					if (!itemsById.ContainsKey(parentId))
					{
						break;
					}
					parentCursor.Advance();
				}
				INodeCursor assignCursor = graph.GetNodeCursor();
				while (assignCursor.IsValid)
				{
					Vertex node = assignCursor.Node;
					object id = nodeIds.GetValue(node);
					object parentId = parentIds.GetValue(node);
					object item = itemsById.Get(id);
					object parentItem = itemsById.Get(parentId);
					// A missing or unknown parent id falls back to the root; a parent id that
					// resolves to a plain vertex rather than a wrapper would fail this cast.
					GroupBounds parent = (GroupBounds)(parentItem ?? this);
					FeedbackEdgeReverser.IMutableNodeInfo nodeData = (FeedbackEdgeReverser.IMutableNodeInfo)lookup.GetNodeInfo(node);
					// The group node written here is what GetParentWrapper later reads back, so
					// the info and the tree must agree.
					nodeData.SetGroupNode(parent.Node);
					this.AddItem(item, parent);
					assignCursor.Advance();
				}
				// A count of one means only the root was wrapped, so there is no nesting to route
				// around.
				if (this.Wrappers.Count <= 1)
				{
					this.routingRequired = false;
				}
			}
		}

		/// <summary>
		/// Hands each layer's first cell to the base class router, with this root as the outermost
		/// group.
		/// </summary>
		internal virtual void RouteSegments(ILayerCollection layers, App.Grid.Layout.IGraphEditor editor)
		{
			for (int i = 0; i < layers.GetLayerCount(); i++)
			{
				ILayerList layer = layers.GetLayer(i);
				NodeList list = layer.List;
				this.RouteLayer(layer, list.FirstCell, editor, this);
			}
		}

		/// <summary>
		/// Records for each wrapper the first and last layer holding one of its direct members, and
		/// the first and last layer that is neither a source nor a target group-node layer. For
		/// example, members in layers 2 and 3, with layer 2 a source group-node layer, give
		/// FirstLayer 2, FirstRegularLayer 3, LastRegularLayer 3 and LastLayer 3.
		/// </summary>
		internal virtual void AssignLanes(ILayerCollection layers, IMutableStore excluded)
		{
			// Clear old spans first, otherwise a group that lost all its members would keep stale
			// layers.
			IObjectIterator iterator = this.Wrappers.GetIterator();
			while (iterator.HasNext)
			{
				GroupBounds group = (GroupBounds)iterator.Next();
				group.FirstLayer = null;
				group.LastLayer = null;
				group.FirstRegularLayer = null;
				group.LastRegularLayer = null;
			}
			for (int j = 0; j < layers.GetLayerCount(); j++)
			{
				ILayerList layer = layers.GetLayer(j);
				NodeList list = layer.List;
				for (ChainLink cell = list.FirstCell; cell != null; cell = cell.GetPrevious())
				{
					Vertex node = (Vertex)cell.Info;
					// Nodes flagged in the excluded map do not widen any group's span.
					if (excluded == null || !excluded.GetBoolValue(node))
					{
						GroupBounds group = this.GetParentWrapper(node);
						if (group == null)
						{
							INodeDescriptor descriptor = this.nodeLookup.GetNodeInfo(node);
							group = (GroupBounds)this.LaneLayouter.GetGroupNodeData(descriptor.GroupNode);
						}
						if (group.FirstLayer == null)
						{
							group.FirstLayer = layer;
						}
						if (group.FirstRegularLayer == null && layer.Type != Level.SourceGroupNodes && layer.Type != Level.TargetGroupNodes)
						{
							group.FirstRegularLayer = layer;
						}
						if (layer.Type != Level.SourceGroupNodes && layer.Type != Level.TargetGroupNodes)
						{
							group.LastRegularLayer = layer;
						}
						// Layers are visited in index order, so the last write leaves the highest
						// layer that holds a member.
						group.LastLayer = layer;
					}
				}
			}
			this.FinishLayerAssignment();
		}

		/// <summary>
		/// Places each chain of bend nodes in groups. The first bend of a chain is found by its
		/// in-edge starting at the original edge's source. The chain is then followed through first
		/// out-edges until a node is no longer a bend. Needs the layer spans from AssignLanes.
		/// </summary>
		internal virtual void ResolveEdgeChains(App.Grid.Layout.INodeLookup lookup)
		{
			IMutableStore visited = MapFactory.NodeMapFromBools(new bool[this.Graph.NodeTally]);
			INodeCursor cursor = this.Graph.GetNodeCursor();
			while (cursor.IsValid)
			{
				Vertex node = cursor.Node;
				FeedbackEdgeReverser.IMutableNodeInfo nodeData = (FeedbackEdgeReverser.IMutableNodeInfo)lookup.GetNodeInfo(node);
				if (nodeData.Type == NodeKind.Bend)
				{
					Edge associatedEdge = nodeData.AssociatedEdge;
					// Only the bend whose predecessor is the edge's own source starts a walk, so
					// each chain is walked once from its head.
					if (!visited.GetBoolValue(node) && node.FirstInEdge.Source == associatedEdge.Source)
					{
						visited.SetBool(node, true);
						while (nodeData.Type == NodeKind.Bend)
						{
							Vertex source = associatedEdge.Source;
							Vertex target = associatedEdge.Target;
							NodeList endpoints = new NodeList();
							endpoints.Add(source);
							endpoints.Add(target);
							ObjectLinkedList sourceAncestors = this.CollectAncestors(source);
							ObjectLinkedList targetAncestors = this.CollectAncestors(target);
							GroupBounds common = this;
							// Both ancestor lists end at the root, so popping equal tails leaves
							// the deepest shared group in common. Each list is then left holding
							// only the groups below that shared one.
							while (!sourceAncestors.Empty && !targetAncestors.Empty && sourceAncestors.Last == targetAncestors.Last)
							{
								common = (GroupBounds)sourceAncestors.PopLast();
								targetAncestors.PopLast();
							}
							nodeData.SetGroupNode(common.Node);
							int layerIndex = nodeData.Layer;
							// A source-side group still open at the bend's layer takes the bend,
							// so it stays inside a group the edge is leaving.
							for (ChainLink cell = sourceAncestors.FirstCell; cell != null; cell = cell.GetPrevious())
							{
								GroupBounds ancestor = (GroupBounds)cell.Info;
								if (ancestor.LastLayer.Index >= layerIndex)
								{
									nodeData.SetGroupNode(ancestor.Node);
									break;
								}
							}
							// This runs after the source-side check, so a target-side group
							// already begun at this layer wins over it.
							for (ChainLink cell = targetAncestors.FirstCell; cell != null; cell = cell.GetPrevious())
							{
								GroupBounds ancestor = (GroupBounds)cell.Info;
								if (ancestor.FirstLayer.Index <= layerIndex)
								{
									nodeData.SetGroupNode(ancestor.Node);
									break;
								}
							}
							node = node.FirstOutEdge.Target;
							nodeData = (FeedbackEdgeReverser.IMutableNodeInfo)lookup.GetNodeInfo(node);
						}
					}
				}
				cursor.Advance();
			}
			// Second pass: the group nodes are now final, so each bend joins its wrapper and, when
			// lanes are in use, is kept within that group's lane range.
			bool hasLanes = this.LaneLayouter.HasDescriptorMap();
			INodeCursor bendCursor = this.Graph.GetNodeCursor();
			while (bendCursor.IsValid)
			{
				Vertex bend = bendCursor.Node;
				INodeDescriptor descriptor = lookup.GetNodeInfo(bend);
				if (descriptor.Type == NodeKind.Bend)
				{
					this.GetParentWrapper(bend).AddChild(bend);
					if (hasLanes)
					{
						this.ClampToLane(descriptor.GroupNode, (FeedbackEdgeReverser.IMutableNodeInfo)descriptor);
					}
				}
				bendCursor.Advance();
			}
		}

		/// <summary>
		/// Moves the node's lane into the group's lane range when it lies outside. For example,
		/// lane index 1 with a minimum of 3 becomes the minimum lane. Both checks compare against
		/// the original index, and a node without a lane is left as it is.
		/// </summary>
		internal virtual void ClampToLane(Vertex groupNode, FeedbackEdgeReverser.IMutableNodeInfo nodeData)
		{
			SwimlaneLane lane = nodeData.SwimLaneDescriptor;
			SwimlaneLane minLane = this.LaneLayouter.GetMinLane(groupNode);
			SwimlaneLane maxLane = this.LaneLayouter.GetMaxLane(groupNode);
			if (lane != null)
			{
				int laneIndex = lane.ComputedLaneIndex;
				if (minLane != null && minLane.ComputedLaneIndex > laneIndex)
				{
					nodeData.SetSwimLane(minLane);
				}
				if (maxLane != null && maxLane.ComputedLaneIndex < laneIndex)
				{
					nodeData.SetSwimLane(maxLane);
				}
			}
		}

		/// <summary>
		/// Lists the enclosing wrappers from the nearest outward, ending at the root, whose null
		/// Node stops the walk.
		/// </summary>
		internal virtual ObjectLinkedList CollectAncestors(Vertex node)
		{
			ObjectLinkedList ancestors = new ObjectLinkedList();
			for (GroupBounds group = this.GetParentWrapper(node); group != null; group = this.GetParentWrapper(group))
			{
				ancestors.Add(group);
			}
			return ancestors;
		}

		/// <summary>
		/// Writes only the node's info; callers add the node to the wrapper's children themselves.
		/// </summary>
		internal virtual void SetGroupNode(Vertex node, GroupBounds group)
		{
			FeedbackEdgeReverser.IMutableNodeInfo nodeData = (FeedbackEdgeReverser.IMutableNodeInfo)this.nodeLookup.GetNodeInfo(node);
			nodeData.SetGroupNode(group.Node);
		}

		/// <summary>
		/// For a wrapper, this returns the wrapper of its group node, and it returns null for the
		/// root. For a vertex, it returns the wrapper of the group node in its info. Any other
		/// case, including a vertex whose group has no wrapper data, throws
		/// InvalidOperationException.
		/// </summary>
		internal virtual GroupBounds GetParentWrapper(object item)
		{
			if (item is GroupBounds)
			{
				item = ((GroupBounds)item).Node;
				if (item == null)
				{
					return null;
				}
			}
			if (item is Vertex)
			{
				Vertex groupNode = this.nodeLookup.GetNodeInfo((Vertex)item).GroupNode;
				object data = this.LaneLayouter.GetGroupNodeData(groupNode);
				if (data != null)
				{
					return (GroupBounds)data;
				}
			}
			throw new InvalidOperationException("Item has no parent");
		}

		internal virtual void AddItem(object item, GroupBounds group)
		{
			group.AddChild(item);
		}

		public virtual bool NeedsRouting()
		{
			return this.routingRequired;
		}

		/// <summary>
		/// Handles an edge between a group's proxy port and a node nested inside that same group.
		/// Such an edge belongs to the group's parent, so both ends move there and the method
		/// returns true. Otherwise it changes nothing and returns false.
		/// </summary>
		internal virtual bool TryMergeEdge(Edge edge, App.Grid.Layout.INodeLookup lookup)
		{
			Vertex source = edge.Source;
			Vertex target = edge.Target;
			INodeDescriptor sourceInfo = lookup.GetNodeInfo(source);
			INodeDescriptor targetInfo = lookup.GetNodeInfo(target);
			GroupBounds commonGroup = null;
			if (targetInfo.Type == NodeKind.TargetGroupPort)
			{
				Vertex associatedNode = targetInfo.AssociatedNode;
				INodeDescriptor associatedInfo = lookup.GetNodeInfo(associatedNode);
				if (associatedInfo.Type == NodeKind.GroupNodeProxy)
				{
					GroupBounds group = this.GetParentWrapper(associatedNode);
					// When the other end is itself a group port, its associated node is tested for
					// containment instead of the port.
					Vertex otherNode = source;
					if (sourceInfo.Type == NodeKind.SourceGroupPort)
					{
						otherNode = sourceInfo.AssociatedNode;
					}
					if (this.LaneLayouter.IsDescendantOf(otherNode, group.Node))
					{
						commonGroup = this.GetParentWrapper(group);
					}
				}
			}
			// The source side is tried only when the target side found no group.
			if (commonGroup == null && sourceInfo.Type == NodeKind.SourceGroupPort)
			{
				Vertex associatedNode = sourceInfo.AssociatedNode;
				INodeDescriptor associatedInfo = lookup.GetNodeInfo(associatedNode);
				if (associatedInfo.Type == NodeKind.GroupNodeProxy)
				{
					GroupBounds group = this.GetParentWrapper(associatedNode);
					Vertex otherNode = target;
					if (targetInfo.Type == NodeKind.TargetGroupPort)
					{
						otherNode = targetInfo.AssociatedNode;
					}
					if (this.LaneLayouter.IsDescendantOf(otherNode, group.Node))
					{
						commonGroup = this.GetParentWrapper(group);
					}
				}
			}
			if (commonGroup != null)
			{
				this.SetGroupNode(target, commonGroup);
				this.SetGroupNode(source, commonGroup);
				commonGroup.AddChild(target);
				commonGroup.AddChild(source);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Places the port endpoints of each edge that TryMergeEdge did not handle. Edges with
		/// neither a target nor a source group port are left alone.
		/// </summary>
		public virtual void RouteEdgeGroups(ILayerCollection layers, App.Grid.Layout.INodeLookup lookup)
		{
			IEdgeCursor cursor = this.Graph.GetEdgeCursor();
			while (cursor.IsValid)
			{
				Edge edge = cursor.Edge;
				if (!this.TryMergeEdge(edge, lookup))
				{
					Vertex source = edge.Source;
					Vertex target = edge.Target;
					INodeDescriptor sourceInfo = lookup.GetNodeInfo(source);
					INodeDescriptor targetInfo = lookup.GetNodeInfo(target);
					if (targetInfo.Type == NodeKind.TargetGroupPort)
					{
						Vertex associatedNode = targetInfo.AssociatedNode;
						INodeDescriptor associatedInfo = lookup.GetNodeInfo(associatedNode);
						if (associatedInfo.Type == NodeKind.GroupNodeProxy)
						{
							// A proxy port belongs to the group outside the proxy's group, so both
							// endpoints move two levels up from the proxy.
							GroupBounds group = this.GetParentWrapper(this.GetParentWrapper(associatedNode));
							this.SetGroupNode(target, group);
							this.SetGroupNode(source, group);
							group.AddChild(target);
							group.AddChild(source);
						}
						else
						{
							GroupBounds sourceGroup = null;
							if (sourceInfo.Type == NodeKind.SourceGroupPort)
							{
								sourceGroup = this.GetParentWrapper(sourceInfo.AssociatedNode);
								this.SetGroupNode(source, sourceGroup);
								sourceGroup.AddChild(source);
							}
							else
							{
								sourceGroup = this.GetParentWrapper(source);
							}
							int layer = targetInfo.Layer;
							GroupBounds group = sourceGroup;
							// Climb while the group ends before the target's layer. For example, a
							// source group spanning layers 2 to 4 with the target on layer 6 moves
							// to its parent, and stops there if that parent reaches layer 6.
							while (group != this && group.LastLayer.Index < layer)
							{
								group = this.GetParentWrapper(group);
							}
							this.SetGroupNode(target, group);
							group.AddChild(target);
						}
					}
					else if (sourceInfo.Type == NodeKind.SourceGroupPort)
					{
						Vertex associatedNode = sourceInfo.AssociatedNode;
						INodeDescriptor associatedInfo = lookup.GetNodeInfo(associatedNode);
						if (associatedInfo.Type == NodeKind.GroupNodeProxy)
						{
							GroupBounds group = this.GetParentWrapper(this.GetParentWrapper(associatedNode));
							this.SetGroupNode(target, group);
							this.SetGroupNode(source, group);
							group.AddChild(target);
							group.AddChild(source);
						}
						else
						{
							GroupBounds targetGroup = this.GetParentWrapper(target);
							int layer = sourceInfo.Layer;
							GroupBounds group = targetGroup;
							// Mirror of the target-port case: climb while the group begins after
							// the source port's layer.
							while (group != this && group.FirstLayer.Index > layer)
							{
								group = this.GetParentWrapper(group);
							}
							this.SetGroupNode(source, group);
							group.AddChild(source);
						}
					}
				}
				cursor.Advance();
			}
		}

		/// <summary>
		/// Places each edge proxy node, which lies between one in-edge source and one out-edge
		/// target. By default it goes to the source's group. If an end is a group node proxy, it
		/// goes to the group containing that proxy's group node, using the outer group when the two
		/// group nodes are nested.
		/// </summary>
		public virtual void AssignNodeLanes(ILayerCollection layers, App.Grid.Layout.INodeLookup lookup)
		{
			INodeCursor cursor = this.Graph.GetNodeCursor();
			while (cursor.IsValid)
			{
				Vertex node = cursor.Node;
				INodeDescriptor descriptor = lookup.GetNodeInfo(node);
				if (descriptor.Type == NodeKind.EdgeProxy)
				{
					Vertex source = node.FirstInEdge.Source;
					INodeDescriptor sourceInfo = lookup.GetNodeInfo(source);
					Vertex target = node.FirstOutEdge.Target;
					INodeDescriptor targetInfo = lookup.GetNodeInfo(target);
					GroupBounds group = this.GetParentWrapper(source);
					if (sourceInfo.Type == NodeKind.GroupNodeProxy && targetInfo.Type == NodeKind.GroupNodeProxy)
					{
						if (this.LaneLayouter.IsDescendantOf(sourceInfo.GroupNode, targetInfo.GroupNode))
						{
							group = this.GetParentWrapper(targetInfo.GroupNode);
						}
						else if (this.LaneLayouter.IsDescendantOf(targetInfo.GroupNode, sourceInfo.GroupNode))
						{
							group = this.GetParentWrapper(sourceInfo.GroupNode);
						}
						else if (targetInfo.GroupNode == sourceInfo.GroupNode)
						{
							group = this.GetParentWrapper(sourceInfo.GroupNode);
						}
					}
					else if (sourceInfo.Type == NodeKind.GroupNodeProxy)
					{
						group = this.GetParentWrapper(sourceInfo.GroupNode);
					}
					else if (targetInfo.Type == NodeKind.GroupNodeProxy)
					{
						group = this.GetParentWrapper(targetInfo.GroupNode);
					}
					this.SetGroupNode(node, group);
					group.AddChild(node);
				}
				cursor.Advance();
			}
		}

		/// <summary>
		/// Walks the root's per-layer content and calls ApplyLayer on each wrapper found there.
		/// That content is the list IndexNodeLanes fills.
		/// </summary>
		public virtual void ApplyLayers(ILayerCollection layers, App.Grid.Layout.INodeLookup lookup)
		{
			for (int i = 0; i < layers.GetLayerCount(); i++)
			{
				WeightedList content = this.GetLayerContent(i);
				for (ChainLink cell = content.FirstCell; cell != null; cell = cell.GetPrevious())
				{
					if (cell.Info is GroupBounds)
					{
						GroupBounds group = (GroupBounds)cell.Info;
						group.ApplyLayer(layers, i, lookup);
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds every wrapper's per-layer lists from the current layers. Each node goes into
		/// its own group's list for that layer. A group border node also puts its group into the
		/// parent's list, so nested groups show up layer by layer.
		/// </summary>
		public virtual void IndexNodeLanes(ILayerCollection layers, App.Grid.Layout.INodeLookup lookup)
		{
			for (int i = 0; i < this.Wrappers.Count; i++)
			{
				GroupBounds group = (GroupBounds)this.Wrappers.GetElementAt(i);
				group.ClearLayerLists();
			}
			for (int j = 0; j < layers.GetLayerCount(); j++)
			{
				ILayerList layer = layers.GetLayer(j);
				for (ChainLink cell = layer.List.FirstCell; cell != null; cell = cell.GetPrevious())
				{
					Vertex node = (Vertex)cell.Info;
					GroupBounds group = this.GetParentWrapper(node);
					WeightedList content = group.GetLayerContent(j);
					content.Add(node);
					INodeDescriptor descriptor = lookup.GetNodeInfo(node);
					if (descriptor.Type == NodeKind.GroupBorder)
					{
						GroupBounds parent = this.GetParentWrapper(group);
						parent.GetLayerContent(j).Add(group);
					}
				}
			}
		}

		/// <summary>
		/// Returns the nearest group node that encloses both vertices, or null when they share only
		/// the root, since the root has no node. Equal vertices return that vertex, and a null
		/// argument returns null.
		/// </summary>
		public virtual Vertex FindCommonAncestor(Vertex first, Vertex second)
		{
			if (first == second)
			{
				return first;
			}
			if (first != null && second != null)
			{
				// Counts are indexed by node index, so both vertices must belong to the graph that
				// sizes this array.
				int[] marks = new int[first.Graph.NodeTally];
				ObjectLinkedList firstAncestors = this.CollectAncestors(first);
				ObjectLinkedList secondAncestors = this.CollectAncestors(second);
				// Marks first and every group node above it; a marked second vertex ends the
				// search at once.
				marks[first.Index]++;
				GraphAlgorithms.ICursor firstCursor = firstAncestors.GetCursor();
				while (firstCursor.IsValid)
				{
					object item = firstCursor.Current;
					Vertex node = null;
					if (item is Vertex)
					{
						node = (Vertex)item;
					}
					if (item is GroupBounds)
					{
						node = ((GroupBounds)item).Node;
					}
					if (node != null)
					{
						marks[node.Index]++;
					}
					firstCursor.Advance();
				}
				if (marks[second.Index] > 0)
				{
					return first;
				}
				// Walks second's ancestors nearest first, so the first marked one is the deepest
				// shared group. For example, with first in G1 inside G0 and second in G2 inside
				// G0, G2 is unmarked and G0 is returned.
				GraphAlgorithms.ICursor secondCursor = secondAncestors.GetCursor();
				while (secondCursor.IsValid)
				{
					object item = secondCursor.Current;
					Vertex node = null;
					if (item is Vertex)
					{
						node = (Vertex)item;
					}
					if (item is GroupBounds)
					{
						node = ((GroupBounds)item).Node;
					}
					if (node != null && marks[node.Index] > 0)
					{
						return node;
					}
					secondCursor.Advance();
				}
				return null;
			}
			return null;
		}
	}
}
