/*
 * Undoes chains of edges: for an edge whose chain can be routed, it deletes each chain edge and
 * its twin. It then joins the two remaining edges at every freed active node of out-degree two
 * into one edge. The node and its partition are removed along the way. The ordering's inner and
 * outer edge lists, counters, owner lists and secondary-edge pairings are kept in step with the
 * graph. ReduceSeriesEdges drives the process, MergeEdgePair removes one edge pair, and
 * CollapseNode joins the edges at one node.
 */
using System.Collections;

namespace GraphLayout
{
	/// <summary> 
	/// Merges chains of edges that run through nodes of degree two
	/// back into single edges.
	/// </summary> 
	internal class EdgeReducer
	{
		private PlanarOrdering ordering;
		private GraphAlgorithms.Graph2 graph;
		private PartitionTree partitions;
		/// <summary>
		/// This is the edge whose chain is being reduced; CollapseNode lowers its counter once for
		/// each node it removes.
		/// </summary>
		private GraphAlgorithms.Edge currentEdge;

		public EdgeReducer(PlanarOrdering context)
		{
            currentEdge = null;
			ordering = context;
			graph = ordering.OwningGraph();
			partitions = ordering.SideTable();
		}

		/// <summary>
		/// Edges with higher counters go first. An edge is reduced only when it is untagged, has a
		/// counter of at least one and an owner list, and EdgeRouter2.CanRoute accepts it. Then
		/// every edge of its owner list is merged and the edge is routed as a single edge.
		/// </summary>
		public virtual void ReduceSeriesEdges(GraphAlgorithms.EdgeList2 edges)
		{
			SortByCounter(edges);

			for (GraphAlgorithms.IEdgeCursor cursor = edges.GetCursor2(); cursor.IsValid; cursor.Advance())
			{
				currentEdge = cursor.Edge;
				if (!ordering.IsTagged(currentEdge) && ordering.GetCounter(currentEdge) >= 1)
				{
					GraphAlgorithms.EdgeList2 chain = ordering.GetOwnerList(currentEdge);
					if (chain != null) 
					{        
						if (EdgeRouter2.CanRoute(ordering, currentEdge))
						{							
							ReduceEdgesOf(chain);
							EdgeRouter2.RouteSingleEdge(ordering, currentEdge);    
						}
					}
				}
			}
		}


		public virtual void ReduceEdgesOf(GraphAlgorithms.EdgeList2 edges)
		{			
			for (GraphAlgorithms.IEdgeCursor cursor = edges.GetCursor2(); cursor.IsValid; cursor.Advance())
			{
				MergeEdgePair(cursor.Edge);
			}
		}

		/// <summary>
		/// The lists used depend on the partitions. When the source's partition equals Clone of the
		/// target's, which is the step PrepareDualGraph uses to climb toward a common ancestor, the
		/// edge is inner at its source and its twin outer at its target. The mirror case swaps
		/// these roles; otherwise both are outer edges.
		/// </summary>
		public virtual void MergeEdgePair(GraphAlgorithms.Edge edge)
		{         
			GraphAlgorithms.Edge twin = ordering.TwinOf(edge);
			ordering.GetSuccessorEdge(edge);
			ordering.GetPredecessorEdge(edge);
			GraphAlgorithms.Vertex source = edge.Source;
			GraphAlgorithms.Vertex target = edge.Target;
			Side sourceSide = this.partitions.GetPartition(source);
			Side targetSide = this.partitions.GetPartition(target);
			if (sourceSide == targetSide.Clone())
			{
				ordering.RemoveInnerEdge(source, edge);
				ordering.RemoveOuterEdge(target, twin);
				this.graph.RemoveEdge(edge);
				graph.RemoveEdge(twin);

				if (ordering.IsNodeActive(target)) 
				{
					this.CollapseNode(target);       
				}
			}
			else
			{
				if (targetSide == sourceSide.Clone())
				{
					ordering.RemoveInnerEdge(target, twin);
					ordering.RemoveOuterEdge(source, edge);
					this.graph.RemoveEdge(edge);
					graph.RemoveEdge(twin);

					if (ordering.IsNodeActive(source)) 
					{
						this.CollapseNode(source);       
					}
				}
				else
				{
					ordering.RemoveOuterEdge(target, twin);
					ordering.RemoveOuterEdge(source, edge);
					this.graph.RemoveEdge(edge);
					graph.RemoveEdge(twin);
					if (ordering.IsNodeActive(source)) 
					{
						this.CollapseNode(source);       
					}             
					if (ordering.IsNodeActive(target)) 
					{
						this.CollapseNode(target);       
					}             
				}
			}
		}

