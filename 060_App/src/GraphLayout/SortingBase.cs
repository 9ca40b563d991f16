/*
 * Orders nodes as an AcyclicOrderer variant that only picks nodes with no remaining forward
 * in-edges, where an edge is forward when EdgeKinds gives it kind 1. ResetDegrees counts those
 * in-edges per node. SelectMinimal picks, among the candidates whose count is zero, those with the
 * smallest total degree. RemoveSource appends one pick to the order and lowers the counts of its
 * unvisited neighbors.
 */
using System;
using GraphAlgorithms;
using Collections;

namespace GraphLayout
{
	internal class SortingBase : AcyclicOrderer
	{
		protected ITypedAccessor edgeKinds;

		protected int[] inDegrees;

		public override Graph2 Graph
		{
			set
			{
				base.Graph = value;
				// Reallocated on every graph change; Graph must be set before ResetDegrees writes
				// into this array.
				inDegrees = new int[value.NodeCount];
			}
		}

		public virtual ITypedAccessor EdgeKinds
		{
			set
			{
				edgeKinds = value;
			}
		}

		protected override void ResetDegrees()
		{
			base.ResetDegrees();
			for (int i = 0; i < edgeGraph.NodeTally; i++)
			{
				inDegrees[i] = 0;
			}
			IEdgeCursor edges = edgeGraph.GetEdgeCursor();
			while (edges.IsValid)
			{
				Edge edge = edges.Edge;
				// EdgeKinds must be set before this runs, since every edge's kind is read here.
				if (edgeKinds.GetIntValue(edge) == 1)
				{
					inDegrees[edge.Target.Index]++;
				}
				edges.Advance();
			}
		}

		/// <summary>
		/// Example: candidates a (degree 3, in 0), b (degree 2, in 1), c (degree 2, in 0) give [c],
		/// because b is skipped and c lowers the minimum set by a. All candidates tied at the
		/// minimum are kept.
		/// </summary>
		protected override void SelectMinimal(IObjectList candidates, IObjectList result)
		{
			result.Clear();
			int minDegree = int.MaxValue;
			for (int i = 0; i < candidates.Count; i++)
			{
				Vertex node = (Vertex)candidates.GetElementAt(i);
				int degree = degrees[node.Index];
				if (inDegrees[node.Index] <= 0)
				{
					if (degree < minDegree)
					{
						minDegree = degree;
						result.Clear();
					}
					if (degree == minDegree)
					{
						result.Add(node);
					}
				}
			}
		}

		public override void RemoveSource(IObjectList candidates, IObjectList minimal, IObjectList neighbors, NodeList order)
		{
			// When randomized, any of the minimal nodes may be chosen; otherwise the first one is.
			Vertex next = (randomized ? PickRandomNode(minimal) : ((Vertex)minimal.GetElementAt(0)));
			int candidateIndex = candidates.IndexOf(next);
			if (candidateIndex >= 0)
			{
				candidates.Remove(candidateIndex);
			}
			order.Add(next);
			neighbors.Clear();
			visited[next.Index] = true;
			IEdgeCursor edges = next.EnumerateIncidentEdges();
			while (edges.IsValid)
			{
				Edge edge = edges.Edge;
				Vertex neighbor = edge.GetOpposite(next);
				int index = neighbor.Index;
				if (!visited[index])
				{
					if (edgeKinds.GetIntValue(edge) == 1)
					{
						inDegrees[index]--;
					}
					degrees[index]--;
					neighbors.Add(neighbor);
				}
				edges.Advance();
			}
		}
	}
}
