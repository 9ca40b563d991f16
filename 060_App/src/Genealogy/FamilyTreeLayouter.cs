/*
 * Lays out a family tree whose nodes are tagged as individuals or family nodes through the
 * FamilyTypeDataKey provider: parents point into a family node, and the family node points to its
 * children. ApplyLayout wraps each set of partners and their shared family nodes in a temporary
 * group node. Each group gets a FamilyNodePlacer that lines the partners up in a row, with family
 * nodes between or below them, and the whole graph is then laid out by TopLayouter through
 * FamilyTreeStage. A grouping the caller already registered is set aside, merged with the family
 * groups for the top layout and restored afterwards, and edges crossing its borders are routed
 * last. The instance fields hold temporary maps from ConfigureFamilyGroups until Cleanup, so
 * layout calls on one instance must not overlap.
 */
using System;
using System.Text;

using GraphLayout;
using Collections;
using App.Geometry;
using GraphAlgorithms;
using App.Maps;
using OrthogonalRouting;
using App.Grid.Layout;
using Ranking;
using Hierarchic.Layering;
using Algorithms;
using Geometry;

namespace Genealogy
{
	/// <summary>
	/// Set the properties before ApplyLayout. CanApplyLayout checks the same edge pattern that
	/// CreateGroups enforces by throwing.
	/// </summary>
	internal class FamilyTreeLayouter : CanonicalMultiStageLayouter
	{
		public FamilyTreeLayouter()
		{
			sequenceMemento = null;
			HideGroupNodes = false;
			// The mask bits 4 and 8: mirrored when laid out bottom to top or right to left (PartitionOrientationStage.HasMirrorFlag).
			((PartitionOrientationStage)OrientationLayouter).MirrorMask = GroupFlags.Label | GroupFlags.Edge;
			topLayouter = null;
		}


		/// <summary>
		/// Built on first read and then reused: an IncrementalLayouter that routes edges
		/// orthogonally, with at least 60 units on the first segment and 20 on the last. Its layer
		/// alignment comes from Alignment at that moment. Assigning another step replaces it, and
		/// Alignment then updates that step only if it is an IncrementalLayouter.
		/// </summary>
		public virtual ILayoutStep TopLayouter
		{
			get
			{
				if (topLayouter == null)
				{
					IncrementalLayouter class2 = new IncrementalLayouter();
					OrthogonalRoutingSettings eLD = class2.EdgeLayoutDescriptor;
					eLD.OrthogonallyRouted = true;
					eLD.MinimumFirstSegmentLength = 60.0;
					eLD.MinimumLastSegmentLength = 20.0;
					LayeringSettings nLD = class2.NodeLayoutDescriptor;

					// alignment can only be -1, 0 or 1, because the setter rejects other values;
					// the field starts at 0, which gives 0.5.
					switch (alignment)
					{
						case -1:
							nLD.LayerAlignment = 0.0;
							break;
						case 0:
							nLD.LayerAlignment = 0.5;
							break;
						case 1:
							nLD.LayerAlignment = 1.0;
							break;
					}

					topLayouter = class2;
				}
				return topLayouter;
			}
			set { topLayouter = value; }
		}


		/// <summary>
		/// Minimum horizontal room for a family node in FamilyNodePlacer: each family node advances
		/// the row by max(1.5 × its width, this value); the default is 30.
		/// </summary>
		public virtual double SpacingBetweenFamilyMembers
		{
			get { return spacingBetweenFamilyMembers; }
			set { spacingBetweenFamilyMembers = value; }
		}


		/// <summary>
		/// Vertical gap between the partner line and the first lane of family nodes, and between
		/// stacked lanes; the default is 10.
		/// </summary>
		public virtual double OffsetForFamilyNodes
		{
			get { return offsetForFamilyNodes; }
			set { offsetForFamilyNodes = value; }
		}


		/// <summary>
		/// When true (the default), a group of exactly one individual and one family node is
		/// stacked vertically by FamilyNodePlacer instead of being laid out as a row.
		/// </summary>
		public virtual bool PartnerlessBelow
		{
			get { return partnerlessBelow; }
			set { partnerlessBelow = value; }
		}


		/// <summary>
		/// When true, every family node in a group goes into a lane below the partners; when false,
		/// only those that cannot stay in the row next to their parents.
		/// </summary>
		public virtual bool FamilyNodesAlwaysBelow
		{
			get { return familyNodesAlwaysBelow; }
			set { familyNodesAlwaysBelow = value; }
		}


		/// <summary>
		/// Takes -1, 0 or 1. In FamilyNodePlacer these align the tops, centers or bottoms of
		/// individuals; in the IncrementalLayouter they give layer alignment 0.0, 0.5 or 1.0. Any
		/// other value throws before any state changes.
		/// </summary>
		public virtual int Alignment
		{
			get { return alignment; }
			set
			{
				double num = 0.0;

				switch (value)
				{
					case -1:
						num = 0.0;
						break;
					case 0:
						num = 0.5;
						break;
					case 1:
						num = 1.0;
						break;
					default:
						throw new ArgumentException("Unknown alignment.");
				}

				// Only an already created IncrementalLayouter is updated; one created later reads
				// the new value from the field.
				if (topLayouter != null && topLayouter is IncrementalLayouter)
				{
					((IncrementalLayouter)topLayouter).NodeLayoutDescriptor.LayerAlignment = num;
				}

				alignment = value;
			}
		}


		/// <summary>
		/// Returns true only when the FamilyTypeDataKey provider exists and the edges fit the
		/// pattern: a family node has at most two predecessors and none of them is a family node,
		/// and every predecessor of an individual is a family node. A graph without nodes passes.
		/// </summary>
		public override bool CanApplyLayout(LayoutGraph graph)
		{
			ITypedAccessor iNodeMap = graph.GetDataProvider(FamilyTypeDataKey);

			if (iNodeMap == null)
			{
				return false;
			}

			INodeCursor iTR = graph.GetNodeCursor();

			while (iTR.IsValid)
			{
				Vertex individualNode = iTR.Node;
				INodeCursor partnerNodesIterator = individualNode.EnumerateInSourceNodes();

				if (FamilyMarker.Equals(iNodeMap.GetValue(individualNode)))
				{
					if (partnerNodesIterator.Size > 2)
					{
						return false;
					}

					while (partnerNodesIterator.IsValid)
					{
						if (FamilyMarker.Equals(iNodeMap.GetValue(partnerNodesIterator.Node)))
						{
							return false;
						}

						partnerNodesIterator.Advance();
					}
				}
				else
				{
					while (partnerNodesIterator.IsValid)
					{
						if (!FamilyMarker.Equals(iNodeMap.GetValue(partnerNodesIterator.Node)))
						{
							return false;
						}

						partnerNodesIterator.Advance();
					}
				}
				iTR.Advance();
			}
			return true;
		}


		/// <summary>
		/// Stored as an int. Zero means unsorted; ConfigureFamilyGroups and OrderFamily compare it
		/// with 2, 3 and 4 to choose where family members go relative to a MALE node.
		/// </summary>
		public virtual LayoutStage SortFamilyMembers
		{
			get { return (LayoutStage)sortFamilyMembers; }
			set { sortFamilyMembers = (int)value; }
		}


