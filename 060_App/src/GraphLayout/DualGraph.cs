/*
 * Builds and keeps up to date the dual of a planar embedding. Each primal face becomes a dual
 * node, and each primal dart on a face boundary becomes a dual edge running from that face to the
 * face of the dart's twin, with opposite dual edges linked as twins. The constructor builds the
 * dual at once, and MapFace and MapEdge keep four lookup maps in step between faces and nodes and
 * between primal and dual edges. InsertAfter, InsertBefore, ReplaceRange and SwapRange patch the
 * dual in place after the primal embedding changes. SortEdges uses the dual's faces to reorder the
 * primal nodes' out-edges.
 */
using System;
using System.Collections;
using Algorithms;
using GraphAlgorithms;
using zaldaNia.yFiles.Util;

namespace GraphLayout
{
	internal class DualGraph : PlanarEmbedding, IArrayMutator
	{
		public DualGraph(PlanarEmbedding embedding) : this(embedding, null)
		{
		}

		public DualGraph(PlanarEmbedding embedding, EdgeList2 hiddenEdges) : base(new Graph2())
		{
			primalEmbedding = embedding;
			primalGraph = primalEmbedding.Graph();
			// Hidden edges are present in the primal graph only while the maps are created, and
			// are removed again before ComputeDualGraph. The dual and its edge-count check
			// therefore cover only the visible edges.
			if (hiddenEdges != null)
			{
				IEdgeCursor cursor = hiddenEdges.GetCursor2();
				while (cursor.IsValid)
				{
					primalGraph.AddEdgeSilently(cursor.Edge);
					cursor.Advance();
				}
			}

			faceToNode = new HashMap();
			dualToPrimalEdge = Graph().CreateEdgeMap();
			primalToDualEdge = MapFactory.CreateDefaultWritableNodeMap();
			nodeToFace = Graph().CreateNodeMap();
			if (hiddenEdges != null)
			{
				IEdgeCursor cursor = hiddenEdges.GetCursor2();
				while (cursor.IsValid)
				{
					primalGraph.RemoveEdgeSilently(cursor.Edge);
					cursor.Advance();
				}
			}

			ComputeDualGraph();
		}

		/// <summary>
		/// Registers as a listener only when the primal embedding is an EdgeRecoverer; for any
		/// other embedding the call does nothing.
		/// </summary>
		public virtual void AttachToHost()
		{
			if (primalEmbedding is EdgeRecoverer)
			{
				((EdgeRecoverer)primalEmbedding).AddListener(this);
			}
		}

		public virtual void DetachFromHost()
		{
			if (primalEmbedding is EdgeRecoverer)
			{
				((EdgeRecoverer)primalEmbedding).RemoveListener(this);
			}
		}

		/// <summary>
		/// Each lookup throws until ComputeDualGraph has finished successfully, because
		/// dualComputed is set only at its very end.
		/// </summary>
		public virtual Face GetPrimalNode(Vertex node)
		{
			if (!dualComputed)
			{
				throw new Exception("Wrong execution order: call computeDualGraph() first!");
			}
			return (Face)nodeToFace.GetValue(node);
		}

		public virtual Vertex GetDualNode(Face face)
		{
			if (!dualComputed)
			{
				throw new Exception("Wrong execution order: call computeDualGraph() first!");
			}
			return (Vertex)faceToNode.Get(face);
		}

		public virtual Edge GetOriginalEdge(Edge edge)
		{
			if (dualComputed)
			{
				return (Edge)dualToPrimalEdge.GetValue(edge);
			}
			throw new Exception("Wrong execution order: call computeDualGraph() first!");
		}

		public virtual Edge GetDualEdge(Edge edge)
		{
			if (!dualComputed)
			{
				throw new Exception("Wrong execution order: call computeDualGraph() first!");
			}
			return (Edge)primalToDualEdge.GetValue(edge);
		}

