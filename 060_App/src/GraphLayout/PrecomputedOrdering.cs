/*
 * Replaces the default root order with one derived from an existing embedding, while incident
 * edges keep the GraphOrdering order. Each vertex is scored by the largest face it borders, and
 * vertices on larger faces are visited first. Without an embedding NodeOrder stays null, and
 * CreateSolution falls back to the graph's own node order.
 */
namespace GraphLayout;

internal class PrecomputedOrdering : GraphOrdering
{
	private sealed class OrderEnumerator : Collections.IObjectIterator
	{
		internal int Index;

		private readonly PrecomputedOrdering owner;

		/// <summary>
		/// Hands out NodeOrder entries in array order; Remove does nothing.
		/// </summary>
		public bool HasNext => Index < owner.NodeOrder.Length;

		public OrderEnumerator(PrecomputedOrdering owner)
		{
			this.owner = owner;
			Index = 0;
		}

		public object Next()
		{
			Index++;
			return owner.NodeOrder[Index - 1];
		}

		public void Remove()
		{
		}
	}

	internal EdgeRecoverer SourceEmbedding;

	internal GraphAlgorithms.Vertex[] NodeOrder;

	public PrecomputedOrdering()
	{
		NodeOrder = null;
	}

	public PrecomputedOrdering(EdgeRecoverer embedding)
		: base(embedding.Graph())
	{
		NodeOrder = null;
		// A vertex's score is the largest face that has an edge starting at it; a vertex with no
		// such face keeps 0.
		int[] faceSizes = new int[graph.NodeCount];
		IDescriptor faces = embedding.EnumerateFaces();
		while (faces.IsValid)
		{
			Face face = faces.GetEntry();
			int size = face.GetCursor().Size;
			for (GraphAlgorithms.IEdgeCursor edges = face.GetCursor(); edges.IsValid; edges.Advance())
			{
				GraphAlgorithms.Edge edge = edges.Edge;
				faceSizes[edge.Source.Index] = System.Math.Max(faceSizes[edge.Source.Index], size);
			}
			faces.Advance();
		}
		NodeOrder = graph.GetNodeArray();
		// The bucket index is the face size, so every size must stay below twice the edge count.
		CircularLinkedList[] buckets = new CircularLinkedList[graph.EdgeCount * 2];
		for (int i = 0; i < faceSizes.Length; i++)
		{
			if (buckets[faceSizes[i]] == null)
			{
				buckets[faceSizes[i]] = new CircularLinkedList();
			}
			buckets[faceSizes[i]].Add(NodeOrder[i]);
		}
		// Buckets are emptied from the smallest size while positions fill from the end, so larger
		// faces land in front. Example: sizes A 3, C 3, B 5 put B at position 0, then A and C.
		// Vertices were copied into buckets first, so overwriting NodeOrder loses none.
		int position = NodeOrder.Length - 1;
		for (int j = 0; j < buckets.Length; j++)
		{
			if (buckets[j] == null)
			{
				continue;
			}
			Collections.IObjectIterator iterator = buckets[j].GetIterator();
			while (iterator.HasNext)
			{
				NodeOrder[position] = (GraphAlgorithms.Vertex)iterator.Next();
				position--;
			}
		}
	}

	public PrecomputedOrdering(GraphAlgorithms.Graph2 graph)
		: base(graph)
	{
		NodeOrder = null;
	}

	protected override void OnInitialize()
	{
	}

	internal override Collections.IObjectIterator CreateSolution()
	{
		if (NodeOrder == null)
		{
			return base.CreateSolution();
		}
		return new OrderEnumerator(this);
	}
}