		/// <summary>
		/// Throws InvalidOperationException if the family type provider is missing. The steps run
		/// in a fixed order: set aside any caller grouping, build the family groups, merge both
		/// groupings into fresh maps for the top layout, and run the composite layout. A finally
		/// block then restores everything, and edges crossing the caller's group borders are routed
		/// last.
		/// </summary>
		public override void ApplyLayout(LayoutGraph graph)
		{
			// check for key existence
			if (graph.GetDataProvider(FamilyTypeDataKey) == null)
			{
				throw new InvalidOperationException("DataProvider " + FamilyTypeDataKey + " is not registered to the graph.");
			}

			// graphEraser gathers the caller's group nodes and any inserted helper nodes, which
			// FamilyTreeStage processes around the top layout. tmpEraser gathers edges joining a
			// group node to a non-group node and processes them again in the finally block.
			GraphMutator graphEraser = new GraphMutator(graph);
			ITypedAccessor familyNodeMap = graph.GetDataProvider(DataKeys.GroupDpKey);
			ITypedAccessor dummyNodeMap = graph.GetDataProvider(DataKeys.ParentNodeIdDpKey);
			ITypedAccessor parentNodeMap = graph.GetDataProvider(DataKeys.NodeIdDpKey);
			GraphMutator tmpEraser = new GraphMutator(graph);

			// familyFlags, parentIds and nodeIds become the grouping that FamilyTreeStage
			// registers for TopLayouter, combining the caller hierarchy with the family groups.
			// nodesById maps each caller group node's NodeId value to that node.
			IMutablePropertyStore affectedEdges = null;
			IMutableStore familyFlags = MapFactory.CreateDefaultNodeMap();
			IMutableStore parentIds = MapFactory.CreateDefaultNodeMap();
			IMutableStore nodeIds = MapFactory.CreateDefaultNodeMap();
			IBackingMap nodesById = MapFactory.CreateDefaultMap();
			NodeList insertedNodes = null;

			if (familyNodeMap != null)
			{
				affectedEdges = graph.CreateEdgeMap();
				bool hasAffectedEdges = false;
				IEdgeCursor iteEMem = graph.GetEdgeCursor();
				while (iteEMem.IsValid)
				{
					Edge edge = iteEMem.Edge;
					// An edge whose endpoints disagree on being a group node crosses a group
					// border, so it is marked in affectedEdges and set aside.
					if (familyNodeMap.GetBoolValue(edge.Source) != familyNodeMap.GetBoolValue(edge.Target))
					{
						affectedEdges.SetBool(edge, true);
						tmpEraser.AddEdge(edge);
						hasAffectedEdges = true;
					}
					else
					{
						affectedEdges.SetBool(edge, false);
					}
					iteEMem.Advance();
				}

				// With no crossing edges the map is handed back at once and affectedEdges is set
				// to null, so the final routing step is skipped.
				if (!hasAffectedEdges)
				{
					graph.RegisterEdgeMap(affectedEdges);
					affectedEdges = null;
				}

				INodeCursor iteNMem = graph.GetNodeCursor();
				while (iteNMem.IsValid)
				{
					Vertex individualNode = iteNMem.Node;
					if (familyNodeMap.GetBoolValue(individualNode))
					{
						// Caller group nodes are recorded by id so that a parent id can later be
						// followed upward through nodesById.
						nodesById.SetObject(parentNodeMap.GetValue(individualNode), individualNode);
						graphEraser.AddVertex(individualNode);
						familyFlags.SetBool(individualNode, true);
						parentIds.SetObject(individualNode, dummyNodeMap.GetValue(individualNode));
						nodeIds.SetObject(individualNode, parentNodeMap.GetValue(individualNode));
					}
					iteNMem.Advance();
				}

				// The caller's three providers are removed so CreateGroups can register the family
				// grouping under the same keys; the finally block puts them back.
				if (familyNodeMap != null)
				{
					graph.RemoveDataProvider(familyNodeMap);
				}
				if (dummyNodeMap != null)
				{
					graph.RemoveDataProvider(dummyNodeMap);
				}
				if (parentNodeMap != null)
				{
					graph.RemoveDataProvider(parentNodeMap);
				}
			}

			// Must run before the GroupTree below, which reads the family group flags that this
			// call registers.
			ConfigureFamilyGroups(graph, new FamilyNodePlacer(this));

			if (familyNodeMap != null)
			{
				// Family group nodes get a parent in the caller hierarchy worked out from their
				// members; every other node keeps its caller ids.
				GroupTree parentMap = new GroupTree(graph);
				INodeCursor itNMem = graph.GetNodeCursor();
				while (itNMem.IsValid)
				{
					Vertex individualNode = itNMem.Node;
					if (parentMap.IsGroupNode(individualNode))
					{
						// parentCollection keeps one member for each distinct caller parent id and
						// skips members without one; for example, members in caller groups A, A
						// and B leave two entries.
						ObjectList parentCollection = new ObjectList();
						familyFlags.SetBool(individualNode, false);
						IObjectIterator iteFMem = parentMap.GetChildren(individualNode).GetIterator();
						while (iteFMem.HasNext)
						{
							Vertex node = (Vertex)iteFMem.Next();
							Object parent = dummyNodeMap.GetValue(node);

							if (parent != null)
							{
								for (int i = 0; i < parentCollection.Count; i++)
								{
									if (parent == dummyNodeMap.GetValue(parentCollection.GetAt(i)))
									{
										parent = null;
										break;
									}
								}

								if (parent != null)
								{
									parentCollection.Add(node);
								}
							}
						}

						// No member has a caller parent, so the family group takes the first
						// member's ids.
						if (parentCollection.Count == 0)
						{
							Vertex masterNode = parentMap.GetChildren(individualNode).GetFirstNode();
							parentIds.SetObject(individualNode, dummyNodeMap.GetValue(masterNode));
							nodeIds.SetObject(individualNode, parentNodeMap.GetValue(masterNode));
						}
						else
						{
							// The first distinct caller parent is the default and is kept when it
							// is the only one.
							parentIds.SetObject(individualNode, dummyNodeMap.GetValue(parentCollection.GetAt(0)));
							nodeIds.SetObject(individualNode, parentNodeMap.GetValue(parentCollection.GetAt(0)));

							if (parentCollection.Count > 1)
							{
								// Entry j is dropped when its caller group is the direct parent of
								// entry i's caller group, so a member of an outer group yields to
								// one nested inside it.
								for (int i = 0; i < parentCollection.Count; i++)
								{
									Vertex mother = (Vertex)nodesById.GetValue(dummyNodeMap.GetValue(parentCollection.GetAt(i)));

									for (int j = 0; j < parentCollection.Count; j++)
									{
										Vertex father = (Vertex)nodesById.GetValue(dummyNodeMap.GetValue(parentCollection.GetAt(j)));
										if (parentNodeMap.GetValue(father).Equals(dummyNodeMap.GetValue(mother)))
										{
											parentCollection.Remove(j);
										}
									}
								}

								parentIds.SetObject(individualNode, dummyNodeMap.GetValue(parentCollection.GetAt(0)));
								nodeIds.SetObject(individualNode, parentNodeMap.GetValue(parentCollection.GetAt(0)));
								// still multiple parents?
								if (parentCollection.Count != 1)
								{
									if (insertedNodes == null)
									{
										insertedNodes = new NodeList();
									}

									// Insert new individual node...
									Vertex newNode = graph.CreateNode();
									// The helper node becomes a new caller-level group with id
									// "ngi" plus its index. It is flagged as a group, handed to
									// graphEraser, and deleted in the finally block.
									string familyString = "ngi" + newNode.Index;
									insertedNodes.Add(newNode);

									// Add the information
									familyFlags.SetBool(newNode, true);
									nodeIds.SetObject(newNode, familyString);

									// For each further entry, mother climbs from entry 0 and
									// father from entry i through their enclosing caller groups
									// until both reach the same group. The entries are then
									// replaced by the ancestors just below that shared group.
									for (int i = 1; i < parentCollection.Count; i++)
									{
										Vertex mother = (Vertex)parentCollection.GetAt(0);
										bool found = false;

										while (mother != null)
										{
											Vertex tmp = (Vertex)nodesById.GetValue(dummyNodeMap.GetValue(mother));
											Vertex father = (Vertex)parentCollection.GetAt(i);

											while (father != null)
											{
												Vertex tmp1 = (Vertex)nodesById.GetValue(dummyNodeMap.GetValue(father));

												if (tmp1 == tmp) // match found
												{
													if (parentCollection.GetAt(0) != mother)
													{
														for (int j = 0; j < i; j++)
														{
															parentCollection.SetAt(j, mother);
														}
													}

													parentCollection.SetAt(i, father);
													found = true;
													break;
												}

												father = tmp1;
											}

											if (found)
											{
												break;
											}

											for (int j = 0; j < i; j++)
											{
												parentCollection.SetAt(j, mother);
											}

											mother = tmp;
										}
									}

									// Every chosen entry is moved under the helper group, and the
									// helper takes the shared enclosing group as its own parent.
									for (int i = 0; i < parentCollection.Count; i++)
									{
										parentIds.SetObject(parentCollection.GetAt(i), familyString);
									}

									// connect newly created node
									parentIds.SetObject(newNode, dummyNodeMap.GetValue(parentCollection.GetAt(0)));
									graphEraser.AddVertex(newNode);
								}
							}
						}
					}
					else
					{
						// Nodes that are not family group nodes keep the ids from the caller's
						// providers and are not flagged as groups here.
						familyFlags.SetBool(individualNode, false);
						parentIds.SetObject(individualNode, dummyNodeMap.GetValue(individualNode));
						nodeIds.SetObject(individualNode, parentNodeMap.GetValue(individualNode));
					}
					itNMem.Advance();
				}
				parentMap.Dispose();
			}
			// LayouterSelector uses the step stored under LayouterKey, which is the
			// FamilyNodePlacer for family group members, and wraps FamilyTreeStage, which runs
			// TopLayouter. Reading TopLayouter here creates it if needed.
			LayoutStageBase familyTreePostProcessor = new FamilyTreeStage(graphEraser, familyNodeMap, familyFlags, parentIds, nodeIds, TopLayouter);
			LayouterSelector genealogyLayouter = new LayouterSelector();
			genealogyLayouter.CoreLayouter = familyTreePostProcessor;
			GroupLayouting.CompositeLayouter placesLayouter = new GroupLayouting.CompositeLayouter(genealogyLayouter);

			try
			{
				placesLayouter.Apply(graph);
			}
			finally
			{
				// Restores in this order: processes the hidden vertices, drops the temporary
				// grouping providers, deletes helper nodes, restores the caller's providers,
				// processes the crossing edges, then frees the family maps and group nodes.
				graphEraser.ProcessPending();
				graph.RemoveDataProvider(DataKeys.GroupDpKey);
				graph.RemoveDataProvider(DataKeys.ParentNodeIdDpKey);
				graph.RemoveDataProvider(DataKeys.NodeIdDpKey);
				if (insertedNodes != null)
				{
					for (int i = 0; i < insertedNodes.Count; i++) graph.RemoveNode((Vertex)insertedNodes.GetAt(i));
					insertedNodes = null;
				}
				if (familyNodeMap != null)
				{
					graph.SetDataProvider(DataKeys.GroupDpKey, familyNodeMap);
				}
				if (dummyNodeMap != null)
				{
					graph.SetDataProvider(DataKeys.ParentNodeIdDpKey, dummyNodeMap);
				}
				if (parentNodeMap != null)
				{
					graph.SetDataProvider(DataKeys.NodeIdDpKey, parentNodeMap);
				}

				tmpEraser.ProcessPending();
				Cleanup(graph);
			}

			// The crossing edges were kept out of the main layout. They are routed now on the
			// final coordinates by an orthogonal router limited to them through AffectedEdgesKey.
			if (affectedEdges != null)
			{
				graph.SetDataProvider(ChannelEdgeRouter.AffectedEdgesKey, affectedEdges);
				OrthogonalPatternEdgeRouter affectedEdgesArranger = new OrthogonalPatternEdgeRouter();
				affectedEdgesArranger.AffectedEdgesDpKey = ChannelEdgeRouter.AffectedEdgesKey;
				try
				{
					affectedEdgesArranger.Apply(graph);
				}
				finally
				{
					graph.RemoveDataProvider(ChannelEdgeRouter.AffectedEdgesKey);
					graph.RegisterEdgeMap(affectedEdges);
				}
			}
		}


