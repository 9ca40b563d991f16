/*
 * Builds the dual of a planar embedding. BuildCopy makes one node per face of the context and, for
 * each edge on a face, a copy edge from that face's node to the node of the face holding the
 * edge's twin. Two-way maps link faces with dual nodes and original edges with copy edges, so
 * callers can move between both graphs. Restore passes the maps back through the graphs' Register
 * methods and empties the copy graph.
 */
using Algorithms;
using GraphAlgorithms;

namespace GraphLayout
{
	/// <summary> Builds a graph with one node per face and one edge per face edge,
	/// connecting the faces on both sides of that edge.
	/// </summary>
	internal class EmbeddingMapper
	{
		protected PlanarOrdering Context;
		protected Graph2 OriginalGraph;
		protected Graph2 CopyGraph;
		protected PartitionTree Options;
		private IMutablePropertyStore copyToOriginal;
		private IMutablePropertyStore originalToCopy;
		private zaldaNia.yFiles.Util.IMap faceToNode;
		private IMutableStore nodeToFace;

		public EmbeddingMapper(PlanarOrdering context)
		{
			Context = context;
			OriginalGraph = Context.OwningGraph();
			Options = Context.SideTable();
			CopyGraph = new Graph2();
			copyToOriginal = CopyGraph.CreateEdgeMap();
			originalToCopy = MapFactory.CreateDefaultWritableNodeMap();
			faceToNode = new HashMap();
			nodeToFace = CopyGraph.CreateNodeMap();
		}

		public virtual void Restore()
		{
			CopyGraph.RegisterEdgeMap(copyToOriginal);
			OriginalGraph.RegisterEdgeMap(originalToCopy);
			faceToNode.Clear();
			CopyGraph.RegisterNodeMap(nodeToFace);
			CopyGraph.Clear();
		}

		public virtual Edge GetOriginalEdge(Edge copy)
		{
			return (Edge) copyToOriginal.GetValue(copy);
		}

		public virtual Edge GetCopyEdge(Edge original)
		{
			return (Edge) originalToCopy.GetValue(original);
		}

		public virtual Vertex GetFaceNode(Face face)
		{
			return (Vertex) faceToNode.Get(face);
		}

		public virtual Face GetNodeFace(Vertex node)
		{
			return (Face) nodeToFace.GetValue(node);
		}

		protected virtual void LinkEdgePair(Edge original, Edge copy)
		{
			copyToOriginal.SetObject(copy, original);
			originalToCopy.SetObject(original, copy);
		}

		protected virtual void LinkFaceNode(Face face, Vertex node)
		{
			faceToNode.Put(face, node);
			nodeToFace.SetObject(node, face);
		}

		public virtual void BuildCopy()
		{
			// Clearing first lets BuildCopy run again without leftover nodes or face links; edge
			// links are overwritten edge by edge.
			CopyGraph.Clear();
			faceToNode.Clear();
			Context.ReindexEmbedding();

			// Every face gets its node before any edge is made, so the face of a twin always has a
			// node when the second pass looks it up.
			for (IDescriptor faces = Context.Faces(); faces.IsValid; faces.Advance())
			{
				Face face = faces.GetEntry();
				Vertex node = CopyGraph.CreateNode();
				LinkFaceNode(face, node);
			}

			IDescriptor cursor = Context.Faces();
			while (cursor.IsValid)
			{
				Face face = cursor.GetEntry();
				Vertex source = GetFaceNode(face);
				for (IEdgeCursor c = face.GetCursor(); c.IsValid; c.Advance())
				{
					Edge edge = c.Edge;
					Edge twin = Context.TwinOf(edge);
					// If the twin lies on the same face, as for a bridge, source and target are
					// equal and the copy edge is a loop. Because twins link both ways, each twin
					// pair yields two copy edges in opposite directions.
					Vertex target = GetFaceNode(Context.FaceOf(twin));
					Edge copy = CopyGraph.CreateEdge(source, target);
					LinkEdgePair(edge, copy);
				}
				cursor.Advance();
			}
		}
	}
}
