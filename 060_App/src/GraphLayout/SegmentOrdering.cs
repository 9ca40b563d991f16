/*
 * Records an ordered pair of segments together with the constraint graph they belong to. Apply
 * asks that graph to separate first from second, and IsPositive reports only the first segment's
 * direction flag.
 */
using GraphAlgorithms;

namespace GraphLayout
{
	internal class SegmentOrdering
	{
		private Segment first;

		private Segment second;

		private ConstraintGraph constraintGraph;

		public SegmentOrdering(Segment first, Segment second, ConstraintGraph constraintGraph)
		{
			this.first = first;
			this.second = second;
			this.constraintGraph = constraintGraph;
		}

		public virtual void Apply()
		{
			this.constraintGraph.SeparateSegments(this.first, this.second);
		}

		public virtual bool IsPositive()
		{
			return this.first.IsPositive();
		}

		public virtual Segment First()
		{
			return this.first;
		}

		public virtual Segment Second()
		{
			return this.second;
		}

		public override string ToString()
		{
			return this.first + " -> " + this.second;
		}
	}
}
