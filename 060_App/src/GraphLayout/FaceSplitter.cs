/*
 * Inserts a new edge into the planar embedding kept by an EdgeRecoverer, with graph taken from the
 * recoverer's Graph() at construction. A self loop is added directly and the embedding rerun; a
 * null crossing list builds a bridge face, and an empty one splits a face both endpoints share.
 * Otherwise each crossed edge is split by a new vertex, and a chain of new edges from the source
 * through those vertices to the target splits one face per step. The recoverer is finally told
 * that this chain stands for newEdge.
 */
using System;

namespace GraphLayout
{
	using EdgeList2 = GraphAlgorithms.EdgeList2;
	using Edge = GraphAlgorithms.Edge;
	using Vertex = GraphAlgorithms.Vertex;
	using Graph2 = GraphAlgorithms.Graph2;
	using IEdgeCursor = GraphAlgorithms.IEdgeCursor;

	internal class FaceSplitter
	{
		private EdgeRecoverer recoverer;
		private Graph2 graph;

		public FaceSplitter(EdgeRecoverer recoverer)
		{
			this.recoverer = recoverer;
			graph = recoverer.Graph();
		}

		public virtual EdgeList2 Split(EdgeList2 pathEdges, Edge newEdge)
		{
			return Split(pathEdges, null, null, newEdge);
		}
		
		public virtual EdgeList2 Split(EdgeList2 pathEdges, Edge afterEdge, Edge lastEdge, Edge newEdge)
		{
			/// self loop
			if (newEdge.Source == newEdge.Target)
			{
				// A self loop crosses nothing, so it is attached without an anchor edge and the
				// embedding recomputed.
				graph.AddEdgeSilently(newEdge);
				recoverer.AttachEdge(null, newEdge);
				
				recoverer.RunEmbedding();
				
				EdgeList2 selfLoopPath = new EdgeList2();
				selfLoopPath.Add(newEdge);
				return selfLoopPath;
			}
			
			/// planar graph is empty
			if (pathEdges == null)
				return AttachEdge(afterEdge, lastEdge, newEdge);
			
			/// planar graph has 0 edge
			if (pathEdges.Count == 0)
				return AttachCommonFace(afterEdge, lastEdge, newEdge);

			/// if planar graph has edges we try to find an appropriate face
			Vertex v1 = newEdge.Source;
			Vertex v2 = newEdge.Target;

			Edge faceEdgeAfterE = afterEdge;
			Edge faceEdgeLastE = lastEdge;
			
			Face selectedFace = null;
			EdgeList2 path = new EdgeList2();
			// 1 find face including v1...
			Vertex currentVertex = v1;
			Edge tmpEdge;
			// The first face is afterEdge's face, or else whichever side of the first crossed edge
			// has v1 as some edge's source.
			if (afterEdge != null)
				selectedFace = recoverer.GetFace(afterEdge);
			else
			{
				tmpEdge = pathEdges.FirstEdge();
				if (recoverer.GetFace(tmpEdge).HasVertex(currentVertex))
					selectedFace = recoverer.GetFace(tmpEdge);
				else
					selectedFace = recoverer.GetFace(recoverer.GetTwin(tmpEdge));
			}

			IEdgeCursor edges = pathEdges.GetCursor2();
			Edge pathEdge;
			Vertex nextVertex;
			EdgeList2 v2FacePath;
			EdgeList2 newFacePath;
			IEdgeCursor faceEdges;
			Face f0 = null;
			while (edges.IsValid)
			{
				pathEdge = (Edge) edges.Edge;
				// Marked edges are swapped for their twin before splitting.
				if (recoverer.IsEdgeMarked(pathEdge))
					pathEdge = recoverer.GetTwin(pathEdge);
				
				nextVertex = recoverer.SplitEdge(pathEdge);
				v2FacePath = new EdgeList2(nextVertex.EnumerateOutEdgeList());
				newFacePath = new EdgeList2(nextVertex.EnumerateInEdgeList());
				
				// If an anchor edge was just split, it moves to the first in-edge half when it was
				// the split edge, or the last in-edge half when it was the twin.
				if (pathEdge == faceEdgeAfterE)
					faceEdgeAfterE = (Edge) newFacePath.FirstEdge();
				else if (recoverer.GetTwin(pathEdge) == faceEdgeAfterE)
					faceEdgeAfterE = (Edge) newFacePath.LastEdge();
				
				if (pathEdge == faceEdgeLastE)
					faceEdgeLastE = (Edge) newFacePath.FirstEdge();
				else if (recoverer.GetTwin(pathEdge) == faceEdgeLastE)
					faceEdgeLastE = (Edge) newFacePath.LastEdge();
				
				tmpEdge = graph.CreateEdge(currentVertex, nextVertex);
				path.Add(tmpEdge);
				recoverer.SplitFace(selectedFace, tmpEdge, faceEdgeAfterE, null);

				faceEdgeAfterE = null;
				selectedFace = null;
				faceEdges = v2FacePath.GetCursor2();
				
				// The next face is the face of an out-edge of the split vertex whose following
				// face edge, with wrap, is one of its in-edges; that out-edge becomes the next
				// anchor, and the first match wins.
				while (faceEdges.IsValid)
				{
					if (selectedFace != null)
						break;
					
					f0 = recoverer.GetFace(faceEdges.Edge);
					IEdgeCursor it = f0.GetCursor();
					for (; it.IsValid; it.Advance())
					{
						if (it.Edge == faceEdges.Edge)
							break;
					}
					it.MoveForwardWrap();
					
					if (newFacePath.Contains(it.Edge))
					{
						faceEdgeAfterE = (Edge) faceEdges.Edge;
						selectedFace = f0;
					}
					
					faceEdges.Advance();
				}

				currentVertex = nextVertex;
				edges.Advance();
			}
			/// add last edge
			tmpEdge = graph.CreateEdge(currentVertex, v2);
			path.Add(tmpEdge);
			recoverer.SplitFace(selectedFace, tmpEdge, faceEdgeAfterE, faceEdgeLastE);

			Edge[] edgePath = new Edge[path.Count];
			// On this branch newEdge itself is never added to graph; only the chain is.
			recoverer.NotifyEdgeSplit(newEdge, (Edge[]) path.CopyToTypedArray(edgePath));
			
			recoverer.UpdateRecoveryPath(newEdge, path, FlagState.Value1);
			
			return path;
		}
		
