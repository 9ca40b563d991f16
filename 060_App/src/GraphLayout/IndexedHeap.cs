/*
 * Keeps a binary min-heap of priority/value pairs ordered by an IComparer, stored 1-based in an
 * array. Each inserted HeapEntry is returned as a handle. Every move of an entry updates its
 * heapIndex, so Remove, DecreaseKey, IncreaseKey and SetKey can sift from the entry's current slot
 * without searching for it. SiftUp uses slot 0 as a sentinel, and SiftDown writes the slot after
 * the last entry, so the array holds capacity plus 2 slots.
 */
namespace GraphLayout
{
    using System;

    /// <summary>
    /// Provides an indexed "minHeap" priority queue.
    /// </summary>
    internal class IndexedHeap
    {
        /// <summary>
        /// Associates a value with its priority and its position in the heap.
        /// </summary>
        internal class HeapEntry
        {
            internal object value;
            internal object priority;
            /// <summary>
            /// Current 1-based slot, rewritten by every sift that moves the entry.
            /// </summary>
            internal int heapIndex;

            internal HeapEntry(object priority, object value, int heapIndex)
            {
                this.priority = priority;
                this.value = value;
                this.heapIndex = heapIndex;
            }
        }

        private HeapEntry[] entries;
        /// <summary>
        /// Number of entries, which occupy slots 1 through size.
        /// </summary>
        private int size;
        private int capacity;
        private System.Collections.IComparer comparer;

        public IndexedHeap(int capacity, System.Collections.IComparer comparer)
        {
            // Example: capacity 10 gives 12 slots. Slot 0 is the sentinel, slots 1-10 hold
            // entries, and slot 11 takes the copy SiftDown writes when size is 10.
            this.entries = new HeapEntry[capacity + 2];
            this.size = 0;
            this.capacity = capacity;
            this.comparer = comparer;
        }

        public virtual HeapEntry Push(object priority, object value)
        {
            // When full, grows by 1024 and copies the slots across. Positions don't change, so
            // existing handles keep a valid heapIndex.
            if (this.size == this.capacity)
            {
                this.capacity = this.capacity + 1024;
                HeapEntry[] grown = new HeapEntry[this.capacity + 2];
                Array.Copy(this.entries, 0, grown, 0, this.entries.Length);
                this.entries = grown;
            }
            this.size++;
            HeapEntry entry = new HeapEntry(priority, value, this.size);
            // The new entry starts in the first free slot and moves up past any parents with
            // larger priority.
            this.SiftUp(this.size, entry);
            return entry;
        }

        public virtual void Clear()
        {
            // Also clears the sentinel and spare slots, so no entry stays referenced.
            for (int i = this.entries.Length - 1; i >= 0; i--)
            {
                this.entries[i] = null;
            }
            this.size = 0;
        }

        /// <summary>
        /// Places entry at position or above it, moving each larger-priority ancestor down one
        /// level. Putting entry in slot 0 stops the loop at the root: from position 1 the parent
        /// index is 0, and comparing entry with itself gives 0, which is not greater. An entry
        /// never passes a parent of equal priority.
        /// </summary>
        internal virtual void SiftUp(int position, HeapEntry entry)
        {
            this.entries[0] = entry;
            int parentPosition = position / 2;
            for (HeapEntry parent = this.entries[parentPosition]; this.comparer.Compare(parent.priority, entry.priority) > 0; parent = this.entries[parentPosition])
            {
                this.entries[position] = parent;
                parent.heapIndex = position;
                position = parentPosition;
                parentPosition = parentPosition >> 1;
            }
            this.entries[position] = entry;
            entry.heapIndex = position;
        }

        /// <summary>
        /// Places entry at position or below it, moving the smaller child up each step until
        /// entry's priority is no larger than the children's. It reads size as it stands, so Remove
        /// lowers size before calling.
        /// </summary>
        internal virtual void SiftDown(int position, HeapEntry entry)
        {
            int childPosition = position << 1;
            this.entries[this.size + 1] = this.entries[this.size];
            while (childPosition <= this.size)
            {
                HeapEntry child = this.entries[childPosition];
                // Takes the right child only when it exists (childPosition < size) and is strictly
                // smaller; on a tie the left child is used.
                if ((childPosition < this.size) && (this.comparer.Compare(this.entries[childPosition + 1].priority, child.priority) < 0))
                {
                    child = this.entries[++childPosition];
                }
                if (this.comparer.Compare(entry.priority, child.priority) <= 0)
                {
                    break;
                }
                this.entries[position] = child;
                child.heapIndex = position;
                position = childPosition;
                childPosition = childPosition << 1;
            }
            this.entries[position] = entry;
            entry.heapIndex = position;
        }

        /// <summary>
        /// Removes entry from wherever it sits. The last entry is taken out and, unless it was
        /// entry itself, refills entry's slot. It moves down if its priority is larger than entry's
        /// and up otherwise, since the last leaf may belong in either direction.
        /// </summary>
        public virtual void Remove(HeapEntry entry)
        {
            HeapEntry last = this.entries[this.size];
            this.entries[this.size] = null;
            this.size--;
            if (entry != last)
            {
                if (this.comparer.Compare(last.priority, entry.priority) > 0)
                {
                    this.SiftDown(entry.heapIndex, last);
                }
                else
                {
                    this.SiftUp(entry.heapIndex, last);
                }
            }
        }

        /// <summary>
        /// For a priority no larger than the old one, so the entry can only move toward the root.
        /// </summary>
        public virtual void DecreaseKey(HeapEntry entry, object priority)
        {
            entry.priority = priority;
            this.SiftUp(entry.heapIndex, entry);
        }

        /// <summary>
        /// Picks the direction by comparing the new priority with the current one. An equal
        /// priority takes the IncreaseKey path, where SiftDown leaves the entry in place.
        /// </summary>
        public virtual void SetKey(HeapEntry entry, object priority)
        {
            if (this.comparer.Compare(priority, entry.priority) < 0)
            {
                this.DecreaseKey(entry, priority);
            }
            else
            {
                this.IncreaseKey(entry, priority);
            }
        }

        /// <summary>
        /// For a priority no smaller than the old one, so the entry can only move toward the
        /// leaves.
        /// </summary>
        public virtual void IncreaseKey(HeapEntry entry, object priority)
        {
            entry.priority = priority;
            this.SiftDown(entry.heapIndex, entry);
        }

        /// <summary>
        /// Slot 1 holds the minimum. Emptiness is not checked here, so callers test IsEmpty first.
        /// </summary>
        public virtual HeapEntry Top()
        {
            return this.entries[1];
        }

        public virtual bool IsEmpty()
        {
            return this.size == 0;
        }

        public virtual int Size()
        {
            return this.size;
        }
    }
}
