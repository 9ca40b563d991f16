/*
 * Builds a graph of ordering constraints between nodes, answers whether one node must come before
 * another, and hands the resulting order to callers as start positions, spans and comparers.
 * SetVisible builds a fresh ConstraintState from the source graph's memento, swimlanes and
 * grouping and keeps the former state aside. SetEnabled then merges the two, and Reset refuses to
 * run while that merge is still pending. IsConnected answers from a reachability matrix and side
 * markers, and Collect derives a position and span per node from topological orders of the
 * constraint graph. Link and GetComparer add temporary edges for given node sequences, store a
 * topological order and then sort nodes by it. Source vertices reach their constraint-graph copies
 * through a map held by the state, and each copy carries a NodeConstraintInfo.
 */
using System;
using System.Collections;
using Algorithms;
using App.Grid.Layout;
using App.Maps;
using Collections;
using GraphAlgorithms;
using zaldaNia.yFiles.Util;

namespace GraphLayout
{
	/// <summary>
	/// Implements IPathFinder for sequence constraints. All constraint data lives in
	/// ConstraintState objects, and this class switches between a current and a former one.
	/// </summary>
	internal class SequenceConstraintSupport : SequenceConstraintKeys, IPathFinder
	{
		internal SequenceConstraintSupport(bool ignoreGrouping)
		{
			this.ignoreGrouping = ignoreGrouping;
		}

		/// <summary>
		/// Drops the current state. It throws while a state saved by SetVisible is still waiting
		/// for SetEnabled, so each SetVisible must be followed by SetEnabled before Reset.
		/// </summary>
		public virtual void Reset()
		{
			if (this.previousState != null)
			{
				throw new InvalidOperationException("Internal sequence constraints not disposed.");
			}
			this.currentState = null;
		}

		/// <summary>
		/// Tells whether the constraints force source ahead of target. A node with no copy counts
		/// as free: it follows every preceding-side node and precedes every following-side node.
		/// Nodes for which IsGroupNode holds never report a connection.
		/// </summary>
		public virtual bool IsConnected(Graph2 graph, Vertex source, Vertex target)
		{
			Vertex sourceCopy = null;
			Vertex targetCopy = null;
			if (this.currentState == null)
			{
				return false;
			}
			if (this.currentState.IsGroupNode(source) || this.currentState.IsGroupNode(target))
			{
				return false;
			}
			sourceCopy = this.currentState.GetCopiedNode(source);
			targetCopy = this.currentState.GetCopiedNode(target);
			// When only one end has a copy, the answer depends on that copy's side marker alone.
			// When neither end has a copy, the result is false.
			if (sourceCopy == null)
			{
				if (targetCopy != null)
				{
					SequenceConstraintSupport.NodeConstraintInfo targetOnlyInfo = this.currentState.GetNodeInfo(targetCopy);
					return targetOnlyInfo.IsFollowingSide();
				}
				return false;
			}
			else if (targetCopy == null)
			{
				SequenceConstraintSupport.NodeConstraintInfo sourceOnlyInfo = this.currentState.GetNodeInfo(sourceCopy);
				return sourceOnlyInfo.IsPrecedingSide();
			}
			else
			{
				SequenceConstraintSupport.NodeConstraintInfo sourceInfo = this.currentState.GetNodeInfo(sourceCopy);
				SequenceConstraintSupport.NodeConstraintInfo targetInfo = this.currentState.GetNodeInfo(targetCopy);
				// When both copies have a row in the matrix built by InitializeFromGraph, the
				// precomputed reachability answers. A copy added later has matrixIndex -1 and
				// falls back to its side marker.
				if (sourceInfo.matrixIndex > -1)
				{
					if (targetInfo.matrixIndex > -1)
					{
						return this.currentState.reachability[sourceInfo.matrixIndex][targetInfo.matrixIndex];
					}
					return sourceInfo.IsPrecedingSide();
				}
				else
				{
					if (targetInfo.matrixIndex > -1)
					{
						return targetInfo.IsFollowingSide();
					}
					// Two nodes outside the matrix are connected only when the side of source comes
					// before the side of target. Equal kinds, including both unset, give false.
					return (sourceInfo.IsPrecedingSide() && !targetInfo.IsPrecedingSide()) || (!sourceInfo.IsFollowingSide() && targetInfo.IsFollowingSide());
				}
			}
		}