		/// <summary>
		/// Creates the four edge maps and builds the family groups through CreateGroups. It then
		/// sets port data on the in-edges of every family node and registers the maps, which
		/// Cleanup removes later.
		/// </summary>
		private void ConfigureFamilyGroups(LayoutGraph graph, ILayoutStep nodePlacer)
		{
			ITypedAccessor familyTypes = graph.GetDataProvider(FamilyTypeDataKey);

			sourceGroupIds = graph.CreateEdgeMap();
			targetGroupIds = graph.CreateEdgeMap();
			sourcePortConstraints = graph.CreateEdgeMap();
			targetPortConstraints = graph.CreateEdgeMap();

			// A sequence memento is made only when sorting is on and the topLayouter field already
			// holds an IncrementalLayouter.
			if (topLayouter is IncrementalLayouter && sortFamilyMembers != 0)
			{
				sequenceMemento = ((IncrementalLayouter)topLayouter).CreateEdgeDataProvider(graph);
			}

			CreateGroups(graph, nodePlacer);

			INodeCursor itNMem = graph.GetNodeCursor();
			while (itNMem.IsValid)
			{
				Vertex node = itNMem.Node;
				if (FamilyMarker.Equals(graph.GetDataProvider(FamilyTypeDataKey).GetValue(node)))
				{
					// here we have a family node...
					Vertex male = null;
					// Edges are anchored at the bottom center of their source and the top center
					// of their target, and strong south and north port constraints hold them
					// there.
					IEdgeCursor iteEMem1 = node.EnumerateInEdgeList();
					while (iteEMem1.IsValid)
					{
						Vertex node2 = iteEMem1.Edge.Target;

						if (male == null)
						{
							male = node2;
						}

						graph.SetSourcePointRel(iteEMem1.Edge, new Point2(0.0, graph.GetNodeLayout(iteEMem1.Edge.Source).Height / 2));
						graph.SetTargetPointRel(iteEMem1.Edge, new Point2(0.0, -graph.GetNodeLayout(iteEMem1.Edge.Target).Height / 2));

						sourcePortConstraints.SetObject(iteEMem1.Edge, PortSide.ForSideStrength(SideKind.South, true));
						targetPortConstraints.SetObject(iteEMem1.Edge, PortSide.ForSideStrength(SideKind.North, true));


						if (sequenceMemento != null)
						{
							// The first node met is the reference. With mode 3 or 4, a MALE node
							// gets Before and any other node gets After; other nonzero modes do
							// the reverse. For example, mode 3 with a MALE node gives true !=
							// true, which is false, so Before is called.
							if (male != node2)
								if ((sortFamilyMembers == 4 || sortFamilyMembers == 3) != MaleMarker.Equals(familyTypes.GetValue(node2)))
								{
									sequenceMemento.After(male, node2);
								}
								else
								{
									sequenceMemento.Before(male, node2);
								}
						}

						iteEMem1.Advance();
					}

					// All these edges share the source group "CG" plus the family node index. Only
					// the first edge for each distinct group key of the end node also gets that
					// target group, and edges whose end node has no group key always get it.
					ObjectList parents = new ObjectList();
					String groupID = "CG" + node.Index;
					IEdgeCursor iteEMem2 = node.EnumerateInEdgeList();
					while (iteEMem2.IsValid)
					{
						Edge edge = iteEMem2.Edge;

						sourceGroupIds.SetObject(edge, groupID);
						Object parentName = parentNodeIds.GetValue(edge.Target);
						if (parentName == null || parents.IndexOf(parentName) == -1)
						{
							targetGroupIds.SetObject(edge, groupID);

							if (parentName != null)
							{
								parents.Add(parentName);
							}
						}

						iteEMem2.Advance();
					}
				}
				itNMem.Advance();
			}

			graph.SetDataProvider(PortConstraintKeys.SourceGroupIdKey, sourceGroupIds);
			graph.SetDataProvider(PortConstraintKeys.TargetGroupIdKey, targetGroupIds);
			graph.SetDataProvider(PortConstraintKeys.SourcePortConstraintKey, sourcePortConstraints);
			graph.SetDataProvider(PortConstraintKeys.TargetPortConstraintKey, targetPortConstraints);
		}


