/*
 * Builds a grouped graph over an original graph: each node here stands for a set of original
 * nodes, and each edge stands for the bundle of original edges running between two sets. Execute
 * chooses how the sets are formed: by keys from a grouping pass, by biconnected blocks and cut
 * vertices, or by caller-supplied keys. It then fills member lists, records helper edges, collects
 * edges inside groups and picks the largest group as root, in that order. Node and edge maps on
 * both graphs carry this state between steps, and Cleanup removes the helper edges again.
 * ComputeChildOrder and SortChildren rank each tree node's children by placing them along a path
 * and at its two ends.
 */
using System;
using System.Collections;
using Algorithms;
using App.Maps;
using GraphAlgorithms;
using zaldaNia.yFiles.Util;
namespace GraphLayout {
	internal class CircularLayouter : GraphBuilder {
		/// <summary>
		/// Values for Execute's mode argument and layoutMode; the switch in Execute tests the same
		/// numbers 0, 1 and 2 as literals.
		/// </summary>
		internal const sbyte ModeDefault = (sbyte)0;

		internal const sbyte ModeBlockCut = (sbyte)1;

		internal const sbyte ModeCustomGroups = (sbyte)2;

		/// <summary>
		/// Data provider key that mode 2 reads on the original graph to get each node's group key;
		/// it is assigned in the static constructor.
		/// </summary>
		internal static readonly object CustomGroupsKey;

		/// <summary>
		/// Maps a group node of this graph to the NodeList of original nodes it stands for.
		/// </summary>
		private IMutableStore nodeChildren;

		/// <summary>
		/// Maps a group node to the edges among its own members; filled by AssignComponentEdges.
		/// </summary>
		private IMutableStore componentEdges;

		/// <summary>
		/// Maps an original node to its group node; this map lives on the original graph and is
		/// created anew on each Execute.
		/// </summary>
		private IMutableStore nodeGroups;

		/// <summary>
		/// Maps a group node to those of its members that are an end of some inter-group edge.
		/// </summary>
		private IMutableStore groupMembers;

		/// <summary>
		/// Flags on original nodes so that BuildGroupMembership lists each node once.
		/// </summary>
		private IMutableStore visitedNodes;

		/// <summary>
		/// Maps a group edge to the original edges it bundles; block-to-cut edges in mode 1 can get
		/// an empty bundle.
		/// </summary>
		private IMutablePropertyStore edgeSubedges;

		private Graph2 graph;

		/// <summary>
		/// Maps a group edge to the rank of its target among its siblings; written only by
		/// ComputeChildOrder.
		/// </summary>
		private IMutablePropertyStore childOrder;

		/// <summary>
		/// Holds the edges that RecordChildEdges adds to the original graph, used as a set (every
		/// value is true) so RemoveMarkedEdges can take them out again.
		/// </summary>
		private IMap extraEdges;

		internal sbyte layoutMode;

		internal sbyte secondaryMode;

		/// <summary>
		/// The group node with the most members, chosen by FindRoot.
		/// </summary>
		private Vertex root;

		private GraphMutator mutator;

		private PartitionIndex partitions;

		/// <summary>
		/// Group edges left out of the minimum spanning tree by RemoveNonTreeEdges; mode 1 does not
		/// run that method, so this field stays null there.
		/// </summary>
		private EdgeList2 nonTreeEdges;

		/// <summary>
		/// Only the member and bundle maps are made here, because every mode fills them while
		/// building groups; the other maps are created by the steps that use them.
		/// </summary>
		public CircularLayouter(Graph2 graph) {
			this.graph = graph;
			this.nodeChildren = this.CreateNodeMap();
			this.edgeSubedges = this.CreateEdgeMap();
		}

		internal virtual NodeList GetChildren(Vertex node) {
			return (NodeList)this.nodeChildren.GetValue(node);
		}

		internal virtual void SetChildren(Vertex node, NodeList children) {
			this.nodeChildren.SetObject(node, children);
		}

		internal virtual NodeList GetGroupMembers(Vertex node) {
			return (NodeList)this.groupMembers.GetValue(node);
		}

