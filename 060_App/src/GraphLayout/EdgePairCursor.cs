/*
 * Wraps an edge cursor so that each position yields the current edge paired with the one after it,
 * the last edge pairing with the first through the wrap-around moves. The cached valid flag is
 * refreshed from the wrapped cursor after every movement, including the Initialize done by the
 * constructor.
 */
using System;

namespace GraphLayout
{
	using IEdgeCursor = GraphAlgorithms.IEdgeCursor;
	using Edge = GraphAlgorithms.Edge;

	internal class EdgePairCursor : IMultiAddable
	{
		/// <summary>
		/// Reads the edge after the current one and steps back, so the cursor is left in place;
		/// throws ArgumentException for a null or short array and Exception when invalid.
		/// </summary>
		public virtual void AddRange(Edge[] pair)
		{
			if (pair == null)
				throw new System.ArgumentException("Parameter == null");
			
			if (pair.Length < 2)
				throw new System.ArgumentException("Parameter Array Size < 2");
			
			if (!valid)
				throw new System.Exception("Cursor is not valid");
			
			pair[0] = (Edge) cursor.Edge;
			cursor.MoveForwardWrap();
			pair[1] = (Edge) cursor.Edge;
			cursor.MoveBackwardWrap();
		}
		
		virtual public bool IsValid
		{
			get
			{
				return valid;
			}
		}
		
		public virtual void Advance()
		{
			cursor.Advance();
			valid = cursor.IsValid;
		}
		
		public virtual void Remove2()
		{
			cursor.Remove2();
			valid = cursor.IsValid;
		}
		
		public virtual void Initialize()
		{
			cursor.Initialize();
			valid = cursor.IsValid;
		}
		
		public virtual void Reset()
		{
			cursor.Reset();
			valid = cursor.IsValid;
		}
		
		virtual public System.Object Current
		{
			get
			{
				// A new two-element array on every read.
				Edge[] edgeList = new Edge[2];
				AddRange(edgeList);
				return edgeList;
			}
		}
		
		virtual public int Size
		{
			get
			{
				return cursor.Size;
			}
		}

		public EdgePairCursor(IEdgeCursor it)
		{
			cursor = it;
			cursor.Initialize();
			valid = cursor.IsValid;
		}

		private bool valid;
		private IEdgeCursor cursor;
	}
}
