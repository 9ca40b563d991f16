/*
 * Holds a link from a source vertex to a target vertex, with an integer offset at the source, an
 * integer length and a Direction. The constructor sets all five values, and the class only reads
 * them back through virtual getters.
 */
using GraphAlgorithms;

namespace GraphLayout
{
	internal class Connection
	{
		public const int Free = 0;

		public const int Fixed = 1;

		public const int Bounded = 2;

		private Vertex source;

		private Vertex target;

		private int sourceOffset;

		private int length;

		private Direction direction;

		public Connection(Vertex source, Vertex target, int sourceOffset, int length, Direction direction)
		{
			this.source = source;
			this.target = target;
			this.sourceOffset = sourceOffset;
			this.length = length;
			this.direction = direction;
		}

		public virtual Vertex Source()
		{
			return this.source;
		}

		public virtual Vertex Target()
		{
			return this.target;
		}

		public virtual int SourceOffset()
		{
			return this.sourceOffset;
		}

		public virtual int Length()
		{
			return this.length;
		}

		public virtual Direction Direction()
		{
			return this.direction;
		}
	}
}