		/// <summary>
		/// Gives the groups ids 1, 2, … in cursor order and stamps each group's members in
		/// componentIds, which is indexed by original node index and holds 0 for not yet stamped.
		/// It then keeps each edge from a member whose target carries the current id. A target in a
		/// later group still holds 0 and one in an earlier group holds a smaller id, so only edges
		/// inside the current group pass. Example: with group 1 {a,b} and group 2 {c}, edge a→b is
		/// kept for group 1 but a→c is dropped.
		/// </summary>
		public virtual void AssignComponentEdges() {
			// The map is kept across calls; each call overwrites the list stored for every group.
			if (this.componentEdges == null) {
				this.componentEdges = this.CreateNodeMap();
			}
			int[] componentIds = new int[this.graph.NodeCount + 1];
			int componentId = 1;
			INodeCursor nodeCursor = this.GetNodeCursor();
			while (nodeCursor.IsValid) {
				NodeList children = this.GetChildren(nodeCursor.Node);
				INodeCursor childCursor = children.GetNodeCursor();
				while (childCursor.IsValid) {
					Vertex child = childCursor.Node;
					componentIds[child.Index] = componentId;
					childCursor.Advance();
				}
				EdgeList2 innerEdges = new EdgeList2();
				INodeCursor memberCursor = children.GetNodeCursor();
				while (memberCursor.IsValid) {
					Vertex member = memberCursor.Node;
					int memberComponent = componentIds[member.Index];
					IEdgeCursor edgeCursor = member.EnumerateInEdgeList();
					while (edgeCursor.IsValid) {
						Edge edge = edgeCursor.Edge;
						Vertex target = edge.Target;
						int targetComponent = componentIds[target.Index];
						if (targetComponent == memberComponent) {
							innerEdges.AddLast(edge);
						}
						edgeCursor.Advance();
					}
					memberCursor.Advance();
				}
				this.componentEdges.SetObject(nodeCursor.Node, innerEdges);
				nodeCursor.Advance();
				componentId++;
			}
		}

		/// <summary>
		/// Starts every group with an empty list, then walks the original edges bundled under each
		/// group edge and adds both ends to their own group's list the first time they are seen.
		/// Original nodes that touch no inter-group edge are never listed, so a group's list can be
		/// shorter than its children list, or empty.
		/// </summary>
		internal virtual void BuildGroupMembership() {
			this.groupMembers = this.CreateNodeMap();
			this.visitedNodes = this.graph.CreateNodeMap();
			INodeCursor nodeCursor = this.GetNodeCursor();
			while (nodeCursor.IsValid) {
				Vertex node = nodeCursor.Node;
				this.groupMembers.SetObject(node, new NodeList());
				nodeCursor.Advance();
			}
			IEdgeCursor edgeCursor = this.GetEdgeCursor();
			while (edgeCursor.IsValid) {
				Edge edge = edgeCursor.Edge;
				EdgeList2 subedges = this.GetEdgeSubedges(edge);
				IEdgeCursor subedgeCursor = subedges.GetCursor2();
				while (subedgeCursor.IsValid) {
					Edge subedge = subedgeCursor.Edge;
					Vertex source = subedge.Source;
					Vertex target = subedge.Target;
					if (!this.visitedNodes.GetBoolValue(source)) {
						Vertex sourceGroup = (Vertex)this.nodeGroups.GetValue(source);
						this.GetGroupMembers(sourceGroup).Add(source);
						this.visitedNodes.SetBool(source, true);
					}
					if (!this.visitedNodes.GetBoolValue(target)) {
						Vertex targetGroup = (Vertex)this.nodeGroups.GetValue(target);
						this.GetGroupMembers(targetGroup).Add(target);
						this.visitedNodes.SetBool(target, true);
					}
					subedgeCursor.Advance();
				}
				edgeCursor.Advance();
			}
		}

		internal virtual EdgeList2 GetComponentEdges(Vertex node) {
			return (EdgeList2)this.componentEdges.GetValue(node);
		}

		internal virtual EdgeList2 GetEdgeSubedges(Edge edge) {
			return (EdgeList2)this.edgeSubedges.GetValue(edge);
		}

		internal virtual void SetEdgeSubedges(Edge edge, EdgeList2 subedges) {
			this.edgeSubedges.SetObject(edge, subedges);
		}