		/// <summary>
		/// Splits the nodes into connected sets of partners and their family nodes, following
		/// individual-to-family out-edges and family-from-parent in-edges. SplitGroups then
		/// separates sets that hold both a parent and a child. Each remaining set of two or more
		/// nodes gets a new group node. visited is indexed by node.Index and sized before any group
		/// node is added.
		/// </summary>
		private void CreateGroups(LayoutGraph graph, ILayoutStep nodePlacer)
		{
			visited = new bool[graph.NodeCount];

			familyGroups = new ObjectList();
			ObjectList keys = new ObjectList();
			groupNodes = new NodeList();

			nodeIds = graph.CreateNodeMap();
			parentNodeIds = graph.CreateNodeMap();
			groupNodeFlags = graph.CreateNodeMap();
			layouterMap = graph.CreateNodeMap();
			groupInsets = graph.CreateNodeMap();

			INodeCursor itNMem = graph.GetNodeCursor();
			while (itNMem.IsValid)
			{
				NodeList collection = new NodeList();
				Vertex node = itNMem.Node;
				// Every node starts with id "n" plus its index; only the new group nodes get a
				// group key instead.
				nodeIds.SetObject(node, "n" + node.Index);
				if (FamilyMarker.Equals(graph.GetDataProvider(FamilyTypeDataKey).GetValue(node)))
				{
					CollectFamilyNode(node, collection);
				}
				else
				{
					CollectIndividualNode(node, collection);
				}
				ObjectList collection1 = new ObjectList();

				collection1.Add(collection);
				// collection1 starts with the whole set; SplitGroups shrinks that set in place and
				// appends the parts it splits off.
				SplitGroups(collection, collection1);
				for (int i = 0; i < collection1.Count; i++)
				{
					collection = (NodeList)collection1.GetAt(i);
					// A single node, or an already visited one that yields an empty set, gets no
					// group.
					if (collection.Count > 1)
					{
						// The key is "GN" followed by each member index and a '/'; members 3, 7
						// and 9 give "GN3/7/9/".
						StringBuilder buffer = new StringBuilder("GN");
						for (int j = 0; j < collection.Count; j++)
						{
							buffer.Append(Convert.ToString(((Vertex)collection.GetAt(j)).Index));
							buffer.Append('/');
						}
						keys.Add(buffer.ToString());
						familyGroups.Add(collection);
					}
				}

				itNMem.Advance();
			}

			for (int i = 0; i < familyGroups.Count; i++)
			{
				// One zero Insets object is shared by the group node and its members;
				// FamilyNodePlacer stores replacements instead of changing it.
				Insets rectangle2D = new Insets(0.0, 0.0, 0.0, 0.0);
				Vertex fN = graph.CreateNode();
				NodeList collection = (NodeList)familyGroups.GetAt(i);
				groupNodes.Add(fN);
				for (int j = 0; j < collection.Count; j++)
				{
					Vertex node = (Vertex)collection.GetAt(j);
					parentNodeIds.SetObject(node, keys.GetAt(i));
					layouterMap.SetObject(node, nodePlacer);
					groupInsets.SetObject(node, rectangle2D);
				}
				groupInsets.SetObject(fN, rectangle2D);
				groupNodeFlags.SetBool(fN, true);
				nodeIds.SetObject(fN, keys.GetAt(i));
			}

			graph.SetDataProvider(DataKeys.NodeIdDpKey, nodeIds);
			graph.SetDataProvider(DataKeys.ParentNodeIdDpKey, parentNodeIds);
			graph.SetDataProvider(DataKeys.GroupDpKey, groupNodeFlags);
			graph.SetDataProvider(DataKeys.GroupNodeInsetsDpKey, groupInsets);

			graph.SetDataProvider(LayouterSelector.LayouterKey, layouterMap);
		}


		/// <summary>
		/// Adds an unvisited family node and recurses into its predecessors as individuals. The
		/// third predecessor throws after it is collected. A non-family node arriving here means an
		/// individual pointed to another individual, which also throws.
		/// </summary>
		private void CollectFamilyNode(Vertex node, NodeList collection)
		{
			if (FamilyMarker.Equals(node.Graph.GetDataProvider(FamilyTypeDataKey).GetValue(node)))
			{
				if (!visited[node.Index])
				{
					collection.Add(node);
					visited[node.Index] = true;

					int i = 0;
					INodeCursor iteNMem = node.EnumerateInSourceNodes();
					while (iteNMem.IsValid)
					{
						CollectIndividualNode(iteNMem.Node, collection);

						// this node may only have up to two parent nodes
						if (++i > 2)
						{
							throw new zaldaNia.yFiles.Algorithms.InvalidGraphStructureException("Family node has more than two parent nodes");
						}

						iteNMem.Advance();
					}
				}
			}
			else
			{
				throw new zaldaNia.yFiles.Algorithms.InvalidGraphStructureException("Direct link between two individuals");
			}
		}


		/// <summary>
		/// Adds an unvisited individual and recurses into each successor as a family node; a family
		/// node arriving here means one family node pointed at another, which throws.
		/// </summary>
		private void CollectIndividualNode(Vertex node, NodeList collection)
		{
			if (!FamilyMarker.Equals(node.Graph.GetDataProvider(FamilyTypeDataKey).GetValue(node)))
			{
				if (!visited[node.Index])
				{
					collection.Add(node);
					visited[node.Index] = true;
					for (INodeCursor iteNMem = node.EnumerateOutTargetNodes(); iteNMem.IsValid; iteNMem.Advance())
					{
						CollectFamilyNode(iteNMem.Node, collection);
					}
				}
			}
			else
			{
				throw new zaldaNia.yFiles.Algorithms.InvalidGraphStructureException("Direct link between two family nodes");
			}
		}


		/// <summary>
		/// Finds the first family node with a successor in the same set, that is, a child who is
		/// also a partner here. The child and its families move to a new set, together with each
		/// other partner that IsSeparable allows and that partner's connected nodes. Both sets are
		/// split again recursively and the new one is appended to result; nodes stays wherever the
		/// caller put it.
		/// </summary>
		private void SplitGroups(NodeList nodes, ObjectList result)
		{
			int familyNodeIndex = -1;
			int secondFamilyNodeIndex = -1;

			for (familyNodeIndex = 0; familyNodeIndex < nodes.Count; familyNodeIndex++)
			{
				Vertex fN = (Vertex)nodes.GetAt(familyNodeIndex);
				if (FamilyMarker.Equals(fN.Graph.GetDataProvider(FamilyTypeDataKey).GetValue(fN)))
				{
					INodeCursor iteNMem = fN.EnumerateOutTargetNodes();
					while (iteNMem.IsValid)
					{
						secondFamilyNodeIndex = nodes.IndexOf(iteNMem.Node);
						if (secondFamilyNodeIndex > -1)
						{
							break;
						}
						iteNMem.Advance();
					}

					if (secondFamilyNodeIndex > -1)
					{
						break;
					}
				}
			}

			if (secondFamilyNodeIndex == -1)
			{
				return;
			}

			NodeList collection = new NodeList();
			Vertex secodNode = (Vertex)nodes.GetAt(secondFamilyNodeIndex);
			Vertex firstNode = (Vertex)nodes.GetAt(familyNodeIndex);
			Vertex lastNode = null;

			nodes.Remove(secodNode);
			collection.Add(secodNode);

			INodeCursor partnerIterator = secodNode.EnumerateOutTargetNodes();
			while (partnerIterator.IsValid)
			{
				Vertex node1 = partnerIterator.Node;
				nodes.Remove(node1);
				collection.Add(node1);

				INodeCursor itNMem1 = node1.EnumerateInSourceNodes();
				while (itNMem1.IsValid)
				{
					Vertex parentNode = itNMem1.Node;
					if (parentNode != secodNode)
					{
						if (IsSeparable(node1, parentNode, firstNode, secodNode))
						{
							MoveConnectedNodes(node1, nodes, collection);
						}
						else
						{
							lastNode = node1;
						}
					}
					itNMem1.Advance();
				}
				partnerIterator.Advance();
			}

			// The family node of a partner that could not be separated has its out-edges anchored
			// at node centers with side Any, instead of fixed bottom and top ports.
			IEdgeCursor iteEMem = lastNode.EnumerateOutEdgeList();
			while (iteEMem.IsValid)
			{
				if (iteEMem.Edge.Source != secodNode)
				{
					LayoutGraph class5 = (LayoutGraph)secodNode.Graph;
					class5.SetSourcePointRel(iteEMem.Edge, new Point2(0.0, 0.0));
					class5.SetTargetPointRel(iteEMem.Edge, new Point2(0.0, 0.0));
					sourcePortConstraints.SetObject(iteEMem.Edge, PortSide.ForSideStrength(SideKind.Any, true));
					targetPortConstraints.SetObject(iteEMem.Edge, PortSide.ForSideStrength(SideKind.Any, true));
				}
				iteEMem.Advance();
			}

			SplitGroups(nodes, result);
			SplitGroups(collection, result);
			result.Add(collection);
		}


