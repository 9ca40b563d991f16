using System;

namespace GraphLayout
{
	/// <summary>
	/// Builds paths on a dual copy of the graph whose nodes stand for faces
	/// and searches shortest paths between two nodes through it.
	/// </summary>
	internal class ShortestPathSolver : EmbeddingMapper
	{
		public const int Unlabeled = 0;

		/// <summary>
		/// These values are the labels stored on dual edges; 0 and 1 are also written as plain
		/// numbers in PrepareDualGraph.
		/// </summary>
		public const int SourceSide = 1;
    
		public const int Contracted = 2;
    
		public const int ForwardArc = 3;
    
		public const int BackwardArc = 4;

        /// <summary>
        /// dummy node all paths start from.
        /// </summary>
        private GraphAlgorithms.Vertex sourceDummy;
        
        /// <summary>
        /// dummy node all paths end at.
        /// </summary>
        private GraphAlgorithms.Vertex targetDummy;
        
        /// <summary>
        /// temporary edges that are removed before the next search.
        /// </summary>
        private GraphAlgorithms.EdgeList2 tempEdges;
          
        /// <summary>
        /// A map from edges to their labels.
        /// </summary>
        private GraphAlgorithms.IMutablePropertyStore labelMap;
    
		public ShortestPathSolver(PlanarOrdering context) : base(context)
		{
			labelMap = CopyGraph.CreateEdgeMap();
			// The dummy nodes are created after the copy is built, so they are never face nodes.
			BuildCopy();

			sourceDummy = CopyGraph.CreateNode();
			targetDummy = CopyGraph.CreateNode();
			tempEdges = new GraphAlgorithms.EdgeList2();
		}

		/// <summary>
		/// Temporary edges and dummy nodes are removed before the base restore, so the copy is back
		/// to its built state.
		/// </summary>
		public override void Restore()
		{
			this.ClearTempEdges();
			CopyGraph.RemoveNode(sourceDummy);
			CopyGraph.RemoveNode(targetDummy);
			CopyGraph.RegisterEdgeMap(labelMap);
			base.Restore();
		}
    
        /// <summary>
        /// Finds a shortest path between the given nodes in the dual graph.
        /// </summary>
        /// <param name="source"> one node of the edge which should be routed </param>
        /// <param name="target"> the other node of the edge which should be routed </param>
        /// <returns> the edges of the path </returns>
        public virtual GraphAlgorithms.EdgeList2 FindShortestPath(GraphAlgorithms.Vertex source, GraphAlgorithms.Vertex target)
        {
			GraphAlgorithms.EdgeList2 path = null;
	        
			// Edges left over from an earlier search are cleared first; otherwise the old dummy
			// edges would add extra routes.
			this.ClearTempEdges();
			PrepareDualGraph(source, target);
	        
			// Every dual edge costs 1, so the path length is the number of faces crossed plus the
			// two dummy edges.
			path = GraphAlgorithms.ShortestPaths.FindShortestPath(CopyGraph, sourceDummy, targetDummy, true, GraphAlgorithms.ShortestPaths.CreateUnitEdgeWeights(CopyGraph));
			return path;
        }
       
		/// <summary>
		/// Finds a shortest path between the given nodes in the dual graph,
		/// where the given edges cost nothing.
		/// </summary>
		/// <param name="source"> one node of the edge which should be routed </param>
		/// <param name="target"> the other node of the edge which should be routed </param>
		/// <param name="freeEdges"> edges whose dual edges cost nothing </param>
		/// <param name="path"> receives the path from source to target. </param>
		/// <returns> length of the shortest path between source and target. </returns>
		public virtual double ComputeFlowCost(GraphAlgorithms.Vertex source, GraphAlgorithms.Vertex target, GraphAlgorithms.EdgeList2 freeEdges, GraphAlgorithms.EdgeList2 path)
		{
			this.ClearTempEdges();
			PrepareDualGraph(source, target);
	        
			double[] costs = GraphAlgorithms.ShortestPaths.CreateUnitEdgeWeights(CopyGraph);
			for (GraphAlgorithms.IEdgeCursor cursor = freeEdges.GetCursor2(); cursor.IsValid; cursor.Advance())
			{
				GraphAlgorithms.Edge edge = cursor.Edge;
				GraphAlgorithms.Edge copy = GetCopyEdge(edge);
				// A free edge costs 0, so a path that runs along it adds nothing. For example, 4
				// unit edges with one free edge give a length of 3.
				costs[copy.Index] = 0.0;
			}
	        
			// The predecessor array is indexed by node, so it is sized by the node count of the
			// copy.
			GraphAlgorithms.Edge[] predecessors = new GraphAlgorithms.Edge[CopyGraph.NodeTally];
			double length = GraphAlgorithms.ShortestPaths.FindShortestPathLength(CopyGraph, sourceDummy, targetDummy, true, costs, predecessors);
	        
			path.AddAll(GraphAlgorithms.ShortestPaths.BuildEdgePathFromEdges(sourceDummy, targetDummy, predecessors));
			return length;
		}
        
