/*
 * Holds an ordered list of Segment objects and links whole chains to each other in a
 * ConstraintGraph. ConnectChains pairs each segment of one chain with each segment of the other,
 * walking both lists through their cursors.
 */
using GraphAlgorithms;

namespace GraphLayout
{
	internal class RouteChain
	{
		/// <summary>
		/// Segments are kept in the order Append added them, and cursors from GetEnumerator walk
		/// them in that order.
		/// </summary>
		private GraphAlgorithms.ObjectLinkedList segments;

		public RouteChain()
		{
			segments = new GraphAlgorithms.ObjectLinkedList();
			return;
		}

		public RouteChain(Segment segment) : this()
		{
			Append(segment);
			return;
		}

		public virtual void Append(Segment segment)
		{
			segments.Add(segment);
			return;
		}

		public virtual GraphAlgorithms.ICursor GetEnumerator()
		{
			return (GraphAlgorithms.ICursor)segments.GetCursor();
		}

		/// <summary>
		/// Returns whatever the fresh cursor points at, without checking IsValid first.
		/// </summary>
		public virtual Segment FirstItem()
		{
			GraphAlgorithms.ICursor cursor;
			Segment first;
			cursor = this.GetEnumerator();
			first = ((Segment)cursor.Current);
			return first;
		}

		/// <summary>
		/// Adds one minimum-distance edge per pair, from the fromChain segment to the toChain
		/// segment, so chains of 3 and 2 segments give 6 edges. If either chain is empty, no edge
		/// is added.
		/// </summary>
		public static void ConnectChains(ConstraintGraph graph, RouteChain fromChain, RouteChain toChain, int minDist)
		{
			GraphAlgorithms.ICursor fromCursor;
			fromCursor = fromChain.GetEnumerator();
			while (fromCursor.IsValid)
			{
				Segment fromSegment;
				fromSegment = (Segment)fromCursor.Current;
				GraphAlgorithms.ICursor toCursor;
				toCursor = toChain.GetEnumerator();
				while (toCursor.IsValid)
				{
					Segment toSegment;
					toSegment = (Segment)toCursor.Current;
					graph.AddMinDistEdge(fromSegment, toSegment, minDist);
					toCursor.Advance();
				}
				fromCursor.Advance();
			}
			return;
		}

		/// <summary>
		/// Each segment's text is followed by two spaces, including after the last one.
		/// </summary>
		public override string ToString()
		{
			System.Text.StringBuilder builder;
			GraphAlgorithms.ICursor cursor;
			builder = new System.Text.StringBuilder();
			cursor = this.GetEnumerator();
			while (cursor.IsValid)
			{
				Segment segment;
				segment = (Segment)cursor.Current;
				builder.Append(segment.ToString() + "  ");
				cursor.Advance();
			}
			return builder.ToString();
		}
	}
}