		/// <summary>
		/// Decides whether parent can leave with the split-off child. It returns false when one of
		/// parent's other families is firstNode, and true as soon as one of them has secondNode as
		/// a parent. Otherwise it checks each other parent of those families recursively and
		/// returns true only if none of them gives false.
		/// </summary>
		private bool IsSeparable(Vertex child, Vertex parent, Vertex firstNode, Vertex secondNode)
		{
			INodeCursor iteNMem = parent.EnumerateOutTargetNodes();
			while (iteNMem.IsValid)
			{
				Vertex node2 = iteNMem.Node;
				if (node2 != child)
				{
					if (node2 == firstNode)
					{
						return false;
					}

					INodeCursor iteNMem1 = node2.EnumerateInSourceNodes();
					while (iteNMem1.IsValid)
					{
						Vertex node3 = iteNMem1.Node;

						if (node3 != parent)
						{
							if (node3 == secondNode)
							{
								return true;
							}

							if (!IsSeparable(node2, node3, firstNode, secondNode))
							{
								return false;
							}
						}
						iteNMem1.Advance();
					}
				}
				iteNMem.Advance();
			}
			return true;
		}


		/// <summary>
		/// Moves node0's predecessors that are still in source into target, then each of their
		/// successors still in source, recursing from those successors so a chain of partners and
		/// families moves together.
		/// </summary>
		private void MoveConnectedNodes(Vertex node0, NodeList source, NodeList target)
		{
			INodeCursor iteNMem = node0.EnumerateInSourceNodes();
			while (iteNMem.IsValid)
			{
				Vertex node = iteNMem.Node;
				if (source.IndexOf(node) >= 0)
				{
					source.Remove(node);
					target.Add(node);

					INodeCursor iteNMem1 = node.EnumerateOutTargetNodes();
					while (iteNMem1.IsValid)
					{
						Vertex node2 = iteNMem1.Node;
						if (source.IndexOf(node2) > -1)
						{
							source.Remove(node2);
							target.Add(node2);
							MoveConnectedNodes(node2, source, target);
						}
						iteNMem1.Advance();
					}
				}
				iteNMem.Advance();
			}
		}


		/// <summary>
		/// Undoes ConfigureFamilyGroups and CreateGroups: it removes each registered provider,
		/// hands each map back to the graph, deletes the created group nodes and disposes the
		/// sequence memento. A map step is skipped when its field is already null.
		/// </summary>
		private void Cleanup(LayoutGraph graph)
		{
			if (sourceGroupIds != null)
			{
				graph.RemoveDataProvider(PortConstraintKeys.SourceGroupIdKey);
				graph.RegisterEdgeMap(sourceGroupIds);
				sourceGroupIds = null;
			}

			if (targetGroupIds != null)
			{
				graph.RemoveDataProvider(PortConstraintKeys.TargetGroupIdKey);
				graph.RegisterEdgeMap(targetGroupIds);
				targetGroupIds = null;
			}

			if (sourcePortConstraints != null)
			{
				graph.RemoveDataProvider(PortConstraintKeys.SourcePortConstraintKey);
				graph.RegisterEdgeMap(sourcePortConstraints);
				sourcePortConstraints = null;
			}

			if (targetPortConstraints != null)
			{
				graph.RemoveDataProvider(PortConstraintKeys.TargetPortConstraintKey);
				graph.RegisterEdgeMap(targetPortConstraints);
				targetPortConstraints = null;
			}

			if (groupInsets != null)
			{
				graph.RemoveDataProvider(DataKeys.GroupNodeInsetsDpKey);
				graph.RegisterNodeMap(groupInsets);
				groupInsets = null;
			}

			if (layouterMap != null)
			{
				graph.RemoveDataProvider(LayouterSelector.LayouterKey);
				graph.RegisterNodeMap(layouterMap);
				layouterMap = null;
			}

			if (nodeIds != null)
			{
				graph.RemoveDataProvider(DataKeys.NodeIdDpKey);
				graph.RegisterNodeMap(nodeIds);
				nodeIds = null;
			}

			if (parentNodeIds != null)
			{
				graph.RemoveDataProvider(DataKeys.ParentNodeIdDpKey);
				graph.RegisterNodeMap(parentNodeIds);
				parentNodeIds = null;
			}

			if (groupNodeFlags != null)
			{
				graph.RemoveDataProvider(DataKeys.GroupDpKey);
				graph.RegisterNodeMap(groupNodeFlags);
				groupNodeFlags = null;
			}

			if (familyGroups != null)
			{
				for (int i = 0; i < familyGroups.Count; i++)
				{
					graph.RemoveNode((Vertex)groupNodes.GetAt(i));
				}
			}

			if (sequenceMemento != null)
			{
				sequenceMemento.Dispose();
				sequenceMemento = null;
			}
		}


		/// <summary>
		/// Provider key whose node values tell family nodes (FamilyMarker) apart from individuals;
		/// MaleMarker values are read when sorting.
		/// </summary>
		public static readonly String FamilyTypeDataKey = "y.layout.genealogy.FamilyTreeLayouter.DP_KEY_FAMILY_TYPE";
		public static readonly String FamilyMarker = "FAMILY";
		public static readonly String MaleMarker = "MALE";
		public static readonly String FemaleMarker = "FEMALE";
		/// <summary>
		/// Built by ConfigureFamilyGroups and kept until Cleanup; SplitGroups also writes the port
		/// constraint maps, so they must exist before CreateGroups runs.
		/// </summary>
		private IMutablePropertyStore sourceGroupIds;
		private IMutablePropertyStore targetGroupIds;
		private IMutablePropertyStore sourcePortConstraints;
		private IMutablePropertyStore targetPortConstraints;
		private IMutableStore layouterMap;
		private IMutableStore nodeIds;
		private IMutableStore parentNodeIds;
		private IMutableStore groupNodeFlags;
		private IMutableStore groupInsets;
		private ILayoutStep topLayouter;
		private bool familyNodesAlwaysBelow;
		private int alignment;
		private int sortFamilyMembers;
		private double spacingBetweenFamilyMembers = 30.0;
		private double offsetForFamilyNodes = 10.0;
		private bool partnerlessBelow = true;
		/// <summary>
		/// Created only when sorting is on; Cleanup disposes it.
		/// </summary>
		private IRouteMemento sequenceMemento;
		private bool[] visited;
		/// <summary>
		/// Parallel lists: entry i of groupNodes is the group node created for the node set at
		/// entry i of familyGroups.
		/// </summary>
		private ObjectList familyGroups;
		private NodeList groupNodes;