		/// <summary>
		/// Finds a shortest path between the ends of the given edge in the dual graph,
		/// where the edges of its owner list cost nothing.
		/// </summary>
		/// <param name="edge"> an edge which should be routed </param>
		/// <param name="path"> receives the path from source to target. </param>
		/// <returns> length of the shortest path between source and target. </returns>
		public virtual double ComputeEdgeCost(GraphAlgorithms.Edge edge, GraphAlgorithms.EdgeList2 path)
		{
			GraphAlgorithms.EdgeList2 ownerList = Context.GetOwnerList(edge);
	        
			this.ClearTempEdges();
	        
			PrepareDualGraph(edge.Source, edge.Target);
	        
			double[] costs = GraphAlgorithms.ShortestPaths.CreateUnitEdgeWeights(CopyGraph);
	        
			for (GraphAlgorithms.IEdgeCursor cursor = ownerList.GetCursor2(); cursor.IsValid; cursor.Advance())
			{
				GraphAlgorithms.Edge ownerEdge = cursor.Edge;
				GraphAlgorithms.Edge copy = GetCopyEdge(ownerEdge);
				costs[copy.Index] = 0.0;
			}
	        
			GraphAlgorithms.Edge[] predecessors = new GraphAlgorithms.Edge[CopyGraph.NodeTally];
			double length = GraphAlgorithms.ShortestPaths.FindShortestPathLength(CopyGraph, sourceDummy, targetDummy, true, costs, predecessors);
	        
			path.AddAll(GraphAlgorithms.ShortestPaths.BuildEdgePathFromEdges(sourceDummy, targetDummy, predecessors));
			return length;
		}
        
        /// <summary>
        /// Connects the dummy nodes to the faces around the given nodes and
        /// labels the edges of the partitions between them.
        /// </summary>
        private void PrepareDualGraph(GraphAlgorithms.Vertex source, GraphAlgorithms.Vertex target)
        {
			// The source dummy connects to the face of each outer edge of the source, so a path
			// may start in any face around it.
			GraphAlgorithms.IEdgeCursor sourceCursor = this.Context.GetOuterEdges(source).GetCursor2();
			for (; sourceCursor.IsValid; sourceCursor.Advance())
			{
				GraphAlgorithms.Edge edge = sourceCursor.Edge;
				GraphAlgorithms.Vertex faceNode = this.GetFaceNode(this.Context.FaceOf(edge));
				GraphAlgorithms.Edge dualEdge = CopyGraph.CreateEdge(sourceDummy, faceNode);
				this.SetEdgeLabel(dualEdge, 0);
				this.AddTempEdge(dualEdge);
			}

			GraphAlgorithms.IEdgeCursor targetCursor = this.Context.GetOuterEdges(target).GetCursor2();
			for (; targetCursor.IsValid; targetCursor.Advance())
			{
				GraphAlgorithms.Edge edge = targetCursor.Edge;
				GraphAlgorithms.Vertex faceNode = this.GetFaceNode(this.Context.FaceOf(edge));
				GraphAlgorithms.Edge dualEdge = CopyGraph.CreateEdge(faceNode, targetDummy);
				this.SetEdgeLabel(dualEdge, 1);
				this.AddTempEdge(dualEdge);
			}

			// we need only the parts of the graph that lie between the
			// two given nodes (if any). 
			IListCursor sourceSide = this.Options.GetPartition(source);
			IListCursor targetSide = this.Options.GetPartition(target);
			// Only partitions from each end up to their common ancestor get crossing arcs;
			// partitions above the ancestor are not labeled.
			IListCursor ancestor = TreeNodeUtils.GetCommonAncestor(sourceSide, targetSide);
			for (sourceSide = sourceSide.Clone(); sourceSide != ancestor; sourceSide = sourceSide.Clone())
			{
				this.LabelAdjacentEdges(((DepthTreeNode)sourceSide).Node, 3);
			}
			for (targetSide = targetSide.Clone(); targetSide != ancestor; targetSide = targetSide.Clone())
			{
				this.LabelAdjacentEdges(((DepthTreeNode)targetSide).Node, 4);
			}
        }
    
