/*
 * Keeps a planar embedding of a graph whose edges come in twin pairs, stored as a list of faces
 * plus a lazily created per-edge record holding the twin, the face and a mark. Faces are traced by
 * stepping from an edge to the out-edge that follows its twin in circular order at the twin's
 * source, so the out-edge order of each node defines the embedding. IsEmbeddingValid checks the
 * traced faces against that same rule and against Euler's formula. Reverse edges added through
 * AddReverseEdge are marked, so that RemoveMarkedEdges can strip them again.
 */
using System;
using System.Text;

using Algorithms;
using GraphAlgorithms;

namespace GraphLayout
{
	/// <summary> A Facelist holds all faces of a planar embedding.
	/// <p>For every edge of the underlying graph it also keeps the twin edge,
	/// the face the edge belongs to and a mark.</p>
	/// </summary>
	internal class PlanarEmbedding
	{
		protected Graph2 CurrentGraph;
		public ObjectLinkedList Faces;
		protected Face OuterFaceRef;
		/// <summary>
		/// Edge map holding one EdgeRecord per edge; entries are made on first access through
		/// GetEdgeRecord.
		/// </summary>
		private IMutablePropertyStore edgeRecords;
		private readonly ICopyable successorFinder;

		public PlanarEmbedding(Graph2 graph)
		{
			// The finder calls back into NextOnFace, which FindFaces then uses as its step rule.
			successorFinder = new SuccessorFinder(this);
			CurrentGraph = graph;
			edgeRecords = graph.CreateEdgeMap();
			Faces = new ObjectLinkedList();
		}

		public virtual Graph2 Graph()
		{
			return CurrentGraph;
		}

		/// <summary> Creates the reverse edge of edge, links both as twins and marks the new one. </summary>
		public virtual Edge AddReverseEdge(Edge edge)
		{
			// The reverse is marked so that RemoveMarkedEdges deletes the edges added here and
			// leaves edges that were never marked.
			Edge reverse = CurrentGraph.CreateEdge(edge.Target, edge.Source);
			LinkTwins(edge, reverse);
			GetEdgeRecord(reverse).SetMarked(true);
			return reverse;
		}

		public virtual void LinkTwins(Edge edge, Edge twin)
		{
			GetEdgeRecord(edge).SetLinkedEdge(twin);
			GetEdgeRecord(twin).SetLinkedEdge(edge);
		}

		public virtual Edge GetTwin(Edge edge)
		{
			// Returns null for an edge never passed to LinkTwins, because its record starts with
			// no linked edge.
			return GetEdgeRecord(edge).GetLinkedEdge();
		}

		public virtual IDescriptor EnumerateFaces()
		{
			return new FaceCursor(Faces);
		}

		public virtual Face OuterFace()
		{
			return OuterFaceRef;
		}

		public virtual void SetOuterFace(Face face)
		{
			OuterFaceRef = face;
		}

		public virtual int FaceCount()
		{
			return Faces.Count;
		}

		public virtual Face GetFace(Edge edge)
		{
			return GetEdgeRecord(edge).GetFace();
		}

		public virtual void SetFace(Edge edge, Face face)
		{
			GetEdgeRecord(edge).SetFaceRecord(face);
		}

		public virtual void RunEmbedding()
		{
			EmbeddingBuilder builder = new EmbeddingBuilder(this);
			builder.Build();
			builder.Finish();
		}

		public virtual void FindFaces()
		{
			TraceFaces(successorFinder);
		}

		/// <summary> Rebuilds the list of faces by walking every edge not yet assigned to a face. </summary>
		public virtual void TraceFaces(ICopyable successor)
		{
			// Faces is replaced by a new list, so a graph with no edges ends up with no faces.
			Faces = new ObjectLinkedList();
			if (CurrentGraph.EdgeCount == 0)
				return;
			// visited is indexed by edge.Index, so indices must lie in 0..EdgeCount-1; each edge
			// ends up on exactly one traced face.
			bool[] visited = new bool[CurrentGraph.EdgeCount];
			IEdgeCursor cursor = CurrentGraph.GetEdgeCursor();
			while (cursor.IsValid)
			{
				Edge edge = cursor.Edge;
				if (!visited[edge.Index])
					TraceFace(edge, successor, visited);
				cursor.Advance();
			}
			// Any earlier outer face is dropped, so HasOuterFace returns false until SetOuterFace
			// is called again.
			SetOuterFace(null);
		}

		/// <summary> Follows the face cycle starting at edge and registers it as a new face. </summary>
		public virtual Face TraceFace(Edge edge, ICopyable successor, bool[] visited)
		{
			Face face = new Face();
			Edge start = edge;
			bool open = true;
			while (open)
			{
				face.AddEdge(edge);
				GetEdgeRecord(edge).SetFaceRecord(face);
				visited[edge.Index] = true;
				// The walk stops at the first edge already visited. If that edge is not the start,
				// the walk ran into another face or into its own path midway, and an exception is
				// thrown.
				Edge next = successor.Copy(edge);
				if (visited[next.Index])
				{
					if (next != start)
						throw new Exception("Graph is not Planar !");
					open = false;
				}
				edge = next;
			}
			Faces.Add(face);
			return face;
		}

