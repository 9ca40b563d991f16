/*
 * Assigns layers to graph nodes for a hierarchic layout while honouring per-node layer constraints
 * read from a memento, partition-grid rows and optional edge weights. Layer2 drives the work. It
 * builds a separate constraint graph in which each existing layer and each constrained node is a
 * group node, and BuildConstraintGraph adds the top, bottom and row-separator nodes.
 * AssignComponentLayers, CreateHelperNodes and ComputeLayers then turn that graph into integer
 * layers, and Layer2 finally inserts empty layers and places the new nodes. The representatives
 * and groupMembers maps link graph nodes to group nodes and back, and most state lives in fields
 * filled during one Layer2 call, so the private steps only work in the order Layer2 calls them.
 * Without constraints or weights, the work goes to the core layerer or to an IncrementalLayerer
 * instead.
 */
using System;
using System.Collections;
using GraphLayout;
using Collections;
using GraphAlgorithms;
using App.Maps;
using Hierarchic.Layering;
using Algorithms;
using ICursor = GraphAlgorithms.ICursor;

namespace App.Grid.Layout
{
	// Assigns layers to nodes by using constraint annotations provided by the graph.
	internal class ConstraintLayerer : IRouter
	{
		/// <summary>
		/// Orders ConstraintCandidate objects so the highest priority comes first; equal priorities
		/// compare as 0, so their relative order is left to the sort.
		/// </summary>
		internal sealed class PriorityDescendingComparer : IComparer
		{
			int IComparer.Compare(object x, object y)
			{
				ConstraintLayerer.ConstraintCandidate first = (ConstraintLayerer.ConstraintCandidate)x;
				ConstraintLayerer.ConstraintCandidate second = (ConstraintLayerer.ConstraintCandidate)y;
				if (first.GetPriority() > second.GetPriority())
				{
					return -1;
				}
				if (first.GetPriority() < second.GetPriority())
				{
					return 1;
				}
				return 0;
			}
		}

		/// <summary>
		/// Orders objects by the int the accessor returns for them, largest first; MakeAcyclic uses
		/// it so heavier removed edges are re-inserted before lighter ones.
		/// </summary>
		internal sealed class LayerDescendingComparer : IComparer
		{
			private ITypedAccessor accessor;

			internal LayerDescendingComparer(ITypedAccessor accessor)
			{
				this.accessor = accessor;
			}

			int IComparer.Compare(object x, object y)
			{
				int first = this.accessor.GetIntValue(x);
				int second = this.accessor.GetIntValue(y);
				if (first > second)
				{
					return -1;
				}
				if (first < second)
				{
					return 1;
				}
				return 0;
			}
		}

		/// <summary>
		/// Pairs a graph node with one of its EntryWithPriority constraints, so
		/// BuildConstraintGraph can handle relative and same-layer constraints after every node has
		/// a group.
		/// </summary>
		internal class ConstraintCandidate
		{
			internal Vertex node;

			internal EntryWithPriority constraint;

			private readonly ConstraintLayerer owner;

			internal ConstraintCandidate(ConstraintLayerer owner, Vertex node, EntryWithPriority constraint)
			{
				this.owner = owner;
				this.node = node;
				this.constraint = constraint;
			}

			internal virtual sbyte GetKind()
			{
				return this.constraint.GetKind();
			}

			internal virtual int GetPriority()
			{
				return this.constraint.Priority;
			}
		}

		private const int LayerSpacing = 2;

		/// <summary>
		/// Constraint-graph node above the first row; BuildConstraintGraph creates it,
		/// AssignComponentLayers gives it layer -1, and a same-layer merge can replace it with the
		/// group it was merged into.
		/// </summary>
		private Vertex topNode;

		private Vertex bottomNode;

		/// <summary>
		/// Nodes made by AddHelperNode, one per graph edge turned into a constraint;
		/// ResolveSameLayerEdges reads their neighbours and removes them.
		/// </summary>
		private NodeList helperNodes;

		/// <summary>
		/// Graph nodes marked true here are not counted as new nodes and are given no layer by
		/// ComputeLayers.
		/// </summary>
		private IMutableStore constrainedNodes;

		public static readonly string EdgeWeightsDataKey;

		/// <summary>
		/// Length-0 edges tying groups to topNode or bottomNode; AlignComponentsToRows removes them
		/// before finding components, and ResolveSameLayerEdges never reuses them as ordering
		/// edges.
		/// </summary>
		private ObjectList boundaryEdges;

		/// <summary>
		/// Entries r and r + 1 bound grid row r; entry 0 is topNode and the last entry is
		/// bottomNode.
		/// </summary>
		private Vertex[] rowNodes;

		private readonly IRouter coreLayerer;

		private ITypedAccessor constraintMemento;

		/// <summary>
		/// Maps a node id, or the node itself when it has no id, to its graph node so constraint
		/// payloads can be resolved.
		/// </summary>
		private HashMap nodeById;

		private bool noConstraints;

		private LayoutGraph constraintGraph;

		private IMutablePropertyStore edgeWeights;

		private IMutablePropertyStore edgeMinLengths;

		private IMutableStore groupMembers;

		/// <summary>
		/// Provisional layer of each constraint-graph node from the FeedbackEdgeReverser run;
		/// AddEdgeConstraint compares these values to orient helper nodes.
		/// </summary>
		private IMutableStore layerIndices;

		/// <summary>
		/// Maps each graph node to its group node in constraintGraph; several graph nodes share one
		/// group when they are in one existing layer, in the top or bottom group, or merged by a
		/// same-layer constraint.
		/// </summary>
		private IMutableStore representatives;

		private ITypedAccessor edgeWeightProvider;

		/// <summary>
		/// Weight of the tie edges of helper nodes. It collects the tags of relative constraints,
		/// then 10 plus the weight of every edge turned into a constraint, so it exceeds their
		/// summed weight whenever the tags are not negative.
		/// </summary>
		private int helperWeight;

		/// <summary>
		/// Graph edges touching an incremental node whose groups were in different constraint-graph
		/// components before those edges were added.
		/// </summary>
		private EdgeList2 crossComponentEdges;

		/// <summary>
		/// Graph edges touching an incremental node whose groups were already in the same
		/// component.
		/// </summary>
		private EdgeList2 sameComponentEdges;

		private IMutableStore helperEdgeMap;

		private EdgeList2 sameLayerEdges;

		private NodeList auxiliaryNodes;

		private NodeList reservedNodes;

		private bool allowSameLayerEdges;

		/// <summary>
		/// When true, HasSameLayerEdges answers false, so Layer2 never runs its second layering
		/// pass.
		/// </summary>
		public virtual bool AllowSameLayerEdges
		{
			get
			{
				return this.allowSameLayerEdges;
			}
			set
			{
				this.allowSameLayerEdges = value;
			}
		}

		/// <summary>
		/// The core layerer is used for the measurement in AssignComponentLayers and for the
		/// unconstrained path.
		/// </summary>
		public ConstraintLayerer(IRouter coreLayerer)
		{
			this.constrainedNodes = null;
			this.coreLayerer = coreLayerer;
		}

		internal virtual void ConfigureData(zaldaNia.yFiles.Util.IMap options)
		{
		}

		internal virtual IMutableStore GetConstrainedNodes()
		{
			return this.constrainedNodes;
		}

		internal virtual void SetConstrainedNodes(IMutableStore nodes)
		{
			this.constrainedNodes = nodes;
		}