		/// <summary>
		/// Wraps TopLayouter. Around the core layout it processes the vertices collected in
		/// graphMutator and, when the caller had a grouping, registers the merged grouping maps,
		/// then removes all three grouping providers.
		/// </summary>
		private sealed class FamilyTreeStage : LayoutStageBase
		{
			public FamilyTreeStage(GraphMutator graphMutator,
				ITypedAccessor familyNodeMap,
				IMutableStore familyFlags,
				IMutableStore parentIds,
				IMutableStore nodeIds,
				ILayoutStep coreLayouter) : base(coreLayouter)
			{
				this.graphMutator = graphMutator;
				this.familyNodeMap = familyNodeMap;
				this.familyFlags = familyFlags;
				this.parentIds = parentIds;
				this.nodeIds = nodeIds;
			}


			public override bool TryApply(LayoutGraph graph)
			{
				return true;
			}


			public override void Apply(LayoutGraph graph)
			{
				// The vertex list is copied before ProcessPending so the same vertices can be
				// added back after the core layout, for the ProcessPending call in ApplyLayout's
				// finally block.
				NodeList collection = new NodeList(graphMutator.GetVertexCursor());
				graphMutator.ProcessPending();
				if (familyNodeMap != null)
				{
					graph.SetDataProvider(DataKeys.GroupDpKey, familyFlags);
					graph.SetDataProvider(DataKeys.ParentNodeIdDpKey, parentIds);
					graph.SetDataProvider(DataKeys.NodeIdDpKey, nodeIds);
				}
				LayoutCore(graph);
				graphMutator.AddVertices(collection);
				graph.RemoveDataProvider(DataKeys.GroupDpKey);
				graph.RemoveDataProvider(DataKeys.ParentNodeIdDpKey);
				graph.RemoveDataProvider(DataKeys.NodeIdDpKey);
			}


			private readonly GraphMutator graphMutator;
			private readonly ITypedAccessor familyNodeMap;
			private readonly IMutableStore familyFlags;
			private readonly IMutableStore parentIds;
			private readonly IMutableStore nodeIds;
		}

		/// <summary>
		/// Lays out the members of one family group relative to the group. Individuals form a row
		/// centered on y = 0 with family nodes in the gaps between them; family nodes that cannot
		/// stay there are stacked in lanes below, with edges routed down to them.
		/// </summary>
		private class FamilyNodePlacer : ILayoutStep
		{
			public virtual bool TryApply(LayoutGraph graph)
			{
				return true;
			}


