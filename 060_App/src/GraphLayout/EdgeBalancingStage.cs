/*
 * After the wrapped step runs, assigns source-end and target-end group ids so that edges meeting
 * at busy nodes share a group, then hands the editor one group descriptor per edge.
 * AssignEdgeGroups first records each node's layer. It then counts, for each node, its groupable
 * in-edges and out-edges, split into forward and backward by layer order. Next it repeatedly takes
 * the node with the largest remaining count as a hub whose edges get a common id. CanGroup decides
 * for one edge end whether a fixed side or port candidates forbid grouping, and IsBackward
 * compares the layers of both ends.
 */
namespace GraphLayout
{
	internal class EdgeBalancingStage : App.Grid.Layout.IRouteStep
	{
		/// <summary>
		/// Wrapped step that runs before this stage in Execute and Finish; when null, only the
		/// grouping runs.
		/// </summary>
		internal App.Grid.Layout.IRouteStep inner;
		[System.Runtime.CompilerServices.SpecialName]
		public virtual App.Grid.Layout.IRouteStep Inner() => inner;
		internal EdgeBalancingStage(App.Grid.Layout.IRouteStep innerStep)
		{
			this.inner = innerStep;
		}
		/// <summary>
		/// Runs the wrapped step first, then the grouping with the same arguments.
		/// </summary>
		public virtual void Execute(App.Maps.LayoutGraph graph, App.Grid.Layout.ILayerCollection layers, App.Grid.Layout.INodeLookup lookup, App.Grid.Layout.IGraphEditor editor)
		{
			if (this.inner != null)
			{
				this.inner.Execute(graph, layers, lookup, editor);
			}
			GraphLayout.EdgeBalancingStage.AssignEdgeGroups(graph, layers, editor, lookup);
		}
		/// <summary>
		/// Only forwards to the wrapped step; this stage adds no finishing work of its own.
		/// </summary>
		public virtual void Finish(App.Maps.LayoutGraph graph, App.Grid.Layout.ILayerCollection layers, App.Grid.Layout.INodeLookup lookup, App.Grid.Layout.IGraphEditor editor)
		{
			if (this.inner != null)
			{
				this.inner.Finish(graph, layers, lookup, editor);
				return;
			}
		}
		/// <summary>
		/// Returns false when the chosen end (the source when atSource, else the target) may not
		/// join a group. That happens when its node has any value in the fixed port candidate
		/// provider, its port constraint names a specific side, or it has a non-empty candidate
		/// list. A null provider, null descriptor or null constraint leaves the end groupable.
		/// </summary>
		private static bool CanGroup(GraphAlgorithms.Edge edge, App.Grid.Layout.INodeLookup lookup, bool atSource, GraphAlgorithms.ITypedAccessor fixedPorts)
		{
			if (atSource)
			{
				if (fixedPorts != null && fixedPorts.GetValue(edge.Source) != null)
				{
					return false;
				}
				App.Grid.Layout.IEdgeDescriptor sourceInfo = lookup.GetEdgeInfo(edge);
				if (sourceInfo != null)
				{
					if (sourceInfo.SourcePortConstraint != null && !sourceInfo.SourcePortConstraint.AtAnySide)
					{
						return false;
					}
					if (sourceInfo.SourceCandidates != null && !sourceInfo.SourceCandidates.Empty)
					{
						return false;
					}
				}
				return true;
			}
			if (fixedPorts != null && fixedPorts.GetValue(edge.Target) != null)
			{
				return false;
			}
			App.Grid.Layout.IEdgeDescriptor targetInfo = lookup.GetEdgeInfo(edge);
			if (targetInfo != null)
			{
				if (targetInfo.TargetPortConstraint != null && !targetInfo.TargetPortConstraint.AtAnySide)
				{
					return false;
				}
				if (targetInfo.TargetCandidates != null && !targetInfo.TargetCandidates.Empty)
				{
					return false;
				}
			}
			return true;
		}
		private static void AssignEdgeGroups(App.Maps.LayoutGraph graph, App.Grid.Layout.ILayerCollection layers, App.Grid.Layout.IGraphEditor editor, App.Grid.Layout.INodeLookup lookup)
		{
			GraphAlgorithms.ITypedAccessor fixedPorts = graph.GetDataProvider(App.Maps.PortCandidateSet.DpKey);
			// Maps each node to the index of the layer holding it, so IsBackward can compare the
			// layers of an edge's ends.
			GraphAlgorithms.IMutableStore layerIndex = Algorithms.MapFactory.CreateDefaultNodeMap();
			for (int i = 0; i < layers.GetLayerCount(); i++)
			{
				App.Grid.Layout.ILayerList layer = layers.GetLayer(i);
				GraphAlgorithms.INodeCursor layerNodes = layer.List.GetNodeCursor();
				while (layerNodes.IsValid)
				{
					GraphAlgorithms.Vertex node = layerNodes.Node;
					layerIndex.SetInt(node, i);
					layerNodes.Advance();
				}
			}
			// Group ids per edge for its source end and target end; an end without an entry stays
			// ungrouped.
			GraphAlgorithms.IMutablePropertyStore sourceGroups = Algorithms.MapFactory.CreateDefaultWritableNodeMap();
			GraphAlgorithms.IMutablePropertyStore targetGroups = Algorithms.MapFactory.CreateDefaultWritableNodeMap();
			// The queues hold negated counts, so MinPriority and RemoveMin yield the node with the
			// most edges: counts 3 and 5 are stored as -3 and -5, and -5 comes first.
			Algorithms.IntPriorityQueue inForward = new Algorithms.IntPriorityQueue(graph);
			Algorithms.IntPriorityQueue outForward = new Algorithms.IntPriorityQueue(graph);
			Algorithms.IntPriorityQueue inBackward = new Algorithms.IntPriorityQueue(graph);
			Algorithms.IntPriorityQueue outBackward = new Algorithms.IntPriorityQueue(graph);
			GraphAlgorithms.INodeCursor nodes = graph.GetNodeCursor();
			while (nodes.IsValid)
			{
				GraphAlgorithms.Vertex node = nodes.Node;
				int inForwardCount = 0;
				int inBackwardCount = 0;
				GraphAlgorithms.IEdgeCursor inEdges = node.EnumerateInEdgeList();
				while (inEdges.IsValid)
				{
					GraphAlgorithms.Edge edge = inEdges.Edge;
					// Self-loops never join groups. Every other edge counts as backward only when
					// its source lies in a later layer than its target, so an edge within one
					// layer counts as forward.
					if (!edge.SelfLoop && GraphLayout.EdgeBalancingStage.CanGroup(edge, lookup, true, fixedPorts))
					{
						if (GraphLayout.EdgeBalancingStage.IsBackward(edge, layerIndex))
						{
							inBackwardCount++;
						}
						else
						{
							inForwardCount++;
						}
					}
					inEdges.Advance();
				}
				inForward.Add(node, -inForwardCount);
				inBackward.Add(node, -inBackwardCount);
				int outForwardCount = 0;
				int outBackwardCount = 0;
				GraphAlgorithms.IEdgeCursor outEdges = node.EnumerateOutEdgeList();
				while (outEdges.IsValid)
				{
					GraphAlgorithms.Edge edge = outEdges.Edge;
					if (!edge.SelfLoop && GraphLayout.EdgeBalancingStage.CanGroup(edge, lookup, false, fixedPorts))
					{
						if (GraphLayout.EdgeBalancingStage.IsBackward(edge, layerIndex))
						{
							outBackwardCount++;
						}
						else
						{
							outForwardCount++;
						}
					}
					outEdges.Advance();
				}
				outForward.Add(node, -outForwardCount);
				outBackward.Add(node, -outBackwardCount);
				nodes.Advance();
			}
			// Keeps picking hubs while some in-queue and some out-queue still hold nodes; once
			// either side is empty, no further ids are handed out.
			while ((!inForward.Empty || !inBackward.Empty) && (!outForward.Empty || !outBackward.Empty))
			{
				int outMax = 0;
				bool outIsBackward = false;
				int inMax = 0;
				bool inIsBackward = false;
				// Finds the largest remaining count on each side. With equal counts the backward
				// queue wins because of >=, so forward 4 against backward 4 picks backward.
				if (!inForward.Empty)
				{
					inMax = -inForward.MinPriority;
				}
				if (!inBackward.Empty && -inBackward.MinPriority >= inMax)
				{
					inMax = -inBackward.MinPriority;
					inIsBackward = true;
				}
				if (!outForward.Empty)
				{
					outMax = -outForward.MinPriority;
				}
				if (!outBackward.Empty && -outBackward.MinPriority >= outMax)
				{
					outMax = -outBackward.MinPriority;
					outIsBackward = true;
				}
				// An out-hub is chosen only with a strictly larger count, so a tie such as 3
				// against 3 processes an in-hub.
				if (outMax > inMax)
				{
					if (outIsBackward)
					{
						// The hub leaves only this queue. Each edge it groups then adds 1 to a
						// negated entry in the matching in-queue, which lowers that node's
						// remaining count by one.
						GraphAlgorithms.Vertex hub = outBackward.RemoveMin();
						GraphAlgorithms.IEdgeCursor hubEdges = hub.EnumerateOutEdgeList();
						while (hubEdges.IsValid)
						{
							GraphAlgorithms.Edge edge = hubEdges.Edge;
							if (sourceGroups.GetValue(edge) == null && !edge.SelfLoop && GraphLayout.EdgeBalancingStage.CanGroup(edge, lookup, false, fixedPorts) && GraphLayout.EdgeBalancingStage.IsBackward(edge, layerIndex))
							{
								// An id is set only when the hub's count was above 1, so lone
								// edges stay ungrouped. The id is a prefix plus the hub index: hub
								// 7 gives inbackward7, which keeps the forward and backward groups
								// of one hub apart.
								if (outMax > 1)
								{
									targetGroups.SetObject(edge, "inbackward" + hub.Index);
								}
								inBackward.UpdatePriority(edge.Source, inBackward.GetPriority(edge.Source) + 1);
							}
							hubEdges.Advance();
						}
					}
					else
					{
						GraphAlgorithms.Vertex hub = outForward.RemoveMin();
						GraphAlgorithms.IEdgeCursor hubEdges = hub.EnumerateOutEdgeList();
						while (hubEdges.IsValid)
						{
							GraphAlgorithms.Edge edge = hubEdges.Edge;
							if (sourceGroups.GetValue(edge) == null && !edge.SelfLoop && GraphLayout.EdgeBalancingStage.CanGroup(edge, lookup, false, fixedPorts) && !GraphLayout.EdgeBalancingStage.IsBackward(edge, layerIndex))
							{
								if (outMax > 1)
								{
									targetGroups.SetObject(edge, "inforward" + hub.Index);
								}
								inForward.UpdatePriority(edge.Source, inForward.GetPriority(edge.Source) + 1);
							}
							hubEdges.Advance();
						}
					}
				}
				else
				{
					// In-hubs mirror the out-hub branch: edges entering the hub get a source-end
					// id, and the out-queues are lowered.
					if (inIsBackward)
					{
						GraphAlgorithms.Vertex hub = inBackward.RemoveMin();
						GraphAlgorithms.IEdgeCursor hubEdges = hub.EnumerateInEdgeList();
						while (hubEdges.IsValid)
						{
							GraphAlgorithms.Edge edge = hubEdges.Edge;
							if (targetGroups.GetValue(edge) == null && !edge.SelfLoop && GraphLayout.EdgeBalancingStage.CanGroup(edge, lookup, true, fixedPorts) && GraphLayout.EdgeBalancingStage.IsBackward(edge, layerIndex))
							{
								if (inMax > 1)
								{
									sourceGroups.SetObject(edge, "outbackward" + hub.Index);
								}
								outBackward.UpdatePriority(edge.Target, outBackward.GetPriority(edge.Target) + 1);
							}
							hubEdges.Advance();
						}
					}
					else
					{
						GraphAlgorithms.Vertex hub = inForward.RemoveMin();
						GraphAlgorithms.IEdgeCursor hubEdges = hub.EnumerateInEdgeList();
						while (hubEdges.IsValid)
						{
							GraphAlgorithms.Edge edge = hubEdges.Edge;
							if (targetGroups.GetValue(edge) == null && !edge.SelfLoop && GraphLayout.EdgeBalancingStage.CanGroup(edge, lookup, true, fixedPorts) && !GraphLayout.EdgeBalancingStage.IsBackward(edge, layerIndex))
							{
								if (inMax > 1)
								{
									sourceGroups.SetObject(edge, "outforward" + hub.Index);
								}
								outForward.UpdatePriority(edge.Target, outForward.GetPriority(edge.Target) + 1);
							}
							hubEdges.Advance();
						}
					}
				}
			}
			// Copies each edge's id to its other end when that end is groupable, checking the
			// source-end id first. If both ids are set and the target end is groupable, the
			// source-end id overwrites the target-end id.
			GraphAlgorithms.IEdgeCursor allEdges = graph.GetEdgeCursor();
			while (allEdges.IsValid)
			{
				GraphAlgorithms.Edge edge = allEdges.Edge;
				if (sourceGroups.GetValue(edge) != null && GraphLayout.EdgeBalancingStage.CanGroup(edge, lookup, false, fixedPorts))
				{
					targetGroups.SetObject(edge, sourceGroups.GetValue(edge));
				}
				else
				{
					if (targetGroups.GetValue(edge) != null && GraphLayout.EdgeBalancingStage.CanGroup(edge, lookup, true, fixedPorts))
					{
						sourceGroups.SetObject(edge, targetGroups.GetValue(edge));
					}
				}
				allEdges.Advance();
			}
			GraphAlgorithms.IEdgeCursor groupedEdges = graph.GetEdgeCursor();
			while (groupedEdges.IsValid)
			{
				GraphAlgorithms.Edge edge = groupedEdges.Edge;
				object sourceGroup = sourceGroups.GetValue(edge);
				object targetGroup = targetGroups.GetValue(edge);
				// Every edge gets a descriptor, with null for each ungrouped end.
				editor.CreateGroupEdgeDescriptor(edge, sourceGroup, targetGroup);
				groupedEdges.Advance();
			}
		}
		/// <summary>
		/// True only when the source's layer index is strictly greater than the target's.
		/// </summary>
		private static bool IsBackward(GraphAlgorithms.Edge edge, GraphAlgorithms.IMutableStore layerIndex)
		{
			return layerIndex.GetIntValue(edge.Source) > layerIndex.GetIntValue(edge.Target);
		}
	}
}