		/// <summary>
		/// Order matters. Groups and bundles must exist before the partition index and the member
		/// lists are built. RecordChildEdges then adds helper edges and refreshes that index, and
		/// ApplyRoot runs last on the finished group graph. A mode other than 0, 1 or 2 builds no
		/// groups.
		/// </summary>
		public virtual void Execute(sbyte mode) {
			this.layoutMode = mode;
			this.nodeGroups = this.graph.CreateNodeMap();
			switch (mode) {
			case 0:
				// Mode 0 gets a key per node from GraphGrouper.AssignGroups, clusters by it, and
				// passes the key map to RegisterNodeMap once clustering is done.
				IMutableStore groupIds = this.graph.CreateNodeMap();
				GraphGrouper.AssignGroups(this.graph, groupIds);
				this.PartitionNodes(groupIds);
				this.graph.RegisterNodeMap(groupIds);
				break;
			case 1:
				this.BuildBlockCutGroups();
				break;
			case 2:
				// Mode 2 uses whatever values the caller stored under CustomGroupsKey; a node
				// whose value is null becomes a group of its own.
				this.PartitionNodes(this.graph.GetDataProvider(CircularLayouter.CustomGroupsKey));
				break;
			}
			this.partitions = new PartitionIndex(this.graph, this.nodeGroups);
			this.BuildGroupMembership();
			this.RecordChildEdges();
			this.AssignComponentEdges();
			this.ApplyRoot();
		}

		/// <summary>
		/// Groups nodes by key, then thins the group graph down to a spanning tree; modes 0 and 2
		/// use this.
		/// </summary>
		protected virtual void PartitionNodes(ITypedAccessor groupKeys) {
			this.ClusterNodesByKey(groupKeys);
			this.RemoveNonTreeEdges();
		}

		/// <summary>
		/// Nodes with equal non-null keys share one new group node, found through a map from key to
		/// group, and a node with a null key gets a group to itself. Each original edge between
		/// different groups is then added to the bundle of a group edge, which is created on first
		/// use and reused once FindEdgeBetween finds it. Example: a and b share key k and c has
		/// none; edges a→c and b→c give the groups {a,b} and {c} and a single group edge bundling
		/// both edges.
		/// </summary>
		internal virtual void ClusterNodesByKey(ITypedAccessor groupKeys) {
			HashMap groupByKey = new HashMap();
			INodeCursor nodeCursor = this.graph.GetNodeCursor();
			while (nodeCursor.IsValid) {
				Vertex node = nodeCursor.Node;
				object key = groupKeys.GetValue(node);
				NodeList children;
				if (key != null) {
					if (!groupByKey.ContainsKey(key)) {
						Vertex group = this.CreateNode();
						groupByKey.Put(key, group);
						children = new NodeList();
						this.nodeChildren.SetObject(group, children);
						children.Add(node);
						this.nodeGroups.SetObject(node, group);
					} else {
						object existingGroup = groupByKey.Get(key);
						children = (NodeList)this.nodeChildren.GetValue(existingGroup);
						children.Add(node);
						this.nodeGroups.SetObject(node, existingGroup);
					}
				} else {
					Vertex singleGroup = this.CreateNode();
					children = new NodeList();
					this.nodeChildren.SetObject(singleGroup, children);
					children.Add(node);
					this.nodeGroups.SetObject(node, singleGroup);
				}
				nodeCursor.Advance();
			}
			IEdgeCursor edgeCursor = this.graph.GetEdgeCursor();
			while (edgeCursor.IsValid) {
				Edge edge = edgeCursor.Edge;
				Vertex sourceGroup = (Vertex)this.nodeGroups.GetValue(edge.Source);
				Vertex targetGroup = (Vertex)this.nodeGroups.GetValue(edge.Target);
				// Edges inside one group get no group edge; AssignComponentEdges collects those
				// later.
				if (sourceGroup != targetGroup) {
					Edge groupEdge = sourceGroup.FindEdgeBetween(targetGroup);
					if (groupEdge == null) {
						groupEdge = this.CreateEdge(sourceGroup, targetGroup);
						EdgeList2 subedges = new EdgeList2();
						subedges.Add(edge);
						this.SetEdgeSubedges(groupEdge, subedges);
					} else {
						this.GetEdgeSubedges(groupEdge).Add(edge);
					}
				}
				edgeCursor.Advance();
			}
		}

