/*
 * Groups edges into an indexed bundle. Items holds the edges, and Segments is reassigned from
 * Items after each Append, so array lookups such as GetOtherSegment see every edge added so far.
 */
using GraphAlgorithms;
using App.Maps;
using Algorithms;

namespace GraphLayout
{
	internal class PathBundle
	{
		public const int ModeNone = 0;

		public const int ModeSingle = 1;

		public const int ModeDouble = 2;

		public EdgeList2 Items;

		public Edge[] Segments;

		public int Index;

		public int Weight;

		public int Flag;

		/// <summary>
		/// Leaves Segments null until the first Append.
		/// </summary>
		public PathBundle(int index)
		{
			Items = new EdgeList2();
			Index = index;
		}

		public PathBundle(Edge edge, int index)
		{
			Items = new EdgeList2();
			Index = index;
			Items.Add(edge);
			Segments = (Edge[])Items.CopyToTypedArray(new Edge[1]);
		}

		public virtual int get_Index()
		{
			return Index;
		}

		public virtual void set_Index(int value)
		{
			Index = value;
		}

		public virtual void Append(Edge edge)
		{
			Items.Add(edge);
			Segments = (Edge[])Items.CopyToTypedArray(new Edge[Items.Count]);
		}

		public virtual IEdgeCursor Enumerate()
		{
			return Items.GetCursor2();
		}

		public virtual Edge[] get_Segments()
		{
			return Segments;
		}

		public virtual int get_Weight()
		{
			return Weight;
		}

		public virtual void set_Weight(int value)
		{
			Weight = value;
		}

		/// <summary>
		/// Returns the first segment unless it is the given edge, and the second otherwise. For
		/// example, with segments a and b, passing a gives b, while passing b or any other edge
		/// gives a; passing the first edge needs at least two segments.
		/// </summary>
		public virtual Edge GetOtherSegment(Edge edge)
		{
			if (Segments[0] != edge)
			{
				return Segments[0];
			}
			return Segments[1];
		}
	}
}
