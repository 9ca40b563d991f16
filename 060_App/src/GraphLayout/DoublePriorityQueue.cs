/*
 * Keeps a binary min-heap of HeapNode entries keyed by double priorities, stored from index 1 so
 * the smallest priority sits at slot 1. Enqueue returns the node it creates, and callers hand that
 * same node back to Remove or to the priority updates. Those methods find the node's slot through
 * HeapIndex, which every move keeps current. All reordering goes through UpHeap and DownHeap,
 * which use slot 0 and the slot after the last entry as scratch space.
 */
using System;
using System.Linq;
using Algorithms;
namespace GraphLayout
{
	internal class DoublePriorityQueue
	{
		internal class HeapNode
		{
			internal double Priority;

			internal object Value;

			/// <summary>
			/// Current array slot of this node; UpHeap and DownHeap rewrite it on every move so
			/// Remove and the priority updates can start from the right place.
			/// </summary>
			internal int HeapIndex;

			internal HeapNode(double priority, object value, int heapIndex)
			{
				this.Priority = priority;
				this.Value = value;
				this.HeapIndex = heapIndex;
			}
		}

		private DoublePriorityQueue.HeapNode[] heap;

		private int count;

		private int capacity;

		public DoublePriorityQueue(int initialCapacity)
		{
			// Two extra slots: index 0 for UpHeap's sentinel and index count+1 for DownHeap's
			// scratch copy, so even a full queue has room for both.
			this.heap = new DoublePriorityQueue.HeapNode[initialCapacity + 2];
			this.count = 0;
			this.capacity = initialCapacity;
		}

		public virtual DoublePriorityQueue.HeapNode Enqueue(double priority, object value)
		{
			DoublePriorityQueue.HeapNode[] array;
			if (this.count == this.capacity)
			{
				// Grows by a fixed 1024 entries; with capacity 10, the eleventh Enqueue raises
				// capacity to 1034 and allocates an array of 1036.
				this.capacity += 1024;
				array = new DoublePriorityQueue.HeapNode[this.capacity + 2];
				Array.Copy(this.heap, 0, array, 0, this.heap.Length);
				this.heap = array;
			}
			this.count++;
			DoublePriorityQueue.HeapNode result = new DoublePriorityQueue.HeapNode(priority, value, this.count);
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

		public virtual void UpHeap(int index, DoublePriorityQueue.HeapNode node)
		{
			// The node itself serves as a sentinel in slot 0: once parentIndex reaches 0 the test
			// node.Priority > node.Priority is false, so the climb stops at the root without a
			// bounds check.
			this.heap[0] = node;
			int parentIndex = index / 2;
			for (DoublePriorityQueue.HeapNode current = this.heap[parentIndex]; current.Priority > node.Priority; current = this.heap[parentIndex])
			{
				this.heap[index] = current;
				current.HeapIndex = index;
				index = parentIndex;
				parentIndex >>= 1;
			}
			this.heap[index] = node;
			node.HeapIndex = index;
		}

		public virtual void DownHeap(int index, DoublePriorityQueue.HeapNode node)
		{
			int childIndex = index << 1;
			// Writing one past the last entry stays in range because the array is always
			// capacity+2 long.
			this.heap[this.count + 1] = this.heap[this.count];
			while (childIndex <= this.count)
			{
				DoublePriorityQueue.HeapNode child = this.heap[childIndex];
				// Takes the smaller of two children; the right child is read only when it exists
				// (childIndex < count).
				if (childIndex < this.count && this.heap[childIndex + 1].Priority < child.Priority)
				{
					child = this.heap[++childIndex];
				}
				// Ties stop the sift, so a node equal to its smaller child stays where it is.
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
		}

		public virtual void Remove(DoublePriorityQueue.HeapNode node)
		{
			// The last entry fills the removed node's slot and is sifted down if it is larger than
			// the removed priority, up otherwise; removing priority 3 while the last entry holds 7
			// sifts 7 down from 3's old slot.
			DoublePriorityQueue.HeapNode last = this.heap[this.count];
			this.heap[this.count] = null;
			this.count--;
			if (node == last)
			{
				return;
			}
			if (last.Priority > node.Priority)
			{
				this.DownHeap(node.HeapIndex, last);
				return;
			}
			this.UpHeap(node.HeapIndex, last);
		}

		public virtual void DecreasePriority(DoublePriorityQueue.HeapNode node, double priority)
		{
			node.Priority = priority;
			this.UpHeap(node.HeapIndex, node);
		}

		public virtual void IncreasePriority(DoublePriorityQueue.HeapNode node, double priority)
		{
			node.Priority = priority;
			this.DownHeap(node.HeapIndex, node);
		}

		public virtual void UpdatePriority(DoublePriorityQueue.HeapNode node, double priority)
		{
			// An equal priority takes the IncreasePriority path, where DownHeap leaves the node in
			// place.
			if (priority < node.Priority)
			{
				this.DecreasePriority(node, priority);
				return;
			}
			this.IncreasePriority(node, priority);
		}

		public virtual DoublePriorityQueue.HeapNode Peek()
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
				// The negated >= also fails when either priority is NaN, which a plain < test
				// would let pass.
				if (!(this.heap[i].Priority >= this.heap[i / 2].Priority))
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

		private double GetPriorityAt(int index)
		{
			if (this.heap[index] != null)
			{
				return this.heap[index].Priority;
			}
			return double.NaN;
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