		/// <summary>
		/// Weights each group edge by 1 / k² for a bundle of k original edges, so the minimum
		/// spanning tree favours heavy bundles: k = 1 gives 1.0, k = 2 gives 0.25, and k = 3 gives
		/// about 0.111. Edges outside the tree go to nonTreeEdges and are passed to a new
		/// GraphMutator kept in mutator; ComputeChildOrder later calls ProcessPending on it.
		/// </summary>
		protected virtual void RemoveNonTreeEdges() {
			IMutablePropertyStore weights = this.CreateEdgeMap();
			IEdgeCursor edgeCursor = this.GetEdgeCursor();
			while (edgeCursor.IsValid) {
				Edge edge = edgeCursor.Edge;
				int subedgeCount = this.GetEdgeSubedges(edge).Count;
				// k is at least 1 for every group edge made by ClusterNodesByKey, so the divisor
				// is never zero.
				weights.SetDouble(edge, 1.0 / (subedgeCount * subedgeCount));
				edgeCursor.Advance();
			}
			EdgeList2 treeEdges = SpanningTrees.MinimumSpanningTree(this, weights);
			// Indexed by edge index; marks the tree edges so the second pass can pick out the
			// rest.
			bool[] inTree = new bool[this.EdgeTally];
			this.nonTreeEdges = new EdgeList2();
			IEdgeCursor treeCursor = treeEdges.GetCursor2();
			while (treeCursor.IsValid) {
				inTree[treeCursor.Edge.Index] = true;
				treeCursor.Advance();
			}
			IEdgeCursor allCursor = this.GetEdgeCursor();
			while (allCursor.IsValid) {
				Edge edge = allCursor.Edge;
				if (!inTree[edge.Index]) {
					this.nonTreeEdges.Add(edge);
				}
				allCursor.Advance();
			}
			this.mutator = new GraphMutator(this);
			this.mutator.AddEdges(this.nonTreeEdges);
			this.RegisterEdgeMap(weights);
		}

		/// <summary>
		/// Splits the original graph into biconnected blocks. Each cut vertex gets a group of its
		/// own, and each block gets a group holding its non-cut vertices. The exception is a block
		/// made of one edge between two cut vertices, which becomes a direct edge between their two
		/// groups. Each block group is then linked to the group of every cut vertex on it.
		/// </summary>
		internal virtual void BuildBlockCutGroups() {
			IMutableStore cutVertices = this.graph.CreateNodeMap();
			IMutablePropertyStore componentIds = MapFactory.EdgeMapFromInts(new int[this.graph.EdgeTally]);
			int componentCount = ComponentAlgorithms.AssignBiconnectedComponents(this.graph, componentIds, cutVertices);
			EdgeList2[] components = ComponentAlgorithms.GroupEdgesByComponent(this.graph, componentIds, componentCount);
			HashMap groupMap = new HashMap();
			// Indexed by original node index; stops a non-cut vertex from being added more than
			// once, since it is an end of several edges in its block.
			bool[] assigned = new bool[this.graph.NodeCount];
			INodeCursor nodeCursor = this.graph.GetNodeCursor();
			while (nodeCursor.IsValid) {
				Vertex node = nodeCursor.Node;
				if (cutVertices.GetBoolValue(node)) {
					Vertex group = this.CreateNode();
					NodeList children = new NodeList();
					children.Add(node);
					this.nodeChildren.SetObject(group, children);
					groupMap.Put(node, group);
					this.nodeGroups.SetObject(node, group);
				}
				nodeCursor.Advance();
			}
			for (int i = 0; i < components.Length; i++) {
				EdgeList2 component = components[i];
				// A single-edge block is a bridge. When both of its ends are cut vertices, no
				// block group is made and groupMap gets no entry for this component; the second
				// loop relies on that missing entry to skip it.
				if (component.Count == 1) {
					Edge bridge = component.FirstEdge();
					if (cutVertices.GetBoolValue(bridge.Source) && cutVertices.GetBoolValue(bridge.Target)) {
						Edge groupEdge = this.CreateEdge((Vertex)groupMap.Get(bridge.Source), (Vertex)groupMap.Get(bridge.Target));
						EdgeList2 subedges = new EdgeList2();
						subedges.Add(bridge);
						this.SetEdgeSubedges(groupEdge, subedges);
						continue;
					}
				}
				// A block whose vertices are all cut vertices ends up with an empty member list.
				Vertex blockGroup = this.CreateNode();
				NodeList blockMembers = new NodeList();
				IEdgeCursor edgeCursor = component.GetCursor2();
				while (edgeCursor.IsValid) {
					Edge edge = edgeCursor.Edge;
					Vertex end = edge.Source;
					if (!assigned[end.Index] && !cutVertices.GetBoolValue(end)) {
						blockMembers.Add(end);
						assigned[end.Index] = true;
						this.nodeGroups.SetObject(end, blockGroup);
					}
					end = edge.Target;
					if (!assigned[end.Index] && !cutVertices.GetBoolValue(end)) {
						blockMembers.Add(end);
						assigned[end.Index] = true;
						this.nodeGroups.SetObject(end, blockGroup);
					}
					edgeCursor.Advance();
				}
				this.nodeChildren.SetObject(blockGroup, blockMembers);
				// groupMap holds two kinds of keys: cut vertices, which map to their group, and
				// component edge lists, which map to their block group.
				groupMap.Put(component, blockGroup);
			}
			// Maps an original edge index to the component it belongs to; it is filled per
			// component just before that component is linked, so the comparison below only matches
			// the current component.
			EdgeList2[] componentOfEdge = new EdgeList2[this.graph.EdgeCount];
			Vertex[] ends = new Vertex[2];
			for (int j = 0; j < components.Length; j++) {
				EdgeList2 component = components[j];
				Vertex blockGroup = (Vertex)groupMap.Get(component);
				if (blockGroup != null) {
					IEdgeCursor markCursor = component.GetCursor2();
					while (markCursor.IsValid) {
						componentOfEdge[markCursor.Edge.Index] = component;
						markCursor.Advance();
					}
					IEdgeCursor edgeCursor = component.GetCursor2();
					while (edgeCursor.IsValid) {
						ends[0] = edgeCursor.Edge.Source;
						ends[1] = edgeCursor.Edge.Target;
						for (int k = 0; k < 2; k++) {
							Vertex end = ends[k];
							// cutGroup is null for a non-cut end, but the cut flag is tested
							// first, so FindEdgeBetween only runs on a real group.
							Vertex cutGroup = (Vertex)groupMap.Get(end);
							if (cutVertices.GetBoolValue(end) && cutGroup.FindEdgeBetween(blockGroup) == null) {
								EdgeList2 subedges = new EdgeList2();
								// Bundles only the cut vertex's edges into this block that lead to
								// non-cut vertices; edges to other cut vertices in the block are
								// left out, so the bundle can be empty.
								IEdgeCursor incidentCursor = end.EnumerateIncidentEdges();
								while (incidentCursor.IsValid) {
									Edge incident = incidentCursor.Edge;
									Vertex other = incident.GetOpposite(end);
									if (!cutVertices.GetBoolValue(other) && componentOfEdge[incident.Index] == component) {
										subedges.Add(incident);
									}
									incidentCursor.Advance();
								}
								Edge groupEdge = this.CreateEdge(blockGroup, cutGroup);
								this.SetEdgeSubedges(groupEdge, subedges);
							}
						}
						edgeCursor.Advance();
					}
				}
			}
			this.graph.RegisterNodeMap(cutVertices);
		}