        /// <summary>
        /// Adds labeled dual edges for the inner edges of the given node.
        /// </summary>
        /// <param name="node"> the node whose inner edges are labeled </param>
        /// <param name="direction"> the label of the new dual edges
        /// (ForwardArc or BackwardArc)
        /// </param>
        public virtual void LabelAdjacentEdges(GraphAlgorithms.Vertex node, int direction)
        {
            GraphAlgorithms.EdgeList2 innerEdges = Context.GetInnerEdges(node);
            GraphAlgorithms.Edge edge = null;
            GraphAlgorithms.Vertex fromFace;
            GraphAlgorithms.Vertex toFace;
            GraphAlgorithms.Edge partner;
            GraphAlgorithms.Edge dualEdge;
            for (GraphAlgorithms.IEdgeCursor cursor = innerEdges.GetCursor2(); cursor.IsValid; cursor.Advance())
            {
                edge = cursor.Edge;
                Face face = Context.FaceOf(edge);
                fromFace = this.GetFaceNode(face);
                partner = Context.GetSecondaryEdge(edge);
                // The partner is turned so it points away from the node, so both faces lie on the
                // same side of the border.
                if (partner.Target == node)
                {
                    partner = Context.TwinOf(partner);
                }
                Face partnerFace = Context.FaceOf(partner);
                toFace = this.GetFaceNode(partnerFace);
                // Backward arcs run from the partner face to the edge face, the opposite way from
                // forward arcs.
                if (direction == ForwardArc)
                {
                    dualEdge = CopyGraph.CreateEdge(fromFace, toFace);
                    this.SetEdgeAnchor(dualEdge, node);
                    this.SetEdgeLabel(dualEdge, ForwardArc);
                    this.AddTempEdge(dualEdge);
                }
                else
                {
                    dualEdge = CopyGraph.CreateEdge(toFace, fromFace);
                    this.SetEdgeAnchor(dualEdge, node);
                    this.SetEdgeLabel(dualEdge, BackwardArc);
                    this.AddTempEdge(dualEdge);
                }
            }
        }        
        
        private void ClearTempEdges()
        {            
            for (GraphAlgorithms.IEdgeCursor cursor = tempEdges.GetCursor2(); cursor.IsValid; cursor.Advance())
            {
                // An edge may already be gone because its face node was removed, so it is checked
                // before removal.
                if (CopyGraph.Contains(cursor.Edge))
                {
                    CopyGraph.RemoveEdge(cursor.Edge);
                }
            }

            tempEdges.Clear();
        }        

        private void AddTempEdge(GraphAlgorithms.Edge edge)
        {			
			tempEdges.Add(edge);
        }        

