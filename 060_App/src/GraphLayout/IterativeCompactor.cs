/*
 * Alternates sweep-line compaction between the horizontal and vertical constraint graphs until the
 * total edge length stops shrinking. Each pass rebuilds the graph's edges and sweeps the start and
 * end events of every segment in position order. For each starting segment it adds a separation
 * edge of 1 to its nearest active neighbor below and above. The filled constraint graph is then
 * compacted by the SSP, flow or simplex compactor that compactionMode selects. SweepEvent,
 * SweepEventComparer and NeighborTracker support the sweep.
 */
using System.Collections;
using System.Text;
using Collections;
using GraphAlgorithms;
using Algorithms;

namespace GraphLayout
{
	internal class IterativeCompactor : ISegmentAction
	{
		public const int SspMode = 0;

		public const int FlowMode = 1;

		public const int SimplexMode = 2;

		/// <summary>
		/// Selects the compactor run after each sweep; the constructor sets 1, the flow compactor.
		/// Values other than 0, 1 and 2 skip the compaction step.
		/// </summary>
		private int compactionMode;

		public IterativeCompactor()
		{
			this.compactionMode = 1;
		}

		public virtual int CompactionMode()
		{
			return this.compactionMode;
		}

		public virtual void CompactionMode(int mode)
		{
			this.compactionMode = mode;
		}

		public virtual void Apply(OrthogonalRepresentation representation, ConstraintGraph verticalConstraints, ConstraintGraph horizontalConstraints)
		{
			new DependencyBuilder(verticalConstraints, horizontalConstraints).SetConstraintSystem(representation);
			// Starts at int.MaxValue so the first pass counts as an improvement unless its length
			// is that large.
			int bestLength = int.MaxValue;
			int nextPass = 0;
			// The first pass uses the horizontal constraints with Down; after that the passes
			// alternate.
			int pass = 1;
			int totalLength = 0;
			bool improved = true;
			while (improved)
			{
				Logger.TraceLine(this, "New Iteration: " + pass);
				improved = false;
				switch (pass)
				{
					case 0:
						{
							nextPass = 1;
							this.RunCompactionPass(representation, verticalConstraints, Direction.Right);
							totalLength = DependencyBuilder.SumEdgeLengths(representation, verticalConstraints, horizontalConstraints);
							if (totalLength < bestLength)
							{
								improved = true;
							}
							// bestLength is replaced even when there was no improvement, so each
							// pass is compared with the one before it. For example, lengths 100,
							// 90, 90 stop the loop after the third pass.
							bestLength = totalLength;
							break;
						}
					case 1:
						{
							nextPass = 0;
							this.RunCompactionPass(representation, horizontalConstraints, Direction.Down);
							totalLength = DependencyBuilder.SumEdgeLengths(representation, verticalConstraints, horizontalConstraints);
							if (totalLength < bestLength)
							{
								improved = true;
							}
							bestLength = totalLength;
							break;
						}
				}
				pass = nextPass;
				Logger.TraceLine(this, "Total Edge Length: " + totalLength);
			}
		}

		public virtual void RunCompactionPass(OrthogonalRepresentation representation, ConstraintGraph constraintGraph, Direction direction)
		{
			// Edges are rebuilt before the sweep adds this pass's separation edges.
			constraintGraph.RebuildEdges();
			ObjectLinkedList events = this.BuildEventList(constraintGraph.GetEdgeEnumerator());
			GraphAlgorithms.ICursor cursor = events.GetCursor();
			IterativeCompactor.NeighborTracker tracker = new IterativeCompactor.NeighborTracker(this, constraintGraph);
			while (cursor.IsValid)
			{
				IterativeCompactor.SweepEvent sweepEvent = (IterativeCompactor.SweepEvent)cursor.Current;
				switch (sweepEvent.Kind())
				{
					case 0:
						{
							Segment segment = sweepEvent.Segment();
							Segment[] neighbors = tracker.FindNeighbors(segment);
							Segment lower = neighbors[0];
							Segment upper = neighbors[1];
							// No edge is added to a neighbor at the same position, or to one
							// joined to this segment by a graph edge as tested by ShareEdge.
							if (lower != null && lower.Position() != segment.Position() && !IterativeCompactor.ShareEdge(representation, lower, segment))
							{
								constraintGraph.AddMinDistEdge(lower, segment, 1);
							}
							if (upper != null && segment.Position() != upper.Position() && !IterativeCompactor.ShareEdge(representation, segment, upper))
							{
								constraintGraph.AddMinDistEdge(segment, upper, 1);
							}
							break;
						}
					case 1:
						{
							// An ending segment leaves the active list, so segments that start
							// later no longer see it as a neighbor.
							tracker.Remove(sweepEvent.Segment());
							break;
						}
				}
				cursor.Advance();
			}
			switch (this.compactionMode)
			{
				case 0:
					{
						new SspCompactor().CompactGraph(constraintGraph);
						break;
					}
				case 1:
					{
						new FlowCompactor().CompactGraph(constraintGraph);
						break;
					}
				case 2:
					{
						SimplexCompactor simplexCompactor = new SimplexCompactor();
						simplexCompactor.SkipSsp(true);
						simplexCompactor.CompactGraph(constraintGraph);
						break;
					}
			}
		}