			public virtual void Apply(LayoutGraph graph)
			{
				if (graph.NodeCount == 1) return;

				// special case: alone couple is placed into mass-centering stage of the 
				// general layout. So this place holds back its child nodes for the 
				// orthobuslayouter...
				if (graph.NodeCount == 2 && layouter.partnerlessBelow)
				{
					// male ends up as the individual of the pair and female as the family node.
					Vertex male = null;
					Vertex female = null;
					INodeCursor itNMem = graph.GetNodeCursor();

					while (itNMem.IsValid)
					{
						Vertex node = itNMem.Node;
						if (!FamilyTreeLayouter.FamilyMarker.Equals(graph.GetDataProvider(FamilyTreeLayouter.FamilyTypeDataKey).GetValue(node)))
						{
							male = node;
						}
						else
						{
							female = node;
						}

						itNMem.Advance();
					}

					// Needs exactly one individual and one family node; two individuals fall
					// through to the row layout.
					if (male != null && female != null)
					{
						// move female beside male...
						IRectangle maleR = graph.GetNodeLayout(male);
						IRectangle femaleR = graph.GetNodeLayout(female);

						// The individual is centered on x = 0 at the top and the family node
						// centered below it, offsetForFamilyNodes lower. For heights 40 and 20
						// with offset 10, the family node spans y 50 to 70.
						maleR.SetLocation(-maleR.Width / 2, 0);
						femaleR.SetLocation(-femaleR.Width / 2, maleR.Height + layouter.offsetForFamilyNodes);

						// set the edges as well...
						IEdgeCursor claEldMem = female.EnumerateOutEdgeList();
						while (claEldMem.IsValid)
						{

							Edge amem = claEldMem.Edge;

							IPathLayout edgeLayout = graph.GetEdgeLayout(amem);

							edgeLayout.ClearPoints();
							edgeLayout.SourcePoint = new Point2(0.0, 0.0);
							edgeLayout.TargetPoint = new Point2(0.0, 0.0);

							claEldMem.Advance();
						}

						// The individual's insets get a negative bottom of minus the offset minus
						// the family height, -30 in the example; top, left and right are kept.
						Insets cFM = (Insets)layouter.groupInsets.GetValue(male);
						Insets family = new Insets(cFM.top, cFM.left, -layouter.offsetForFamilyNodes - graph.GetNodeLayout(female).Height, cFM.right);

						layouter.groupInsets.SetObject(male, family);

						return;
					}
				}

				NodeList individuals = new NodeList();
				NodeList ordered = new NodeList();
				NodeList families = new NodeList();

				INodeCursor itNMem1 = graph.GetNodeCursor();
				while (itNMem1.IsValid)
				{
					Vertex node1 = itNMem1.Node;
					if (!FamilyTreeLayouter.FamilyMarker.Equals(graph.GetDataProvider(FamilyTreeLayouter.FamilyTypeDataKey).GetValue(node1)))
					{
						individuals.Add(node1);
					}
					else
					{
						families.Add(node1);
					}
					itNMem1.Advance();
				}

				// The master is the first individual with the most successors; a later node must
				// have strictly more to replace it.
				Vertex masterNode = null;
				int masterNodeSize = 0;
				for (int i = 0; i < individuals.Count; i++)
				{
					Vertex node2 = (Vertex)individuals.GetAt(i);
					if (node2.EnumerateOutTargetNodes().Size > masterNodeSize)
					{
						masterNodeSize = node2.EnumerateOutTargetNodes().Size;
						masterNode = node2;
					}
				}

				individuals.Remove(masterNode);
				ordered.Add(masterNode);
				OrderFamily(individuals, families, ordered, masterNode);

				NodeList familyNodes = new NodeList();
				NodeList individualNodes = new NodeList();
				ObjectList vector = new ObjectList();
				int position = 0;
				double maxHeight = 0.0;
				double minHeight = double.MaxValue;

				// Walks the sequence left to right with a running integer x. An individual is
				// placed at x and advances it by its width. A family node is shifted right by
				// max((spacing - width)/2, width/4) and advances x by max(1.5 × width, spacing).
				// With spacing 30 and a family node of width 10, it sits 10 units in and takes 30
				// units.
				for (int i = 0; i < ordered.Count; i++)
				{
					Vertex node3 = (Vertex)ordered.GetAt(i);
					IRectangle box = graph.GetNodeLayout(node3);

					if (FamilyTreeLayouter.FamilyMarker.Equals(graph.GetDataProvider(FamilyTreeLayouter.FamilyTypeDataKey).GetValue(node3)))
					{
						familyNodes.Add(node3);
						vector.Add(i);

						box.SetLocation(position + Math.Max((layouter.spacingBetweenFamilyMembers - box.Width) / 2, box.Width / 4), -box.Height / 2);
						position = (int)((double)position + Math.Max(box.Width * 1.5, layouter.spacingBetweenFamilyMembers));
					}
					else
					{
						individualNodes.Add(node3);
						minHeight = Math.Min(box.Height, minHeight);
						maxHeight = Math.Max(box.Height, maxHeight);
						box.SetLocation(position, -box.Height / 2);
						position = (int)((double)position + box.Width);
					}
				}

				// Alignment 1 puts every individual's bottom at minHeight/2 and alignment -1 puts
				// its top at -minHeight/2; alignment 0 keeps them centered on y = 0.
				if (layouter.alignment != 0)
				{
					for (int i = 0; i < individualNodes.Count; i++)
					{
						IRectangle box = graph.GetNodeLayout((Vertex)individualNodes.GetAt(i));
						if (layouter.alignment == 1)
						{
							box.SetLocation(box.X, -(box.Height - minHeight / 2));
						}
						else
						{
							box.SetLocation(box.X, -minHeight / 2);
						}
					}
				}

				// keptBelow marks, for each slot in ordered, a family node that goes into a lane
				// below. previousSlot starts at -2 so the first family node never counts as
				// adjacent.
				int[] keptBelow = new int[ordered.Count];
				int previousSlot = -2;

				for (int i = 0; i < familyNodes.Count; i++)
				{
					Vertex node4 = (Vertex)familyNodes.GetAt(i);
					bool keepBelow = false;
					int slot = UtilityHelpers.ConvertToInt32((int)vector.GetAt(i));

					// A family node in the slot right after a family node that stayed in the row
					// goes below. Otherwise it goes below when any parent is more than two slots
					// away; for example, a parent at slot 1 and the family node at slot 4 are 3
					// apart.
					if (!layouter.familyNodesAlwaysBelow)
					{
						if ((previousSlot != slot - 1) || (keptBelow[previousSlot] != 0))
						{
							INodeCursor itNMem2 = node4.EnumerateInSourceNodes();
							while (itNMem2.IsValid)
							{
								Vertex node5 = itNMem2.Node;
								int distance = ordered.IndexOf(node5) - slot;
								if (Math.Abs(distance) > 2)
								{
									keepBelow = true;
									break;
								}
								itNMem2.Advance();
							}
						}
						else
						{
							keepBelow = true;
						}
					}
					else
					{
						keepBelow = true;
					}

					// if the family node is not placed beside any parent get rid of it
					if (!keepBelow)
					{
						// Edges of a family node left in the row lose their bends and end at their
						// target's center. They start at its center, or at its absolute center x
						// with y = 0 when alignment is not 0.
						Point2 centerPortIncrement = new Point2(0.0, 0.0);

						IEdgeCursor claEldMem1 = node4.EnumerateOutEdgeList();

						while (claEldMem1.IsValid)
						{
							Edge element = claEldMem1.Edge;
							IPathLayout path = graph.GetEdgeLayout(element);
							path.ClearPoints();

							if (layouter.alignment == 0)
							{
								path.SourcePoint = centerPortIncrement;
							}
							else
							{
								IRectangle maleParentNode = graph.GetNodeLayout(element.Source);
								graph.SetSourcePointAbs(element, new Point2(maleParentNode.X + maleParentNode.Width / 2, 0.0));
							}

							path.TargetPoint = centerPortIncrement;
							claEldMem1.Advance();
						}

						// Removing from familyNodes and vector together keeps both lists
						// index-aligned; i-- revisits the entry that shifted down.
						familyNodes.Remove(i);
						vector.Remove(i);
						i--;
					}
					else
					{
						// store position in predecessor place...
						keptBelow[slot] = 1;
					}
					previousSlot = slot;
				}

				// partnerLineY is the lowest bottom among the individuals: maxHeight/2 when
				// centered, minHeight/2 when bottoms align, and maxHeight - minHeight/2 when tops
				// align at -minHeight/2.
				double partnerLineY = maxHeight / 2;
				if (layouter.alignment == 1)
				{
					partnerLineY = minHeight / 2;
				}
				else if (layouter.alignment == -1)
				{
					partnerLineY = maxHeight - minHeight / 2;
				}

				double lowestY = partnerLineY;

				for (int i = 0; i < familyNodes.Count; i++)
				{
					Vertex node7 = (Vertex)familyNodes.GetAt(i);
					int slot = UtilityHelpers.ConvertToInt32((int)vector.GetAt(i));

					// level is the largest count of kept-below family nodes between this one and
					// any parent, both ends included; it is at least 1 because the node's own slot
					// is marked. The lane y is partnerLineY + offset + (height + offset) × (level
					// - 1). With offset 10 and height 20, level 1 sits at partnerLineY + 10 and
					// level 2 at partnerLineY + 40.
					int level = 0;
					INodeCursor iteNMem3 = node7.EnumerateInSourceNodes();
					while (iteNMem3.IsValid)
					{
						int parentSlot = ordered.IndexOf(iteNMem3.Node);
						int lowSlot = Math.Min(slot, parentSlot);
						int highSlot = Math.Max(slot, parentSlot);
						int keptBetween = 0;
						for (int k = lowSlot; k <= highSlot; k++)
						{
							keptBetween += keptBelow[k];
						}
						level = Math.Max(keptBetween, level);

						iteNMem3.Advance();
					}

					IRectangle familyBox = graph.GetNodeLayout(node7);
					double familyY = partnerLineY + layouter.offsetForFamilyNodes + (double)((familyBox.Height + layouter.offsetForFamilyNodes) * (level - 1));
					familyBox.SetLocation(familyBox.X, familyY);
					lowestY = Math.Max(lowestY, familyY + familyBox.Height);
				}

				// Each individual routes its edges to kept-below family nodes from ports spread
				// across its width at multiples of width/(count + 1). Each edge drops vertically
				// to the family node's center height and then runs into its center.
				for (int i = 0; i < individualNodes.Count; i++)
				{
					Vertex node8 = (Vertex)individualNodes.GetAt(i);
					int slot = ordered.IndexOf(node8);
					int routedCount = 0;
					EdgeList2 routedEdges = new EdgeList2();

					IEdgeCursor l = node8.EnumerateInEdgeList();
					while (l.IsValid)
					{
						Edge edge = l.Edge;
						int targetSlot = ordered.IndexOf(edge.Target);

						if (keptBelow[targetSlot] > 0)
						{
							routedEdges.Add(edge);
							routedCount++;
						}
						l.Advance();
					}

					if (routedCount > 0)
					{
						var rectangle1 = graph.GetNodeLayout(node8);
						double step = rectangle1.Width / (routedCount + 1);
						int[] sortKeys = new int[routedEdges.Count];
						var portOffsets = new double[routedEdges.Count];

						// Ranks the ports. Targets to the right have twice the length of ordered
						// subtracted from their slot difference, so they rank after all left
						// targets, and a larger key takes a smaller offset. With 10 slots and
						// targets at -1, -3, +1 and +3, the keys are -1, -3, -19 and -17, giving
						// 1, 2, 4 and 3 steps.
						for (int j = 0; j < routedEdges.Count; j++)
						{
							sortKeys[j] = ordered.IndexOf(((Edge)routedEdges.GetAt(j)).Target) - slot;
							if (sortKeys[j] > 0)
							{
								sortKeys[j] -= ordered.Count * 2;
							}

							portOffsets[j] = step;

							for (int k = 0; k < j; k++)
							{
								if (sortKeys[j] > sortKeys[k]) portOffsets[k] += step;
								else portOffsets[j] += step;
							}
						}

						for (int j = 0; j < routedEdges.Count; j++)
						{
							var edge2 = (Edge)routedEdges.GetAt(j);
							IPathLayout path = graph.GetEdgeLayout(edge2);
							path.ClearPoints();
							path.TargetPoint = new Point2(0, 0);

							double portOffset = portOffsets[j];

							IRectangle rectangle3 = graph.GetNodeLayout(edge2.Target);
							double targetY = rectangle3.Y + rectangle3.Height / 2;
							IRectangle rectangle4 = graph.GetNodeLayout(node8);

							// The source point is relative to the individual's center and the bend
							// is absolute, so both land on the same x.
							path.SourcePoint = new Point2(portOffset - rectangle4.Width / 2, 0);
							path.AddPoint(rectangle4.X + portOffset, targetY);
						}
					}
				}

				// Sizes the group insets to the depth of the lanes: alignment 0 sets top to
				// lowestY - partnerLineY, alignment 1 sets bottom to partnerLineY - lowestY, and
				// -1 keeps both. Left and right are kept.
				Insets insets = (Insets)layouter.groupInsets.GetValue(individualNodes.GetAt(0));
				double topInset = insets.top;
				double bottomInset = insets.bottom;
				if (insets != null)
				{
					if (layouter.alignment == 0)
					{
						topInset = lowestY - partnerLineY;
					}
					else if (layouter.alignment == 1)
					{
						bottomInset = partnerLineY - lowestY;
					}
				}
				layouter.groupInsets.SetObject(individualNodes.GetAt(0),
					new Insets(topInset, insets.left, bottomInset, insets.right));
			}

