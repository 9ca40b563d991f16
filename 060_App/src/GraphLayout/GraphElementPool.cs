/*
 * Recycles a graph's edge and node objects. Released elements are removed from the graph and
 * pushed onto array stacks. Later allocations pop them and re-add them to the graph instead of
 * creating new ones. Each stack starts with room for 200 and doubles when full; for example,
 * pushing the 201st edge copies the stack into a 400-slot array.
 */
using System;
using GraphAlgorithms;

namespace GraphLayout;

internal class GraphElementPool
{
	internal Edge[] EdgePool;

	internal Vertex[] NodePool;

	internal int EdgePoolCount;

	internal int NodePoolCount;

	private Graph2 graph;

	public GraphElementPool(Graph2 graph)
	{
		this.graph = graph;
		EdgePool = new Edge[200];
		EdgePoolCount = 0;
		NodePool = new Vertex[200];
		NodePoolCount = 0;
	}

	public virtual Edge AllocateEdge(Vertex source, Vertex target)
	{
		if (EdgePoolCount == 0)
		{
			return graph.CreateEdge(source, target);
		}
		Edge edge = EdgePool[--EdgePoolCount];
		graph.SetEdgeEnds(edge, source, target);
		graph.AddEdge(edge);
		return edge;
	}

	public virtual void ReleaseEdge(Edge edge)
	{
		graph.RemoveEdge(edge);
		if (EdgePoolCount >= EdgePool.Length)
		{
			Edge[] grownPool = new Edge[2 * EdgePoolCount];
			Array.Copy(EdgePool, 0, grownPool, 0, EdgePool.Length);
			EdgePool = grownPool;
		}
		EdgePool[EdgePoolCount++] = edge;
	}

	public virtual Vertex AllocateNode()
	{
		if (NodePoolCount == 0)
		{
			return graph.CreateNode();
		}
		Vertex node = NodePool[--NodePoolCount];
		graph.AddNode(node);
		return node;
	}

	public virtual void ReleaseNode(Vertex node)
	{
		// Incident edges return to the edge pool first, so the node leaves the graph with no
		// edges. These loops rely on graph.RemoveEdge lowering the degree; otherwise they would
		// not end.
		while (node.InDegree > 0)
		{
			ReleaseEdge(node.FirstInEdge);
		}
		while (node.OutDegree > 0)
		{
			ReleaseEdge(node.FirstOutEdge);
		}
		graph.RemoveNode(node);
		if (NodePoolCount >= NodePool.Length)
		{
			Vertex[] grownPool = new Vertex[2 * NodePoolCount];
			Array.Copy(NodePool, 0, grownPool, 0, NodePool.Length);
			NodePool = grownPool;
		}
		NodePool[NodePoolCount++] = node;
	}
}