		public virtual void Layer2(LayoutGraph graph, ILayerCollection layers, INodeLookup lookup)
		{
			// With no existing layers, every node not in constrainedNodes is new; otherwise only
			// nodes flagged by the incremental-nodes provider are new, and the call does nothing
			// when that provider is missing.
			bool fromScratch = layers.GetLayerCount() == 0;
			ITypedAccessor incrementalNodes;
			ObjectList newNodes = new ObjectList(64);

			if (fromScratch)
			{
				incrementalNodes = MapFactory.CreateDefaultNodeMap();
				INodeCursor nodeCursor = graph.GetNodeCursor();
				while (nodeCursor.IsValid)
				{
					Vertex node = nodeCursor.Node;
					if (this.constrainedNodes != null && this.constrainedNodes.GetBoolValue(node))
					{
						((IMutableStore)incrementalNodes).SetBool(node, false);
					}
					else
					{
						newNodes.Add(node);
						((IMutableStore)incrementalNodes).SetBool(node, true);
					}
					nodeCursor.Advance();
				}
			}
			else
			{
				incrementalNodes = graph.GetDataProvider(HierarchicLayouter.IncrementalNodesDpKey);
				if (incrementalNodes == null)
				{
					return;
				}
				INodeCursor incrementalCursor = graph.GetNodeCursor();
				while (incrementalCursor.IsValid)
				{
					Vertex node = incrementalCursor.Node;
					if (incrementalNodes.GetBoolValue(node))
					{
						newNodes.Add(node);
					}
					incrementalCursor.Advance();
				}
			}
			// The memento provider yields, for the whole graph, an accessor from a node key to
			// that node's list of constraints.
			ITypedAccessor mementoProvider = graph.GetDataProvider(LayerConstraintKeys.MementoKey);
			if (mementoProvider != null)
			{
				this.constraintMemento = (ITypedAccessor)mementoProvider.GetValue(graph);
			}
			else
			{
				this.constraintMemento = null;
			}
			// HasConstraints reads constraintMemento, so it must be assigned first.
			this.noConstraints = !this.HasConstraints(graph);

			this.constraintGraph = new GraphBuilder();
			this.edgeWeightProvider = graph.GetDataProvider(ConstraintLayerer.EdgeWeightsDataKey);

			this.representatives = MapFactory.CreateDefaultNodeMap();
			this.groupMembers = this.constraintGraph.CreateNodeMap();
			this.helperWeight = 0;
			this.edgeWeights = this.constraintGraph.CreateEdgeMap();
			this.edgeMinLengths = this.constraintGraph.CreateEdgeMap();
			// Each existing layer becomes one group node holding that layer's list. Consecutive
			// groups are linked with minimum length 2 and a weight equal to the summed in-degree
			// of the members visited in the later layer; members with in-degrees 2 and 3 give
			// weight 5.
			Vertex[] layerNodes = new Vertex[layers.GetLayerCount()];
			int layerIndex = 0;
			while (layerIndex < layerNodes.Length)
			{
				Vertex layerNode = this.constraintGraph.CreateNode();
				layerNodes[layerIndex] = layerNode;
				int inDegreeSum = 0;
				for (ChainLink cell = layers.GetLayer(layerIndex).List.FirstCell; cell != null; cell = cell.GetPrevious())
				{
					Vertex member = (Vertex)cell.Info;
					inDegreeSum += member.InDegree;
					this.representatives.SetObject(member, layerNode);
				}
				this.groupMembers.SetObject(layerNode, layers.GetLayer(layerIndex).List);
				if (layerIndex > 0)
				{
					Vertex previous = layerNodes[layerIndex - 1];
					Edge layerEdge = this.constraintGraph.CreateEdge(previous, layerNode);
					this.edgeMinLengths.SetInt(layerEdge, 2);
					this.edgeWeights.SetInt(layerEdge, inDegreeSum);
				}
				layerIndex++;
			}
			// Nodes without an id are keyed by themselves, the same key HasConstraints and
			// BuildConstraintGraph use for the memento.
			ITypedAccessor nodeIds = graph.GetDataProvider(LayouterKeys.NodeIdKey);
			this.nodeById = new HashMap();
			if (nodeIds != null)
			{
				INodeCursor idCursor = graph.GetNodeCursor();
				while (idCursor.IsValid)
				{
					Vertex node = idCursor.Node;
					object key = (nodeIds.GetValue(node) != null) ? nodeIds.GetValue(node) : node;
					this.nodeById.Put(key, node);
					idCursor.Advance();
				}
			}
			else
			{
				INodeCursor idCursor = graph.GetNodeCursor();
				while (idCursor.IsValid)
				{
					Vertex node = idCursor.Node;
					this.nodeById.Put(node, node);
					idCursor.Advance();
				}
			}
			this.sameLayerEdges = new EdgeList2();
			this.auxiliaryNodes = new NodeList();
			this.reservedNodes = new NodeList();
			// BuildConstraintGraph runs whenever constraints or edge weights exist. It also gives
			// every graph node a representative, which AssignComponentLayers needs.
			if (!this.noConstraints || this.edgeWeightProvider != null)
			{
				this.BuildConstraintGraph(graph);
			}
			// Constrained nodes are handed to a GraphMutator here, and its ProcessPending is
			// called before either path below returns.
			GraphMutator mutator = new GraphMutator(graph);
			if (this.constrainedNodes != null)
			{
				INodeCursor constrainedCursor = graph.GetNodeCursor();
				while (constrainedCursor.IsValid)
				{
					Vertex node = constrainedCursor.Node;
					if (this.constrainedNodes.GetBoolValue(node))
					{
						mutator.AddVertex(node);
					}
					constrainedCursor.Advance();
				}
			}
			// With neither constraints nor weights, new nodes in an existing layering go to
			// IncrementalLayerer; otherwise the core layerer layers each connected component.
			if (this.noConstraints && this.edgeWeightProvider == null)
			{
				graph.RegisterNodeMap(this.representatives);
				if (!newNodes.Empty && !fromScratch)
				{
					IncrementalLayerer incrementalLayerer = new IncrementalLayerer();
					incrementalLayerer.Layer2(graph, layers, lookup);
				}
				else
				{
					this.LayerComponents(graph, layers, lookup);
				}
				mutator.ProcessPending();
				return;
			}
			// The order matters: AssignComponentLayers fills layerIndices and the two edge lists
			// that CreateHelperNodes reads, and CreateHelperNodes makes the helpers that
			// ResolveSameLayerEdges removes.
			this.AssignComponentLayers(graph, incrementalNodes);
			this.helperEdgeMap = MapFactory.CreateDefaultNodeMap();
			this.CreateHelperNodes(graph);
			IMutableStore layering = MapFactory.CreateDefaultNodeMap();
			this.ComputeLayers(graph, layering, this.constrainedNodes);
			// When same-layer edges are disallowed and one appears, helpers are replaced by direct
			// ordering edges and the layers are computed again.
			if (this.HasSameLayerEdges(graph, layering, this.constrainedNodes))
			{
				this.ResolveSameLayerEdges(layering, this.sameLayerEdges);
				this.ComputeLayers(graph, layering, this.constrainedNodes);
			}
			this.AlignComponentsToRows(graph, layering);
			// Opens empty layers so each existing layer ends at the layer its first member
			// received. With two existing layers whose first members got layers 0 and 2, one empty
			// layer is inserted at index 1 and the old second layer moves to index 2.
			int insertAt = 0;
			int groupIndex = 0;
			while (groupIndex < layerNodes.Length)
			{
				Vertex first = ((NodeList)this.groupMembers.GetValue(layerNodes[groupIndex])).GetFirstNode();
				int targetLayer = layering.GetIntValue(first);
				while (targetLayer > insertAt)
				{
					layers.Insert(Level.Append, insertAt);
					insertAt++;
				}
				groupIndex++;
				insertAt++;
			}

			// New nodes go into their computed layer, and empty layers are appended while that
			// index is past the end.
			IObjectIterator iterator = newNodes.GetIterator();
			while (iterator.HasNext)
			{
				Vertex node = (Vertex)iterator.Next();
				int nodeLayer = layering.GetIntValue(node);
				while (nodeLayer >= layers.GetLayerCount())
				{
					layers.Insert(Level.Append, layers.GetLayerCount());
				}
				layers.GetLayer(nodeLayer).Add(node);
			}
			mutator.ProcessPending();

			graph.RegisterNodeMap(this.representatives);
			// Emptied so the map keeps no graph nodes between calls.
			this.nodeById.Clear();
		}