		/// <summary>
		/// Acts only in mode 1. There, every group edge bundling more than one original edge runs
		/// from a block group to a cut vertex's group, whose only member is that cut vertex. The
		/// far ends of consecutive bundled edges are chained with new original edges where
		/// FindEdgeBetween finds none. Example: bundled edges c–a, c–b and c–d add a→b and b→d. The
		/// new edges go into extraEdges, and in every mode the partition index is rebuilt from
		/// nodeGroups afterwards.
		/// </summary>
		internal virtual void RecordChildEdges() {
			this.extraEdges = new HashMap();
			if (this.layoutMode == 1) {
				IEdgeCursor edgeCursor = this.GetEdgeCursor();
				while (edgeCursor.IsValid) {
					Edge edge = edgeCursor.Edge;
					EdgeList2 subedges = this.GetEdgeSubedges(edge);
					if (subedges.Count > 1) {
						IEdgeCursor subedgeCursor = subedges.GetCursor2();
						Vertex cutVertex = this.GetChildren(edge.Target).GetFirstNode();
						Vertex previous = subedgeCursor.Edge.GetOpposite(cutVertex);
						subedgeCursor.Advance();
						while (subedgeCursor.IsValid) {
							Vertex current = subedgeCursor.Edge.GetOpposite(cutVertex);
							if (previous.FindEdgeBetween(current) == null) {
								Edge addedEdge = this.graph.CreateEdge(previous, current);
								this.extraEdges.Put(addedEdge, true);
							}
							previous = current;
							subedgeCursor.Advance();
						}
					}
					edgeCursor.Advance();
				}
			}
			this.partitions.Repartition(this.nodeGroups);
		}

		/// <summary>
		/// Writes the original graph's node list and edge list to the error log.
		/// </summary>
		internal virtual void LogCounts() {
			Logger.ErrorLine("   Nodes " + new NodeList(this.graph.GetNodeCursor()));
			Logger.ErrorLine("   Edges " + new EdgeList2(this.graph.GetEdgeCursor()));
		}

