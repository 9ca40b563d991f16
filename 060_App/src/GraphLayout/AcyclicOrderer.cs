/*
 * Builds a node order by greedy removal. Each step takes a node with the fewest edges to nodes not
 * yet placed, preferring the neighbours of the node placed just before, and appends it to the
 * output list. Edge direction is ignored, because degrees count both ends and neighbours come from
 * GetOpposite. Graph must be set before Sort, since its setter sizes the per-node arrays and
 * lists. Randomized switches tie-breaking from the first candidate to one drawn from a sampler
 * that is reseeded from seed on every Graph assignment, so random runs repeat.
 */
using System;
using Collections;
using GraphAlgorithms;
using Algorithms;

namespace GraphLayout;

internal class AcyclicOrderer
{
	public virtual Graph2 Graph
	{
		set
		{
			edgeGraph = value;
			// These arrays are indexed by Vertex.Index.
			degrees = new int[value.NodeCount];
			visited = new bool[value.NodeCount];
			remaining = new ObjectList(value.NodeCount);
			neighbors = new ObjectList(value.NodeCount);
			candidates = new ObjectList(value.NodeCount);
			random = new RandomSampler(seed);
		}
	}

	public virtual bool Randomized
	{
		set
		{
			randomized = value;
		}
	}

	public virtual void Sort(NodeList nodes)
	{
		// Example: for a path a–b–c the degrees start at 1, 2, 1. Without Randomized, a and c tie
		// and a is taken. b then drops to 1 and is the only neighbour candidate, and then c
		// follows, giving a, b, c.
		ResetDegrees();
		nodes.Clear();
		remaining.Clear();
		for (var cursor = edgeGraph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
		{
			remaining.Add(cursor.Node);
		}
		if (remaining.Empty)
		{
			return;
		}
		SelectMinimal(remaining, candidates);
		if (candidates.Empty)
		{
			throw new Exception("Graph consists only of directed circles");
		}
		RemoveSource(remaining, candidates, neighbors, nodes);
		while (!remaining.Empty)
		{
			// When the last placed node has no unplaced neighbours, the choice falls back to all
			// remaining nodes, so disconnected parts are still emitted.
			SelectMinimal(neighbors, candidates);
			if (candidates.Empty)
			{
				SelectMinimal(remaining, candidates);
			}
			if (candidates.Empty)
			{
				throw new Exception("Graph contains a directed circle");
			}
			RemoveSource(remaining, candidates, neighbors, nodes);
		}
	}

	protected virtual void ResetDegrees()
	{
		var index = 0;
		while (index < edgeGraph.NodeTally)
		{
			degrees[index] = 0;
			visited[index] = false;
			index++;
		}
		var cursor = edgeGraph.GetEdgeCursor();
		while (cursor.IsValid)
		{
			var edge = cursor.Edge;
			// Both ends are counted, so a self-loop adds 2 to its node.
			degrees[edge.Target.Index]++;
			degrees[edge.Source.Index]++;
			cursor.Advance();
		}
	}

	protected virtual void SelectMinimal(IObjectList source, IObjectList selected)
	{
		selected.Clear();
		var minimum = 2147483647;
		for (var i = 0; i < source.Count; i++)
		{
			var node = (Vertex)source.GetElementAt(i);
			var degree = degrees[node.Index];
			if (degree < minimum)
			{
				minimum = degree;
				// A smaller degree discards earlier ties, while equal degrees accumulate in list
				// order; the non-random choice therefore takes the earliest of them.
				selected.Clear();
			}
			if (degree == minimum)
			{
				selected.Add(node);
			}
		}
	}

	public virtual void RemoveSource(IObjectList pending, IObjectList selected, IObjectList touched, NodeList nodes)
	{
		Vertex chosen = randomized ? PickRandomNode(selected) : (Vertex)selected.GetElementAt(0);
		// A node that is not found gives position -1 and leaves pending unchanged.
		var position = pending.IndexOf(chosen);
		if (position >= 0)
		{
			pending.Remove(position);
		}
		nodes.Add(chosen);
		touched.Clear();
		visited[chosen.Index] = true;
		var cursor = chosen.EnumerateIncidentEdges();
		while (cursor.IsValid)
		{
			var edge = cursor.Edge;
			var neighbor = edge.GetOpposite(chosen);
			var index = neighbor.Index;
			// Only unplaced neighbours lose degree, so degrees keep counting edges to nodes still
			// to be placed. A neighbour joined by two parallel edges is decremented and listed
			// twice.
			if (!visited[index])
			{
				degrees[index]--;
				touched.Add(neighbor);
			}
			cursor.Advance();
		}
	}

	protected virtual Vertex PickRandomNode(IObjectList list)
	{
		if (list.Count == 0)
		{
			throw new Exception("Given an empty list!");
		}
		var position = random.NextInt(list.Count);
		return (Vertex)list.GetElementAt(position);
	}

	protected Graph2 edgeGraph;
	protected bool randomized = false;
	protected int[] degrees;
	protected bool[] visited;
	protected IObjectList remaining;
	protected IObjectList neighbors;
	protected IObjectList candidates;
	protected RandomSampler random;
	protected long seed = 1306737L;
}