		/// <summary>
		/// Pulls parts of the constraint graph that lie inside one grid row up to that row's first
		/// layer. With boundary edges and interior row separators removed, each remaining connected
		/// component is a set of groups tied only among themselves. A component whose nodes all
		/// fall in one row is shifted up by its distance from that row's start.
		/// </summary>
		private void AlignComponentsToRows(LayoutGraph graph, IMutableStore layering)
		{
			// Needs the row structure from BuildConstraintGraph; with no row nodes, or fewer than
			// two, nothing is changed.
			if (this.boundaryEdges == null || this.rowNodes == null || this.rowNodes.Length < 2)
			{
				return;
			}

			ITypedAccessor cellProvider = graph.GetDataProvider(PartitionGrid.partitionCellKey);
			IObjectIterator iterator = this.boundaryEdges.GetIterator();
			while (iterator.HasNext)
			{
				Edge edge = (Edge)iterator.Next();
				if (this.constraintGraph.Contains(edge))
				{
					this.constraintGraph.RemoveEdge(edge);
				}
			}
			for (int i = 1; i < this.rowNodes.Length - 1; i++)
			{
				this.constraintGraph.RemoveNode(this.rowNodes[i]);
			}

			NodeList[] components = ComponentAlgorithms.ConnectedComponents(this.constraintGraph);
			NodeList[] componentMembers = new NodeList[components.Length];
			for (int j = 0; j < components.Length; j++)
			{
				componentMembers[j] = new NodeList();
				INodeCursor groupCursor = components[j].GetNodeCursor();
				while (groupCursor.IsValid)
				{
					NodeList members = (NodeList)this.groupMembers.GetValue(groupCursor.Node);
					if (members != null)
					{
						componentMembers[j].AddAll(members);
					}
					groupCursor.Advance();
				}
			}

			// rowStart[r] becomes the smallest layer of any node in row r, or int.MaxValue for a
			// row with no nodes; row 0 is forced to start at layer 0.
			int[] rowStart = new int[this.rowNodes.Length - 1];
			for (int k = 0; k < rowStart.Length; k++)
			{
				rowStart[k] = int.MaxValue;
			}
			int maxLayer = 0;
			INodeCursor nodeCursor = graph.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				Vertex node = nodeCursor.Node;
				int nodeLayer = layering.GetIntValue(node);
				maxLayer = Math.Max(maxLayer, nodeLayer);
				CellSpan span = (cellProvider == null) ? null : ((CellSpan)cellProvider.GetValue(node));
				if (span != null && span.GetRow() != null && span.GetRow().Index >= 0)
				{
					rowStart[span.GetRow().Index] = Math.Min(rowStart[span.GetRow().Index], nodeLayer);
				}
				nodeCursor.Advance();
			}
			rowStart[0] = 0;