		/// <summary>
		/// Deletes from the original graph the helper edges that RecordChildEdges recorded;
		/// RecordChildEdges must have run so that extraEdges exists.
		/// </summary>
		internal virtual void RemoveMarkedEdges() {
			IEdgeCursor edgeCursor = this.graph.GetEdgeCursor();
			while (edgeCursor.IsValid) {
				if (this.extraEdges.ContainsKey(edgeCursor.Edge)) {
					this.graph.RemoveEdge(edgeCursor.Edge);
				}
				edgeCursor.Advance();
			}
		}

		/// <summary>
		/// Returns the first edge set with the largest Count, with ties keeping the earlier set, or
		/// null for an empty array. Example: counts 2, 5, 5 give the set at index 1.
		/// </summary>
		internal virtual EdgeList2 SelectLargestEdgeSet(IMutableStore nodeMap, EdgeList2[] edgeSets) {
			EdgeList2 result = null;
			int largestCount = -1;
			for (int i = 0; i < edgeSets.Length; i++) {
				EdgeList2 edgeSet = edgeSets[i];
				if (edgeSet.Count > largestCount) {
					result = edgeSet;
					largestCount = edgeSet.Count;
				}
			}
			return result;
		}

		/// <summary>
		/// Dumps every group with its members, and every group edge with its bundle, to the error
		/// log.
		/// </summary>
		internal virtual void LogState() {
			INodeCursor nodeCursor = this.GetNodeCursor();
			while (nodeCursor.IsValid) {
				Vertex node = nodeCursor.Node;
				Logger.Error("node " + node + ", subnodes-> [");
				NodeList children = this.GetChildren(node);
				INodeCursor childCursor = children.GetNodeCursor();
				while (childCursor.IsValid) {
					Logger.Error(" " + childCursor.Node);
					childCursor.Advance();
				}
				Logger.ErrorLine("]");
				nodeCursor.Advance();
			}
			IEdgeCursor edgeCursor = this.GetEdgeCursor();
			while (edgeCursor.IsValid) {
				Edge edge = edgeCursor.Edge;
				Logger.Error("edge " + edge + ", subedges-> [");
				EdgeList2 subedges = this.GetEdgeSubedges(edge);
				IEdgeCursor subedgeCursor = subedges.GetCursor2();
				while (subedgeCursor.IsValid) {
					Logger.Error(" " + subedgeCursor.Edge);
					subedgeCursor.Advance();
				}
				Logger.ErrorLine("]");
				edgeCursor.Advance();
			}
		}

		/// <summary>
		/// Undoes Execute's effects on the original graph: removes the helper edges, then passes
		/// nodeGroups and visitedNodes to RegisterNodeMap.
		/// </summary>
		internal virtual void Cleanup() {
			this.RemoveMarkedEdges();
			this.graph.RegisterNodeMap(this.nodeGroups);
			this.graph.RegisterNodeMap(this.visitedNodes);
		}

		/// <summary>
		/// Picks the group with the most members. Starting from -1 means even a group with no
		/// members can be chosen, ties go to the first group in cursor order, and an empty group
		/// graph leaves root null.
		/// </summary>
		protected virtual void FindRoot() {
			int mostChildren = -1;
			Vertex largest = null;
			INodeCursor nodeCursor = this.GetNodeCursor();
			while (nodeCursor.IsValid) {
				Vertex node = nodeCursor.Node;
				if (this.GetChildren(node).Count > mostChildren) {
					largest = node;
					mostChildren = this.GetChildren(node).Count;
				}
				nodeCursor.Advance();
			}
			this.root = largest;
		}

		public virtual Vertex RootNode() {
			return this.root;
		}

		/// <summary>
		/// FindRoot must run first, because CollectTreeEdges is given the root it sets.
		/// </summary>
		internal virtual void ApplyRoot() {
			this.FindRoot();
			TreeAlgorithms.CollectTreeEdges(this, this.root);
		}

		/// <summary>
		/// Sorts edges by childOrder through GroupOrderComparer, with no node comparer; childOrder
		/// is only filled by ComputeChildOrder, which must run first.
		/// </summary>
		internal virtual void SortChildren() {
			this.SortNodesAndEdges(null, new CircularLayouter.GroupOrderComparer(this));
		}