			/// <summary>
			/// Inserts masterNode's still unplaced family nodes into orderQueue around it, in
			/// ascending CountDescendants order. It then places each family's other parent beside
			/// it and recurses from each newly placed parent. Removing nodes from parentPool and
			/// childPool keeps each one from being placed twice.
			/// </summary>
			private void OrderFamily(NodeList parentPool, NodeList childPool, NodeList orderQueue, Vertex masterNode)
			{
				NodeList children = new NodeList();
				ObjectList descendantCounts = new ObjectList();
				INodeCursor itNMem = masterNode.EnumerateOutTargetNodes();
				for (int i = 0; i < itNMem.Size; i++)
				{
					Vertex node = itNMem.Node;
					if (childPool.Remove(node))
					{
						bool inserted = false;
						NodeList path = new NodeList(masterNode);
						int descendants = CountDescendants(node, masterNode, path);
						int index = 0;
						// Inserting before the first larger count keeps the list ascending and
						// stable; counts 3, 1, 1 give the order 1, 1, 3.
						while (index < descendantCounts.Count)
						{
							if (UtilityHelpers.ConvertToInt32((int)descendantCounts.GetAt(index)) > descendants)
							{
								descendantCounts.Add(index, descendants);
								children.Add(index, node);
								inserted = true;
								break;
							}
							index++;
						}

						if (!inserted)
						{
							descendantCounts.Add(descendants);
							children.Add(node);
						}
					}
					itNMem.Advance();
				}
				descendantCounts = null;

				ITypedAccessor familyNodeIndex = masterNode.Graph.GetDataProvider(FamilyTreeLayouter.FamilyTypeDataKey);
				bool allAfterMaster = false;
				// A single family whose master is already last in the queue goes after the master.
				if ((children.Count == 1) && (orderQueue.IndexOf(masterNode) == (orderQueue.Count - 1)))
				{
					allAfterMaster = true;
				}

				// Modes 2 and 4 append each family at the end when the mode-4 test matches whether
				// the master is MALE, and insert it at the front otherwise. Other nonzero modes do
				// this, compared against mode 3, only when the queue holds just the master and it
				// has one family.
				if (layouter.sortFamilyMembers == 2 || layouter.sortFamilyMembers == 4)
				{
					for (int i = 0; i < children.Count; i++)
					{
						if ((layouter.sortFamilyMembers == 4)
									== FamilyTreeLayouter.MaleMarker.Equals(familyNodeIndex.GetValue(masterNode)))
						{
							orderQueue.Add(children.GetAt(i));
						}
						else
						{
							orderQueue.Add(0, children.GetAt(i));
						}
					}
				}
				else if ((layouter.sortFamilyMembers != 0) && (orderQueue.Count == 1) && (children.Count == 1))
				{
					if ((layouter.sortFamilyMembers == 3)
						== FamilyTreeLayouter.MaleMarker.Equals(familyNodeIndex.GetValue(masterNode)))
					{
						orderQueue.Add(children.GetAt(0));
					}
					else
					{
						orderQueue.Add(0, children.GetAt(0));
					}
				}
				else
				{
					// Otherwise families alternate: even positions go just left of the master and
					// odd ones just right, so the smallest sit nearest it. With the master at 0
					// and families c0 to c3, the queue becomes c2, c0, master, c1, c3.
					int frontIndex = orderQueue.IndexOf(masterNode);
					int backIndex = orderQueue.IndexOf(masterNode) + 1;

					for (int i = 0; i < children.Count; i++)
					{
						if (i % 2 == 0 && !allAfterMaster)
						{
							orderQueue.Add(frontIndex, children.GetAt(i));
						}
						else
						{
							orderQueue.Add(backIndex, children.GetAt(i));
						}
						backIndex++;
					}
				}

				NodeList partners = new NodeList();

				// node4 ends as the family's first parent other than the master, or as the last
				// parent seen if there is no other.
				for (int i = 0; i < children.Count; i++)
				{
					bool hasOtherPartner = false;
					Vertex node3 = (Vertex)children.GetAt(i);
					Vertex node4 = null;
					INodeCursor lIT2 = node3.EnumerateInSourceNodes();
					while (lIT2.IsValid)
					{
						node4 = lIT2.Node;
						if (node4 != masterNode)
						{
							hasOtherPartner = true;
							break;
						}
						lIT2.Advance();
					}

					// A partner not yet placed goes on the side of the family away from the master
					// and is queued for recursion.
					if (parentPool.Remove(node4))
					{
						partners.Add(node4);
						int childIndex = orderQueue.IndexOf(node3);
						if (orderQueue.IndexOf(masterNode) > childIndex)
						{
							orderQueue.Add(orderQueue.IndexOf(node3), node4);
						}
						else
						{
							orderQueue.Add(orderQueue.IndexOf(node3) + 1, node4);
						}
						continue;
					}

					// A partner that is already placed pulls the family to just before its
					// rightmost parent in the queue.
					if (hasOtherPartner)
					{
						int rightmost = 0;
						orderQueue.Remove(node3);

						INodeCursor iteNMem1 = node3.EnumerateInSourceNodes();
						while (iteNMem1.IsValid)
						{
							rightmost = Math.Max(orderQueue.IndexOf(iteNMem1.Node), rightmost);

							iteNMem1.Advance();
						}
						orderQueue.Add(rightmost, node3);
					}
				}
				children = null;

				for (int i = 0; i < partners.Count; i++)
				{
					OrderFamily(parentPool, childPool, orderQueue, (Vertex)partners.GetAt(i));
				}
			}


			/// <summary>
			/// Counts node0 plus every family node reachable through node0's parents other than
			/// parent, then through those parents' other families, recursively. visitedNodes holds
			/// the parents already expanded and starts with the master, so the master is never
			/// entered. A family whose other parent has two further families, each without more
			/// partners, counts 3.
			/// </summary>
			private int CountDescendants(Vertex node0, Vertex parent, NodeList visitedNodes)
			{
				int num = 1;
				INodeCursor itNMem = node0.EnumerateInSourceNodes();

				while (itNMem.IsValid)
				{
					Vertex node = itNMem.Node;
					if ((node != parent) && (visitedNodes.IndexOf(node) == -1))
					{
						visitedNodes.Add(node);
						INodeCursor itNMem1 = node.EnumerateOutTargetNodes();
						while (itNMem1.IsValid)
						{
							Vertex node2 = itNMem1.Node;
							if (node2 != node0)
							{
								num += CountDescendants(node2, node, visitedNodes);
							}
							itNMem1.Advance();
						}
					}
					itNMem.Advance();
				}
				return num;
			}


			internal FamilyNodePlacer(FamilyTreeLayouter layouter)
			{
				this.layouter = layouter;
			}


			/// <summary>
			/// The owning layouter, read for spacing, offset, alignment, sorting and the shared
			/// group insets map.
			/// </summary>
			private readonly FamilyTreeLayouter layouter;
		}
	}
}
