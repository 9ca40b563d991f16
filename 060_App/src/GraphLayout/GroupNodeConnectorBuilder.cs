/*
 * Reroutes edges that carry a source or target group id through dummy connector nodes placed in
 * extra layers, and later turns those connector routes back into bend points of the original
 * edges. CreateGroupLayers walks each pair of consecutive layers and inserts a source group layer
 * and a target group layer where needed. It also builds the connector edges, renumbers all nodes
 * in layerStore and removes the original edges. ApplyEdgePaths then re-adds each original edge,
 * copies the points of its connector chain onto it and deletes the connector nodes. Both phases
 * share GroupNodeEntry records, which hold the connector node, the links between entries of the
 * same group and the mapping from original edges to connectors. ReleaseResources ends the sequence
 * by clearing most references.
 */
using Collections;
using App.Geometry;
using GraphAlgorithms;
using App.Maps;
using Hierarchic.Layering;
using Algorithms;
using zaldaNia.yFiles.Algorithms.Util;
using zaldaNia.yFiles.Util;
namespace GraphLayout
{
	/// <summary>
	/// SetOutputMaps has to be called before CreateGroupLayers to have any effect, because node and
	/// edge ids are written only while connector nodes and edges are created.
	/// </summary>
	internal class GroupNodeConnectorBuilder
	{
		/// <summary>
		/// One connector node for one group id within one inserted layer, together with its
		/// original edges and the links that join it to entries of the same group in other layers.
		/// </summary>
		internal sealed class GroupNodeEntry
		{
			public object Element;
			/// <summary>
			/// Original edges collected for this group at its layer, in the order their end nodes
			/// were visited, so the edges of one source or target node stay consecutive.
			/// </summary>
			public ObjectLinkedList Edges;
			/// <summary>
			/// Used on the source side only: edges whose target group is also set and that still
			/// need a connector to a target group node. When the chain grows they move to the child
			/// entry, and the parent's set becomes null.
			/// </summary>
			public IObjectSet OpenEdges;
			public Vertex ConnectorNode;
			/// <summary>
			/// Connector from this entry's node to its child entry's node; TrailingEdge holds the
			/// same edge as seen from the child. Target chains create it lazily, only when an edge
			/// has to climb past the child entry.
			/// </summary>
			public Edge LeadingEdge;
			public Edge TrailingEdge;
			public GroupNodeEntry ParentEntry;
			public GroupNodeEntry ChildEntry;
			/// <summary>
			/// Maps an original edge to the connector it takes out of this node (source entries) or
			/// into this node (target entries); path tracing prefers this connector over the chain
			/// edges.
			/// </summary>
			public IMap ConnectorEdgeMap;
			public GroupNodeEntry(object element)
			{
				Edges = new ObjectLinkedList();
				OpenEdges = new HashSet();
				ConnectorEdgeMap = new HashMap();
				Element = element;
			}
		}
		/// <summary>
		/// Tags used in the layer descriptors and in the id tuples written to nodeIds and edgeIds.
		/// </summary>
		internal static readonly string SourceGroupNodeLayerKey = "SourceGroupNodeLayer";
		internal static readonly string TargetGroupNodeLayerKey = "TargetGroupNodeLayer";
		internal static readonly string SourceGroupNodeKey = "SourceGroupNode";
		internal static readonly string TargetGroupNodeKey = "TargetGroupNode";
		internal static readonly string GroupNodeConnectorEdgeKey = "GroupNodeConnectorEdge";
		internal static readonly string SourceGroupNodeConnectorKey = "SourceGroupNodeConnector";
		internal static readonly string TargetGroupNodeConnectorKey = "TargetGroupNodeConnector";
		internal static readonly string SimpleSourceGroupNodeConnectorKey = "SimpleSourceGroupNodeConnector";
		internal static readonly string SimpleTargetGroupNodeConnectorKey = "SimpleTargetGroupNodeConnector";
		private ITypedAccessor sourceGroupIds;
		private ITypedAccessor targetGroupIds;
		private IMutableStore layerStore;
		private IMutableStore nodeStore;
		private IMutablePropertyStore sourcePortConstraints;
		private IMutablePropertyStore targetPortConstraints;
		private LayoutGraph graph;
		private ObjectLinkedList sourceGroupEntries;
		private ObjectLinkedList targetGroupEntries;
		private ObjectLinkedList sourceGroupLayers;
		private ObjectLinkedList targetGroupLayers;
		/// <summary>
		/// Lookup from connector node to entry, used by ContainsNode, GetNodeData and path tracing;
		/// both maps are created in CreateGroupLayers.
		/// </summary>
		private IMap sourceEntriesByNode;
		private IMap targetEntriesByNode;
		private IObjectSet sourceGroupEdges;
		private IObjectSet targetGroupEdges;
		private IMutablePropertyStore edgeLabelStore;
		private ITypedAccessor labelAccessor;
		private ProviderWrapper labelProvider;
		private IMutableStore nodeIds;
		private ITypedAccessor nodeIdAccessor;
		private IMutablePropertyStore edgeIds;
		private ITypedAccessor edgeIdAccessor;
		private ObjectLinkedList layerDescriptors;
		/// <summary>
		/// Stores the inputs. Label splitting is enabled only when the graph has an edge label
		/// provider; connector labels then go into a new edge map wrapped by a ProviderWrapper
		/// under the same key, through which the original edges' labels are read.
		/// </summary>
		public GroupNodeConnectorBuilder(LayoutGraph layoutGraph, IMutableStore layers, ObjectLinkedList descriptors, IMutableStore nodes, ITypedAccessor sourceGroups, ITypedAccessor targetGroups, IMutablePropertyStore sourceConstraints, IMutablePropertyStore targetConstraints)
		{
			layerDescriptors = descriptors;
			graph = layoutGraph;
			sourceGroupIds = sourceGroups;
			targetGroupIds = targetGroups;
			layerStore = layers;
			nodeStore = nodes;
			sourcePortConstraints = sourceConstraints;
			targetPortConstraints = targetConstraints;
			ITypedAccessor edgeLabels = layoutGraph.GetDataProvider(LabelLayoutKeys.EdgeLabelLayoutKey);
			if (edgeLabels != null)
			{
				edgeLabelStore = layoutGraph.CreateEdgeMap();
				labelProvider = new ProviderWrapper(edgeLabelStore, layoutGraph, LabelLayoutKeys.EdgeLabelLayoutKey);
			}
		}
		/// <summary>
		/// Optional id output. Edge ids are built from values read through nodeIds, nodeIdAccessor
		/// and edgeIdAccessor, so all four are passed together; when the maps are null, no ids are
		/// written.
		/// </summary>
		public virtual void SetOutputMaps(IMutableStore nodeIdStore, ITypedAccessor nodeIdValues, IMutablePropertyStore edgeIdStore, ITypedAccessor edgeIdValues)
		{
			nodeIds = nodeIdStore;
			edgeIds = edgeIdStore;
			nodeIdAccessor = nodeIdValues;
			edgeIdAccessor = edgeIdValues;
		}
		public virtual bool SupportsGrouping()
		{
			return true;
		}
		/// <summary>
		/// Valid only after CreateGroupLayers, which creates both lookups.
		/// </summary>
		public virtual bool ContainsNode(Vertex node)
		{
			return sourceEntriesByNode.ContainsKey(node) || targetEntriesByNode.ContainsKey(node);
		}
		/// <summary>
		/// Returns the group id of a connector node, checking source entries first, and null for
		/// any other node.
		/// </summary>
		public virtual object GetNodeData(Vertex node)
		{
			GroupNodeEntry entry = (GroupNodeEntry)sourceEntriesByNode.Get(node);
			if (entry == null)
			{
				entry = (GroupNodeEntry)targetEntriesByNode.Get(node);
			}
			if (entry != null)
			{
				return entry.Element;
			}
			return null;
		}
		/// <summary>
		/// Precondition: layers holds at least one layer, and layerDescriptors has one cell per
		/// layer in the same order, because both cursors advance together and each inserted layer
		/// gets a matching descriptor cell. At the end, every original edge with a source or target
		/// group id is removed from the graph and kept only in the Edges lists of the entries.
		/// </summary>
		public virtual void CreateGroupLayers(ObjectLinkedList layers)
		{
			IMutableStore dummyNodeTypes = DummyNodeFactory.smethod_0(graph);
			// Edges are removed only after all layers are built, because later passes still read
			// their group ids and end nodes. The set keeps an edge that has both group ids from
			// being queued twice.
			ObjectList removedEdgeList = new ObjectList(255);
			IObjectSet removedEdgeSet = new HashSet();
			sourceGroupEntries = new ObjectLinkedList();
			targetGroupEntries = new ObjectLinkedList();
			sourceGroupLayers = new ObjectLinkedList();
			targetGroupLayers = new ObjectLinkedList();
			sourceEntriesByNode = new HashMap();
			targetEntriesByNode = new HashMap();
			int layerIndex = 0;
			// Maps a group id to the newest source entry that still has open edges. A later source
			// entry of the same group chains to it, and target processing reads it to find the
			// source connector node.
			IMap openSourceEntries = new HashMap();
			// Maps a group id to its latest target entry. It is never cleared, so the target
			// entries of one group form a parent chain across layers.
			IMap targetEntriesByGroup = new HashMap();
			IMap entriesByGroup = new HashMap();
			IObjectList entries = new ObjectList(255);
			IObjectList sideLabels = new ObjectList();
			IObjectList centerLabels = new ObjectList();
			IObjectList edgeLabels = new ObjectList();
			ChainLink descriptorCell = this.layerDescriptors.FirstCell;
			ChainLink layerCell = layers.FirstCell;
			// Each pass handles the current layer and the one after it, so the loop stops at the
			// last layer, whose nodes are numbered after the loop.
			while (layerCell.GetPrevious() != null)
			{
				NodeList layer = (NodeList)layerCell.Info;
				NodeList nextLayer = (NodeList)layerCell.GetPrevious().Info;
				entriesByGroup.Clear();
				entries.Clear();
				for (ChainLink cell = layer.FirstCell; cell != null; cell = cell.GetPrevious())
				{
					Vertex node = (Vertex)cell.Info;
					// layerIndex counts both original and inserted layers, so nodes are renumbered
					// as group layers appear. Example: if this layer gets 3 and both group layers
					// are inserted, they get 4 and 5, and the next layer gets 6.
					this.layerStore.SetInt(node, layerIndex);
					for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
					{
						object group;
						if ((group = this.sourceGroupIds.GetValue(edge)) != null)
						{
							GroupNodeEntry entry = (GroupNodeEntry)entriesByGroup.Get(group);
							if (entry == null)
							{
								entry = new GroupNodeEntry(group);
								entriesByGroup.Put(group, entry);
								entries.Add(entry);
							}
							entry.Edges.Add(edge);
						}
					}
				}
				// A source group layer is inserted only when some out-edge of this layer carries a
				// source group id.
				if (entriesByGroup.Size() > 0)
				{
					layerIndex++;
					NodeList groupLayer = new NodeList();
					layerCell = layers.InsertBefore(groupLayer, layerCell);
					// The new descriptor pairs SourceGroupNodeLayerKey with this layer's
					// descriptor, and descriptorCell moves to the new cell so it stays in step
					// with layerCell.
					descriptorCell = layerDescriptors.InsertBefore(Tuple.smethod_0(GroupNodeConnectorBuilder.SourceGroupNodeLayerKey, descriptorCell.Info), descriptorCell);
					this.sourceGroupLayers.Add(layerIndex);
					// Entries are processed in reverse order of their first appearance in the
					// layer.
					for (int i = entries.Count - 1; i >= 0; i--)
					{
						GroupNodeEntry entry = (GroupNodeEntry)entries.GetElementAt(i);
						this.sourceGroupEntries.Add(entry);
						Vertex groupNode = graph.CreateNode();
						dummyNodeTypes.SetObject(groupNode, DummyNodeFactory.object_3);
						if (this.nodeIds != null)
						{
							this.nodeIds.SetObject(groupNode, Tuple.smethod_1(GroupNodeConnectorBuilder.SourceGroupNodeKey, entry.Element, descriptorCell.Info));
						}
						entry.ConnectorNode = groupNode;
						graph.imethod_5(groupNode).imethod_1(0.0, 0.0);
						this.sourceEntriesByNode.Put(groupNode, entry);
						groupLayer.Add(groupNode);
						this.layerStore.SetInt(groupNode, layerIndex);
						// If an earlier layer left an entry of the same group with unresolved
						// edges, that entry gets a connector to this node and its open edges move
						// here. The newest entry then replaces it in openSourceEntries below.
						GroupNodeEntry previous = (GroupNodeEntry)openSourceEntries.Get(entry.Element);
						if (previous != null)
						{
							Edge connector = this.graph.CreateEdge(previous.ConnectorNode, groupNode);
							if (this.edgeIds != null)
							{
								this.edgeIds.SetObject(connector, Tuple.smethod_1(GroupNodeConnectorBuilder.GroupNodeConnectorEdgeKey, this.nodeIds.GetValue(previous.ConnectorNode), this.nodeIds.GetValue(groupNode)));
							}
							previous.LeadingEdge = (entry.TrailingEdge = connector);
							entry.ParentEntry = previous;
							previous.ChildEntry = entry;
							entry.OpenEdges.AddAll(previous.OpenEdges);
							previous.OpenEdges.Clear();
							previous.OpenEdges = null;
						}
						// One source connector is made for each run of consecutive edges that
						// share a source node. The source-side labels of that run are gathered and
						// attached when the source changes or the run ends.
						Edge sourceConnector = null;
						sideLabels.Clear();
						for (ChainLink edgeCell = entry.Edges.FirstCell; edgeCell != null; edgeCell = edgeCell.GetPrevious())
						{
							Edge edge = (Edge)edgeCell.Info;
							edgeLabels.Clear();
							Vertex source = edge.Source;
							if (sourceConnector == null || source != sourceConnector.Source)
							{
								if (sideLabels.Count > 0 && sourceConnector != null)
								{
									this.edgeLabelStore.SetObject(sourceConnector, sideLabels.CopyToTypedArray(new LabelCandidate2[sideLabels.Count]));
									sideLabels.Clear();
								}
								sourceConnector = graph.CreateEdge(source, groupNode);
								if (this.edgeIds != null)
								{
									this.edgeIds.SetObject(sourceConnector, Tuple.smethod_1(GroupNodeConnectorBuilder.SourceGroupNodeConnectorKey, this.nodeIdAccessor.GetValue(source), this.nodeIds.GetValue(groupNode)));
								}
								graph.vmethod_83(sourceConnector, graph.vmethod_81(edge));
								// The source port constraint comes from the first edge of the run;
								// later edges from the same source reuse the connector without
								// changing it.
								this.sourcePortConstraints.SetObject(sourceConnector, this.sourcePortConstraints.GetValue(edge));
							}
							if (this.edgeLabelStore != null)
							{
								LabelCandidate2[] labels = (LabelCandidate2[])this.labelProvider.GetValue(edge);
								if (labels != null && labels.Length > 0)
								{
									for (int j = labels.Length - 1; j >= 0; j--)
									{
										// Labels that prefer the source end go on the shared
										// source connector; all others stay with the edge's own
										// continuation.
										if ((labels[j].PreferredPlacement & LabelPlacement2.AtSource) != 0)
										{
											sideLabels.Add(labels[j]);
										}
										else
										{
											edgeLabels.Add(labels[j]);
										}
									}
								}
							}
							// Without a target group, the edge continues straight from the group
							// node to its target. Otherwise it stays open until a target group
							// node in the next layer picks it up.
							object targetGroup = this.targetGroupIds.GetValue(edge);
							if (targetGroup == null)
							{
								Edge simpleConnector = graph.CreateEdge(groupNode, edge.Target);
								if (this.edgeIds != null)
								{
									this.edgeIds.SetObject(simpleConnector, Tuple.smethod_2(GroupNodeConnectorBuilder.SimpleSourceGroupNodeConnectorKey, this.edgeIdAccessor.GetValue(edge), this.nodeIds.GetValue(groupNode), this.nodeIdAccessor.GetValue(edge.Target)));
								}
								graph.vmethod_84(simpleConnector, graph.vmethod_82(edge));
								this.targetPortConstraints.SetObject(simpleConnector, this.targetPortConstraints.GetValue(edge));
								entry.ConnectorEdgeMap.Put(edge, simpleConnector);
								if (edgeLabels.Count > 0)
								{
									this.edgeLabelStore.SetObject(simpleConnector, edgeLabels.CopyToTypedArray(new LabelCandidate2[edgeLabels.Count]));
								}
							}
							else
							{
								entry.OpenEdges.Add(edge);
							}
							if (removedEdgeSet.Add(edge))
							{
								removedEdgeList.Add(edge);
							}
						}
						if (sideLabels.Count > 0 && sourceConnector != null)
						{
							this.edgeLabelStore.SetObject(sourceConnector, sideLabels.CopyToTypedArray(new LabelCandidate2[sideLabels.Count]));
							sideLabels.Clear();
						}
						// Only entries with open edges are remembered, so a group whose edges all
						// ended here starts a new chain at its next source group layer.
						if (!entry.OpenEdges.Empty)
						{
							openSourceEntries.Put(entry.Element, entry);
						}
					}
				}
				entriesByGroup.Clear();
				entries.Clear();
				// Groups the next layer's in-edges by target group id in the same way.
				for (ChainLink cell = nextLayer.FirstCell; cell != null; cell = cell.GetPrevious())
				{
					Vertex node = (Vertex)cell.Info;
					for (Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge)
					{
						object group;
						if ((group = this.targetGroupIds.GetValue(edge)) != null)
						{
							GroupNodeEntry entry = (GroupNodeEntry)entriesByGroup.Get(group);
							if (entry == null)
							{
								entry = new GroupNodeEntry(group);
								entriesByGroup.Put(group, entry);
								entries.Add(entry);
							}
							entry.Edges.Add(edge);
						}
					}
				}
				if (entriesByGroup.Size() > 0)
				{
					layerIndex++;
					NodeList groupLayer = new NodeList();
					layerCell = layers.InsertBefore(groupLayer, layerCell);
					// The target group descriptor pairs TargetGroupNodeLayerKey with the
					// descriptor of the following original layer, which lies one cell past
					// descriptorCell.
					descriptorCell = layerDescriptors.InsertBefore(Tuple.smethod_0(GroupNodeConnectorBuilder.TargetGroupNodeLayerKey, descriptorCell.GetPrevious().Info), descriptorCell);
					this.targetGroupLayers.Add(layerIndex);
					for (int k = entries.Count - 1; k >= 0; k--)
					{
						GroupNodeEntry entry = (GroupNodeEntry)entries.GetElementAt(k);
						this.targetGroupEntries.Add(entry);
						Vertex groupNode = graph.CreateNode();
						if (this.nodeIds != null)
						{
							this.nodeIds.SetObject(groupNode, Tuple.smethod_1(GroupNodeConnectorBuilder.TargetGroupNodeKey, entry.Element, descriptorCell.Info));
						}
						dummyNodeTypes.SetObject(groupNode, DummyNodeFactory.object_3);
						entry.ConnectorNode = groupNode;
						graph.imethod_5(groupNode).imethod_1(0.0, 0.0);
						this.targetEntriesByNode.Put(groupNode, entry);
						groupLayer.Add(groupNode);
						this.layerStore.SetInt(groupNode, layerIndex);
						// Target entries of one group are only linked here; the connector between
						// them is created later, and only if an edge with a source group has to
						// climb past the child.
						GroupNodeEntry previous = (GroupNodeEntry)targetEntriesByGroup.Get(entry.Element);
						if (previous != null)
						{
							previous.ChildEntry = entry;
							entry.ParentEntry = previous;
						}
						targetEntriesByGroup.Put(entry.Element, entry);
						// As on the source side, one target connector is made for each run of
						// edges sharing a target node, and it carries the centerLabels gathered
						// for that run.
						Edge targetConnector = null;
						centerLabels.Clear();
						for (ChainLink edgeCell = entry.Edges.FirstCell; edgeCell != null; edgeCell = edgeCell.GetPrevious())
						{
							edgeLabels.Clear();
							sideLabels.Clear();
							Edge edge = (Edge)edgeCell.Info;
							Vertex target = edge.Target;
							if (targetConnector == null || target != targetConnector.Target)
							{
								if (centerLabels.Count > 0 && targetConnector != null)
								{
									this.edgeLabelStore.SetObject(targetConnector, centerLabels.CopyToTypedArray(new LabelCandidate2[centerLabels.Count]));
									centerLabels.Clear();
								}
								targetConnector = graph.CreateEdge(groupNode, target);
								if (this.edgeIds != null)
								{
									this.edgeIds.SetObject(targetConnector, Tuple.smethod_1(GroupNodeConnectorBuilder.TargetGroupNodeConnectorKey, this.nodeIds.GetValue(groupNode), this.nodeIdAccessor.GetValue(target)));
								}
								graph.vmethod_84(targetConnector, graph.vmethod_82(edge));
								this.targetPortConstraints.SetObject(targetConnector, this.targetPortConstraints.GetValue(edge));
							}
							if (this.edgeLabelStore != null)
							{
								LabelCandidate2[] labels = (LabelCandidate2[])this.labelProvider.GetValue(edge);
								if (labels != null && labels.Length > 0)
								{
									for (int j = labels.Length - 1; j >= 0; j--)
									{
										LabelCandidate2 label = labels[j];
										sbyte placement = (sbyte)label.PreferredPlacement;
										// centerLabels accumulate over the whole run for the
										// shared target connector, while sideLabels and edgeLabels
										// belong to this edge alone and were reset above for each
										// edge.
										if ((placement & 7) == 2)
										{
											centerLabels.Add(labels[j]);
										}
										else
										{
											if ((placement & 1) != 0)
											{
												sideLabels.Add(labels[j]);
											}
											else
											{
												edgeLabels.Add(labels[j]);
											}
										}
									}
								}
							}
							object sourceGroup = this.sourceGroupIds.GetValue(edge);
							GroupNodeEntry sourceEntry = null;
							GroupNodeEntry targetEntry = entry;
							Vertex connectorSource;
							if (sourceGroup == null)
							{
								connectorSource = edge.Source;
							}
							else
							{
								// Requires that this edge was left open by a source entry earlier;
								// if the group has no open entry, sourceEntry is null and the next
								// line throws a NullReferenceException.
								sourceEntry = (GroupNodeEntry)openSourceEntries.Get(sourceGroup);
								connectorSource = sourceEntry.ConnectorNode;
								int sourceLayer = this.layerStore.GetIntValue(connectorSource);
								// Climbs to the earliest same-group target entry whose layer is
								// still below the source group node, creating missing chain
								// connectors on the way. Example: source group node at 4, target
								// entries at 5, 9 and 13, edge at 13: the edges 9 to 13 and 5 to 9
								// are created, and the edge attaches to the entry at 5.
								while (targetEntry.ParentEntry != null && this.layerStore.GetIntValue(targetEntry.ParentEntry.ConnectorNode) > sourceLayer)
								{
									if (targetEntry.TrailingEdge == null)
									{
										Edge connector = graph.CreateEdge(targetEntry.ParentEntry.ConnectorNode, targetEntry.ConnectorNode);
										targetEntry.TrailingEdge = (targetEntry.ParentEntry.LeadingEdge = connector);
										if (this.edgeIds != null)
										{
											this.edgeIds.SetObject(targetEntry.TrailingEdge, Tuple.smethod_1(GroupNodeConnectorBuilder.GroupNodeConnectorEdgeKey, this.nodeIds.GetValue(targetEntry.ParentEntry.ConnectorNode), this.nodeIds.GetValue(targetEntry.ConnectorNode)));
										}
									}
									targetEntry = targetEntry.ParentEntry;
								}
							}
							// An edge without a source group gets a direct connector from its
							// source into the target group node. Its labels are its side labels
							// followed by its other labels.
							if (sourceEntry == null)
							{
								Edge simpleConnector = graph.CreateEdge(connectorSource, targetEntry.ConnectorNode);
								if (this.edgeIds != null)
								{
									this.edgeIds.SetObject(simpleConnector, Tuple.smethod_2(GroupNodeConnectorBuilder.SimpleTargetGroupNodeConnectorKey, this.edgeIdAccessor.GetValue(edge), this.nodeIdAccessor.GetValue(connectorSource), this.nodeIds.GetValue(targetEntry.ConnectorNode)));
								}
								targetEntry.ConnectorEdgeMap.Put(edge, simpleConnector);
								graph.vmethod_83(simpleConnector, graph.vmethod_81(edge));
								this.sourcePortConstraints.SetObject(simpleConnector, this.sourcePortConstraints.GetValue(edge));
								if (edgeLabels.Count > 0)
								{
									if (sideLabels.Count > 0)
									{
										sideLabels.AddAll(edgeLabels);
										this.edgeLabelStore.SetObject(simpleConnector, sideLabels.CopyToTypedArray(new LabelCandidate2[sideLabels.Count]));
									}
									else
									{
										this.edgeLabelStore.SetObject(simpleConnector, edgeLabels.CopyToTypedArray(new LabelCandidate2[edgeLabels.Count]));
									}
								}
								else if (sideLabels.Count > 0)
								{
									this.edgeLabelStore.SetObject(simpleConnector, sideLabels.CopyToTypedArray(new LabelCandidate2[sideLabels.Count]));
								}
							}
							else
							{
								// Edges between the same pair of source and target group nodes
								// share one connector. Labels of each further edge come first,
								// followed by the labels already stored, in reverse order.
								Edge connector = sourceEntry.ConnectorNode.FindOutEdgeTo(targetEntry.ConnectorNode);
								if (connector == null)
								{
									connector = graph.CreateEdge(sourceEntry.ConnectorNode, targetEntry.ConnectorNode);
									if (this.edgeIds != null)
									{
										this.edgeIds.SetObject(connector, Tuple.smethod_1(GroupNodeConnectorBuilder.GroupNodeConnectorEdgeKey, this.nodeIds.GetValue(sourceEntry.ConnectorNode), this.nodeIds.GetValue(targetEntry.ConnectorNode)));
									}
									if (edgeLabels.Count > 0)
									{
										this.edgeLabelStore.SetObject(connector, edgeLabels.CopyToTypedArray(new LabelCandidate2[edgeLabels.Count]));
									}
								}
								else
								{
									if (edgeLabels.Count > 0)
									{
										LabelCandidate2[] existing = (LabelCandidate2[])this.edgeLabelStore.GetValue(connector);
										if (existing != null)
										{
											for (int j = existing.Length - 1; j >= 0; j--)
											{
												edgeLabels.Add(existing[j]);
											}
										}
										this.edgeLabelStore.SetObject(connector, edgeLabels.CopyToTypedArray(new LabelCandidate2[edgeLabels.Count]));
									}
								}
								// Both entries map the edge to the shared connector, so path
								// tracing can cross from the source chain into the target chain.
								sourceEntry.ConnectorEdgeMap.Put(edge, connector);
								targetEntry.ConnectorEdgeMap.Put(edge, connector);
								sourceEntry.OpenEdges.Remove(edge);
								// Once the last open edge of the source entry is resolved, the
								// group leaves openSourceEntries, and a later source layer of that
								// group starts a fresh chain.
								if (sourceEntry.OpenEdges.Empty)
								{
									openSourceEntries.Remove(sourceGroup);
								}
							}
							if (removedEdgeSet.Add(edge))
							{
								removedEdgeList.Add(edge);
							}
						}
						if (centerLabels.Count > 0 && targetConnector != null)
						{
							this.edgeLabelStore.SetObject(targetConnector, centerLabels.CopyToTypedArray(new LabelCandidate2[centerLabels.Count]));
							centerLabels.Clear();
						}
					}
				}
				// Moves both cursors past any inserted cells to the next original layer.
				descriptorCell = descriptorCell.GetPrevious();
				layerCell = layerCell.GetPrevious();
				layerIndex++;
			}
			// The last layer is never the current layer of a pass, so its nodes are numbered here
			// with the final layerIndex.
			for (ChainLink cell = ((NodeList)layers.Last).FirstCell; cell != null; cell = cell.GetPrevious())
			{
				this.layerStore.SetInt(cell.Info, layerIndex);
			}
			// Removed silently; ApplyEdgePaths later re-adds these same edge objects.
			for (int l = removedEdgeList.Count - 1; l >= 0; l--)
			{
				graph.RemoveEdgeSilently((Edge)removedEdgeList.GetElementAt(l));
			}
		}
		/// <summary>
		/// Collects the layer indices, as stored in layerStore, of all source and of all target
		/// connector nodes. Duplicates collapse, so each set holds every layer index that contains
		/// group nodes of that kind.
		/// </summary>
		public virtual void CollectGroupEdges(ObjectLinkedList layers)
		{
			this.sourceGroupEdges = new HashSet();
			for (ChainLink cell = this.sourceGroupEntries.FirstCell; cell != null; cell = cell.GetPrevious())
			{
				GroupNodeEntry entry = (GroupNodeEntry)cell.Info;
				this.sourceGroupEdges.Add(this.layerStore.GetValue(entry.ConnectorNode));
			}
			this.targetGroupEdges = new HashSet();
			for (ChainLink cell = this.targetGroupEntries.FirstCell; cell != null; cell = cell.GetPrevious())
			{
				GroupNodeEntry entry = (GroupNodeEntry)cell.Info;
				this.targetGroupEdges.Add(this.layerStore.GetValue(entry.ConnectorNode));
			}
		}
		/// <summary>
		/// Rebuilds each original edge's path from the points of its connector chain, then deletes
		/// all connector nodes. An edge with both group ids is traced twice: the source pass runs
		/// from its source through the group-to-group connector. The target pass finds the edge
		/// already present, so it does not clear it and appends the rest up to the target.
		/// </summary>
		public virtual void ApplyEdgePaths()
		{
			ChainLink entryCell = this.sourceGroupEntries.FirstCell;
			while (entryCell != null)
			{
				GroupNodeEntry entry = (GroupNodeEntry)entryCell.Info;
				for (ChainLink edgeCell = entry.Edges.FirstCell; edgeCell != null; edgeCell = edgeCell.GetPrevious())
				{
					Edge edge = (Edge)edgeCell.Info;
					IPathLayout path;
					// An edge not yet in the graph is re-added with its points cleared; one
					// already re-added by the source pass keeps its points.
					if (!this.graph.Contains(edge))
					{
						this.graph.AddEdgeSilently(edge);
						path = this.graph.imethod_6(edge);
						path.ClearPoints();
					}
					else
					{
						path = this.graph.imethod_6(edge);
					}
					// The chain starts at the connector from the edge's source into this entry's
					// node, which CreateGroupLayers made for each run of edges.
					Edge connector = entry.ConnectorNode.FindInEdgeFrom(edge.Source);
					while (connector != null)
					{
						IPathLayout connectorPath = this.graph.imethod_6(connector);
						// At the original source, the connector's source point becomes the path's
						// source point; at a connector node, the Point2 from vmethod_85 is added
						// as a bend instead.
						if (connector.Source == edge.Source)
						{
							path.SourcePoint = connectorPath.SourcePoint;
						}
						else
						{
							Point2 sourcePoint = this.graph.vmethod_85(connector);
							path.AddPoint(sourcePoint.XCoord, sourcePoint.YCoord);
						}
						for (int i = 0; i < connectorPath.GetPointCount(); i++)
						{
							Point2 bend = connectorPath.GetPoint(i);
							path.AddPoint(bend.XCoord, bend.YCoord);
						}
						if (connector.Target == edge.Target)
						{
							path.TargetPoint = connectorPath.TargetPoint;
						}
						else
						{
							Point2 targetPoint = this.graph.vmethod_86(connector);
							path.AddPoint(targetPoint.XCoord, targetPoint.YCoord);
						}
						// Stops at the edge's target or at a node without a source entry.
						connector = this.GetNextSourceConnector(connector.Target, edge);
					}
				}
				entryCell = entryCell.GetPrevious();
			}
			IObjectList points = new ObjectList(50);
			ChainLink targetEntryCell = this.targetGroupEntries.FirstCell;
			while (targetEntryCell != null)
			{
				GroupNodeEntry entry = (GroupNodeEntry)targetEntryCell.Info;
				for (ChainLink edgeCell = entry.Edges.FirstCell; edgeCell != null; edgeCell = edgeCell.GetPrevious())
				{
					Edge edge = (Edge)edgeCell.Info;
					IPathLayout path;
					if (!this.graph.Contains(edge))
					{
						this.graph.AddEdgeSilently(edge);
						path = this.graph.imethod_6(edge);
						path.ClearPoints();
					}
					else
					{
						path = this.graph.imethod_6(edge);
					}
					// Target chains are walked backwards from the target, so points are collected
					// in reverse and appended in forward order afterwards.
					Edge connector = entry.ConnectorNode.FindOutEdgeTo(edge.Target);
					points.Clear();
					while (connector != null)
					{
						IPathLayout connectorPath = this.graph.imethod_6(connector);
						if (connector.Target != edge.Target)
						{
							points.Add(this.graph.vmethod_86(connector));
						}
						else
						{
							path.TargetPoint = connectorPath.TargetPoint;
						}
						for (int i = connectorPath.GetPointCount() - 1; i >= 0; i--)
						{
							points.Add(connectorPath.GetPoint(i));
						}
						if (connector.Source != edge.Source)
						{
							points.Add(this.graph.vmethod_85(connector));
						}
						else
						{
							path.SourcePoint = connectorPath.SourcePoint;
						}
						connector = this.GetNextTargetConnector(connector.Source, edge);
					}
					for (int i = points.Count - 1; i >= 0; i--)
					{
						Point2 point = (Point2)points.GetElementAt(i);
						path.AddPoint(point.XCoord, point.YCoord);
					}
				}
				targetEntryCell = targetEntryCell.GetPrevious();
			}
			// Contains is checked before each connector node is removed.
			ChainLink sourceNodeCell = this.sourceGroupEntries.FirstCell;
			while (sourceNodeCell != null)
			{
				Vertex groupNode = ((GroupNodeEntry)sourceNodeCell.Info).ConnectorNode;
				if (this.graph.Contains(groupNode))
				{
					this.graph.RemoveNode(groupNode);
				}
				sourceNodeCell = sourceNodeCell.GetPrevious();
			}
			ChainLink targetNodeCell = this.targetGroupEntries.FirstCell;
			while (targetNodeCell != null)
			{
				Vertex groupNode = ((GroupNodeEntry)targetNodeCell.Info).ConnectorNode;
				if (this.graph.Contains(groupNode))
				{
					this.graph.RemoveNode(groupNode);
				}
				targetNodeCell = targetNodeCell.GetPrevious();
			}
		}
		/// <summary>
		/// Next step along a source chain: the edge's own mapped connector if this entry has one,
		/// otherwise the chain edge to the child entry. Returns null at the edge's target or at any
		/// node without a source entry.
		/// </summary>
		private Edge GetNextSourceConnector(Vertex node, Edge edge)
		{
			if (node == edge.Target)
			{
				return null;
			}
			GroupNodeEntry entry = (GroupNodeEntry)this.sourceEntriesByNode.Get(node);
			if (entry == null)
			{
				return null;
			}
			Edge connector = (Edge)entry.ConnectorEdgeMap.Get(edge);
			if (connector == null)
			{
				connector = entry.LeadingEdge;
			}
			return connector;
		}
		/// <summary>
		/// Next step backwards along a target chain: the connector mapped into this entry,
		/// otherwise the chain edge from the parent. Returns null when that connector starts at a
		/// source connector node, because the source pass already covered the group-to-group
		/// connector.
		/// </summary>
		private Edge GetNextTargetConnector(Vertex node, Edge edge)
		{
			if (node == edge.Source)
			{
				return null;
			}
			GroupNodeEntry entry = (GroupNodeEntry)this.targetEntriesByNode.Get(node);
			if (entry == null)
			{
				return null;
			}
			Edge connector = (Edge)entry.ConnectorEdgeMap.Get(edge);
			if (connector == null)
			{
				connector = entry.TrailingEdge;
			}
			if (connector != null && this.sourceEntriesByNode.ContainsKey(connector.Source))
			{
				return null;
			}
			return connector;
		}
		/// <summary>
		/// Ends the use of the instance: the label store is passed to graph.RegisterEdgeMap, and
		/// the nulled fields make later calls to the other methods fail on null references.
		/// </summary>
		public virtual void ReleaseResources()
		{
			if (this.labelProvider != null)
			{
				this.labelProvider.Detach();
				this.graph.RegisterEdgeMap(this.edgeLabelStore);
				this.edgeLabelStore = null;
				this.labelProvider = null;
			}
			this.nodeStore = null;
			this.layerStore = null;
			this.graph = null;
			this.sourcePortConstraints = null;
			this.sourceGroupIds = null;
			this.sourceGroupLayers = null;
			this.sourceGroupEntries = null;
			this.sourceEntriesByNode = null;
			this.targetPortConstraints = null;
			this.targetGroupIds = null;
			this.targetGroupLayers = null;
			this.targetGroupEntries = null;
			this.targetEntriesByNode = null;
			this.sourceGroupEdges = null;
			this.targetGroupEdges = null;
			this.nodeIds = null;
			this.nodeIdAccessor = null;
			this.edgeIds = null;
			this.edgeIdAccessor = null;
		}
		/// <summary>
		/// Set of layer indices filled by CollectGroupEdges; it is null before that call and after
		/// ReleaseResources.
		/// </summary>
		internal virtual IObjectSet GetTargetGroupEdges()
		{
			return this.targetGroupEdges;
		}
		internal virtual IObjectSet GetSourceGroupEdges()
		{
			return this.sourceGroupEdges;
		}
	}
}
