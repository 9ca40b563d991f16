/*
 * Keeps a binary min-heap of HeapNode entries keyed by int priorities, stored from index 1 so the
 * smallest priority sits at slot 1. Enqueue returns the node it creates, and Remove and the
 * priority updates locate that node through HeapIndex, which every move keeps current. UpHeap and
 * DownHeap do all reordering and clear the scratch slots they use afterwards. CheckHeap walks
 * every parent–child pair to confirm the heap order.
 */
using System;
using System.Linq;
using Algorithms;
namespace GraphLayout
{
	internal class IntPriorityQueue
	{
		internal class HeapNode
		{
			internal int Priority;

			internal object Value;

			/// <summary>
			/// Current array slot of this node; any sift that moves the node updates it, and Remove
			/// relies on it to find the hole to fill.
			/// </summary>
			internal int HeapIndex;

			internal HeapNode(int priority, object value, int heapIndex)
			{
				this.Priority = priority;
				this.Value = value;
				this.HeapIndex = heapIndex;
			}
		}

		private IntPriorityQueue.HeapNode[] heap;

		private int count;

		private int capacity;

		public IntPriorityQueue(int initialCapacity)
		{
			// Index 0 holds UpHeap's sentinel and index count+1 holds DownHeap's scratch copy,
			// hence two slots beyond the capacity.
			this.heap = new IntPriorityQueue.HeapNode[initialCapacity + 2];
			this.count = 0;
			this.capacity = initialCapacity;
		}

		public virtual IntPriorityQueue.HeapNode Enqueue(int priority, object value)
		{
			IntPriorityQueue.HeapNode[] array;
			if (this.count == this.capacity)
			{
				// Grows by 1024 entries each time the queue is full; capacity 5 becomes 1029 with
				// an array of 1031.
				this.capacity += 1024;
				array = new IntPriorityQueue.HeapNode[this.capacity + 2];
				Array.Copy(this.heap, 0, array, 0, this.heap.Length);
				this.heap = array;
			}
			this.count++;
			IntPriorityQueue.HeapNode result = new IntPriorityQueue.HeapNode(priority, value, this.count);
			this.UpHeap(this.count, result);
			return result;
		}

		public virtual void Clear()
		{
			for (int i = 1; i <= this.count; i++)
			{
				this.heap[i] = null;
			}
			this.count = 0;
		}

		public virtual void UpHeap(int index, IntPriorityQueue.HeapNode node)
		{
			// The node in slot 0 stops the upward loop at the root, because no priority is greater
			// than itself.
			this.heap[0] = node;
			int parentIndex = index / 2;
			for (IntPriorityQueue.HeapNode current = this.heap[parentIndex]; current.Priority > node.Priority; current = this.heap[parentIndex])
			{
				this.heap[index] = current;
				current.HeapIndex = index;
				index = parentIndex;
				parentIndex >>= 1;
			}
			this.heap[index] = node;
			node.HeapIndex = index;
			// Clears the sentinel so slot 0 does not keep a reference to the node after the sift.
			this.heap[0] = null;
		}

		public virtual void DownHeap(int index, IntPriorityQueue.HeapNode node)
		{
			int childIndex = index << 1;
			this.heap[this.count + 1] = this.heap[this.count];
			while (childIndex <= this.count)
			{
				IntPriorityQueue.HeapNode child = this.heap[childIndex];
				// The right child is compared only when it exists, and the smaller of the two is
				// the one that may move up.
				if (childIndex < this.count && this.heap[childIndex + 1].Priority < child.Priority)
				{
					child = this.heap[++childIndex];
				}
				if (node.Priority <= child.Priority)
				{
					break;
				}
				this.heap[index] = child;
				child.HeapIndex = index;
				index = childIndex;
				childIndex <<= 1;
			}
			this.heap[index] = node;
			node.HeapIndex = index;
			// Clears the scratch copy made at the start, so the slot past the last entry is null
			// again.
			this.heap[this.count + 1] = null;
		}

		public virtual void Remove(IntPriorityQueue.HeapNode node)
		{
			IntPriorityQueue.HeapNode last = this.heap[this.count];
			this.heap[this.count] = null;
			// The count drops before any sift, so the vacated last slot is outside the heap when
			// DownHeap runs.
			this.count--;
			if (node == last)
			{
				return;
			}
			// A larger last entry can only violate order below the hole, a smaller one only above
			// it.
			if (last.Priority > node.Priority)
			{
				this.DownHeap(node.HeapIndex, last);
				return;
			}
			this.UpHeap(node.HeapIndex, last);
		}

		public virtual void DecreasePriority(IntPriorityQueue.HeapNode node, int priority)
		{
			node.Priority = priority;
			this.UpHeap(node.HeapIndex, node);
		}

		public virtual void IncreasePriority(IntPriorityQueue.HeapNode node, int priority)
		{
			node.Priority = priority;
			this.DownHeap(node.HeapIndex, node);
		}

		public virtual void UpdatePriority(IntPriorityQueue.HeapNode node, int priority)
		{
			// Equal priorities go to IncreasePriority, where DownHeap leaves the node where it is.
			if (priority < node.Priority)
			{
				this.DecreasePriority(node, priority);
				return;
			}
			this.IncreasePriority(node, priority);
		}

		public virtual IntPriorityQueue.HeapNode Peek()
		{
			return this.heap[1];
		}

		public virtual bool IsEmpty()
		{
			return this.count == 0;
		}

		public virtual int Count()
		{
			return this.count;
		}

		public virtual bool CheckHeap()
		{
			for (int i = 2; i <= this.count; i++)
			{
				if (this.heap[i].Priority < this.heap[i / 2].Priority)
				{
					Logger.ErrorLine("check failed at " + i);
					Logger.ErrorLine(string.Concat(new object[]
					{
						"child = ",
						this.heap[i].Priority,
						" parent = ",
						this.heap[i / 2].Priority
					}));
					return false;
				}
			}
			return true;
		}

		private int GetPriorityAt(int index)
		{
			if (this.heap[index] != null)
			{
				return this.heap[index].Priority;
			}
			// Empty slots report -1 instead of throwing.
			return -1;
		}

		private object GetValueAt(int index)
		{
			if (this.heap[index] != null)
			{
				return this.heap[index].Value;
			}
			return null;
		}
	}
}