		/// <summary>
		/// Fills layers and spans, indexed by the Index of nodes in graph, with a start position
		/// and a span for each node. Positions come from a topological sort done separately for
		/// each connected component of the constraint graph, so every component's positions start
		/// at 0. It throws when no state has been set up.
		/// </summary>
		public virtual void Collect(Graph2 graph, int[] layers, int[] spans)
		{
			if (this.currentState == null)
			{
				string message = "SequenceConstraintSupport has not been initialized.";
				throw new InvalidOperationException(message);
			}
			Graph2 constraintGraph = this.currentState.constraintGraph;
			Vertex anchor = this.currentState.anchorNode;
			int[] order = new int[constraintGraph.NodeCount];
			int[] slack = new int[constraintGraph.NodeCount];
			int maxPreceding = int.MinValue;
			int minFollowing = int.MaxValue;
			int maxOrder = int.MinValue;
			// Each constraint node gets a component number, and PartitionIndex groups the nodes by
			// that number.
			IMutableStore componentMap = constraintGraph.CreateNodeMap();
			int componentCount = ComponentAlgorithms.AssignComponents(constraintGraph, componentMap);
			PartitionIndex partitions = new PartitionIndex(constraintGraph, componentMap);
			IMutableStore orderMap = constraintGraph.CreateNodeMap();
			// All nodes are hidden first. Each component is then restored on its own, so
			// TopologicalSort sees only that component, and hidden again before the next one.
			// RestoreAll afterwards brings the whole graph back.
			partitions.HideAllNodes();
			for (int i = 0; i < componentCount; i++)
			{
				int? component = new int?(i);
				partitions.RestorePartition(component);
				NodeList sorted = GraphSorting.TopologicalSort(constraintGraph);
				int position = 0;
				for (INodeCursor cursor = sorted.GetNodeCursor(); cursor.IsValid; cursor.Advance())
				{
					Vertex node = cursor.Node;
					orderMap.SetInt(node, position++);
				}
				partitions.HidePartition(component);
			}
			partitions.RestoreAll();
			// Copies the positions into an array indexed by constraint node and finds maxOrder,
			// the highest position in any component.
			for (INodeCursor cursor = constraintGraph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
			{
				int value = orderMap.GetIntValue(cursor.Node);
				order[cursor.Node.Index] = value;
				if (maxOrder < value)
				{
					maxOrder = value;
				}
			}
			constraintGraph.RegisterNodeMap(orderMap);
			for (INodeCursor cursor = constraintGraph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
			{
				Vertex node = cursor.Node;
				// Slack is the smallest position among the Target ends of the edges that
				// EnumerateInEdgeList yields, minus the node's own position. With no such edges
				// the bound is maxOrder + 1: for example, with maxOrder 4 and a node at position 2
				// with no such edges, the slack is 3.
				int minSuccessor = maxOrder + 1;
				for (IEdgeCursor edges = node.EnumerateInEdgeList(); edges.IsValid; edges.Advance())
				{
					int index = edges.Edge.Target.Index;
					if (minSuccessor > order[index])
					{
						minSuccessor = order[index];
					}
				}
				slack[node.Index] = minSuccessor - order[node.Index];
				SequenceConstraintSupport.NodeConstraintInfo info = this.currentState.GetNodeInfo(node);
				// Tracks the latest position among preceding-side nodes and the earliest among
				// following-side nodes. Unmarked nodes affect neither bound.
				if (info.IsPrecedingSide())
				{
					if (maxPreceding < order[node.Index])
					{
						maxPreceding = order[node.Index];
					}
				}
				else if (info.IsFollowingSide())
				{
					if (minFollowing > order[node.Index])
					{
						minFollowing = order[node.Index];
					}
				}
			}
			// When the anchor has no incoming edge, the preceding bound drops to -1. When it has
			// no outgoing edge, the following bound moves past the last position. Free nodes may
			// then use the whole range on that side.
			if (anchor.InDegree == 0)
			{
				maxPreceding = -1;
			}
			if (anchor.OutDegree == 0)
			{
				minFollowing = maxOrder + 1;
			}
			// Free nodes start just after the last preceding position and span up to the first
			// following one. For example, maxPreceding 1 and minFollowing 4 give layer 2 and span
			// 2.
			int firstFree = maxPreceding + 1;
			int freeSpan = minFollowing - firstFree;
			for (INodeCursor cursor = graph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
			{
				Vertex copy = this.currentState.GetCopiedNode(cursor.Node);
				// Nodes with no copy, or for which IsGroupNode holds, get the free range. All
				// other nodes take their copy's position and slack.
				int copyIndex = (copy == null || this.currentState.IsGroupNode(cursor.Node)) ? -1 : copy.Index;
				if (copyIndex > -1)
				{
					layers[cursor.Node.Index] = order[copyIndex];
					spans[cursor.Node.Index] = slack[copyIndex];
				}
				else
				{
					layers[cursor.Node.Index] = firstFree;
					spans[cursor.Node.Index] = freeSpan;
				}
			}
		}

		/// <summary>
		/// Returns each constraint-flagged edge as a two-element array holding the representatives
		/// of its ends. An edge is left out when either end has no representative or that
		/// representative's Graph is null. With no state, CollectionUtils.EmptyList is returned.
		/// </summary>
		public virtual IObjectCollection GetConstrainedEdgePairs(Graph2 graph)
		{
			if (this.currentState == null)
			{
				return CollectionUtils.EmptyList;
			}
			Graph2 constraintGraph = this.currentState.constraintGraph;
			IObjectList pairs = new ObjectList(constraintGraph.EdgeCount);
			for (IEdgeCursor cursor = constraintGraph.GetEdgeCursor(); cursor.IsValid; cursor.Advance())
			{
				if (this.currentState.IsConstraintEdge(cursor.Edge))
				{
					Vertex source = this.currentState.GetNodeInfo(cursor.Edge.Source).representative;
					Vertex target = this.currentState.GetNodeInfo(cursor.Edge.Target).representative;
					if (source != null && source.Graph != null && target != null && target.Graph != null)
					{
						pairs.Add(new Vertex[]
						{
							source,
							target
						});
					}
				}
			}
			return pairs;
		}

		/// <summary>
		/// Treats the current order of each layer as a sequence constraint. Only when
		/// ApplySequences had to break cycles does it re-sort every layer by the topological order
		/// that ApplySequences stored. Without a state it does nothing.
		/// </summary>
		public virtual void Link(Graph2 graph, ILayerCollection layers, App.Grid.Layout.INodeLookup lookup)
		{
			if (this.currentState == null)
			{
				return;
			}
			if (!this.ApplySequences(new SequenceConstraintSupport.LayerListIterator(layers), null))
			{
				return;
			}
			IComparer comparer = new SequenceConstraintSupport.NodeOrderComparer(this);
			// One buffer is grown to the largest layer seen and then reused, so its length may
			// exceed count. Sorting is limited to the first count slots.
			Vertex[] buffer = new Vertex[0];
			int layerIndex = 0;
			int layerCount = layers.GetLayerCount();
			while (layerIndex < layerCount)
			{
				ObjectLinkedList list = layers.GetLayer(layerIndex).List;
				if (buffer.Length < list.Count)
				{
					buffer = new Vertex[list.Count];
				}
				int count = 0;
				// The cells are read and rewritten in the same walk, from FirstCell through
				// GetPrevious, so the sorted vertices land back in the list in that walk order.
				for (ChainLink cell = list.FirstCell; cell != null; cell = cell.GetPrevious())
				{
					buffer[count++] = (Vertex)cell.Info;
				}
				// The comparer looks up each vertex's copy. ApplySequences created a copy for
				// every vertex of each layer holding two or more vertices.
				ArraySorter.Sort(buffer, 0, count, comparer);
				count = 0;
				for (ChainLink cell = list.FirstCell; cell != null; cell = cell.GetPrevious())
				{
					cell.Info = buffer[count++];
				}
				layers.GetLayer(layerIndex).ReorderTo(list);
				layerIndex++;
			}
		}

		/// <summary>
		/// Applies the given lists as sequences, each first sorted ascending by
		/// order[vertex.Index]. It then returns a comparer that ranks vertices by the topological
		/// order stored in that step. Unlike Link, it uses the stored order whether or not cycles
		/// were broken. It throws when no state has been set up.
		/// </summary>
		public virtual IComparer GetComparer(Graph2 graph, ObjectLinkedList[] lists, int[] order)
		{
			if (this.currentState == null)
			{
				string message = "SequenceConstraintSupport has not been initialized.";
				throw new InvalidOperationException(message);
			}
			this.ApplySequences(new SequenceConstraintSupport.ArrayObjectIterator(lists), order);
			return new SequenceConstraintSupport.ReverseNodeOrderComparer(this);
		}

		/// <summary>
		/// Adds temporary edges so that each sequence's vertices come in sequence order, checks the
		/// result for cycles, and stores a topological order of the combined graph in the state. It
		/// then removes the temporary edges again. It returns true only when a cycle was found.
		/// Copies made here for sequence vertices stay in the constraint graph, with no
		/// representative and matrixIndex -1.
		/// </summary>
		private bool ApplySequences(IObjectIterator sequences, int[] order)
		{
			Graph2 graph = this.currentState.constraintGraph;
			bool cyclesRemoved = false;
			IObjectSet sequenceEdgeSet = new HashSet();
			IObjectList sequenceEdges = new CircularLinkedList();
			while (sequences.HasNext)
			{
				ObjectLinkedList sequence = (ObjectLinkedList)sequences.Next();
				// Sequences with fewer than two vertices add no ordering and are skipped.
				if (sequence.Count >= 2)
				{
					IObjectIterator iterator;
					// With an order array, the vertices are sorted by it; otherwise the sequence's
					// own iteration order is used.
					if (order != null)
					{
						Vertex[] nodes = new Vertex[sequence.Count];
						sequence.CopyToTypedArray(nodes);
						ArraySorter.Sort(nodes, new SequenceConstraintSupport.IndexedValueComparer(order));
						iterator = new SequenceConstraintSupport.ArrayObjectIterator(nodes);
					}
					else
					{
						iterator = sequence.GetIterator();
					}
					// Every vertex gets an edge from each vertex before it, not only from its
					// neighbour. A sequence a, b, c adds a→b, a→c and b→c, so k vertices add
					// k(k-1)/2 edges.
					NodeList predecessors = new NodeList();
					predecessors.Add(iterator.Next());
					while (iterator.HasNext)
					{
						Vertex node = (Vertex)iterator.Next();
						for (INodeCursor cursor = predecessors.GetNodeCursor(); cursor.IsValid; cursor.Advance())
						{
							Vertex predecessor = cursor.Node;
							Vertex predecessorCopy = this.currentState.GetCopiedNode(predecessor);
							if (predecessorCopy == null)
							{
								predecessorCopy = this.currentState.CreateCopiedNode(predecessor);
							}
							Vertex nodeCopy = this.currentState.GetCopiedNode(node);
							if (nodeCopy == null)
							{
								nodeCopy = this.currentState.CreateCopiedNode(node);
							}
							Edge edge = graph.CreateEdge(predecessorCopy, nodeCopy);
							// The set answers membership when costs are assigned, and the list
							// keeps the edges for removal afterwards.
							sequenceEdgeSet.Add(edge);
							sequenceEdges.Add(edge);
						}
						predecessors.Add(node);
					}
				}
			}
			// The state's array is reused when it is large enough. IsAcyclic receives it, and it
			// is stored back below for the comparers.
			int[] topologicalOrder = this.currentState.topologicalOrder;
			if (topologicalOrder.Length < graph.NodeCount)
			{
				topologicalOrder = new int[graph.NodeCount];
			}
			if (!GraphSorting.IsAcyclic(graph, topologicalOrder))
			{
				cyclesRemoved = true;
				// On a cycle, sequence edges cost 1 and every other edge costs twice the number of
				// sequence edges, so ProcessWeighted is steered toward marking sequence edges
				// rather than the state's own edges. For example, with 3 sequence edges the other
				// edges cost 6.
				IMutablePropertyStore reversedEdges = graph.CreateEdgeMap();
				IMutablePropertyStore edgeCosts = graph.CreateEdgeMap();
				int highCost = 2 * sequenceEdgeSet.Count;
				int lowCost = 1;
				for (IEdgeCursor cursor = graph.GetEdgeCursor(); cursor.IsValid; cursor.Advance())
				{
					if (sequenceEdgeSet.Contains(cursor.Edge))
					{
						edgeCosts.SetDouble(cursor.Edge, lowCost);
					}
					else
					{
						edgeCosts.SetDouble(cursor.Edge, highCost);
					}
				}
				EdgeAlgorithms.ProcessWeighted(graph, reversedEdges, edgeCosts);
				// Sequence edges marked in reversedEdges are removed from both the graph and the
				// list, so the final cleanup does not remove them twice. Marked edges that are not
				// sequence edges stay, and the second check throws if a cycle remains.
				IObjectIterator edgeIterator = sequenceEdges.GetIterator();
				while (edgeIterator.HasNext)
				{
					Edge edge = (Edge)edgeIterator.Next();
					if (reversedEdges.GetBoolValue(edge))
					{
						graph.RemoveEdge(edge);
						edgeIterator.Remove();
					}
				}
				if (!GraphSorting.IsAcyclic(graph, topologicalOrder))
				{
					throw new ArgumentException("Cyclic sequence constraints!");
				}
			}
			this.currentState.topologicalOrder = topologicalOrder;
			// The stored order was taken with the sequence edges present, so it respects them.
			// Removing those edges restores the earlier edge set while keeping that order.
			IObjectIterator remaining = sequenceEdges.GetIterator();
			while (remaining.HasNext)
			{
				Edge edge = (Edge)remaining.Next();
				graph.RemoveEdge(edge);
			}
			return cyclesRemoved;
		}

		/// <summary>
		/// Finishes the step begun by SetVisible. The former state absorbs the nodes and edges of
		/// the newly built one and becomes current again, and the reachability matrix is then
		/// cleared.
		/// </summary>
		public virtual void SetEnabled(Graph2 graph, App.Grid.Layout.INodeLookup lookup, bool incremental)
		{
			if (this.previousState != null)
			{
				// CreateDerivedState mutates and returns the former state itself. The state built
				// by SetVisible is no longer referenced once its content has been copied in.
				this.currentState = this.previousState.CreateDerivedState(this.currentState);
				this.previousState = null;
			}
			this.currentState.ResetReachability();
		}

		/// <summary>
		/// Builds a new state from graph and lookup, keeping the current one in previousState until
		/// SetEnabled merges them.
		/// </summary>
		public virtual void SetVisible(Graph2 graph, App.Grid.Layout.INodeLookup lookup, bool incremental)
		{
			this.previousState = this.currentState;
			this.currentState = new SequenceConstraintSupport.ConstraintState(graph, lookup, incremental, this.ignoreGrouping);
			this.currentState.InitializeFromGraph();
		}

		/// <summary>
		/// Passed to every ConstraintState. When true, InitializeFromGraph skips rerouting edges up
		/// the group hierarchy.
		/// </summary>
		private readonly bool ignoreGrouping;

		private SequenceConstraintSupport.ConstraintState currentState;

		/// <summary>
		/// Non-null only between SetVisible and SetEnabled; Reset throws while it is set.
		/// </summary>
		private SequenceConstraintSupport.ConstraintState previousState;

		/// <summary>
		/// Ranks vertices by their copy's entry in the state's topological order, smaller first. It
		/// reads currentState on every call, so it follows whichever state is current when sorting
		/// runs.
		/// </summary>
		private sealed class NodeOrderComparer : IComparer
		{
			public NodeOrderComparer(SequenceConstraintSupport owner)
			{
				this.owner = owner;
			}

			int IComparer.Compare(object x, object y)
			{
				Vertex first = (Vertex)x;
				Vertex second = (Vertex)y;
				int firstOrder = this.owner.currentState.GetTopologicalOrder(first);
				int secondOrder = this.owner.currentState.GetTopologicalOrder(second);
				return firstOrder - secondOrder;
			}

			private readonly SequenceConstraintSupport owner;
		}

		/// <summary>
		/// Returns the same difference as NodeOrderComparer, so it also places smaller topological
		/// positions first.
		/// </summary>
		private sealed class ReverseNodeOrderComparer : IComparer
		{
			public ReverseNodeOrderComparer(SequenceConstraintSupport owner)
			{
				this.owner = owner;
			}

			int IComparer.Compare(object x, object y)
			{
				Vertex first = (Vertex)x;
				Vertex second = (Vertex)y;
				int firstOrder = this.owner.currentState.GetTopologicalOrder(first);
				int secondOrder = this.owner.currentState.GetTopologicalOrder(second);
				return firstOrder - secondOrder;
			}

			private readonly SequenceConstraintSupport owner;
		}

		/// <summary>
		/// Orders vertices ascending by the entry of values at their Index, so values must cover
		/// every vertex index involved.
		/// </summary>
		private sealed class IndexedValueComparer : IComparer
		{
			public IndexedValueComparer(int[] values)
			{
				this.values = values;
			}

			int IComparer.Compare(object x, object y)
			{
				return this.values[((Vertex)x).Index] - this.values[((Vertex)y).Index];
			}

			private readonly int[] values;
		}

		/// <summary>
		/// Walks an array front to back. Next throws once the array is exhausted, and removal is
		/// not supported.
		/// </summary>
		private sealed class ArrayObjectIterator : IObjectIterator
		{
			internal ArrayObjectIterator(object[] items)
			{
				this.items = items;
				this.position = 0;
			}

			public bool HasNext
			{
				get
				{
					return this.position < this.items.Length;
				}
			}

			public object Next()
			{
				if (!this.HasNext)
				{
					throw new InvalidOperationException();
				}
				object[] array = this.items;
				int current;
				this.position = (current = this.position) + 1;
				return array[current];
			}

			public void Remove()
			{
				throw new NotSupportedException();
			}

			private readonly object[] items;

			private int position;
		}

		/// <summary>
		/// Yields each layer's List in layer order, rereading the layer count on every HasNext.
		/// </summary>
		private sealed class LayerListIterator : IObjectIterator
		{
			internal LayerListIterator(ILayerCollection layers)
			{
				this.layers = layers;
				this.position = 0;
			}

			public bool HasNext
			{
				get
				{
					return this.position < this.layers.GetLayerCount();
				}
			}

			public object Next()
			{
				if (!this.HasNext)
				{
					throw new InvalidOperationException();
				}
				ILayerCollection collection = this.layers;
				int current;
				this.position = (current = this.position) + 1;
				return collection.GetLayer(current).List;
			}

			public void Remove()
			{
				throw new NotSupportedException();
			}

			private readonly ILayerCollection layers;

			private int position;
		}

		/// <summary>
		/// Holds one constraint graph together with the maps that tie it to the source graph.
		/// nodeCopies maps source vertices to copies, nodeInfoMap attaches a NodeConstraintInfo to
		/// each copy, and constraintEdgeMap flags edges that stem from explicit constraints.
		/// InitializeFromGraph adds an anchor node with no representative, links preceding-side
		/// nodes to it and links it to following-side nodes.
		/// </summary>
		private sealed class ConstraintState
		{
			internal ConstraintState(Graph2 sourceGraph, App.Grid.Layout.INodeLookup nodeLookup, bool incremental, bool ignoreGrouping)
			{
				this.sourceGraph = sourceGraph;
				this.nodeLookup = nodeLookup;
				this.incremental = incremental;
				this.ignoreGrouping = ignoreGrouping;
				this.constraintGraph = new Graph2();
				this.nodeInfoMap = this.constraintGraph.CreateNodeMap();
				this.constraintEdgeMap = this.constraintGraph.CreateEdgeMap();
				this.nodeCopies = new HashMap();
				this.anchorNode = null;
			}

			/// <summary>
			/// True when the lookup has a descriptor for node whose Type is NodeKind.Bend.
			/// </summary>
			internal bool IsGroupNode(Vertex node)
			{
				INodeDescriptor descriptor = this.nodeLookup.GetNodeInfo(node);
				return descriptor != null && NodeKind.Bend == descriptor.Type;
			}

			/// <summary>
			/// Applies the same test as IsGroupNode to the info's representative. An info without a
			/// representative gives false.
			/// </summary>
			private bool IsGroupNodeInfo(SequenceConstraintSupport.NodeConstraintInfo info)
			{
				return info.representative != null && this.nodeLookup.GetNodeInfo(info.representative) != null && NodeKind.Bend == this.nodeLookup.GetNodeInfo(info.representative).Type;
			}

			internal bool IsConstraintEdge(Edge edge)
			{
				return this.constraintEdgeMap.GetBoolValue(edge);
			}

			/// <summary>
			/// Requires node to have a copy in this state and the order array to have been filled
			/// by ApplySequences or by an acyclicity check.
			/// </summary>
			internal int GetTopologicalOrder(Vertex node)
			{
				return this.topologicalOrder[this.GetCopiedNode(node).Index];
			}

			/// <summary>
			/// Merges other into this state and returns this state, not a new one. Representatives
			/// of other that have no copy here get one, sharing other's info object, so later
			/// changes to side or index show in both states. New preceding copies get flagged edges
			/// to every non-preceding node, and new following copies get flagged edges from every
			/// non-following node. Other's edges are then copied between the matching copies, and
			/// the method throws if the merged graph has a cycle.
			/// </summary>
			internal SequenceConstraintSupport.ConstraintState CreateDerivedState(SequenceConstraintSupport.ConstraintState other)
			{
				IObjectList precedingNodes = new ObjectList();
				IObjectList followingNodes = new ObjectList();
				Graph2 otherGraph = other.constraintGraph;
				for (INodeCursor cursor = otherGraph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
				{
					SequenceConstraintSupport.NodeConstraintInfo info = other.GetNodeInfo(cursor.Node);
					// Nodes of other with no representative, such as its anchor and lane
					// separators, are not copied. Edges at them are redirected to this state's
					// anchor below.
					if (info.representative != null && this.GetCopiedNode(info.representative) == null)
					{
						Vertex copy = this.constraintGraph.CreateNode();
						this.nodeCopies.Put(info.representative, copy);
						this.nodeInfoMap.SetObject(copy, info);
						if (info.sideKind == 1)
						{
							precedingNodes.Add(copy);
						}
						else if (info.sideKind == 2)
						{
							followingNodes.Add(copy);
						}
					}
				}
				// The loops scan all nodes, including those added in this call. The FindOutEdgeTo
				// check keeps a pair from getting a second edge.
				for (int i = 0; i < precedingNodes.Count; i++)
				{
					Vertex preceding = (Vertex)precedingNodes.GetElementAt(i);
					for (INodeCursor cursor = this.constraintGraph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
					{
						Vertex node = cursor.Node;
						if (this.GetNodeInfo(node).sideKind != 1 && preceding.FindOutEdgeTo(node) == null)
						{
							this.constraintEdgeMap.SetBool(this.constraintGraph.CreateEdge(preceding, node), true);
						}
					}
				}
				for (int j = 0; j < followingNodes.Count; j++)
				{
					Vertex following = (Vertex)followingNodes.GetElementAt(j);
					for (INodeCursor cursor = this.constraintGraph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
					{
						Vertex node = cursor.Node;
						if (this.GetNodeInfo(node).sideKind != 2 && node.FindOutEdgeTo(following) == null)
						{
							this.constraintEdgeMap.SetBool(this.constraintGraph.CreateEdge(node, following), true);
						}
					}
				}
				// Each edge of other keeps its constraint flag. When exactly one end has no
				// representative, that end becomes this anchor. Edges with no representative at
				// either end are dropped, as are edges already present here.
				for (IEdgeCursor edgeCursor = otherGraph.GetEdgeCursor(); edgeCursor.IsValid; edgeCursor.Advance())
				{
					Edge edge = edgeCursor.Edge;
					SequenceConstraintSupport.NodeConstraintInfo sourceInfo = other.GetNodeInfo(edge.Source);
					SequenceConstraintSupport.NodeConstraintInfo targetInfo = other.GetNodeInfo(edge.Target);
					if (sourceInfo.representative != null)
					{
						Vertex sourceCopy = this.GetCopiedNode(sourceInfo.representative);
						if (targetInfo.representative != null)
						{
							Vertex targetCopy = this.GetCopiedNode(targetInfo.representative);
							if (sourceCopy.FindOutEdgeTo(targetCopy) == null)
							{
								this.constraintEdgeMap.SetBool(this.constraintGraph.CreateEdge(sourceCopy, targetCopy), other.IsConstraintEdge(edge));
							}
						}
						else if (sourceCopy.FindOutEdgeTo(this.anchorNode) == null)
						{
							this.constraintEdgeMap.SetBool(this.constraintGraph.CreateEdge(sourceCopy, this.anchorNode), other.IsConstraintEdge(edge));
						}
					}
					else if (targetInfo.representative != null)
					{
						Vertex targetCopy = this.GetCopiedNode(targetInfo.representative);
						if (this.anchorNode.FindOutEdgeTo(targetCopy) == null)
						{
							this.constraintEdgeMap.SetBool(this.constraintGraph.CreateEdge(this.anchorNode, targetCopy), other.IsConstraintEdge(edge));
						}
					}
				}
				// The order array is grown to the new node count before the acyclicity check
				// receives it.
				if (this.topologicalOrder.Length < this.constraintGraph.NodeCount)
				{
					this.topologicalOrder = new int[this.constraintGraph.NodeCount];
				}
				if (!GraphSorting.IsAcyclic(this.constraintGraph, this.topologicalOrder))
				{
					throw new ArgumentException("Cyclic sequence constraints!");
				}
				return this;
			}

			/// <summary>
			/// Builds the constraint graph in stages. It copies memento nodes and lane nodes, keeps
			/// memento edges within a lane, reroutes edges across group boundaries and prunes edges
			/// for incremental runs. It then replaces each group by head and tail nodes, turns
			/// sides into edges, adds lane separators, breaks cycles and finally builds the
			/// reachability matrix. Later stages read what earlier ones wrote, so their order
			/// matters.
			/// </summary>
			internal void InitializeFromGraph()
			{
				// The memento graph comes from the source graph's MementoKey provider. Its
				// IdToNodeKey provider maps ids to memento nodes, and its HeadTailKey provider
				// gives each memento node a side.
				ITypedAccessor accessor = this.sourceGraph.GetDataProvider(MementoKeys.MementoKey);
				Graph2 memento = (Graph2)accessor.GetValue(this.sourceGraph);
				accessor = memento.GetDataProvider(SequenceConstraintKeys.IdToNodeKey);
				IMap idToNode = (IMap)accessor.GetValue(null);
				ITypedAccessor headTail = memento.GetDataProvider(SequenceConstraintKeys.HeadTailKey);
				IMutableStore mementoCopies = memento.CreateNodeMap();
				HashSet visited = new HashSet();
				ITypedAccessor nodeIds = this.sourceGraph.GetDataProvider(LayouterKeys.NodeIdKey);
				int[] laneIndices = new int[this.sourceGraph.NodeTally];
				int maxLane = -1;
				for (INodeCursor cursor = this.sourceGraph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
				{
					INodeDescriptor descriptor = this.nodeLookup.GetNodeInfo(cursor.Node);
					Vertex node;
					// GroupBegin and GroupEnd nodes are handled through their GroupNode and get no
					// lane, so each group passes the visited test below only once.
					if (descriptor != null && (NodeKind.GroupBegin == descriptor.Type || NodeKind.GroupEnd == descriptor.Type))
					{
						node = descriptor.GroupNode;
						descriptor = null;
					}
					else
					{
						node = cursor.Node;
					}
					int lane;
					if (descriptor != null)
					{
						SwimlaneLane laneDescriptor = descriptor.SwimLaneDescriptor;
						// The highest lane seen decides how many separators are built at the end.
						lane = ((laneDescriptor != null) ? laneDescriptor.ComputedLaneIndex : -1);
						if (lane > maxLane)
						{
							maxLane = lane;
						}
					}
					else
					{
						lane = -1;
					}
					laneIndices[cursor.Node.Index] = lane;
					// A node is copied only when it has a memento counterpart or a lane of 0 or
					// more. A head-tail value of true marks it preceding, false marks it
					// following, and any other value leaves it unmarked.
					if (!visited.Contains(node))
					{
						visited.Add(node);
						// Ids come from the NodeIdKey provider when it exists; otherwise the
						// vertex itself is the key.
						object mementoNode = idToNode.Get((nodeIds != null) ? nodeIds.GetValue(node) : node);
						if (mementoNode != null || lane >= 0)
						{
							Vertex copy = this.CreateCopiedNode(node);
							SequenceConstraintSupport.NodeConstraintInfo info = this.GetNodeInfo(copy);
							info.representative = node;
							if (mementoNode != null)
							{
								object headOrTail = headTail.GetValue(mementoNode);
								if (true.Equals(headOrTail))
								{
									info.sideKind = 1;
								}
								else if (false.Equals(headOrTail))
								{
									info.sideKind = 2;
								}
								mementoCopies.SetObject(mementoNode, copy);
							}
						}
					}
				}
				// A memento edge becomes a flagged constraint edge only when both ends were copied
				// and the ends do not sit in two different lanes. For example, lanes 0 and 1 drop
				// the edge, lanes 2 and 2 keep it, and lanes -1 and 3 keep it.
				for (IEdgeCursor edgeCursor = memento.GetEdgeCursor(); edgeCursor.IsValid; edgeCursor.Advance())
				{
					Vertex sourceCopy = (Vertex)mementoCopies.GetValue(edgeCursor.Edge.Source);
					Vertex targetCopy = (Vertex)mementoCopies.GetValue(edgeCursor.Edge.Target);
					if (sourceCopy != null && targetCopy != null)
					{
						Vertex sourceNode = this.GetNodeInfo(sourceCopy).representative;
						// A representative whose Graph is not the source graph counts as lane -1,
						// because laneIndices only covers source nodes.
						int sourceLane = (sourceNode.Graph == this.sourceGraph) ? laneIndices[sourceNode.Index] : -1;
						Vertex targetNode = this.GetNodeInfo(targetCopy).representative;
						int targetLane = (targetNode.Graph == this.sourceGraph) ? laneIndices[targetNode.Index] : -1;
						if (sourceLane < 0 || targetLane < 0 || sourceLane == targetLane)
						{
							this.constraintEdgeMap.SetBool(this.constraintGraph.CreateEdge(sourceCopy, targetCopy), true);
						}
					}
				}
				memento.RegisterNodeMap(mementoCopies);
				// The anchor gets a fresh info with no representative and no side.
				this.anchorNode = this.constraintGraph.CreateNode();
				this.nodeInfoMap.SetObject(this.anchorNode, new SequenceConstraintSupport.NodeConstraintInfo());
				// The grouping support is read unconditionally, because later stages call it even
				// when ignoreGrouping is set.
				SwimLaneLayouter grouping = (SwimLaneLayouter)this.sourceGraph.GetDataProvider(HierarchicLayouter.GroupingSupportDpKey).GetValue(this.sourceGraph);
				// An edge whose ends have different parents is moved up so that both ends become
				// children of their closest common parent. An edge that would then join a node to
				// itself is removed.
				if (!this.ignoreGrouping && grouping.Active)
				{
					IEdgeCursor edgeCursor = this.constraintGraph.GetEdgeCursor();
					while (edgeCursor.IsValid)
					{
						Edge edge = edgeCursor.Edge;
						Vertex sourceNode = this.GetNodeInfo(edge.Source).representative;
						Vertex targetNode = this.GetNodeInfo(edge.Target).representative;
						Vertex sourceParent = grouping.GetParentNode(sourceNode);
						Vertex targetParent = grouping.GetParentNode(targetNode);
						if (sourceParent != targetParent)
						{
							if (sourceParent == null)
							{
								// The source is at top level, so the target end climbs to its
								// topmost ancestor, which gets a copy if it has none.
								Vertex topmost = targetParent;
								while (targetParent != null)
								{
									topmost = targetParent;
									targetParent = grouping.GetParentNode(targetParent);
								}
								Vertex topmostCopy = this.GetCopiedNode(topmost);
								if (topmostCopy == null)
								{
									topmostCopy = this.CreateCopiedNode(topmost);
									this.GetNodeInfo(topmostCopy).representative = topmost;
								}
								if (edge.Source != topmostCopy)
								{
									this.constraintGraph.SetEdgeEnds(edge, edge.Source, topmostCopy);
								}
								else
								{
									this.constraintGraph.RemoveEdge(edge);
								}
							}
							else if (targetParent == null)
							{
								Vertex topmost = sourceParent;
								while (sourceParent != null)
								{
									topmost = sourceParent;
									sourceParent = grouping.GetParentNode(sourceParent);
								}
								Vertex topmostCopy = this.GetCopiedNode(topmost);
								if (topmostCopy == null)
								{
									topmostCopy = this.CreateCopiedNode(topmost);
									this.GetNodeInfo(topmostCopy).representative = topmost;
								}
								if (edge.Target != topmostCopy)
								{
									this.constraintGraph.SetEdgeEnds(edge, topmostCopy, edge.Target);
								}
								else
								{
									this.constraintGraph.RemoveEdge(edge);
								}
							}
							else
							{
								// Both ends have different non-null parents. The source's chain,
								// from the node itself up through every parent and a final null,
								// goes into a list and a set, and the target climbs until its
								// parent lies in that set. The list entry just before that common
								// parent is the source-side child. For example, with s in G1 and
								// the target in G2, both groups at top level, the list is s, G1,
								// null and the edge becomes G1→G2.
								IObjectList sourceAncestors = new ObjectList();
								sourceAncestors.Add(sourceNode);
								IObjectSet ancestorSet = new HashSet();
								while (sourceParent != null)
								{
									sourceAncestors.Add(sourceParent);
									ancestorSet.Add(sourceParent);
									sourceParent = grouping.GetParentNode(sourceParent);
								}
								sourceAncestors.Add(sourceParent);
								ancestorSet.Add(sourceParent);
								while (!ancestorSet.Contains(grouping.GetParentNode(targetParent)))
								{
									targetParent = grouping.GetParentNode(targetParent);
								}
								Vertex targetAncestor = targetParent;
								Vertex commonParent = grouping.GetParentNode(targetParent);
								Vertex sourceAncestor = (Vertex)sourceAncestors.GetElementAt(sourceAncestors.IndexOf(commonParent) - 1);
								if (sourceAncestor != targetAncestor)
								{
									Vertex targetAncestorCopy = this.GetCopiedNode(targetAncestor);
									if (targetAncestorCopy == null)
									{
										targetAncestorCopy = this.CreateCopiedNode(targetAncestor);
										this.GetNodeInfo(targetAncestorCopy).representative = targetAncestor;
									}
									Vertex sourceAncestorCopy = this.GetCopiedNode(sourceAncestor);
									if (sourceAncestorCopy == null)
									{
										sourceAncestorCopy = this.CreateCopiedNode(sourceAncestor);
										this.GetNodeInfo(sourceAncestorCopy).representative = sourceAncestor;
									}
									this.constraintGraph.SetEdgeEnds(edge, sourceAncestorCopy, targetAncestorCopy);
								}
								else
								{
									this.constraintGraph.RemoveEdge(edge);
								}
							}
						}
						edgeCursor.Advance();
					}
				}
				// In incremental runs, edges whose ends are both not incremental are removed, and
				// nodes that are not incremental lose their side. Only edges and sides touching
				// incremental nodes remain.
				if (this.incremental)
				{
					ITypedAccessor incrementalNodes = this.sourceGraph.GetDataProvider(HierarchicLayouter.IncrementalNodesDpKey);
					if (incrementalNodes != null)
					{
						// Edges are collected first and removed in a second loop, not while the
						// cursor walks them.
						IObjectList fixedEdges = new ObjectList(this.constraintGraph.EdgeCount);
						for (IEdgeCursor edgeCursor = this.constraintGraph.GetEdgeCursor(); edgeCursor.IsValid; edgeCursor.Advance())
						{
							Edge edge = edgeCursor.Edge;
							if (!incrementalNodes.GetBoolValue(this.GetNodeInfo(edge.Source).representative) && !incrementalNodes.GetBoolValue(this.GetNodeInfo(edge.Target).representative))
							{
								fixedEdges.Add(edge);
							}
						}
						int i = 0;
						int count = fixedEdges.Count;
						while (i < count)
						{
							this.constraintGraph.RemoveEdge((Edge)fixedEdges.GetElementAt(i));
							i++;
						}
						for (INodeCursor cursor = this.constraintGraph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
						{
							SequenceConstraintSupport.NodeConstraintInfo info = this.GetNodeInfo(cursor.Node);
							if (info.sideKind != 0 && !incrementalNodes.GetBoolValue(info.representative))
							{
								info.sideKind = 0;
							}
						}
					}
				}
				// Files each GroupBegin node under its group in headMembers and each GroupEnd node
				// in tailMembers, and lists each group once in order of first appearance. Every
				// owner gets a copy whose representative is set, so every ordinary source node and
				// every group has a copy from here on.
				IMap headMembers = new HashMap();
				IMap tailMembers = new HashMap();
				IObjectList groupNodes = new ObjectList();
				IObjectSet groupNodeSet = new HashSet();
				for (INodeCursor cursor = this.sourceGraph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
				{
					Vertex node = cursor.Node;
					INodeDescriptor descriptor = this.nodeLookup.GetNodeInfo(node);
					Vertex owner;
					bool isGroupMember;
					if (descriptor == null)
					{
						owner = node;
						isGroupMember = false;
					}
					else
					{
						switch (descriptor.Type)
						{
						case NodeKind.GroupBegin:
						{
							owner = descriptor.GroupNode;
							IObjectList members = (IObjectList)headMembers.Get(owner);
							if (members == null)
							{
								members = new ObjectList();
								headMembers.Put(owner, members);
							}
							members.Add(node);
							isGroupMember = true;
							break;
						}
						case NodeKind.GroupEnd:
						{
							owner = descriptor.GroupNode;
							IObjectList members = (IObjectList)tailMembers.Get(owner);
							if (members == null)
							{
								members = new ObjectList();
								tailMembers.Put(owner, members);
							}
							members.Add(node);
							isGroupMember = true;
							break;
						}
						default:
							owner = node;
							isGroupMember = false;
							break;
						}
					}
					if (isGroupMember && !groupNodeSet.Contains(owner))
					{
						groupNodes.Add(owner);
						groupNodeSet.Add(owner);
					}
					Vertex ownerCopy = this.GetCopiedNode(owner);
					if (ownerCopy == null)
					{
						ownerCopy = this.CreateCopiedNode(owner);
					}
					this.GetNodeInfo(ownerCopy).representative = owner;
				}
				IMap groupHeads = new HashMap();
				IMap groupTails = new HashMap();
				int groupIndex = 0;
				int groupCount = groupNodes.Count;
				while (groupIndex < groupCount)
				{
					Vertex group = (Vertex)groupNodes.GetElementAt(groupIndex);
					Vertex groupCopy = this.GetCopiedNode(group);
					SequenceConstraintSupport.NodeConstraintInfo groupInfo = this.GetNodeInfo(groupCopy);
					// A group's side is pushed down to descendants that have none, before the
					// group's copy is replaced.
					if (groupInfo.sideKind != 0)
					{
						this.PropagateSide(grouping, grouping.CollectChildren(group), groupInfo.sideKind);
					}
					// Each group copy is replaced by a head node and a tail node. The head gets an
					// edge from the Source end of each edge that EnumerateOutEdgeList yields for
					// the group copy, keeping that edge's flag.
					Vertex head = this.constraintGraph.CreateNode();
					this.nodeInfoMap.SetObject(head, new SequenceConstraintSupport.NodeConstraintInfo());
					groupHeads.Put(group, head);
					for (IEdgeCursor edgeCursor = groupCopy.EnumerateOutEdgeList(); edgeCursor.IsValid; edgeCursor.Advance())
					{
						Edge edge = edgeCursor.Edge;
						Vertex source = edge.Source;
						if (source.FindOutEdgeTo(head) == null)
						{
							Edge headEdge = this.constraintGraph.CreateEdge(source, head);
							this.constraintEdgeMap.SetBool(headEdge, this.constraintEdgeMap.GetBoolValue(edge));
						}
					}
					// Every GroupBegin member of the group now maps to the head. The head's
					// representative is the member on the lowest Layer, taking the first one on
					// ties; members on layers 3, 1, 1 give the first layer-1 member. Both member
					// lists must exist for each listed group.
					int minLayer = int.MaxValue;
					IObjectList members = (IObjectList)headMembers.Get(group);
					Vertex[] headNodes = (Vertex[])members.CopyToTypedArray(new Vertex[members.Count]);
					for (int k = 0; k < headNodes.Length; k++)
					{
						this.nodeCopies.Put(headNodes[k], head);
						Vertex memberCopy = this.GetCopiedNode(headNodes[k]);
						if (memberCopy != null && head != memberCopy)
						{
							this.constraintGraph.RemoveNode(memberCopy);
						}
						int layer = this.nodeLookup.GetNodeInfo(headNodes[k]).Layer;
						if (minLayer > layer)
						{
							minLayer = layer;
							this.GetNodeInfo(head).representative = headNodes[k];
						}
					}
					// The tail mirrors the head, taking the Target ends of the edges that
					// EnumerateInEdgeList yields and the GroupEnd members.
					Vertex tail = this.constraintGraph.CreateNode();
					this.nodeInfoMap.SetObject(tail, new SequenceConstraintSupport.NodeConstraintInfo());
					groupTails.Put(group, tail);
					for (IEdgeCursor edgeCursor = groupCopy.EnumerateInEdgeList(); edgeCursor.IsValid; edgeCursor.Advance())
					{
						Edge edge = edgeCursor.Edge;
						Vertex target = edge.Target;
						if (target.FindInEdgeFrom(tail) == null)
						{
							Edge tailEdge = this.constraintGraph.CreateEdge(tail, target);
							this.constraintEdgeMap.SetBool(tailEdge, this.constraintEdgeMap.GetBoolValue(edge));
						}
					}
					minLayer = int.MaxValue;
					members = (IObjectList)tailMembers.Get(group);
					Vertex[] tailNodes = (Vertex[])members.CopyToTypedArray(new Vertex[members.Count]);
					for (int l = 0; l < tailNodes.Length; l++)
					{
						this.nodeCopies.Put(tailNodes[l], tail);
						Vertex memberCopy = this.GetCopiedNode(tailNodes[l]);
						if (memberCopy != null && tail != memberCopy)
						{
							this.constraintGraph.RemoveNode(memberCopy);
						}
						int layer = this.nodeLookup.GetNodeInfo(tailNodes[l]).Layer;
						if (minLayer > layer)
						{
							minLayer = layer;
							this.GetNodeInfo(tail).representative = tailNodes[l];
						}
					}
					// An unflagged edge from head to tail puts the group's start before its end.
					if (head != tail && head.FindOutEdgeTo(tail) == null)
					{
						this.constraintGraph.CreateEdge(head, tail);
					}
					groupIndex++;
				}
				// The group copies are dropped. Removing their nodeCopies entries makes
				// GetCopiedNode return null for group vertices from now on.
				for (int m = 0; m < groupNodes.Count; m++)
				{
					Vertex group = (Vertex)groupNodes.GetElementAt(m);
					Vertex groupCopy = this.GetCopiedNode(group);
					this.constraintGraph.RemoveNode(groupCopy);
					this.nodeCopies.Remove(group);
				}
				// A head becomes preceding when any copied descendant is preceding, and a tail
				// becomes following when any copied descendant is following. GetDescendantSides
				// ORs the side values, so 1|2 = 3 marks both, and results are cached per group in
				// groupSides.
				IMap groupSides = new HashMap();
				for (int n = 0; n < groupNodes.Count; n++)
				{
					Vertex group = (Vertex)groupNodes.GetElementAt(n);
					if ((this.GetDescendantSides(group, groupSides, grouping) & 1) != 0)
					{
						this.GetNodeInfo((Vertex)groupHeads.Get(group)).sideKind = 1;
					}
					if ((this.GetDescendantSides(group, groupSides, grouping) & 2) != 0)
					{
						this.GetNodeInfo((Vertex)groupTails.Get(group)).sideKind = 2;
					}
				}
				// Turns side markers into edges. Each preceding node gets a flagged edge to every
				// node that is not preceding, and each following node gets one from every node
				// that is not following; existing edges are flagged rather than duplicated. The
				// head or tail of any group containing the marked node, and nodes for which
				// IsGroupNodeInfo holds, are skipped. The anchor is skipped as a source but not as
				// a target.
				for (INodeCursor cursor = this.constraintGraph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
				{
					Vertex node = cursor.Node;
					if (node != this.anchorNode)
					{
						sbyte side = this.GetNodeInfo(node).sideKind;
						if (1 == side)
						{
							for (INodeCursor otherCursor = this.constraintGraph.GetNodeCursor(); otherCursor.IsValid; otherCursor.Advance())
							{
								Vertex other = otherCursor.Node;
								SequenceConstraintSupport.NodeConstraintInfo otherInfo = this.GetNodeInfo(other);
								if (otherInfo.sideKind != 1 && !this.IsInGroupHead(grouping, this.nodeLookup, node, other) && !this.IsGroupNodeInfo(otherInfo))
								{
									Edge edge = node.FindOutEdgeTo(other);
									if (edge == null)
									{
										edge = this.constraintGraph.CreateEdge(node, other);
									}
									this.constraintEdgeMap.SetBool(edge, true);
								}
							}
						}
						else if (2 == side)
						{
							for (INodeCursor otherCursor = this.constraintGraph.GetNodeCursor(); otherCursor.IsValid; otherCursor.Advance())
							{
								Vertex other = otherCursor.Node;
								SequenceConstraintSupport.NodeConstraintInfo otherInfo = this.GetNodeInfo(other);
								if (otherInfo.sideKind != 2 && !this.IsInGroupTail(grouping, this.nodeLookup, node, other) && !this.IsGroupNodeInfo(otherInfo))
								{
									Edge edge = node.FindInEdgeFrom(other);
									if (edge == null)
									{
										edge = this.constraintGraph.CreateEdge(other, node);
									}
									this.constraintEdgeMap.SetBool(edge, true);
								}
							}
						}
						// A head, whose representative is a GroupBegin vertex, gets unflagged
						// edges to the heads of its child groups and to the copies of its other
						// children. A tail gets edges from child tails and child copies, so
						// children fall between their parent's head and tail.
						INodeDescriptor descriptor = this.nodeLookup.GetNodeInfo(this.GetNodeInfo(node).representative);
						if (descriptor != null)
						{
							Vertex group = descriptor.GroupNode;
							switch (descriptor.Type)
							{
							case NodeKind.GroupBegin:
								for (INodeCursor childCursor = grouping.CollectChildren(group).GetNodeCursor(); childCursor.IsValid; childCursor.Advance())
								{
									if (grouping.IsGroupedNode(childCursor.Node))
									{
										Vertex childHead = (Vertex)groupHeads.Get(childCursor.Node);
										if (node != childHead && childHead != null && node.FindOutEdgeTo(childHead) == null)
										{
											this.constraintGraph.CreateEdge(node, childHead);
										}
									}
									else
									{
										INodeDescriptor childDescriptor = this.nodeLookup.GetNodeInfo(childCursor.Node);
										if (childDescriptor == null || (NodeKind.GroupBegin != childDescriptor.Type && NodeKind.GroupEnd != childDescriptor.Type))
										{
											Vertex childCopy = this.GetCopiedNode(childCursor.Node);
											if (node != childCopy && childCopy != null && node.FindOutEdgeTo(childCopy) == null)
											{
												this.constraintGraph.CreateEdge(node, childCopy);
											}
										}
									}
								}
								break;
							case NodeKind.GroupEnd:
								for (INodeCursor childCursor = grouping.CollectChildren(group).GetNodeCursor(); childCursor.IsValid; childCursor.Advance())
								{
									if (grouping.IsGroupedNode(childCursor.Node))
									{
										Vertex childTail = (Vertex)groupTails.Get(childCursor.Node);
										if (node != childTail && childTail != null && node.FindInEdgeFrom(childTail) == null)
										{
											this.constraintGraph.CreateEdge(childTail, node);
										}
									}
									else
									{
										INodeDescriptor childDescriptor = this.nodeLookup.GetNodeInfo(childCursor.Node);
										if (childDescriptor == null || (NodeKind.GroupBegin != childDescriptor.Type && NodeKind.GroupEnd != childDescriptor.Type))
										{
											Vertex childCopy = this.GetCopiedNode(childCursor.Node);
											if (node != childCopy && childCopy != null && node.FindInEdgeFrom(childCopy) == null)
											{
												this.constraintGraph.CreateEdge(childCopy, node);
											}
										}
									}
								}
								break;
							}
						}
					}
				}
				// With lanes numbered up to maxLane, maxLane separator nodes are chained in order,
				// and each lane-L node is put after separator L-1 and before separator L. With
				// maxLane 2, lane 0 nodes precede s0, lane 1 nodes sit between s0 and s1, and lane
				// 2 nodes follow s1. With only lane 0, nothing is added.
				if (maxLane > 0)
				{
					Vertex[] laneSeparators = new Vertex[maxLane];
					for (int i = 0; i < laneSeparators.Length; i++)
					{
						// Separators are copies of null with fresh infos. Each call remaps the
						// null key, so separators are reached only through this array.
						laneSeparators[i] = this.CreateCopiedNode(null);
						if (i > 0)
						{
							this.constraintGraph.CreateEdge(laneSeparators[i - 1], laneSeparators[i]);
						}
					}
					for (INodeCursor cursor = this.sourceGraph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
					{
						Vertex node = cursor.Node;
						int lane = laneIndices[node.Index];
						if (lane >= 0)
						{
							if (lane > 0)
							{
								// Every lane node has a copy, since a lane of 0 or more caused one
								// in the first stage.
								this.constraintGraph.CreateEdge(laneSeparators[lane - 1], this.GetCopiedNode(node));
							}
							if (lane < laneSeparators.Length)
							{
								this.constraintGraph.CreateEdge(this.GetCopiedNode(node), laneSeparators[lane]);
							}
						}
					}
				}
				// Flagged constraint edges weigh 1 and all other edges weigh the current edge
				// tally, so flagged edges are the cheaper ones for MakeAcyclic to break.
				int edgeCount = this.constraintGraph.EdgeTally;
				App.Grid.Layout.ConstraintLayerer.MakeAcyclic(this.constraintGraph, new SequenceConstraintSupport.ConstraintState.ConstraintWeightProvider(this, edgeCount));
				// Creates a fresh order array sized to the final node count. The check throws if a
				// cycle is left.
				this.topologicalOrder = new int[this.constraintGraph.NodeCount];
				if (!GraphSorting.IsAcyclic(this.constraintGraph, this.topologicalOrder))
				{
					throw new ArgumentException("Cyclic sequence constraints!");
				}
				// Every node present now gets a matrix row equal to its Index; copies created
				// later keep -1.
				for (INodeCursor cursor = this.constraintGraph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
				{
					this.GetNodeInfo(cursor.Node).matrixIndex = cursor.Node.Index;
				}
				// All-pairs distances are computed with unit weights, and the matrix records an
				// entry as reachable when its distance is finite.
				double[] weights = new double[this.constraintGraph.EdgeCount];
				double[][] distances = (double[][])UtilityHelpers.CreateJaggedArray(typeof(double), this.constraintGraph.NodeCount, this.constraintGraph.NodeCount);
				ArraySorter.Fill(weights, 1.0);
				ShortestPaths.TryUpdatePotentials(this.constraintGraph, true, weights, distances);
				this.reachability = (bool[][])UtilityHelpers.CreateJaggedArray(typeof(bool), distances.Length, distances.Length);
				for (int row = 0; row < this.reachability.Length; row++)
				{
					for (int column = 0; column < this.reachability[row].Length; column++)
					{
						this.reachability[row][column] = !double.IsInfinity(distances[row][column]);
					}
				}
			}

			/// <summary>
			/// Drops the reachability matrix; SetEnabled calls this after each merge.
			/// </summary>
			internal void ResetReachability()
			{
				this.reachability = null;
			}

			internal SequenceConstraintSupport.NodeConstraintInfo GetNodeInfo(Vertex node)
			{
				return (SequenceConstraintSupport.NodeConstraintInfo)this.nodeInfoMap.GetValue(node);
			}

			/// <summary>
			/// Returns null for vertices never copied or whose entry was removed.
			/// </summary>
			internal Vertex GetCopiedNode(Vertex node)
			{
				return (Vertex)this.nodeCopies.Get(node);
			}

			/// <summary>
			/// Adds a node with a fresh info and maps original to it, replacing any earlier mapping
			/// for original. Callers set the representative themselves when they need one.
			/// </summary>
			internal Vertex CreateCopiedNode(Vertex original)
			{
				Vertex copy = this.constraintGraph.CreateNode();
				this.nodeCopies.Put(original, copy);
				this.nodeInfoMap.SetObject(copy, new SequenceConstraintSupport.NodeConstraintInfo());
				return copy;
			}

			/// <summary>
			/// True when other stands for a GroupBegin vertex of a group that node's representative
			/// descends from. A missing representative on either node gives false.
			/// </summary>
			private bool IsInGroupHead(SwimLaneLayouter grouping, App.Grid.Layout.INodeLookup lookup, Vertex node, Vertex other)
			{
				Vertex nodeRepresentative = this.GetNodeInfo(node).representative;
				Vertex otherRepresentative = this.GetNodeInfo(other).representative;
				if (nodeRepresentative != null && otherRepresentative != null)
				{
					INodeDescriptor descriptor = lookup.GetNodeInfo(otherRepresentative);
					return descriptor != null && descriptor.Type == NodeKind.GroupBegin && grouping.IsDescendantOf(nodeRepresentative, descriptor.GroupNode);
				}
				return false;
			}

			/// <summary>
			/// The same test, for GroupEnd vertices.
			/// </summary>
			private bool IsInGroupTail(SwimLaneLayouter grouping, App.Grid.Layout.INodeLookup lookup, Vertex node, Vertex other)
			{
				Vertex nodeRepresentative = this.GetNodeInfo(node).representative;
				Vertex otherRepresentative = this.GetNodeInfo(other).representative;
				if (nodeRepresentative != null && otherRepresentative != null)
				{
					INodeDescriptor descriptor = lookup.GetNodeInfo(otherRepresentative);
					return descriptor != null && descriptor.Type == NodeKind.GroupEnd && grouping.IsDescendantOf(nodeRepresentative, descriptor.GroupNode);
				}
				return false;
			}

			/// <summary>
			/// Gives each copied node in nodes the side when it has none yet, then recurses into
			/// grouped nodes with the side they end up with, which may be their own. A parent
			/// marked 1 over a child group already marked 2 leaves the child at 2 and pushes 2
			/// further down.
			/// </summary>
			private void PropagateSide(SwimLaneLayouter grouping, NodeList nodes, sbyte side)
			{
				for (INodeCursor cursor = nodes.GetNodeCursor(); cursor.IsValid; cursor.Advance())
				{
					Vertex copy = this.GetCopiedNode(cursor.Node);
					if (copy != null && this.GetNodeInfo(copy).sideKind == 0)
					{
						this.GetNodeInfo(copy).sideKind = side;
					}
					sbyte copySide = (copy != null) ? this.GetNodeInfo(copy).sideKind : (sbyte)0;
					if (copySide != 0 && grouping.IsGroupedNode(cursor.Node))
					{
						this.PropagateSide(grouping, grouping.CollectChildren(cursor.Node), copySide);
					}
				}
			}

			/// <summary>
			/// ORs the sides of all copied descendants of group and stores the boxed result in
			/// cache, so a second call for the same group only reads the map.
			/// </summary>
			private int GetDescendantSides(Vertex group, IMap cache, SwimLaneLayouter grouping)
			{
				object sides = cache.Get(group);
				if (sides == null)
				{
					int combined = 0;
					for (INodeCursor cursor = grouping.CollectDescendants(group).GetNodeCursor(); cursor.IsValid; cursor.Advance())
					{
						Vertex copy = this.GetCopiedNode(cursor.Node);
						if (copy != null)
						{
							combined |= (int)this.GetNodeInfo(copy).sideKind;
						}
					}
					sides = combined;
					cache.Put(group, sides);
				}
				return (int)sides;
			}

			/// <summary>
			/// The code writes these values as the literals 1 and 2; 0 means no side.
			/// </summary>
			internal const sbyte PrecedingSide = 1;

			internal const sbyte FollowingSide = 2;

			internal readonly Graph2 constraintGraph;

			private readonly IMutableStore nodeInfoMap;

			private readonly IMutablePropertyStore constraintEdgeMap;

			private readonly IMap nodeCopies;

			private readonly Graph2 sourceGraph;

			private readonly App.Grid.Layout.INodeLookup nodeLookup;

			private readonly bool incremental;

			private readonly bool ignoreGrouping;

			/// <summary>
			/// Indexed by constraint node Index; may be longer than the node count when it is
			/// reused.
			/// </summary>
			internal int[] topologicalOrder;

			/// <summary>
			/// Rows and columns are matrix indices from InitializeFromGraph; null after
			/// ResetReachability.
			/// </summary>
			internal bool[][] reachability;

			internal Vertex anchorNode;

			/// <summary>
			/// Edge weights for MakeAcyclic: 1 for flagged constraint edges and the given default
			/// for all others.
			/// </summary>
			private sealed class ConstraintWeightProvider : DataProviderBase2
			{
				public ConstraintWeightProvider(SequenceConstraintSupport.ConstraintState state, int defaultWeight)
				{
					this.state = state;
					this.defaultWeight = defaultWeight;
				}

				public override int GetIntValue(object edge)
				{
					if (this.state.constraintEdgeMap.GetBoolValue(edge))
					{
						return 1;
					}
					return this.defaultWeight;
				}

				private readonly int defaultWeight;

				private readonly SequenceConstraintSupport.ConstraintState state;
			}
		}

		/// <summary>
		/// Per-copy data: the source vertex the copy stands for, its side (0 none, 1 preceding, 2
		/// following), and its row in the reachability matrix, or -1 when it has none.
		/// </summary>
		private sealed class NodeConstraintInfo
		{
			internal NodeConstraintInfo()
			{
				this.representative = null;
				this.sideKind = 0;
				this.matrixIndex = -1;
			}

			internal bool IsPrecedingSide()
			{
				return 1 == this.sideKind;
			}

			internal bool IsFollowingSide()
			{
				return 2 == this.sideKind;
			}

			internal Vertex representative;

			internal sbyte sideKind;

			internal int matrixIndex;
		}
	}
}