		/// <summary>
		/// Requires this graph to be a tree with root set. Each non-root node's parent is its first
		/// in-neighbour. Nodes are visited level by level from the root, and parentPartitions
		/// groups nodes by parent, so HideOtherPartitions(node) leaves that node's children for
		/// ReorderChildren to rank. Afterwards every edge gets its target's rank in childOrder.
		/// </summary>
		private void ComputeChildOrder() {
			if (!TreeAlgorithms.IsTree(this)) {
				throw new ArgumentException("Graph must be rooted tree!");
			}
			IMutableStore parents = this.CreateNodeMap();
			INodeCursor nodeCursor = this.GetNodeCursor();
			while (nodeCursor.IsValid) {
				Vertex node = nodeCursor.Node;
				if (node != this.root) {
					parents.SetObject(node, node.EnumerateInSourceNodes().Node);
				}
				nodeCursor.Advance();
			}
			IMutableStore layerIds = this.CreateNodeMap();
			NodeList rootList = new NodeList();
			rootList.Add(this.root);
			NodeList[] levels = BreadthFirstLayers.ComputeLayers(this, rootList, layerIds);
			Logger.ErrorLine("Now calculating child order:");
			this.mutator.ProcessPending();
			PartitionIndex parentPartitions = new PartitionIndex(this, parents);
			this.childOrder = this.CreateEdgeMap();
			IMutableStore order = this.CreateNodeMap();
			for (int i = 0; i < levels.Length; i++) {
				NodeList level = levels[i];
				INodeCursor levelCursor = level.GetNodeCursor();
				while (levelCursor.IsValid) {
					Vertex node = levelCursor.Node;
					parentPartitions.HideOtherPartitions(node);
					Logger.ErrorLine("   Visiting node " + node);
					Logger.ErrorLine("   Current partition ");
					this.LogState();
					Logger.ErrorLine("-----------------------------------");
					this.ReorderChildren(order);
					levelCursor.Advance();
				}
			}
			parentPartitions.RestoreAll();
			// nonTreeEdges are handed to the mutator again after ordering, the same call that
			// RemoveNonTreeEdges makes.
			this.mutator.AddEdges(this.nonTreeEdges);
			INodeCursor orderCursor = this.GetNodeCursor();
			while (orderCursor.IsValid) {
				Vertex node = orderCursor.Node;
				// Each out-edge takes the rank of its target, so siblings compare by the order
				// given to them.
				Edge edge = node.FirstOutEdge;
				while (edge != null) {
					this.childOrder.SetInt(edge, order.GetIntValue(edge.Target));
					edge = edge.NextOutEdge;
				}
				orderCursor.Advance();
			}
			this.RegisterNodeMap(order);
		}

		/// <summary>
		/// Splits the visible nodes into connected components and orders each one alone, with only
		/// that component visible. The offsets add up the node count seen per component, so
		/// components take consecutive, disjoint ranges: sizes 3 and 2 get ranks 0–2 and 3–4.
		/// </summary>
		private void ReorderChildren(IMutableStore order) {
			IMutableStore components = this.CreateNodeMap();
			int componentCount = ComponentAlgorithms.AssignComponents(this, components);
			Logger.ErrorLine("    - Reordering children");
			PartitionIndex componentPartitions = new PartitionIndex(this, components);
			int componentOffset = 0;
			for (int i = 0; i < componentCount; i++) {
				componentPartitions.HideOtherPartitions(i);
				Logger.ErrorLine("    - Current Component " + i);
				this.LogState();
				Logger.ErrorLine("---------------------------");
				this.OrderComponent(order, componentOffset);
				// NodeTally here counts only the visible component, since the others are hidden.
				componentOffset += this.NodeTally;
			}
			componentPartitions.RestoreAll();
			this.LogState();
			this.RegisterNodeMap(components);
		}