		/// <summary>
		/// Rebuilds the whole dual in two passes. The first pass creates a node for every face, so
		/// the second pass can resolve the target face of any twin.
		/// </summary>
		public virtual void ComputeDualGraph()
		{
			Graph2 dual = this.Graph();
			dual.Clear();
			faceToNode.Clear();
			IDescriptor faces = primalEmbedding.EnumerateFaces();
			while (faces.IsValid)
			{
				Face face = faces.GetEntry();
				Vertex node = dual.CreateNode();
				this.MapFace(face, node);
				faces.Advance();
			}
			IDescriptor boundaryFaces = primalEmbedding.EnumerateFaces();
			while (boundaryFaces.IsValid)
			{
				Face face = boundaryFaces.GetEntry();
				Vertex source = (Vertex)faceToNode.Get(face);
				IEdgeCursor cursor = face.GetCursor();
				cursor.Reset();
				while (cursor.IsValid)
				{
					Edge reverse = null;
					Edge edge = cursor.Edge;
					Edge twin = primalEmbedding.GetTwin(edge);
					// This is null when the twin's face has not been walked yet. In that case the
					// twin link is made later, when the twin's own dual edge is created.
					reverse = (Edge)primalToDualEdge.GetValue(twin);
					Vertex target = (Vertex)faceToNode.Get(primalEmbedding.GetFace(twin));
					Edge dualEdge = dual.CreateEdge(source, target);
					if (reverse != null)
					{
						this.LinkTwins(reverse, dualEdge);
						// Example: dart e lies on face A and its twin t on face B. Walking A
						// creates A→B for e with no reverse. Walking B creates B→A, finds A→B as
						// reverse, and the check passes because reverse.Source equals
						// dualEdge.Target.
						if (reverse.Source != dualEdge.Target && reverse.Target != dualEdge.Source)
						{
							throw new Exception(" ***** Error setting reverse edge *****");
						}
					}
					this.MapEdge(edge, dualEdge);
					// The loop has no Advance, so Remove2 is the only step that moves the cursor
					// on.
					cursor.Remove2();
				}
				boundaryFaces.Advance();
			}
			// One dual edge per visible primal edge and one node per face is the required result;
			// anything else aborts before dualComputed is set.
			bool edgeCountsMatch = dual.EdgeCount == primalGraph.EdgeCount;
			bool dualComplete = edgeCountsMatch && primalEmbedding.Faces.Count == faceToNode.Size();
			if (!dualComplete)
			{
				throw new Exception("Error computing dual graph!");
			}
			dualComputed = true;
		}

		/// <summary>
		/// Faces are found on the dual itself. Each primal edge's twin is then numbered by the
		/// position of its dual edge within its dual face cycle.
		/// </summary>
		public virtual void SortEdges()
		{
			IMutablePropertyStore edgeIndex = MapFactory.EdgeMapFromInts(new int[primalGraph.EdgeTally]);
			this.FindFaces();
			IDescriptor faces = this.EnumerateFaces();
			while (faces.IsValid)
			{
				Face face = faces.GetEntry();
				IEdgeCursor cursor = face.GetCursor();
				int position = 0;
				while (cursor.IsValid)
				{
					Edge primalEdge = (Edge)dualToPrimalEdge.GetValue(cursor.Edge);
					edgeIndex.SetInt(primalEmbedding.GetTwin(primalEdge), position++);
					cursor.Advance();
				}
				faces.Advance();
			}
			for (INodeCursor nodes = primalGraph.GetNodeCursor(); nodes.IsValid; nodes.Advance())
			{
				// Edges that were never numbered keep index 0 from the zero-filled array.
				nodes.Node.SortOutEdges(new DualGraph.EdgeIndexComparer(edgeIndex));
			}
		}

		public virtual void InsertAfter(Edge edge, Edge[] newEdges)
		{
			// A primal edge without a dual counterpart is ignored.
			Edge dualEdge = this.GetDualEdge(edge);
			if (dualEdge == null)
			{
				return;
			}
			Edge twin = primalEmbedding.GetTwin(edge);
			Face face = primalEmbedding.GetFace(edge);
			Vertex faceNode = this.GetDualNode(face);
			Face twinFace = primalEmbedding.GetFace(twin);
			Vertex twinFaceNode = this.GetDualNode(twinFace);
			Edge twinDualEdge = this.GetDualEdge(twin);
			Edge previous = dualEdge;
			Edge previousTwin = twinDualEdge;
			for (int i = 0; i < newEdges.Length; i++)
			{
				Edge newEdge = newEdges[i];
				Edge newTwin = primalEmbedding.GetTwin(newEdge);
				// Forward edges are chained after the previous one at faceNode. Backward edges are
				// all inserted before the old twin dual edge, so they end up in creation order
				// just ahead of it. For example, two new edges give b0, b1 and then the old twin.
				Edge forward = CurrentGraph.CreateEdge(faceNode, previous, twinFaceNode, null, Toggle.After, Toggle.After);
				Edge backward = CurrentGraph.CreateEdge(twinFaceNode, previousTwin, faceNode, null, Toggle.Before, Toggle.Before);
				this.LinkTwins(forward, backward);
				this.MapEdge(newEdge, forward);
				this.MapEdge(newTwin, backward);
				previous = forward;
			}
			// The old primal edges are unmapped before their dual edges are removed, so
			// GetDualEdge no longer returns a deleted edge.
			primalToDualEdge.SetObject(edge, null);
			primalToDualEdge.SetObject(twin, null);
			CurrentGraph.RemoveEdge(dualEdge);
			CurrentGraph.RemoveEdge(twinDualEdge);
			this.OnGraphChanged();
		}