		/// <summary>
		/// Joins the two edges at a node of out-degree two into one edge; a node of any other
		/// out-degree is left alone.
		/// </summary>
		private void CollapseNode(GraphAlgorithms.Vertex node) 
		{
			GraphAlgorithms.Edge firstEdge;
			GraphAlgorithms.Edge secondEdge;
			GraphAlgorithms.Edge firstTwin;
			GraphAlgorithms.Edge mergedEdge;
			GraphAlgorithms.Edge chainEdge;
			GraphAlgorithms.EdgeList2 chain;
			GraphAlgorithms.Edge successor;
			GraphAlgorithms.Edge mergedTwin;
			GraphAlgorithms.ChainLink link;
			GraphAlgorithms.Vertex mergedSource;
			GraphAlgorithms.Vertex mergedTarget;
			if (node.OutDegree != 2) 
			{      
				return;   
			}
			firstEdge = this.ordering.GetOuterEdges(node).FirstEdge();
			// When the node's first outer edge is mirrored, its twin becomes the second edge and
			// that edge's predecessor the first. Otherwise the first edge's successor is the
			// second.
			if (ordering.IsMirrored(firstEdge))
			{
				secondEdge = ordering.TwinOf(firstEdge);
				firstEdge = ordering.GetPredecessorEdge(secondEdge);                
				firstTwin = ordering.TwinOf(firstEdge);
			}
			else
			{
				firstTwin = ordering.TwinOf(firstEdge);
				secondEdge = ordering.GetSuccessorEdge(firstEdge);                            
				ordering.TwinOf(secondEdge);
			}

			// chainEdge is the edge secondEdge stands in for, and chain holds the edges standing
			// in for it. Its counter drops by one on each collapse.
			chainEdge = ordering.GetTwinEdge(secondEdge);
			chain = ordering.GetOwnerListOfTwin(secondEdge);
			ordering.DecrementCounter(chainEdge);
			// With only two chain edges left, joining them spans the whole chain. So chainEdge
			// itself is put back with its twin, created if missing, and loses its owner list flag.
			if (chain.Count == 2)
			{
				mergedEdge = chainEdge;                    
				mergedTwin = ordering.TwinOf(mergedEdge);
				graph.AddEdgeSilently(mergedEdge);
				if (mergedTwin != null) 
				{
					graph.AddEdgeSilently(mergedTwin);             
				}
				else
				{
					mergedTwin = ordering.CreateEdge(mergedEdge);        
				}
				ordering.SetOwnerListFlag(mergedEdge, false);
			}
			else
			{
				// Otherwise a new edge from secondEdge's source to firstEdge's target takes their
				// place at secondEdge's link in the chain. It also inherits their secondary-edge
				// pairings with the neighbouring chain edges.
				successor = ordering.GetSuccessorEdge(secondEdge);
				GraphAlgorithms.Edge predecessor = ordering.GetPredecessorEdge(firstEdge);
				mergedEdge = graph.CreateEdge(secondEdge.Source, firstEdge.Target);
				mergedTwin = ordering.CreateEdge(mergedEdge);
				link = chain.InsertAfter(mergedEdge, ordering.GetLink(secondEdge));

				ordering.SetLink(mergedEdge, link);
				chain.Remove(secondEdge);
				chain.Remove(firstEdge);
				if (successor != null)
				{
					if (ordering.GetSecondaryEdge(secondEdge) == successor) 
					{
						ordering.SetSecondaryEdge(mergedEdge, successor);
					}
					if (ordering.GetSecondaryEdge(successor) == secondEdge) 
					{
						ordering.SetSecondaryEdge(successor, mergedEdge);
					}
				}
				if (predecessor != null)
				{
					if (ordering.GetSecondaryEdge(firstEdge) == predecessor) 
					{
						ordering.SetSecondaryEdge(mergedEdge, predecessor);
					}
					if (ordering.GetSecondaryEdge(predecessor) == firstEdge) 
					{
						ordering.SetSecondaryEdge(predecessor, mergedEdge);
					}
				}
				// The new edge records chainEdge, so later collapses along this chain find the
				// same chainEdge and list.
				ordering.SetTwinEdge(mergedEdge, chainEdge);
			}         
			mergedSource = mergedEdge.Source;
			mergedTarget = mergedEdge.Target;			
			Side sourceSide = this.partitions.GetPartition(mergedSource);			
			Side targetSide = this.partitions.GetPartition(mergedTarget);			
			// The joined edge and its twin take the places of secondEdge and firstTwin in the end
			// nodes' lists, chosen by the same partition test as MergeEdgePair.
			if (targetSide == sourceSide.Clone())
			{				
				ordering.MoveOuterEdge(mergedSource, secondEdge, mergedEdge);
				ordering.MoveInnerEdge(mergedTarget, firstTwin, mergedTwin);
			}
			else if (sourceSide == targetSide.Clone())
			{				
				ordering.MoveInnerEdge(mergedSource, secondEdge, mergedEdge);
				ordering.MoveOuterEdge(mergedTarget, firstTwin, mergedTwin);
			}
			else
			{				
				ordering.MoveOuterEdge(mergedSource, secondEdge, mergedEdge);
				ordering.MoveOuterEdge(mergedTarget, firstTwin, mergedTwin);
			}
			// The partition is disposed before the node leaves the graph.
			ordering.DecrementCounter(this.currentEdge);
			DepthTreeNode partition = this.partitions.GetPartition(node);
			this.partitions.DisposePartition(partition);
			this.graph.RemoveNode(node);	   
		}

		private void SortByCounter(GraphAlgorithms.EdgeList2 edges) 
		{
			edges.SortWith(new EdgeDegreeComparer(this));
		}

        /// <summary>
        /// Orders edges by their counter, higher counters first.
        /// </summary>         
        internal class EdgeDegreeComparer : System.Collections.IComparer
        {
            /// <summary>
            /// Returns the counter of y minus the counter of x, so larger counters sort first. For
            /// example, 1 for x and 3 for y gives 2, which places x after y.
            /// </summary>
            int System.Collections.IComparer.Compare(object x, object y)
            {
                return this.reducer.ordering.GetCounter((GraphAlgorithms.Edge)y) - this.reducer.ordering.GetCounter((GraphAlgorithms.Edge)x);
            }

			internal EdgeDegreeComparer(EdgeReducer reducer)
			{
                this.reducer = reducer;
            }
            private readonly EdgeReducer reducer;
        }
	}
}
