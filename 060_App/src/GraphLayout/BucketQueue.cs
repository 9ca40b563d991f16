/*
 * Keeps vertices in one list per integer priority, from 0 to maxPriority, and hands out a vertex
 * from the highest non-empty bucket. currentPriority is an upper bound: Insert raises it, Remove
 * never lowers it, and GetNode and HasNext skip empty buckets downward. Reset empties every
 * bucket.
 */
using Collections;
using GraphAlgorithms;

namespace GraphLayout
{
	internal class BucketQueue : ICursor
	{
		public BucketQueue(int maxPriority)
		{
			this.maxPriority = maxPriority;
			this.currentPriority = -1;
			// The array has maxPriority + 1 slots, so Insert and Remove accept priorities 0 to
			// maxPriority; any other value throws IndexOutOfRangeException.
			this.buckets = new GraphAlgorithms.NodeList[maxPriority + 1];
			for (int i = 0; i < maxPriority + 1; i++)
			{
				this.buckets[i] = new GraphAlgorithms.NodeList();
			}
		}

		/// <summary>
		/// Returns null once every bucket below the bound is empty.
		/// </summary>
		public virtual Vertex GetNode()
		{
			while (this.currentPriority >= 0 && this.buckets[this.currentPriority].Empty)
			{
				this.currentPriority--;
			}
			if (this.currentPriority >= 0)
			{
				return this.buckets[this.currentPriority].PopNode();
			}
			return null;
		}

		public virtual void Insert(Vertex node, int priority)
		{
			this.buckets[priority].AddLast(node);
			if (priority > this.currentPriority)
			{
				this.currentPriority = priority;
			}
		}

		public virtual void Remove(Vertex node, int priority)
		{
			this.buckets[priority].Remove(node);
		}

		public virtual bool HasNext()
		{
			while (this.currentPriority >= 0 && this.buckets[this.currentPriority].Empty)
			{
				this.currentPriority--;
			}
			return this.currentPriority < 0;
		}

		public virtual void Reset()
		{
			for (int i = 0; i <= this.maxPriority; i++)
			{
				this.buckets[i].Clear();
			}
			this.currentPriority = -1;
		}

		private int maxPriority;

		private int currentPriority;

		private GraphAlgorithms.NodeList[] buckets;
	}
}