		protected virtual ObjectLinkedList BuildEventList(GraphAlgorithms.ICursor segments)
		{
			ObjectLinkedList events = new ObjectLinkedList();
			while (segments.IsValid)
			{
				Segment segment = (Segment)segments.Current;
				// A segment spans the sweep axis from its Previous neighbor's position to its Next
				// neighbor's position, so both links must be set.
				IterativeCompactor.SweepEvent startEvent = new IterativeCompactor.SweepEvent(this, segment.Previous().Position(), 0, segment);
				IterativeCompactor.SweepEvent endEvent = new IterativeCompactor.SweepEvent(this, segment.Next().Position(), 1, segment);
				events.Add(startEvent);
				events.Add(endEvent);
				segments.Advance();
			}
			events.SortWith(new IterativeCompactor.SweepEventComparer(this));
			return events;
		}

		protected static bool ShareEdge(OrthogonalRepresentation representation, Segment first, Segment second)
		{
			// Checks both orders: two segments are linked when one's Next is the other's Previous
			// and an edge runs from the earlier segment's last node to the later one's first node.
			if (first.Next() == second.Previous())
			{
				Edge edge = first.LastNode().FindOutEdgeTo(second.FirstNode());
				return edge != null;
			}
			if (second.Next() == first.Previous())
			{
				Edge edge = second.LastNode().FindOutEdgeTo(first.FirstNode());
				return edge != null;
			}
			return false;
		}

		internal class SweepEvent
		{
			private double position;

			private int kind;

			private Segment segment;

			private readonly IterativeCompactor owner;

			public SweepEvent(IterativeCompactor owner, double position, int kind, Segment segment)
			{
				this.owner = owner;
				this.segment = segment;
				this.position = position;
				this.kind = kind;
			}

			public virtual double Position()
			{
				return this.position;
			}

			public virtual int Kind()
			{
				return this.kind;
			}

			public virtual Segment Segment()
			{
				return this.segment;
			}

			/// <summary>
			/// Kinds other than 0 and 1 give null.
			/// </summary>
			public override string ToString()
			{
				StringBuilder stringBuilder = new StringBuilder();
				if (this.kind == 0)
				{
					stringBuilder.Append("S: ");
					stringBuilder.Append(this.position);
					stringBuilder.Append(" ");
					stringBuilder.Append(this.segment);
					return stringBuilder.ToString();
				}
				if (this.kind == 1)
				{
					stringBuilder.Append("E: ");
					stringBuilder.Append(this.position);
					stringBuilder.Append(" ");
					stringBuilder.Append(this.segment);
					return stringBuilder.ToString();
				}
				return null;
			}
		}

		public class SweepEventComparer : IComparer
		{
			private readonly IterativeCompactor owner;

			internal SweepEventComparer(IterativeCompactor owner)
			{
				this.owner = owner;
			}

			int IComparer.Compare(object x, object y)
			{
				IterativeCompactor.SweepEvent first = (IterativeCompactor.SweepEvent)x;
				IterativeCompactor.SweepEvent second = (IterativeCompactor.SweepEvent)y;
				if (first.Position() < second.Position())
				{
					return -1;
				}
				if (first.Position() > second.Position())
				{
					return 1;
				}
				// At equal sweep positions, start events sort before end events, so a segment
				// starting where another ends still sees it as active. Remaining ties are broken
				// by segment position.
				if (first.Kind() == 1 && second.Kind() == 0)
				{
					return 1;
				}
				if (first.Kind() == 0 && second.Kind() == 1)
				{
					return -1;
				}
				if (first.Segment().Position() < second.Segment().Position())
				{
					return -1;
				}
				if (first.Segment().Position() > second.Segment().Position())
				{
					return 1;
				}
				return 0;
			}
		}

		/// <summary>
		/// Keeps the active segments in a linked list ordered by position; FindNeighbors inserts
		/// into it and Remove deletes from it.
		/// </summary>
		internal class NeighborTracker
		{
			internal ConstraintGraph graph;

			internal ObjectLinkedList activeSegments;

			private readonly IterativeCompactor owner;

			internal NeighborTracker(IterativeCompactor owner, ConstraintGraph graph)
			{
				this.owner = owner;
				this.activeSegments = new ObjectLinkedList();
				this.graph = graph;
			}

			/// <summary>
			/// Scans linearly to the first active segment whose position is at or above the new
			/// segment's. The segment before it is the lower neighbor and that segment itself is
			/// the upper neighbor; either is null at the ends of the list. An upper neighbor at an
			/// equal position is still returned, and the caller skips it.
			/// </summary>
			public virtual Segment[] FindNeighbors(Segment segment)
			{
				Segment[] neighbors = new Segment[2];
				neighbors[0] = null;
				neighbors[1] = null;
				ChainLink cell = this.activeSegments.FirstCell;
				ChainLink previousCell = null;
				while (cell != null)
				{
					Segment current = (Segment)this.activeSegments.GetCellValue(cell);
					if (current.Position() >= segment.Position())
					{
						break;
					}
					previousCell = cell;
					cell = this.activeSegments.GetNextCell(cell);
				}
				this.activeSegments.InsertAfter(segment, cell);
				if (previousCell != null)
				{
					neighbors[0] = (Segment)this.activeSegments.GetCellValue(previousCell);
				}
				if (cell != null)
				{
					neighbors[1] = (Segment)this.activeSegments.GetCellValue(cell);
				}
				return neighbors;
			}

			public virtual void Remove(Segment segment)
			{
				this.activeSegments.Remove(segment);
			}
		}

		/// <summary>
		/// Names for the kind codes that SweepEvent uses; the rest of the code compares against the
		/// literals 0 and 1.
		/// </summary>
		internal static class EventKinds
		{
			public const int Start = 0;

			public const int End = 1;
		}
	}
}
