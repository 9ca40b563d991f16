/*
 * Keeps the edges bounding one face in an EdgeList2 that is treated as cyclic, as UnreplaceEdge
 * and the pair cursor show. Lookups walk the list from its first cell, and the replace methods
 * write a message to standard error and leave the list unchanged when the edge is absent.
 */
using System.Text;

namespace GraphLayout
{
	using IEdgeCursor = GraphAlgorithms.IEdgeCursor;

	/// <summary> Stores the structure of a face
	/// </summary>
	internal class Face
	{
		/// <summary>
		/// Only edge sources are compared, so a vertex counts only when some face edge leaves it.
		/// </summary>
		virtual public bool HasVertex(GraphAlgorithms.Vertex vertex)
		{
			IEdgeCursor _edges = GetCursor();
			
			while (_edges.IsValid)
			{
				if (((GraphAlgorithms.Edge) _edges.Edge).Source == vertex)
					return true;
				
				_edges.Advance();
			}
			return false;
		}
		
		virtual public IEdgeCursor GetCursor()
		{
			return edgeList.GetCursor2();
		}
		
		/// <summary>
		/// Yields consecutive edge pairs, the last edge paired with the first.
		/// </summary>
		virtual public IMultiAddable GetEdgeCursor()
		{
			return new EdgePairCursor(edgeList.GetCursor2());
		}
		
		virtual internal void  AddEdge(GraphAlgorithms.Edge edge)
		{
			edgeList.AddLast(edge);
		}
		
		/// <summary>
		/// The anchor is the first edge whose source equals edge1's source, and both edges are
		/// inserted after that same cell.
		/// </summary>
		public virtual void InsertBefore(GraphAlgorithms.Edge edge1, GraphAlgorithms.Edge edge2)
		{
			GraphAlgorithms.Vertex tmp = edge1.Source;
			
			GraphAlgorithms.ChainLink tmpPos = null;
			tmpPos = edgeList.FirstCell;
			while (tmpPos != null)
			{
				GraphAlgorithms.Edge edge = (GraphAlgorithms.Edge) tmpPos.Info;
				if (edge.Source.Equals(tmp))
					break;
				
				tmpPos = edgeList.GetNextCell(tmpPos);
			}
			edgeList.InsertAfter(edge1, tmpPos);
			edgeList.InsertAfter(edge2, tmpPos);
		}
		
		public virtual void ReplaceEdge(GraphAlgorithms.Edge oldEdge, GraphAlgorithms.Edge newEdge1, GraphAlgorithms.Edge newEdge2)
		{
			GraphAlgorithms.ChainLink tmpPos = null;
			
			tmpPos = edgeList.FirstCell;
			while (tmpPos != null)
			{
				// Matches with Equals and stops at the first occurrence.
				if (tmpPos.Info.Equals(oldEdge))
					break;
				
				tmpPos = edgeList.GetNextCell(tmpPos);
			}
			if (tmpPos == null)
			{
				System.Console.Error.WriteLine("Face: replace Edge: Edge not found !");
				return ;
			}
			
			// Both new edges go in after the old edge's cell before that cell is removed, so they
			// take its place in the cycle.
			edgeList.InsertAfter(newEdge1, tmpPos);
			edgeList.InsertAfter(newEdge2, tmpPos);
			
			edgeList.RemoveCell(tmpPos);
		}
		
		internal virtual void ReplaceEdgeWith(GraphAlgorithms.Edge oldEdge, GraphAlgorithms.EdgeList2 replacement)
		{
			GraphAlgorithms.ChainLink tmpPos = null;
			tmpPos = edgeList.FirstCell;
			while (tmpPos != null)
			{
				if (tmpPos.Info.Equals(oldEdge))
					break;
				
				tmpPos = edgeList.GetNextCell(tmpPos);
			}
			if (tmpPos == null)
			{
				System.Console.Error.WriteLine("Face: replace Edge: Edge not found !");
				return ;
			}
			
			GraphAlgorithms.ChainLink temp = tmpPos; // position of oldEdge
			// Every replacement edge is inserted after the old edge's cell, which is removed only
			// afterwards.
			for (IEdgeCursor tmpPos2 = replacement.GetCursor2(); tmpPos2.IsValid; tmpPos2.Advance())
			{
				edgeList.InsertAfter(tmpPos2.Edge, temp);
			}
			
			edgeList.RemoveCell(temp);
		}
		
		/// <summary> Replaces the two edges first and second by one edge replacement </summary>
		/// <param name="first">is the first edge supposed to precede second
		/// </param>
		/// <param name="second">is the second edge supposed to follow first
		/// </param>
		/// <param name="replacement">is the edge that will replace first and second
		/// </param>
		internal virtual void UnreplaceEdge(GraphAlgorithms.Edge first, GraphAlgorithms.Edge second, GraphAlgorithms.Edge replacement)
		{
			// search for the couple (first, second) in the face
			GraphAlgorithms.ChainLink e0 = null;
			e0 = edgeList.FirstCell;
			while (e0 != null)
			{
				if (e0.Info.Equals(first))
					break;

				e0 = edgeList.GetNextCell(e0);
			}
			
			if (e0 == null)
			{
				System.Console.Error.WriteLine("Face: unreplace Edge: first edge not found !");
				return ;
			}
			
			// Cyclic step: when first is in the last cell, its follower is the first cell.
			GraphAlgorithms.ChainLink temp = edgeList.GetNextCell(e0);
			if (temp == null)
				temp = edgeList.FirstCell;
			
			// second is compared by reference, while first was matched with Equals.
			if (edgeList.GetCellValue(temp) != second)
			{
				System.Console.Error.WriteLine("Face: unreplace Edge: second edge not found !");
				return ;
			}
			
			// replacement reuses first's cell, so it keeps first's place in the cycle.
			edgeList.RemoveCell(temp);
			edgeList.SetCellValue(e0, replacement);
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("Edges: ");
			for (IEdgeCursor it = GetCursor(); it.IsValid; it.Advance())
				sb.Append(it.Edge.ToString()).Append(" ");
			return sb.ToString();
		}

		internal Face()
		{
			edgeList = new GraphAlgorithms.EdgeList2();
		}

		private GraphAlgorithms.EdgeList2 edgeList;
	}
}
