/*
 * Represents a layout segment. It has a start vertex, an id and a direction flag fixed at
 * construction, plus an ordered list of vertices and links to its Previous and Next segments. Its
 * position, offset and extent values are mutable, and the compactors read and overwrite them.
 */
using System.Text;
using Collections;
using GraphAlgorithms;

namespace GraphLayout
{
	internal class Segment
	{
		public const short Negative = 0;

		public const short Positive = 1;

		private Vertex startNode;

		private Vertex endNode;

		private int id;

		/// <summary>
		/// 0 means Negative and 1 Positive; IsPositive and IsNegative test exactly these values, so
		/// any other value is neither.
		/// </summary>
		private short direction;

		private Segment previous;

		private Segment next;

		/// <summary>
		/// The start vertex given to the constructor is not put in this list; only AddNode fills
		/// it.
		/// </summary>
		private ObjectLinkedList nodes;

		/// <summary>
		/// Coordinate along the compaction axis, 0 until a compactor writes it.
		/// </summary>
		private int position;

		private int offset;

		private int extent;

		public Segment(Vertex startNode, int id, short direction)
		{
			this.startNode = startNode;
			this.id = id;
			this.direction = direction;
			this.nodes = new ObjectLinkedList();
		}

		public virtual void AddNode(Vertex node)
		{
			this.nodes.Add(node);
		}

		public virtual Vertex EndNode()
		{
			return this.endNode;
		}

		public virtual void EndNode(Vertex node)
		{
			this.endNode = node;
		}

		public virtual Vertex StartNode()
		{
			return this.startNode;
		}

		public virtual int Id()
		{
			return this.id;
		}

		public virtual short Direction()
		{
			return this.direction;
		}

		public virtual bool IsPositive()
		{
			return this.direction == 1;
		}

		public virtual bool IsNegative()
		{
			return this.direction == 0;
		}

		/// <summary>
		/// IterativeCompactor reads these links to place sweep events and to test ShareEdge, so
		/// both must be set before a sweep.
		/// </summary>
		public virtual void SetNeighbors(Segment previous, Segment next)
		{
			this.previous = previous;
			this.next = next;
		}

		public virtual Segment Previous()
		{
			return this.previous;
		}

		public virtual Segment Next()
		{
			return this.next;
		}

		/// <summary>
		/// Read from the nodes list, not from the startNode or endNode fields.
		/// </summary>
		public virtual Vertex FirstNode()
		{
			return (Vertex)this.nodes.First;
		}

		public virtual Vertex LastNode()
		{
			return (Vertex)this.nodes.Last;
		}

		public virtual ObjectLinkedList Nodes()
		{
			return this.nodes;
		}

		public virtual int Position()
		{
			return this.position;
		}

		public virtual void Position(int value)
		{
			this.position = value;
		}

		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			string separator = string.Empty;
			// The separator becomes a dash only after the first node is appended, giving output
			// such as a-b-c.
			for (IObjectIterator iterator = this.nodes.GetIterator(); iterator.HasNext; separator = "-")
			{
				stringBuilder.Append(separator);
				stringBuilder.Append(iterator.Next());
			}
			return stringBuilder.ToString();
		}

		public virtual int Offset()
		{
			return this.offset;
		}

		public virtual void Offset(int value)
		{
			this.offset = value;
		}

		public virtual int Extent()
		{
			return this.extent;
		}

		public virtual void Extent(int value)
		{
			this.extent = value;
		}
	}
}
