/*
 * Provides a size model for the flat nodes of an orthogonal representation. Add must run first: it
 * resizes every flat node to a square 1.5 times the constructor size and records the largest edge
 * count it sees. After that, the queries answer from the stored values. Most of them ignore the
 * node argument and return the same number for every node.
 */
using System;
using GraphAlgorithms;
using App.Maps;
using Algorithms;

namespace GraphLayout
{
	internal class NodeModel : IItemCollection
	{
		private OrthogonalRepresentation representation;

		/// <summary>
		/// Zero until Add sets it to 2; IndexOf and CountOf return it for any node.
		/// </summary>
		private int portCount;

		private int nodeSize;

		private int maxEdgeCount;

		public NodeModel(int size)
		{
			nodeSize = size;
		}

		public virtual bool IsEmpty()
		{
			return false;
		}

		public virtual void Add(OrthogonalRepresentation orthogonalRepresentation)
		{
			Logger.TraceLine(this, "Kandinsky Node Model !");
			representation = orthogonalRepresentation;
			maxEdgeCount = 1;
			LayoutGraph layoutGraph = (LayoutGraph)orthogonalRepresentation.Graph();
			INodeCursor cursor = orthogonalRepresentation.Graph().GetNodeCursor();
			while (cursor.IsValid)
			{
				Vertex node = cursor.Node;
				if (orthogonalRepresentation.IsFlat(node))
				{
					// For example, a constructor size of 20 gives a 30 by 30 node.
					layoutGraph.SetSize(cursor.Node, (double)nodeSize * 1.5, (double)nodeSize * 1.5);
					int[][] counts = orthogonalRepresentation.CountEdgeKinds(node);
					// Takes the maximum of columns 0 and 2 across the four rows. The running value
					// starts at 1, so after Add it is never below 1.
					maxEdgeCount = Math.Max(maxEdgeCount, counts[0][0]);
					maxEdgeCount = Math.Max(maxEdgeCount, counts[1][0]);
					maxEdgeCount = Math.Max(maxEdgeCount, counts[2][0]);
					maxEdgeCount = Math.Max(maxEdgeCount, counts[3][0]);
					maxEdgeCount = Math.Max(maxEdgeCount, counts[0][2]);
					maxEdgeCount = Math.Max(maxEdgeCount, counts[1][2]);
					maxEdgeCount = Math.Max(maxEdgeCount, counts[2][2]);
					maxEdgeCount = Math.Max(maxEdgeCount, counts[3][2]);
				}
				cursor.Advance();
			}
			portCount = 2;
		}

		public virtual bool Contains(Vertex node)
		{
			return representation.IsFlat(node);
		}

		public virtual int IndexOf(Vertex node)
		{
			return portCount;
		}

		public virtual int CountOf(Vertex node)
		{
			return portCount;
		}

		public virtual bool ContainsAny(Vertex node)
		{
			return Contains(node);
		}

		/// <summary>
		/// Twice the largest edge count; for example, a maximum of 3 gives 6.
		/// </summary>
		public virtual double GetLoad()
		{
			return 2 * maxEdgeCount;
		}

		public virtual int GetSize()
		{
			return 2;
		}

		public virtual bool IsFull()
		{
			return true;
		}

		public virtual int Degree(Vertex node)
		{
			return maxEdgeCount;
		}

		public virtual int Rank(Vertex node)
		{
			return maxEdgeCount;
		}

		public virtual void Clear()
		{
		}
	}
}