			// Maps each layer to the row whose start it follows. For rowStart {0, 3, MaxValue, 5},
			// layers 0 to 2 map to row 0, layers 3 and 4 to row 1, and layer 5 onward to row 3;
			// the empty row 2 is skipped.
			int[] rowOfLayer = new int[maxLayer + 1];
			int lastLayer = -1;
			int currentRow = 0;
			for (int row = 0; row < rowStart.Length; row++)
			{
				int start = rowStart[row];
				if (start != int.MaxValue)
				{
					for (int m = lastLayer + 1; m < start; m++)
					{
						rowOfLayer[m] = currentRow;
					}
					currentRow = row;
					lastLayer = start - 1;
				}
			}
			for (int n = lastLayer + 1; n < rowOfLayer.Length; n++)
			{
				rowOfLayer[n] = currentRow;
			}
			for (int c = 0; c < componentMembers.Length; c++)
			{
				NodeList members = componentMembers[c];
				if (members.Count != 0)
				{
					INodeCursor memberCursor = members.GetNodeCursor();
					// minLayer starts from the first member. The loop stops at the first member in
					// another row, and that component stays where it is.
					int minLayer = layering.GetIntValue(memberCursor.Node);
					int componentRow = rowOfLayer[minLayer];
					bool sameRow = true;
					while (memberCursor.IsValid)
					{
						int memberLayer = layering.GetIntValue(memberCursor.Node);
						if (rowOfLayer[memberLayer] != componentRow)
						{
							sameRow = false;
							break;
						}
						minLayer = Math.Min(minLayer, memberLayer);
						memberCursor.Advance();
					}
					if (sameRow)
					{
						// A component on layers 7 to 9 in a row starting at layer 5 has shift 2
						// and moves to layers 5 to 7.
						int shift = minLayer - rowStart[componentRow];
						if (shift > 0)
						{
							INodeCursor shiftCursor = members.GetNodeCursor();
							while (shiftCursor.IsValid)
							{
								Vertex member = shiftCursor.Node;
								layering.SetInt(member, layering.GetIntValue(member) - shift);
								shiftCursor.Advance();
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Reports whether any graph edge with neither end excluded has both ends on one layer;
		/// while AllowSameLayerEdges is set the answer is always false.
		/// </summary>
		private bool HasSameLayerEdges(LayoutGraph graph, IMutableStore layering, IMutableStore excluded)
		{
			if (this.allowSameLayerEdges)
			{
				return false;
			}
			IEdgeCursor edgeCursor = graph.GetEdgeCursor();
			while (edgeCursor.IsValid)
			{
				Edge edge = edgeCursor.Edge;
				if ((excluded == null || (!excluded.GetBoolValue(edge.Source) && !excluded.GetBoolValue(edge.Target))) && layering.GetIntValue(edge.Source) == layering.GetIntValue(edge.Target))
				{
					return true;
				}
				edgeCursor.Advance();
			}
			return false;
		}

		/// <summary>
		/// Replaces each helper node with a direct constraint edge based on the current layering.
		/// Helpers whose groups are on different layers get an edge from the upper group to the
		/// lower one, with minimum length twice the gap, so layers 1 and 4 give length 6; an
		/// existing non-boundary edge is reused and only strengthened. Helpers whose groups share a
		/// layer are handled afterwards and get length 2 in the order of a topological sort.
		/// </summary>
		private void ResolveSameLayerEdges(IMutableStore layering, EdgeList2 edges)
		{
			NodeList sameLayerHelpers = new NodeList();
			HashMap firstNeighbors = new HashMap();
			HashMap secondNeighbors = new HashMap();
			// Both neighbours are recorded before the helpers are removed, because removing a
			// helper deletes its edges.
			INodeCursor helperCursor = this.helperNodes.GetNodeCursor();
			while (helperCursor.IsValid)
			{
				Vertex helper = helperCursor.Node;
				INodeCursor neighbors = helper.EnumerateNeighborNodes();
				Vertex first = neighbors.Node;
				neighbors.Advance();
				Vertex second = neighbors.Node;
				firstNeighbors.Put(helper, first);
				secondNeighbors.Put(helper, second);
				helperCursor.Advance();
			}
			INodeCursor removeCursor = this.helperNodes.GetNodeCursor();
			while (removeCursor.IsValid)
			{
				Vertex helper = removeCursor.Node;
				this.constraintGraph.RemoveNode(helper);
				removeCursor.Advance();
			}
			HashSet boundary = new HashSet((IObjectCollection)this.boundaryEdges);
			INodeCursor constraintCursor = this.helperNodes.GetNodeCursor();
			while (constraintCursor.IsValid)
			{
				Vertex helper = constraintCursor.Node;
				Vertex source = (Vertex)firstNeighbors.Get(helper);
				Vertex target = (Vertex)secondNeighbors.Get(helper);
				// A group's layer is read from its first member.
				int sourceLayer = layering.GetIntValue(((NodeList)this.groupMembers.GetValue(source)).GetFirstNode());
				int targetLayer = layering.GetIntValue(((NodeList)this.groupMembers.GetValue(target)).GetFirstNode());
				if (source != target)
				{
					if (sourceLayer == targetLayer)
					{
						sameLayerHelpers.Add(helper);
					}
					else
					{
						if (sourceLayer < targetLayer)
						{
							Edge edge = source.FindOutEdgeTo(target);
							if (edge != null && !boundary.Contains(edge))
							{
								this.edgeMinLengths.SetInt(edge, Math.Max(this.edgeMinLengths.GetIntValue(edge), 2 * (targetLayer - sourceLayer)));
								this.edgeWeights.SetInt(edge, Math.Max(this.edgeWeights.GetIntValue(edge), 1));
							}
							else
							{
								edge = this.constraintGraph.CreateEdge(source, target);
								this.edgeMinLengths.SetInt(edge, 2 * (targetLayer - sourceLayer));
								this.edgeWeights.SetInt(edge, 1);
							}
						}
						else
						{
							Edge edge = source.FindInEdgeFrom(target);
							if (edge != null && !boundary.Contains(edge))
							{
								this.edgeMinLengths.SetInt(edge, Math.Max(this.edgeMinLengths.GetIntValue(edge), 2 * (sourceLayer - targetLayer)));
								this.edgeWeights.SetInt(edge, Math.Max(this.edgeWeights.GetIntValue(edge), 1));
							}
							else
							{
								edge = this.constraintGraph.CreateEdge(target, source);
								this.edgeMinLengths.SetInt(edge, 2 * (sourceLayer - targetLayer));
								this.edgeWeights.SetInt(edge, 1);
							}
						}
					}
				}
				constraintCursor.Advance();
			}
			// The sort runs after all different-layer edges are in place, so the order chosen for
			// same-layer pairs follows them.
			IMutableStore order = this.constraintGraph.CreateNodeMap();
			GraphSorting.SetValuesByPosition(GraphSorting.TopologicalSort(this.constraintGraph), order);
			INodeCursor sameLayerCursor = sameLayerHelpers.GetNodeCursor();
			while (sameLayerCursor.IsValid)
			{
				Vertex helper = sameLayerCursor.Node;
				Vertex source = (Vertex)firstNeighbors.Get(helper);
				int sourceOrder = order.GetIntValue(source);
				Vertex target = (Vertex)secondNeighbors.Get(helper);
				int targetOrder = order.GetIntValue(target);
				if (sourceOrder <= targetOrder)
				{
					Edge edge = source.FindOutEdgeTo(target);
					if (edge != null && !boundary.Contains(edge))
					{
						this.edgeMinLengths.SetInt(edge, Math.Max(this.edgeMinLengths.GetIntValue(edge), 2));
					}
					else
					{
						edge = this.constraintGraph.CreateEdge(source, target);
						this.edgeMinLengths.SetInt(edge, 2);
						this.edgeWeights.SetInt(edge, 1);
					}
				}
				else
				{
					Edge edge = source.FindInEdgeFrom(target);
					if (edge != null && !boundary.Contains(edge))
					{
						this.edgeMinLengths.SetInt(edge, Math.Max(this.edgeMinLengths.GetIntValue(edge), 2));
					}
					else
					{
						edge = this.constraintGraph.CreateEdge(target, source);
						this.edgeMinLengths.SetInt(edge, 2);
						this.edgeWeights.SetInt(edge, 1);
					}
				}
				sameLayerCursor.Advance();
			}
			this.constraintGraph.RegisterNodeMap(order);
		}

		/// <summary>
		/// Returns at once when GraphPredicates.IsConnected already holds. Otherwise it asks
		/// EdgeAlgorithms.BuildSearchTree for an edge list again and again. A one-edge list is
		/// removed outright; for a longer one, its smallest remaining weight is subtracted from
		/// each edge and edges reaching zero are removed, so weights 3, 1 and 2 become 2, 0 and 1
		/// and only the middle edge goes. Missing weights count as 1.
		/// </summary>
		internal static void MakeAcyclic(Graph2 graph, ITypedAccessor edgeWeights)
		{
			if (GraphPredicates.IsConnected(graph))
			{
				return;
			}
			if (edgeWeights == null)
			{
				edgeWeights = ProviderFactory.Constant(1);
			}
			IMutablePropertyStore remaining = MapFactory.CreateDefaultWritableNodeMap();
			IEdgeCursor weightCursor = graph.GetEdgeCursor();
			while (weightCursor.IsValid)
			{
				Edge edge = weightCursor.Edge;
				remaining.SetInt(edge, edgeWeights.GetIntValue(edge));
				weightCursor.Advance();
			}
			EdgeList2 removedEdges = new EdgeList2();

			EdgeList2 cycle;
			while (!(cycle = EdgeAlgorithms.BuildSearchTree(graph, true)).Empty)
			{
				if (cycle.Count == 1)
				{
					Edge edge = cycle.FirstEdge();
					removedEdges.Add(edge);
					graph.RemoveEdge(edge);
				}
				else
				{
					int minimum = int.MaxValue;
					IEdgeCursor cycleCursor = cycle.GetCursor2();
					while (cycleCursor.IsValid)
					{
						int weight = remaining.GetIntValue(cycleCursor.Edge);
						if (weight < minimum)
						{
							minimum = weight;
						}
						cycleCursor.Advance();
					}
					cycleCursor = cycle.GetCursor2();
					while (cycleCursor.IsValid)
					{
						Edge edge = cycleCursor.Edge;
						int rest = remaining.GetIntValue(edge) - minimum;
						remaining.SetInt(edge, rest);
						if (rest == 0)
						{
							removedEdges.Add(edge);
							graph.RemoveEdge(edge);
						}
						cycleCursor.Advance();
					}
				}
			}
			// Removed edges are re-added from the heaviest original weight down, and each is
			// dropped again if the IsConnected check then fails.
			removedEdges.SortWith(new ConstraintLayerer.LayerDescendingComparer(edgeWeights));
			IEdgeCursor restoreCursor = removedEdges.GetCursor2();
			while (restoreCursor.IsValid)
			{
				Edge edge = restoreCursor.Edge;
				graph.AddEdge(edge);
				if (!GraphPredicates.IsConnected(graph))
				{
					graph.RemoveEdge(edge);
				}
				restoreCursor.Advance();
			}
		}

		private void CreateHelperNodes(LayoutGraph graph)
		{
			ITypedAccessor cellProvider = graph.GetDataProvider(PartitionGrid.partitionCellKey);
			this.helperNodes = new NodeList();
			// helperWeight keeps the tag sums from BuildConstraintGraph and grows by 10 and by
			// every edge weight before any helper is made, so all helpers share its final value.
			this.helperWeight += 10;

			IEdgeCursor edgeCursor = this.sameComponentEdges.GetCursor2();
			while (edgeCursor.IsValid)
			{
				Edge edge = edgeCursor.Edge;
				this.helperWeight += this.GetEdgeWeight(edge);
				edgeCursor.Advance();
			}
			edgeCursor = this.crossComponentEdges.GetCursor2();
			while (edgeCursor.IsValid)
			{
				Edge edge = edgeCursor.Edge;
				this.helperWeight += this.GetEdgeWeight(edge);
				edgeCursor.Advance();
			}
			// Same-component edges get their constraints before cross-component ones.
			edgeCursor = this.sameComponentEdges.GetCursor2();
			while (edgeCursor.IsValid)
			{
				Edge edge = edgeCursor.Edge;
				this.AddEdgeConstraint(edge, cellProvider);
				edgeCursor.Advance();
			}
			edgeCursor = this.crossComponentEdges.GetCursor2();
			while (edgeCursor.IsValid)
			{
				Edge edge = edgeCursor.Edge;
				this.AddEdgeConstraint(edge, cellProvider);
				edgeCursor.Advance();
			}
		}

		/// <summary>
		/// Turns one graph edge into structure between its two groups; an edge inside one group
		/// adds nothing. When both ends are in different grid rows, the result is a direct edge
		/// from the group in the lower-indexed row to the other, with minimum length 2 and the
		/// edge's weight. Otherwise a helper node is added, with the group having the smaller
		/// layerIndices value passed first and equal values marked as same-layer.
		/// </summary>
		private void AddEdgeConstraint(Edge edge, ITypedAccessor cellProvider)
		{
			Vertex source = (Vertex)this.representatives.GetValue(edge.Source);
			Vertex target = (Vertex)this.representatives.GetValue(edge.Target);
			if (source == target)
			{
				return;
			}
			CellSpan sourceSpan = (cellProvider == null) ? null : ((CellSpan)cellProvider.GetValue(edge.Source));
			CellSpan targetSpan = (cellProvider == null) ? null : ((CellSpan)cellProvider.GetValue(edge.Target));
			Edge constraintEdge;
			if (sourceSpan != null && targetSpan != null && sourceSpan.GetRow().Index != targetSpan.GetRow().Index)
			{
				if (sourceSpan.GetRow().Index > targetSpan.GetRow().Index)
				{
					constraintEdge = this.constraintGraph.CreateEdge(target, source);
				}
				else
				{
					constraintEdge = this.constraintGraph.CreateEdge(source, target);
				}
				int weight = this.GetEdgeWeight(edge);
				this.edgeWeights.SetInt(constraintEdge, weight);
				this.edgeMinLengths.SetInt(constraintEdge, 2);
				return;
			}
			int sourceLayer = this.layerIndices.GetIntValue(source);
			int targetLayer = this.layerIndices.GetIntValue(target);
			if (sourceLayer < targetLayer)
			{
				this.AddHelperNode(source, target, edge, false);
				return;
			}
			if (sourceLayer == targetLayer)
			{
				this.AddHelperNode(source, target, edge, true);
				return;
			}
			this.AddHelperNode(target, source, edge, false);
		}

		/// <summary>
		/// Provider weights are clamped at 0; without a provider every edge weighs 1.
		/// </summary>
		private int GetEdgeWeight(Edge edge)
		{
			if (this.edgeWeightProvider != null)
			{
				return Math.Max(0, this.edgeWeightProvider.GetIntValue(edge));
			}

			return 1;
		}

		/// <summary>
		/// Creates a helper with an edge to each group. The edge to first always has helperWeight
		/// and length 0. The edge to second has length 2 and the original edge's weight, or length
		/// 0 and helperWeight when both groups share a layer. helperEdgeMap records which graph
		/// edge the helper stands for.
		/// </summary>
		private void AddHelperNode(Vertex first, Vertex second, Edge originalEdge, bool sameLayer)
		{
			Vertex helper = this.constraintGraph.CreateNode();
			this.helperNodes.Add(helper);
			this.helperEdgeMap.SetObject(helper, originalEdge);
			Edge firstEdge = this.constraintGraph.CreateEdge(helper, first);
			this.edgeWeights.SetInt(firstEdge, this.helperWeight);
			this.edgeMinLengths.SetInt(firstEdge, 0);
			Edge secondEdge = this.constraintGraph.CreateEdge(helper, second);
			int weight = this.GetEdgeWeight(originalEdge);
			this.edgeWeights.SetInt(secondEdge, sameLayer ? this.helperWeight : weight);
			this.edgeMinLengths.SetInt(secondEdge, (!sameLayer) ? 2 : 0);
		}

		/// <summary>
		/// Computes a provisional layer for every constraint-graph node into layerIndices with the
		/// core layerer. Edges already present get weight graph.EdgeCount + 1, so with 5 graph
		/// edges each weighs 6, more than all weight-1 graph-derived edges together, and
		/// MakeAcyclic breaks cycles by dropping graph-derived edges first. Those edges are removed
		/// again after measuring, before the mutator's ProcessPending call.
		/// </summary>
		private void AssignComponentLayers(Graph2 graph, ITypedAccessor incrementalNodes)
		{
			this.layerIndices = this.constraintGraph.CreateNodeMap();
			this.crossComponentEdges = new EdgeList2();
			this.sameComponentEdges = new EdgeList2();
			EdgeList2 reversedEdges = new EdgeList2();
			EdgeList2 addedEdges = new EdgeList2();
			GraphMutator mutator = new GraphMutator(this.constraintGraph);
			if (this.topNode != null)
			{
				mutator.AddEdgeCursor(this.topNode.EnumerateIncidentEdges());
			}
			if (this.bottomNode != null)
			{
				mutator.AddEdgeCursor(this.bottomNode.EnumerateIncidentEdges());
			}
			// Components are taken before graph-derived edges are added, so cross-component means
			// the two groups were not connected by constraint edges alone.
			IMutableStore components = this.constraintGraph.CreateNodeMap();
			ComponentAlgorithms.AssignComponents(this.constraintGraph, components);
			IMutablePropertyStore weights = MapFactory.CreateDefaultWritableNodeMap();
			int defaultWeight = graph.EdgeCount + 1;
			IEdgeCursor weightCursor = this.constraintGraph.GetEdgeCursor();
			while (weightCursor.IsValid)
			{
				Edge edge = weightCursor.Edge;
				weights.SetInt(edge, defaultWeight);
				weightCursor.Advance();
			}
			IEdgeCursor graphCursor = graph.GetEdgeCursor();
			while (graphCursor.IsValid)
			{
				Edge edge = graphCursor.Edge;
				// Only edges touching an incremental node become temporary constraint edges.
				if (incrementalNodes.GetBoolValue(edge.Source) || incrementalNodes.GetBoolValue(edge.Target))
				{
					Vertex source = (Vertex)this.representatives.GetValue(edge.Source);
					Vertex target = (Vertex)this.representatives.GetValue(edge.Target);
					if (source != target)
					{
						int sourceComponent = components.GetIntValue(source);
						int targetComponent = components.GetIntValue(target);
						Edge constraintEdge = this.constraintGraph.CreateEdge(source, target);
						weights.SetInt(constraintEdge, 1);
						addedEdges.Add(constraintEdge);
						if (sourceComponent != targetComponent)
						{
							this.crossComponentEdges.Add(edge);
						}
						else
						{
							this.sameComponentEdges.Add(edge);
						}
					}
				}
				graphCursor.Advance();
			}
			ConstraintLayerer.MakeAcyclic(this.constraintGraph, weights);

			// Each component is linked from topNode through its first node; these links stay in
			// the constraint graph after this method.
			foreach (NodeList component in ComponentAlgorithms.ConnectedComponents(this.constraintGraph))
			{
				Vertex first = component.GetFirstNode();
				if (first != this.topNode)
				{
					this.constraintGraph.CreateEdge(this.topNode, first);
				}
			}
			FeedbackEdgeReverser reverser = new FeedbackEdgeReverser(this.coreLayerer);
			// Measure fills layerIndices and lists the edges it reversed, which are turned back so
			// constraint edges keep their direction.
			int layerCount = reverser.Measure(this.constraintGraph, this.layerIndices, reversedEdges);
			IEdgeCursor reversedCursor = reversedEdges.GetCursor2();
			while (reversedCursor.IsValid)
			{
				Edge edge = reversedCursor.Edge;
				this.constraintGraph.ReverseEdge(edge);
				reversedCursor.Advance();
			}
			IEdgeCursor addedCursor = addedEdges.GetCursor2();
			while (addedCursor.IsValid)
			{
				Edge edge = addedCursor.Edge;
				if (this.constraintGraph.Contains(edge))
				{
					this.constraintGraph.RemoveEdge(edge);
				}
				addedCursor.Advance();
			}
			mutator.ProcessPending();
			// topNode gets -1 and bottomNode gets layerCount + 1, for example 5 for 4 measured
			// layers, so both lie outside the measured range.
			if (this.topNode != null)
			{
				this.layerIndices.SetInt(this.topNode, -1);
			}
			if (this.bottomNode != null)
			{
				this.layerIndices.SetInt(this.bottomNode, layerCount + 1);
			}
			this.constraintGraph.RegisterNodeMap(components);
		}

		/// <summary>
		/// Solves each connected component of the constraint graph separately with
		/// FlowSolver.ComputeMaxFlow, hiding the others, using edgeWeights and edgeMinLengths. Each
		/// group's value is copied to its members unless excluded. GivenLayersLayerer then compacts
		/// these spaced values into layering, and its count is returned.
		/// </summary>
		private int ComputeLayers(LayoutGraph graph, IMutableStore layering, IMutableStore excluded)
		{
			IMutableStore flowLayers = this.constraintGraph.CreateNodeMap();
			IMutableStore nodeLayers = graph.CreateNodeMap();
			IMutableStore components = this.constraintGraph.CreateNodeMap();
			int componentCount = ComponentAlgorithms.AssignComponents(this.constraintGraph, components);
			PartitionIndex partitions = new PartitionIndex(this.constraintGraph, components);
			for (int i = 0; i < componentCount; i++)
			{
				partitions.HideOtherPartitions(i);
				FlowSolver.ComputeMaxFlow(this.constraintGraph, flowLayers, this.edgeWeights, this.edgeMinLengths);
				INodeCursor nodeCursor = this.constraintGraph.GetNodeCursor();
				while (nodeCursor.IsValid)
				{
					Vertex group = nodeCursor.Node;
					int groupLayer = flowLayers.GetIntValue(group);
					NodeList members = (NodeList)this.groupMembers.GetValue(group);
					if (members != null)
					{
						INodeCursor memberCursor = members.GetNodeCursor();
						while (memberCursor.IsValid)
						{
							Vertex member = memberCursor.Node;
							if (excluded == null || !excluded.GetBoolValue(member))
							{
								nodeLayers.SetInt(member, groupLayer);
							}
							memberCursor.Advance();
						}
					}
					nodeCursor.Advance();
				}
			}
			int result = new GivenLayersLayerer().CompactLayers(graph, nodeLayers, layering);
			graph.RegisterNodeMap(nodeLayers);
			this.constraintGraph.RegisterNodeMap(flowLayers);
			this.constraintGraph.RegisterNodeMap(components);
			// Brings back the components hidden during the loop.
			partitions.RestoreAll();
			return result;
		}

		/// <summary>
		/// A ComponentLayerer handles components itself and is called once. Any other core layerer
		/// runs once per connected component with the others hidden, and the largest layer count
		/// seen is returned.
		/// </summary>
		private int LayerComponents(LayoutGraph graph, ILayerCollection layers, INodeLookup lookup)
		{
			if (this.coreLayerer is ComponentLayerer)
			{
				this.coreLayerer.Layer2(graph, layers, lookup);
				return layers.GetLayerCount();
			}
			IMutableStore components = graph.CreateNodeMap();
			int componentCount = ComponentAlgorithms.AssignComponents(graph, components);
			PartitionIndex partitions = new PartitionIndex(graph, components);
			int layerCount = 0;
			for (int i = 0; i < componentCount; i++)
			{
				partitions.HideOtherPartitions(i);
				this.coreLayerer.Layer2(graph, layers, lookup);
				layerCount = Math.Max(layerCount, layers.GetLayerCount());
			}
			partitions.RestoreAll();
			graph.RegisterNodeMap(components);
			return layerCount;
		}

		/// <summary>
		/// Throws when GraphPredicates.IsConnected fails for the constraint graph, reporting the
		/// constraints as circular.
		/// </summary>
		protected virtual void ValidateNoCycles()
		{
			if (!GraphPredicates.IsConnected(this.constraintGraph))
			{
				throw new ArgumentException("Circular constraints detected");
			}
		}

		/// <summary>
		/// A partition grid alone counts as a constraint. Otherwise the answer is true as soon as
		/// one node, looked up by id or by itself, has a constraint list in the memento.
		/// </summary>
		private bool HasConstraints(LayoutGraph graph)
		{
			if (PartitionGrid.GetPartitionGrid(graph) != null)
			{
				return true;
			}
			if (this.constraintMemento == null)
			{
				return false;
			}
			ITypedAccessor nodeIds = graph.GetDataProvider(LayouterKeys.NodeIdKey);
			INodeCursor nodeCursor = graph.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				Vertex node = nodeCursor.Node;
				ObjectLinkedList constraints = (ObjectLinkedList)this.constraintMemento.GetValue((nodeIds == null || nodeIds.GetValue(node) == null) ? node : nodeIds.GetValue(node));
				if (constraints != null)
				{
					return true;
				}
				nodeCursor.Advance();
			}
			return false;
		}

		/// <summary>
		/// Checks for a directed path in either direction; a same-layer merge is refused when one
		/// exists, since the two groups are then already ordered.
		/// </summary>
		private bool IsConnectedByPath(Vertex first, Vertex second)
		{
			EdgeList2 path = GraphAnalysis.FindPath(this.constraintGraph, first, second, true);
			if (path != null && !path.Empty)
			{
				return true;
			}
			path = GraphAnalysis.FindPath(this.constraintGraph, second, first, true);
			return path != null && !path.Empty;
		}

		/// <summary>
		/// Fills the constraint graph: row separators between topNode and bottomNode, edges keeping
		/// every group inside its row, then each node's memento constraints. Top and bottom
		/// constraints move a node's group into the topNode or bottomNode group. Relative
		/// constraints become edges of minimum length twice their rank, and same-layer constraints
		/// merge groups in priority order.
		/// </summary>
		private void BuildConstraintGraph(LayoutGraph graph)
		{
			ITypedAccessor nodeIds = graph.GetDataProvider(LayouterKeys.NodeIdKey);
			this.topNode = this.constraintGraph.CreateNode();
			this.groupMembers.SetObject(this.topNode, new NodeList());
			this.bottomNode = this.constraintGraph.CreateNode();
			this.groupMembers.SetObject(this.bottomNode, new NodeList());
			this.boundaryEdges = new ObjectList();
			PartitionGrid grid = PartitionGrid.GetPartitionGrid(graph);
			this.rowNodes = null;
			int rowCount;
			// With more than one row, rowNodes holds rowCount + 1 separators chained by weight-0
			// edges. For 3 rows: top to r1 has length 1, r1 to r2 length 2, and r2 to bottom
			// length 1. Group edges use steps of 2 while a separator stays 1 from its row's
			// groups, so separators fall between node layers.
			if (grid != null && grid.Rows.Count > 1)
			{
				rowCount = grid.Rows.Count;
				this.rowNodes = new Vertex[rowCount + 1];
				this.rowNodes[0] = this.topNode;
				this.rowNodes[rowCount] = this.bottomNode;
				for (int i = 1; i < rowCount; i++)
				{
					this.rowNodes[i] = this.constraintGraph.CreateNode();
					Edge rowEdge = this.constraintGraph.CreateEdge(this.rowNodes[i - 1], this.rowNodes[i]);
					if (i == 1)
					{
						this.edgeMinLengths.SetInt(rowEdge, 1);
					}
					else
					{
						this.edgeMinLengths.SetInt(rowEdge, 2);
					}
					this.edgeWeights.SetInt(rowEdge, 0);
				}
				Edge lastEdge = this.constraintGraph.CreateEdge(this.rowNodes[rowCount - 1], this.rowNodes[rowCount]);
				this.edgeMinLengths.SetInt(lastEdge, 1);
				this.edgeWeights.SetInt(lastEdge, 0);
			}
			else
			{
				// Without a grid of several rows there is one row, bounded by a length-0 boundary
				// edge from topNode to bottomNode.
				this.rowNodes = new Vertex[2];
				this.rowNodes[0] = this.topNode;
				this.rowNodes[1] = this.bottomNode;
				Edge singleEdge = this.constraintGraph.CreateEdge(this.rowNodes[0], this.rowNodes[1]);
				this.boundaryEdges.Add(singleEdge);
				this.edgeMinLengths.SetInt(singleEdge, 0);
				this.edgeWeights.SetInt(singleEdge, 0);
				rowCount = 1;
			}
			ObjectLinkedList sameLayerConstraints = new ObjectLinkedList();
			ObjectLinkedList relativeConstraints = new ObjectLinkedList();
			ITypedAccessor cellProvider = graph.GetDataProvider(PartitionGrid.partitionCellKey);
			INodeCursor nodeCursor = graph.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				Vertex node = nodeCursor.Node;
				Vertex representative = this.GetRepresentative(node);
				CellSpan span = null;
				if (cellProvider != null && cellProvider.GetValue(node) != null)
				{
					span = (CellSpan)cellProvider.GetValue(node);
					// A cell span that is a cross product adds no row edges.
					if (!span.IsCrossProduct())
					{
						LayoutSlot row = span.GetRow();
						if (row != null && row.Index >= 0)
						{
							int minLength;
							Edge rowEdge = this.constraintGraph.CreateEdge(this.rowNodes[row.Index], representative);
							// Edges to topNode or bottomNode have length 0 and count as boundary
							// edges; edges to interior separators need length 1.
							if (row.Index == 0)
							{
								minLength = 0;
								this.boundaryEdges.Add(rowEdge);
							}
							else
							{
								minLength = 1;
							}
							this.edgeMinLengths.SetInt(rowEdge, minLength);
							this.edgeWeights.SetInt(rowEdge, 0);
							rowEdge = this.constraintGraph.CreateEdge(representative, this.rowNodes[row.Index + 1]);
							if (row.Index == this.rowNodes.Length - 2)
							{
								minLength = 0;
								this.boundaryEdges.Add(rowEdge);
							}
							else
							{
								minLength = 1;
							}
							this.edgeMinLengths.SetInt(rowEdge, minLength);
							this.edgeWeights.SetInt(rowEdge, 0);
						}
					}
				}
				else
				{
					// A node without a cell is only held between topNode and bottomNode by
					// length-0 boundary edges.
					Edge boundaryEdge = this.constraintGraph.CreateEdge(this.topNode, representative);
					this.edgeMinLengths.SetInt(boundaryEdge, 0);
					this.edgeWeights.SetInt(boundaryEdge, 0);
					this.boundaryEdges.Add(boundaryEdge);
					boundaryEdge = this.constraintGraph.CreateEdge(representative, this.bottomNode);
					this.edgeMinLengths.SetInt(boundaryEdge, 0);
					this.edgeWeights.SetInt(boundaryEdge, 0);
					this.boundaryEdges.Add(boundaryEdge);
				}
				EntryWithPriority topConstraint = null;
				EntryWithPriority bottomConstraint = null;
				object key = (nodeIds != null && nodeIds.GetValue(node) != null) ? nodeIds.GetValue(node) : node;
				if (this.constraintMemento != null)
				{
					ObjectLinkedList constraints = (ObjectLinkedList)this.constraintMemento.GetValue(key);
					if (constraints != null)
					{
						ICursor constraintCursor = constraints.GetCursor();
						while (constraintCursor.IsValid)
						{
							EntryWithPriority constraint = constraintCursor.Current as EntryWithPriority;
							if (constraint != null)
							{
								Vertex referenced = (Vertex)this.nodeById.Get(constraint.GetPayload());
								CellSpan referencedSpan;
								// Kinds -2 and 2 keep the highest-priority bottom or top
								// constraint, but only for nodes without a cell or in the last or
								// first row. Kinds -1 and 1 become relative constraints and kind 0
								// a same-layer one, each only when the two nodes' rows fit or one
								// node has no cell; relative constraints add their tag to
								// helperWeight.
								switch (constraint.GetKind())
								{
									case -2:
										if ((span == null || span.GetRow().Index == rowCount - 1) && (bottomConstraint == null || bottomConstraint.Priority < constraint.Priority))
										{
											bottomConstraint = constraint;
										}
										break;
									case -1:
										referencedSpan = (cellProvider == null) ? null : ((CellSpan)cellProvider.GetValue(referenced));
										if (span == null || referencedSpan == null || span.GetRow().Index >= referencedSpan.GetRow().Index)
										{
											relativeConstraints.Add(new ConstraintLayerer.ConstraintCandidate(this, node, constraint));
											this.helperWeight += constraint.GetTag();
										}
										break;
									case 0:
										referencedSpan = (cellProvider == null) ? null : ((CellSpan)cellProvider.GetValue(referenced));
										if (span == null || referencedSpan == null || span.GetRow() == referencedSpan.GetRow())
										{
											sameLayerConstraints.Add(new ConstraintLayerer.ConstraintCandidate(this, node, constraint));
										}
										break;
									case 1:
										referencedSpan = (cellProvider == null) ? null : ((CellSpan)cellProvider.GetValue(referenced));
										if (span == null || referencedSpan == null || span.GetRow().Index <= referencedSpan.GetRow().Index)
										{
											relativeConstraints.Add(new ConstraintLayerer.ConstraintCandidate(this, node, constraint));
											this.helperWeight += constraint.GetTag();
										}
										break;
									case 2:
										if ((span == null || span.GetRow().Index == 0) && (topConstraint == null || topConstraint.Priority < constraint.Priority))
										{
											topConstraint = constraint;
										}
										break;
								}
							}
							constraintCursor.Advance();
						}
						NodeList members = (NodeList)this.groupMembers.GetValue(representative);
						// When both a top and a bottom constraint apply, the higher priority wins
						// and a tie goes to the bottom. The chosen boundary group takes over the
						// members, and the old group node is removed with its edges.
						if (topConstraint != null && bottomConstraint != null)
						{
							if (topConstraint.Priority > bottomConstraint.Priority)
							{
								NodeList topMembers = (NodeList)this.groupMembers.GetValue(this.topNode);
								if (members != null)
								{
									INodeCursor memberCursor = members.GetNodeCursor();
									while (memberCursor.IsValid)
									{
										Vertex member = memberCursor.Node;
										topMembers.Add(member);
										this.representatives.SetObject(member, this.topNode);
										memberCursor.Advance();
									}
								}
							}
							else
							{
								NodeList bottomMembers = (NodeList)this.groupMembers.GetValue(this.bottomNode);
								if (members != null)
								{
									INodeCursor memberCursor = members.GetNodeCursor();
									while (memberCursor.IsValid)
									{
										Vertex member = memberCursor.Node;
										bottomMembers.Add(member);
										this.representatives.SetObject(member, this.bottomNode);
										memberCursor.Advance();
									}
								}
							}
							this.constraintGraph.RemoveNode(representative);
						}
						else if (topConstraint != null)
						{
							NodeList topMembers = (NodeList)this.groupMembers.GetValue(this.topNode);
							if (members != null)
							{
								INodeCursor memberCursor = members.GetNodeCursor();
								while (memberCursor.IsValid)
								{
									Vertex member = memberCursor.Node;
									topMembers.Add(member);
									this.representatives.SetObject(member, this.topNode);
									memberCursor.Advance();
								}
							}
							this.constraintGraph.RemoveNode(representative);
						}
						else if (bottomConstraint != null)
						{
							NodeList bottomMembers = (NodeList)this.groupMembers.GetValue(this.bottomNode);
							if (members != null)
							{
								INodeCursor memberCursor = members.GetNodeCursor();
								while (memberCursor.IsValid)
								{
									Vertex member = memberCursor.Node;
									bottomMembers.Add(member);
									this.representatives.SetObject(member, this.bottomNode);
									memberCursor.Advance();
								}
							}
							this.constraintGraph.RemoveNode(representative);
						}
					}
				}
				nodeCursor.Advance();
			}
			if (!relativeConstraints.Empty)
			{
				IMutablePropertyStore priorities = MapFactory.CreateDefaultWritableNodeMap();
				int maxPriority = 1;
				ICursor candidateCursor = relativeConstraints.GetCursor();
				while (candidateCursor.IsValid)
				{
					ConstraintLayerer.ConstraintCandidate candidate = (ConstraintLayerer.ConstraintCandidate)candidateCursor.Current;
					Vertex source = this.GetRepresentative(candidate.node);
					Vertex referenced = (Vertex)this.nodeById.Get(candidate.constraint.GetPayload());
					Vertex target = this.GetRepresentative(referenced);
					Edge constraintEdge = null;
					// A constraint whose referenced node is unknown, or already in the same group,
					// adds no edge. Kind -1 runs from the node's group to the referenced group,
					// and kind 1 runs the other way.
					if (source != target && target != null)
					{
						if (candidate.GetKind() == -1)
						{
							constraintEdge = this.constraintGraph.CreateEdge(source, target);
						}
						else
						{
							if (candidate.GetKind() == 1)
							{
								constraintEdge = this.constraintGraph.CreateEdge(target, source);
							}
						}
						if (constraintEdge != null)
						{
							priorities.SetInt(constraintEdge, candidate.GetPriority());
							maxPriority = Math.Max(maxPriority, candidate.GetPriority());
							this.edgeMinLengths.SetInt(constraintEdge, candidate.constraint.GetRank() * 2);
							this.edgeWeights.SetInt(constraintEdge, candidate.constraint.GetTag());
						}
					}
					candidateCursor.Advance();
				}
				// Edges without a priority get the largest priority times edgeCount + 1; max
				// priority 3 and 9 edges give 30. MakeAcyclic therefore removes constraint edges
				// before structural ones, lowest priority first on each cycle.
				maxPriority *= this.constraintGraph.EdgeCount + 1;
				IEdgeCursor edgeCursor = this.constraintGraph.GetEdgeCursor();
				while (edgeCursor.IsValid)
				{
					Edge edge = edgeCursor.Edge;
					if (priorities.GetIntValue(edge) == 0)
					{
						priorities.SetInt(edge, maxPriority);
					}
					edgeCursor.Advance();
				}
				ConstraintLayerer.MakeAcyclic(this.constraintGraph, priorities);
			}
			if (!sameLayerConstraints.Empty)
			{
				// Higher-priority same-layer constraints merge first; a later one is skipped once
				// earlier merges have put its groups on a directed path.
				sameLayerConstraints.SortWith(new ConstraintLayerer.PriorityDescendingComparer());
				ICursor sameLayerCursor = sameLayerConstraints.GetCursor();
				while (sameLayerCursor.IsValid)
				{
					ConstraintLayerer.ConstraintCandidate candidate = (ConstraintLayerer.ConstraintCandidate)sameLayerCursor.Current;
					Vertex kept = this.GetRepresentative(candidate.node);
					Vertex referenced = (Vertex)this.nodeById.Get(candidate.constraint.GetPayload());
					Vertex merged = this.GetRepresentative(referenced);
					if (kept != merged && merged != null && !this.IsConnectedByPath(kept, merged))
					{
						// Edge lists are copied before SetEdgeEnds changes the nodes' adjacency.
						EdgeList2 edges = new EdgeList2(merged.EnumerateInEdgeList());
						IEdgeCursor inCursor = edges.GetCursor2();
						while (inCursor.IsValid)
						{
							Edge edge = inCursor.Edge;
							this.constraintGraph.SetEdgeEnds(edge, kept, edge.Target);
							inCursor.Advance();
						}
						edges = new EdgeList2(merged.EnumerateOutEdgeList());
						IEdgeCursor outCursor = edges.GetCursor2();
						while (outCursor.IsValid)
						{
							Edge edge = outCursor.Edge;
							this.constraintGraph.SetEdgeEnds(edge, edge.Source, kept);
							outCursor.Advance();
						}
						NodeList mergedMembers = (NodeList)this.groupMembers.GetValue(merged);
						NodeList keptMembers = (NodeList)this.groupMembers.GetValue(kept);
						if (mergedMembers != null)
						{
							INodeCursor memberCursor = mergedMembers.GetNodeCursor();
							while (memberCursor.IsValid)
							{
								Vertex member = memberCursor.Node;
								keptMembers.Add(member);
								this.representatives.SetObject(member, kept);
								memberCursor.Advance();
							}
						}
						// topNode and bottomNode follow a merge so later steps still find them.
						if (merged == this.bottomNode)
						{
							this.bottomNode = kept;
						}
						if (merged == this.topNode)
						{
							this.topNode = kept;
						}
						this.constraintGraph.RemoveNode(merged);
					}
					sameLayerCursor.Advance();
				}
			}
		}

		/// <summary>
		/// Returns the node's group and creates a one-member group on first use; a null node gives
		/// null.
		/// </summary>
		private Vertex GetRepresentative(Vertex node)
		{
			if (node == null)
			{
				return null;
			}
			Vertex representative = (Vertex)this.representatives.GetValue(node);
			if (representative == null)
			{
				representative = this.constraintGraph.CreateNode();
				this.representatives.SetObject(node, representative);
				NodeList members = new NodeList();
				members.Add(node);
				this.groupMembers.SetObject(representative, members);
			}
			return representative;
		}

		/// <summary>
		/// Sets the key under which Layer2 looks for an edge-weight data provider.
		/// </summary>
		static ConstraintLayerer()
		{
			ConstraintLayerer.EdgeWeightsDataKey = "y.layout.hierarchic.incremental.ConstraintIncrementalLayerer.EDGE_WEIGHTS_DPKEY";
		}
	}
}
