/*
 * Supplies the default visiting order for the embedder's DFS. CreateSolution walks the graph's
 * nodes through its node cursor, and CreateSolverFor walks one vertex's incident edges through
 * that vertex's edge cursor. Both iterators read the cursor's current item before advancing it, so
 * HasNext simply reports whether the cursor is still valid, and Remove always throws.
 */
namespace GraphLayout;

internal class GraphOrdering : GraphSolverBase
{
	private sealed class EdgeEnumerator : Collections.IObjectIterator
	{
		internal GraphAlgorithms.IEdgeCursor cursor;

		private readonly GraphAlgorithms.Vertex vertex;

		public bool HasNext => cursor.IsValid;

		public EdgeEnumerator(GraphAlgorithms.Vertex vertex)
		{
			this.vertex = vertex;
			cursor = vertex.EnumerateIncidentEdges();
		}

		public object Next()
		{
			GraphAlgorithms.Edge edge = cursor.Edge;
			cursor.Advance();
			return edge;
		}

		public void Remove()
		{
			throw new System.NotSupportedException("You cannot remove an element from a tree ordering!");
		}
	}

	private sealed class NodeEnumerator : Collections.IObjectIterator
	{
		internal GraphAlgorithms.INodeCursor cursor;

		private readonly GraphOrdering owner;

		public bool HasNext => cursor.IsValid;

		public NodeEnumerator(GraphOrdering owner)
		{
			this.owner = owner;
			cursor = this.owner.graph.GetNodeCursor();
		}

		public object Next()
		{
			GraphAlgorithms.Vertex node = cursor.Node;
			cursor.Advance();
			return node;
		}

		public void Remove()
		{
			throw new System.NotSupportedException("You cannot remove an element from a tree ordering!");
		}
	}

	/// <summary>
	/// Leaves the graph to be supplied later, as PlanarEmbedder3 does through Ordering.Initialize.
	/// </summary>
	internal GraphOrdering()
	{
	}

	internal GraphOrdering(GraphAlgorithms.Graph2 graph)
		: base(graph)
	{
	}

	protected override void OnInitialize()
	{
	}

	internal override Collections.IObjectIterator CreateSolverFor(GraphAlgorithms.Vertex vertex)
	{
		return new EdgeEnumerator(vertex);
	}

	internal override Collections.IObjectIterator CreateSolution()
	{
		return new NodeEnumerator(this);
	}
}