		/// <summary>
		/// Replaces the dual edges of oldEdges with one new twin pair between the faces on either
		/// side of edge. The new pair is created without a placement in the node's order.
		/// </summary>
		public virtual void InsertBefore(Edge[] oldEdges, Edge edge)
		{
			Edge twin = primalEmbedding.GetTwin(edge);
			Face face = primalEmbedding.GetFace(edge);
			Vertex faceNode = this.GetDualNode(face);
			Face twinFace = primalEmbedding.GetFace(twin);
			Vertex twinFaceNode = this.GetDualNode(twinFace);
			Edge forward = CurrentGraph.CreateEdge(faceNode, twinFaceNode);
			Edge backward = CurrentGraph.CreateEdge(twinFaceNode, faceNode);
			this.LinkTwins(forward, backward);
			this.MapEdge(edge, forward);
			this.MapEdge(twin, backward);
			for (int i = 0; i < oldEdges.Length; i++)
			{
				Edge oldEdge = oldEdges[i];
				Edge oldTwin = primalEmbedding.GetTwin(oldEdge);
				// The old dual edges are looked up before the mapping is cleared, because clearing
				// it makes them unreachable.
				Edge oldDualEdge = this.GetDualEdge(oldEdge);
				Edge oldTwinDualEdge = this.GetDualEdge(oldTwin);
				primalToDualEdge.SetObject(oldEdge, null);
				primalToDualEdge.SetObject(oldTwin, null);
				CurrentGraph.RemoveEdge(oldDualEdge);
				CurrentGraph.RemoveEdge(oldTwinDualEdge);
			}
			this.OnGraphChanged();
		}

		/// <summary>
		/// Assumes the primal embedding already reports the new faces. Every new face gets a fresh
		/// node, and edge and its twin get new dual edges. Every other boundary dart keeps its dual
		/// edge, which is re-pointed to the new node.
		/// </summary>
		public virtual void ReplaceRange(Edge edge, Face[] oldFaces, Face[] newFaces)
		{
			Edge twin = primalEmbedding.GetTwin(edge);
			Vertex[] oldNodes = new Vertex[oldFaces.Length];
			for (int i = 0; i < oldFaces.Length; i++)
			{
				oldNodes[i] = (Vertex)faceToNode.Get(oldFaces[i]);
			}
			Vertex[] newNodes = new Vertex[newFaces.Length];
			for (int j = 0; j < newFaces.Length; j++)
			{
				newNodes[j] = CurrentGraph.CreateNode();
				this.MapFace(newFaces[j], newNodes[j]);
			}
			Edge dualEdge = null;
			Edge twinDualEdge = null;
			// New faces are all mapped in the loop above first, so GetDualNode can resolve a twin
			// that lies on another new face.
			for (int k = 0; k < newFaces.Length; k++)
			{
				Vertex node = newNodes[k];
				IEdgeCursor cursor = newFaces[k].GetCursor();
				while (cursor.IsValid)
				{
					Edge faceEdge = cursor.Edge;
					if (faceEdge == edge)
					{
						dualEdge = CurrentGraph.CreateEdge(node, this.GetDualNode(primalEmbedding.GetFace(twin)));
					}
					else if (faceEdge == twin)
					{
						twinDualEdge = CurrentGraph.CreateEdge(node, this.GetDualNode(primalEmbedding.GetFace(edge)));
					}
					else
					{
						Edge faceTwin = primalEmbedding.GetTwin(cursor.Edge);
						Edge faceDualEdge = this.GetDualEdge(faceEdge);
						Edge faceTwinDualEdge = this.GetDualEdge(faceTwin);
						// A dart's dual edge starts at its own face's node, while its twin's dual
						// edge ends there. Both ends are therefore moved to the new node.
						CurrentGraph.SetEdgeEnds(faceDualEdge, node, faceDualEdge.Target);
						CurrentGraph.SetEdgeEnds(faceTwinDualEdge, faceTwinDualEdge.Source, node);
					}
					cursor.Advance();
				}
			}
			this.LinkTwins(dualEdge, twinDualEdge);
			this.MapEdge(edge, dualEdge);
			this.MapEdge(twin, twinDualEdge);
			// Old nodes are removed last, after the surviving dual edges have been moved off them.
			for (int l = 0; l < oldNodes.Length; l++)
			{
				CurrentGraph.RemoveNode(oldNodes[l]);
			}
			this.OnGraphChanged();
		}