		/// <summary>
		/// Places the nodes of a critical path at 0, 1, 2, … in path order, then puts each other
		/// node at the next free slot before the front or after the back. frontWeight and
		/// backWeight sum the distances from already placed neighbours to those two slots, and the
		/// node goes to the end with the smaller sum. Ties, including a node with no placed
		/// neighbour, go to the back.
		/// </summary>
		private void OrderComponent(IMutableStore order, int offset) {
			NodeList path = GraphAnalysis.EdgesToNodes(GraphAnalysis.CriticalPath(this));
			Logger.WriteIfLevel(3, "      - Found path " + path);
			bool[] placed = new bool[this.NodeTally];
			int[] positions = new int[this.NodeTally];
			int pathPosition = 0;
			INodeCursor pathCursor = path.GetNodeCursor();
			while (pathCursor.IsValid) {
				Vertex node = pathCursor.Node;
				placed[node.Index] = true;
				positions[node.Index] = pathPosition;
				pathCursor.Advance();
				pathPosition++;
			}
			int backPosition = path.Count;
			int frontPosition = -1;
			INodeCursor nodeCursor = this.GetNodeCursor();
			while (nodeCursor.IsValid) {
				Vertex node = nodeCursor.Node;
				int frontWeight = 0;
				int backWeight = 0;
				if (!placed[node.Index]) {
					Logger.WriteIfLevel(4, "      - Augmenting node " + node);
					INodeCursor neighborCursor = node.EnumerateNeighborNodes();
					while (neighborCursor.IsValid) {
						Vertex neighbor = neighborCursor.Node;
						if (placed[neighbor.Index]) {
							frontWeight += positions[neighbor.Index] - frontPosition;
							backWeight += backPosition - positions[neighbor.Index];
						}
						neighborCursor.Advance();
					}
					Logger.ErrorLine("       + Weight for front is " + frontWeight);
					Logger.ErrorLine("       + Weight for back is " + backWeight);
					// Example: with the path at 0, 1, 2, the front slot is -1 and the back slot is
					// 3. A node whose only placed neighbour sits at 0 gets front weight 1 and back
					// weight 3, so it takes -1 and moves the front slot to -2.
					if (frontWeight < backWeight) {
						positions[node.Index] = frontPosition;
						frontPosition--;
					} else {
						positions[node.Index] = backPosition;
						backPosition++;
					}
					Logger.ErrorLine("       + Set to position " + positions[node.Index]);
					placed[node.Index] = true;
					Logger.ErrorLine(string.Concat(new object[]
					{
						"       + Free positions at ",
						frontPosition,
						" and ",
						backPosition
					}));
				}
				nodeCursor.Advance();
			}
			INodeCursor resultCursor = this.GetNodeCursor();
			while (resultCursor.IsValid) {
				Vertex node = resultCursor.Node;
				// Shifts positions so the smallest becomes 0, then adds offset: with frontPosition
				// at -2, position -1 becomes 0 and path start 0 becomes 1. Ranks then run from
				// offset to offset plus the node count minus one.
				order.SetInt(node, positions[node.Index] - frontPosition - 1 + offset);
				Logger.ErrorLine(string.Concat(new object[]
				{
					"      - Current order for ",
					node,
					" is ",
					order.GetIntValue(node)
				}));
				resultCursor.Advance();
			}
		}

		/// <summary>
		/// These four methods show and hide original nodes through the partition index built from
		/// nodeGroups: hide all, restore all, or restore or hide one node's partition.
		/// </summary>
		public virtual void ResetChildren() {
			this.partitions.HideAllNodes();
		}

		public virtual void CommitChildren() {
			this.partitions.RestoreAll();
		}

		public virtual void AddChild(Vertex node) {
			this.partitions.RestorePartition(node);
		}

		public virtual void RemoveChild(Vertex node) {
			this.partitions.HidePartition(node);
		}

		/// <summary>
		/// Returns the group node of an original node; valid once Execute has built the groups.
		/// </summary>
		public virtual Vertex GetGroup(Vertex node) {
			return (Vertex)this.nodeGroups.GetValue(node);
		}

		/// <summary>
		/// Sets CustomGroupsKey once for the type.
		/// </summary>
		static CircularLayouter() {
			CircularLayouter.CustomGroupsKey = "y.layout.circular.CircularLayouter.CIRCULAR_CUSTOM_GROUPS_DPKEY";
		}

		/// <summary>
		/// Orders edges by their childOrder rank, lower first; equal ranks compare as 0.
		/// </summary>
		private sealed class GroupOrderComparer : IComparer {
			private readonly CircularLayouter layouter;

			public GroupOrderComparer(CircularLayouter layouter) {
				this.layouter = layouter;
			}

			int IComparer.Compare(object x, object y) {
				Edge first = (Edge)x;
				Edge second = (Edge)y;
				int firstOrder = this.layouter.childOrder.GetIntValue(first);
				int secondOrder = this.layouter.childOrder.GetIntValue(second);
				if (firstOrder > secondOrder) {
					return 1;
				}
				if (firstOrder < secondOrder) {
					return -1;
				}
				return 0;
			}
		}
	}
}