		public virtual IPropertyWriter CreateFaceBuilder()
		{
			return new TypedMap();
		}

		/// <summary>
		/// The writer is cast to TypedMap, so it must come from CreateFaceBuilder.
		/// </summary>
		public virtual void FinishFaceBuilder(IPropertyWriter writer)
		{
			((TypedMap) writer).Clear();
		}

		public virtual Edge NextInCircularOrder(Edge edge)
		{
			// Past the last out-edge of the source the order wraps to the first; for out-edges a,
			// b, c the edge after c is a.
			Edge next = edge.NextOutEdge;
			if (next != null)
				return next;
			return edge.Source.FirstOutEdge;
		}

		public virtual Edge PrevInCircularOrder(Edge edge)
		{
			// Mirrors NextInCircularOrder: before the first out-edge the order wraps to the last.
			Edge prev = edge.PrevOutEdge;
			if (prev != null)
				return prev;
			return edge.Source.LastOutEdge;
		}

		protected virtual Edge NextOnFace(Edge edge)
		{
			// The twin starts at this edge's target, so the next edge on the face is the out-edge
			// after the twin around that node.
			return NextInCircularOrder(GetTwin(edge));
		}

		/// <summary> Checks that the faces form a valid planar embedding of the graph. </summary>
		public virtual bool IsEmbeddingValid()
		{
			Logger.TraceLineAtLevel(this, 0, "Planarity Check....");
			Graph2 graph = Graph();
			bool[] seen = new bool[graph.EdgeCount];
			for (int i = 0; i < graph.EdgeCount; i++)
				seen[i] = false;

			// every edge lies on at most one face
			for (IDescriptor faces = EnumerateFaces(); faces.IsValid; faces.Advance())
			{
				Face face = faces.GetEntry();
				for (IEdgeCursor c = face.GetCursor(); c.IsValid; c.Advance())
				{
					Edge edge = c.Edge;
					if (seen[edge.Index])
					{
						Logger.ErrorLine("Edge " + edge + " is in two faces !");
						return false;
					}
					seen[edge.Index] = true;
				}
			}

			// every edge lies on some face
			for (IEdgeCursor c = CurrentGraph.GetEdgeCursor(); c.IsValid; c.Advance())
			{
				if (!seen[c.Edge.Index])
				{
					Logger.ErrorLine("Edge " + c.Edge + " is in no face !");
					return false;
				}
			}

			// every face is a cycle
			for (IDescriptor faces = EnumerateFaces(); faces.IsValid; faces.Advance())
			{
				Edge[] pair = new Edge[2];
				for (IMultiAddable pairs = faces.GetEntry().GetEdgeCursor(); pairs.IsValid; pairs.Advance())
				{
					pairs.AddRange(pair);
					if (pair[0].Target != pair[1].Source)
					{
						Logger.ErrorLine("Face is not a cycle: " + faces.GetEntry());
						return false;
					}
				}
			}

			// every edge knows its face
			for (IDescriptor faces = EnumerateFaces(); faces.IsValid; faces.Advance())
			{
				Face face = faces.GetEntry();
				for (IEdgeCursor c = face.GetCursor(); c.IsValid; c.Advance())
				{
					if (GetFace(c.Edge) != face)
					{
						Logger.ErrorLine("Edge " + c.Edge + " belongs to wrong face!");
						return false;
					}
				}
			}

			// face order matches the circular order around the nodes
			for (IDescriptor faces = EnumerateFaces(); faces.IsValid; faces.Advance())
			{
				Face face = faces.GetEntry();
				for (IEdgeCursor c = face.GetCursor(); c.IsValid; c.Advance())
				{
					Edge current = c.Edge;
					// Stepping back and then forward leaves the cursor on current, so the loop's
					// Advance is unaffected; wrapping makes the last edge the predecessor of the
					// first.
					c.MoveBackwardWrap();
					Edge previous = c.Edge;
					c.MoveForwardWrap();
					Edge twin = GetTwin(previous);
					// This is the step rule NextOnFace uses, so faces traced by FindFaces pass
					// unless the out-edge order changed after tracing.
					if (NextInCircularOrder(twin) != current)
					{
						Logger.ErrorLine("Edge " + current + " in wrong order !");
						return false;
					}
				}
			}

			int nodeCount = graph.NodeCount;
			int edgeCount = graph.EdgeCount;
			int faceCount = EnumerateFaces().Size;
			int componentCount = ComponentAlgorithms.ConnectedComponents(graph).Length;
			int isolatedCount = 0;
			for (INodeCursor nodes = graph.GetNodeCursor(); nodes.IsValid; nodes.Advance())
				if (nodes.Node.Degree == 0)
					isolatedCount++;
			// Per component with edges, Euler's formula gives V - E + F = 2 - 2g. edgeCount is
			// halved because each undirected edge is stored as two twins. Isolated nodes have no
			// faces, so they come off both the node and the component counts, which nets to one
			// subtraction. Example: a triangle as 6 twin edges with 3 nodes, 2 faces and 1
			// component gives (3 + 2 - 3 - 0 - 2) / 2 = 0.
			int genus = (edgeCount / 2 + 2 * componentCount - nodeCount - isolatedCount - faceCount) / 2;
			if (genus == 0)
				return true;
			Logger.ErrorLine("genus ==  " + genus);
			return false;
		}