		/// <summary>
		/// Same as ReplaceRange but without a new edge: every boundary dart of the new faces has
		/// its dual edges re-pointed.
		/// </summary>
		public virtual void SwapRange(Edge edge, Face[] oldFaces, Face[] newFaces)
		{
			Vertex[] oldNodes = new Vertex[oldFaces.Length];
			for (int i = 0; i < oldFaces.Length; i++)
			{
				oldNodes[i] = (Vertex)faceToNode.Get(oldFaces[i]);
			}
			Vertex[] newNodes = new Vertex[newFaces.Length];
			for (int j = 0; j < newFaces.Length; j++)
			{
				newNodes[j] = CurrentGraph.CreateNode();
				this.MapFace(newFaces[j], newNodes[j]);
			}
			for (int k = 0; k < newFaces.Length; k++)
			{
				Vertex node = newNodes[k];
				IEdgeCursor cursor = newFaces[k].GetCursor();
				while (cursor.IsValid)
				{
					Edge faceEdge = cursor.Edge;
					Edge faceTwin = primalEmbedding.GetTwin(cursor.Edge);
					Edge faceDualEdge = this.GetDualEdge(faceEdge);
					Edge faceTwinDualEdge = this.GetDualEdge(faceTwin);
					CurrentGraph.SetEdgeEnds(faceDualEdge, node, faceDualEdge.Target);
					CurrentGraph.SetEdgeEnds(faceTwinDualEdge, faceTwinDualEdge.Source, node);
					cursor.Advance();
				}
			}
			for (int l = 0; l < oldNodes.Length; l++)
			{
				CurrentGraph.RemoveNode(oldNodes[l]);
			}
			this.OnGraphChanged();
		}

		/// <summary>
		/// After the base removal, the graph-bound maps are registered with their graphs again. The
		/// face lookup is emptied until ComputeDualGraph rebuilds it, while dualComputed stays set.
		/// </summary>
		public override void RemoveMarkedEdges()
		{
			base.RemoveMarkedEdges();
			Graph2 dual = Graph();
			dual.RegisterEdgeMap(dualToPrimalEdge);
			primalGraph.RegisterEdgeMap(primalToDualEdge);
			dual.RegisterNodeMap(nodeToFace);
			faceToNode.Clear();
		}

		/// <summary>
		/// Both directions are written together so GetDualNode and GetPrimalNode stay inverse.
		/// </summary>
		private void MapFace(Face face, Vertex node)
		{
			faceToNode.Put(face, node);
			nodeToFace.SetObject(node, face);
		}

		private void MapEdge(Edge primalEdge, Edge dualEdge)
		{
			dualToPrimalEdge.SetObject(dualEdge, primalEdge);
			primalToDualEdge.SetObject(primalEdge, dualEdge);
		}

		/// <summary>
		/// Hook run after each incremental update; empty here.
		/// </summary>
		protected virtual void OnGraphChanged()
		{
		}

		private Graph2 primalGraph;

		private IMutablePropertyStore dualToPrimalEdge;

		private IMutablePropertyStore primalToDualEdge;

		private IMap faceToNode;

		private IMutableStore nodeToFace;

		/// <summary>
		/// Set only at the end of a successful ComputeDualGraph and never cleared.
		/// </summary>
		private bool dualComputed;

		private PlanarEmbedding primalEmbedding;

		private sealed class EdgeIndexComparer : IComparer
		{
			public EdgeIndexComparer(IMutablePropertyStore edgeIndex)
			{
				this.edgeIndex = edgeIndex;
			}

			/// <summary>
			/// The order is descending: a higher index sorts first. For example, indices 0, 1 and 2
			/// end up ordered 2, 1, 0.
			/// </summary>
			int IComparer.Compare(object x, object y)
			{
				Edge first = (Edge)x;
				Edge second = (Edge)y;
				int firstIndex = edgeIndex.GetIntValue(first);
				int secondIndex = edgeIndex.GetIntValue(second);
				int result;
				if (firstIndex == secondIndex)
				{
					result = 0;
				}
				else if (firstIndex < secondIndex)
				{
					result = 1;
				}
				else
				{
					result = -1;
				}
				return result;
			}

			private readonly IMutablePropertyStore edgeIndex;
		}
	}
}
