namespace GraphLayout
{
	using GraphAlgorithms;

	/// <summary>
	/// Rebuilds the faces of a planar embedding from the circular order of the edges around each
	/// node (every edge with its twin). Build traces the faces again; Finish gives the embedding back
	/// its outer face: the new face that holds an edge of the old outer face, so an outer face chosen
	/// before the rebuild stays outer. Written from its caller (PlanarEmbedding.RunEmbedding); the
	/// class was in no file.
	/// </summary>
	internal class EmbeddingBuilder
	{
		private readonly PlanarEmbedding embedding;

		private readonly EdgeList2 outerEdges;

		public EmbeddingBuilder(PlanarEmbedding embedding)
		{
			this.embedding = embedding;
			outerEdges = new EdgeList2();
			Face outer = embedding.OuterFace();
			if (outer != null)
			{
				for (IEdgeCursor cursor = outer.GetCursor(); cursor.IsValid; cursor.Advance())
				{
					outerEdges.Add(cursor.Edge);
				}
			}
		}

		public virtual void Build()
		{
			embedding.FindFaces();
		}

		/// <summary>
		/// Edges of the old outer face that have left the graph meanwhile are passed over; with none
		/// left the embedding has no outer face.
		/// </summary>
		public virtual void Finish()
		{
			Graph2 graph = embedding.Graph();
			for (IEdgeCursor cursor = outerEdges.GetCursor2(); cursor.IsValid; cursor.Advance())
			{
				Edge edge = cursor.Edge;
				if (graph.Contains(edge) && embedding.GetFace(edge) != null)
				{
					embedding.SetOuterFace(embedding.GetFace(edge));
					break;
				}
			}
			outerEdges.Clear();
		}
	}
}