        /// <summary>
        /// Replaces the dual node of the given face by dual nodes for the given new faces
        /// and connects them with each other.
        /// </summary>
        public virtual void RerouteEdges(Face face, Face[] newFaces)
        {			
			GraphAlgorithms.Vertex faceNode = GetFaceNode(face);
			GraphAlgorithms.IEdgeCursor cursor = face.GetCursor();
			// Dual edges of the old face are removed both ways before its node goes.
			while (cursor.IsValid)
			{
				GraphAlgorithms.Edge edge = cursor.Edge;
				GraphAlgorithms.Edge twin = Context.TwinOf(edge);
				GraphAlgorithms.Edge copy = GetCopyEdge(edge);
				GraphAlgorithms.Edge twinCopy = GetCopyEdge(twin);
				if (CopyGraph.Contains(copy))
				{
					CopyGraph.RemoveEdge(copy);
				}
				if (CopyGraph.Contains(twinCopy))
				{
					CopyGraph.RemoveEdge(twinCopy);
				}
				cursor.Advance();
			}

			CopyGraph.RemoveNode(faceNode);
	        
			for (int i = 0; i < newFaces.Length; i++)
			{
				Face newFace = newFaces[i];
				GraphAlgorithms.Vertex newNode = CopyGraph.CreateNode();
				this.LinkFaceNode(newFace, newNode);
			}

			// Indexed by original edge index, so each pair of dual edges is created once even when
			// both of its faces are new.
			bool[] linked = new bool[OriginalGraph.EdgeTally];
			for (int i = 0; i < newFaces.Length; i++)
			{
				Face newFace = newFaces[i];
				GraphAlgorithms.Vertex newNode = this.GetFaceNode(newFace);
				GraphAlgorithms.IEdgeCursor faceCursor = newFace.GetCursor();
				while (faceCursor.IsValid)
				{
					GraphAlgorithms.Edge edge = faceCursor.Edge;
					GraphAlgorithms.Edge twin = Context.TwinOf(edge);
					Face otherFace = Context.FaceOf(twin);
					GraphAlgorithms.Vertex otherNode = this.GetFaceNode(otherFace);
					if (!linked[edge.Index])
					{                       
						GraphAlgorithms.Edge dualEdge = CopyGraph.CreateEdge(newNode, otherNode);
						this.LinkEdgePair(edge, dualEdge);
						linked[edge.Index] = true;
                        
						GraphAlgorithms.Edge dualTwin = CopyGraph.CreateEdge(otherNode, newNode);
						this.LinkEdgePair(twin, dualTwin);
						linked[twin.Index] = true;
					}
					faceCursor.Advance();
				}
			}
        }
        
		/// <summary>
		/// Stores the label of the given edge.
		/// </summary>
		/// <param name="edge">the edge</param>
		/// <param name="label">the label of the edge</param>
		public virtual void SetEdgeLabel(GraphAlgorithms.Edge edge, int label)
		{
			GetLabel(edge).Value = label; 
		}
        
        /// <summary>
        /// Returns the label of the given edge.
        /// </summary>
        /// <param name="edge">an edge of the dual graph</param>
        /// <returns> Contracted for edges that have an original edge, else the stored label.
        /// </returns>
        public virtual int GetEdgeLabel(GraphAlgorithms.Edge edge)
        {
			// A dual edge that has an original edge is always reported as Contracted, whatever
			// label it stores.
			if (GetOriginalEdge(edge) != null)
			{
				return Contracted;
			}
			return GetLabel(edge).Value; 
        }
        
        /// <summary>
        /// Stores the node the given edge was created for.
        /// </summary>
        /// <param name="edge">the edge</param>
        /// <param name="anchor">the node the edge belongs to</param>
        public virtual void SetEdgeAnchor(GraphAlgorithms.Edge edge, GraphAlgorithms.Vertex anchor)
        {			
			GetLabel(edge).Anchor = anchor;
        }
        
		/// <summary>
		/// Returns the node the given edge was created for.
		/// </summary>
		/// <param name="edge">an edge of the dual graph</param>
		public virtual GraphAlgorithms.Vertex GetEdgeAnchor(GraphAlgorithms.Edge edge)
		{		    
			return GetLabel(edge).Anchor;
		}

		/// <summary>
		/// Returns the original edge of the given edge
		/// </summary>
		/// <param name="edge">an edge of the dual graph</param>
		public virtual GraphAlgorithms.Edge GetPartnerEdge(GraphAlgorithms.Edge edge)
		{
			return GetOriginalEdge(edge);
		}

        class PathLabel	
        {
            public PathLabel()
            {
            }

            internal int Value;
            internal GraphAlgorithms.Vertex Anchor;
        }
        
        
        /// <summary>
        /// Returns the label data for the given edge, creating it when needed.
        /// </summary>
        private PathLabel GetLabel(GraphAlgorithms.Edge edge)
        {
			// Labels are created lazily, so every dual edge reads back as Value 0 and a null
			// Anchor until it is set.
			PathLabel label = (PathLabel)labelMap.GetValue(edge);
			if (label == null)
			{
				label = this.CreateLabel();
				labelMap.SetObject(edge, label);
			}
			return label;
        }
        

		private PathLabel CreateLabel()
		{
			return new PathLabel();
		}
	}
}