		protected virtual EdgeList2 AttachEdge(Edge afterEdge, Edge lastEdge, Edge newEdge)
		{
			EdgeList2 result = new EdgeList2();
			graph.AddEdgeSilently(newEdge);
			recoverer.CreateBridgeFace(newEdge, afterEdge, lastEdge);
			result.Add(newEdge);
			return result;
		}
		
		protected virtual EdgeList2 AttachCommonFace(Edge afterEdge, Edge lastEdge, Edge newEdge)
		{
			EdgeList2 result = new EdgeList2();
			IEdgeCursor it = null;
			Vertex v1 = newEdge.Source;
			Vertex v2 = newEdge.Target;
			graph.AddEdgeSilently(newEdge);
			
			// get the faces around the vertex with the smaller out degree
			GraphAlgorithms.ObjectLinkedList l = new GraphAlgorithms.ObjectLinkedList();
			Face selectedFace = null;
			if (afterEdge == null && lastEdge == null)
			{
				// v1 is chosen only when its out-degree is strictly smaller, so ties start from
				// v2.
				Vertex v1temp = v2;
				Vertex v2temp = v1;
				if (v1.OutDegree < v2.OutDegree)
				{
					v1temp = v1;
					v2temp = v2;
				}

				// Candidates are the faces of the chosen vertex's in-edges, newEdge excluded; the
				// face of any edge targeting the other endpoint is selected, the last found
				// winning.
				IEdgeCursor edges = v1temp.EnumerateInEdgeList();
				for (; edges.IsValid; edges.Advance())
				{
					if (edges.Edge != newEdge)
						l.Add(recoverer.GetFace(edges.Edge));
				}
				
				GraphAlgorithms.ICursor itFaces = l.GetCursor();
				Face tmpFace;
				while (itFaces.IsValid)
				{
					tmpFace = (Face) itFaces.Current;
					it = tmpFace.GetCursor();
					for (; it.IsValid; it.Advance())
					{
						if (it.Edge.Target == v2temp)
							selectedFace = recoverer.GetFace(it.Edge);
					}
					itFaces.Advance();
				}
			}
			else
			{
				if (afterEdge != null)
					selectedFace = recoverer.GetFace(afterEdge);
				else
					selectedFace = recoverer.GetFace(lastEdge);
			}
			
			// With no shared face the edge is removed again before throwing, so the graph keeps
			// its edges as on entry.
			if (selectedFace == null)
			{
				graph.RemoveEdgeSilently(newEdge);
				throw new System.Exception("No common face found !");
			}
			
			/// there is a common face, the new edge is inserted in this face
			recoverer.SplitFace(selectedFace, newEdge, afterEdge, lastEdge);
			result.Add(newEdge);
			
			return result;
		}
	}
}