		public virtual void RemoveMarkedEdges()
		{
			// Only marked edges, such as those created by AddReverseEdge, are removed; afterwards
			// the record map is passed to RegisterEdgeMap.
			IEdgeCursor cursor = CurrentGraph.GetEdgeCursor();
			while (cursor.IsValid)
			{
				Edge edge = cursor.Edge;
				if (IsEdgeMarked(edge))
					CurrentGraph.RemoveEdge(edge);
				cursor.Advance();
			}
			CurrentGraph.RegisterEdgeMap(edgeRecords);
		}

		public virtual bool HasOuterFace()
		{
			// True only when an outer face is set and that same face object is still in the
			// current face list; a face from an earlier tracing gives false.
			if (OuterFace() == null)
				return false;
			Face outer = OuterFace();
			bool found = false;
			IDescriptor faces = EnumerateFaces();
			while (faces.IsValid)
			{
				Face face = faces.GetEntry();
				if (outer == face)
					found = true;
				faces.Advance();
			}
			return found;
		}

		public override string ToString()
		{
			StringBuilder s = new StringBuilder();
			s.Append("Facelist:\n");
			IDescriptor faces = EnumerateFaces();
			while (faces.IsValid)
			{
				Face face = faces.GetEntry();
				s.Append("Face :");
				if (face == OuterFaceRef)
					s.Append("  --> Outer-Face <---");
				s.Append("\n");
				s.Append(face);
				s.Append("\n");
				faces.Advance();
			}
			return s.ToString();
		}

		public virtual void MarkEdge(Edge edge)
		{
			SetEdgeMark(edge, true);
		}

		public virtual void SetEdgeMark(Edge edge, bool marked)
		{
			GetEdgeRecord(edge).SetMarked(marked);
		}

		public virtual bool IsEdgeMarked(Edge edge)
		{
			return GetEdgeRecord(edge).IsMarked();
		}

		public virtual void PrintCircularOrder()
		{
			Logger.ErrorLine("CIRCULAR OUTEDGE ORDER");
			INodeCursor nodes = CurrentGraph.GetNodeCursor();
			while (nodes.IsValid)
			{
				Logger.ErrorLine("Node: " + nodes.Node);
				for (IEdgeCursor c = nodes.Node.EnumerateInEdgeList(); c.IsValid; c.Advance())
					Logger.ErrorLine("  edge: " + c.Edge);
				nodes.Advance();
			}
		}

		public virtual void PrintFaces()
		{
			Logger.ErrorLine("SHOWING FACES");
			for (IDescriptor faces = EnumerateFaces(); faces.IsValid; faces.Advance())
				Logger.ErrorLine("Face: " + faces.GetEntry());
		}

		protected virtual EdgeRecord GetEdgeRecord(Edge edge)
		{
			// A record is created and stored on first access, so callers never get null, though
			// even a read adds an entry for an unseen edge.
			EdgeRecord record = (EdgeRecord) edgeRecords.GetValue(edge);
			if (record == null)
			{
				record = CreateEdgeRecord();
				edgeRecords.SetObject(edge, record);
			}
			return record;
		}

		/// <summary>
		/// Subclasses can override this to supply their own record type, which GetEdgeRecord then
		/// stores.
		/// </summary>
		protected virtual EdgeRecord CreateEdgeRecord()
		{
			return new EdgeRecord();
		}

		/// <summary> Per edge data: the twin edge, a mark and the face. </summary>
		public class EdgeRecord
		{
			/// <summary>
			/// All fields start empty: no twin, unmarked and no face.
			/// </summary>
			private Edge linkedEdge;
			private bool marked;
			private Face face;

			internal virtual void SetLinkedEdge(Edge edge)
			{
				linkedEdge = edge;
			}

			internal virtual Edge GetLinkedEdge()
			{
				return linkedEdge;
			}

			internal virtual bool IsMarked()
			{
				return marked;
			}

			internal virtual void SetMarked(bool value)
			{
				marked = value;
			}

			internal virtual Face GetFace()
			{
				return face;
			}

			internal virtual void SetFaceRecord(Face value)
			{
				face = value;
			}
		}

		/// <summary>
		/// Adapts NextOnFace to the ICopyable interface that TraceFaces takes as its step rule;
		/// Copy returns the next edge on the face, not a copy.
		/// </summary>
		private sealed class SuccessorFinder : ICopyable
		{
			private readonly PlanarEmbedding owner;

			public SuccessorFinder(PlanarEmbedding owner)
			{
				this.owner = owner;
			}

			public Edge Copy(Edge edge)
			{
				return owner.NextOnFace(edge);
			}
		}
	}
}
