namespace GraphLayout
{
    /// <summary>
    /// A minimum distance between two segments.
    /// </summary>
    internal class MinDistEdge
    {
        /// <summary>The first segment.</summary>
        protected internal Segment from;

        /// <summary>The second segment.</summary>
        protected internal Segment to;

        /// <summary> The minimal distance between <c>from</c> and <c>to</c>.</summary>
        protected double distance;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="from">The first segment.</param>
        /// <param name="to">The second segment.</param>
        /// <param name="distance">The minimal distance between <c>from</c> and <c>to</c>.</param>
        public MinDistEdge(Segment from, Segment to, double distance)
        {
            this.from = from;
            this.to = to;
            this.distance = distance;
        }

        public virtual Segment From => from;

        public virtual Segment To => to;

        public virtual double Distance => distance;
    }
}
