/*
 * Array-backed first-in first-out queue of objects that wraps around a fixed array. It can be
 * filled from arrays, collections, iterators, enumerators, linked lists or cursors. head is the
 * next slot to read and tail the next to write; both wrap from end back to start, and head equal
 * to tail means empty. The extra array slot keeps a queue holding capacity items from looking
 * empty. Enqueue/Offer and Dequeue/Receive are identical pairs. Nothing checks for overflow or
 * underflow, so callers keep at most capacity items and read only when not empty.
 */
namespace GraphLayout
{
    using System;
    using System.Collections;

    using GraphAlgorithms;
    using Collections;

    /// <summary>
    /// Provides a fixed-capacity circular queue.
    /// </summary>
    internal class RingQueue
    {
        private object[] items;
        private int start;
        private int end;
        private int head;
        private int tail;

        public RingQueue(int capacity)
        {
            // Example: capacity 4 allocates 5 slots, with end = 5.
            this.items = new object[capacity + 1];
            this.start = 0;
            this.end = (this.start + capacity) + 1;
            this.head = this.tail = this.start;
        }

        /// <summary>
        /// Items are offered in order, so values.Length must not exceed capacity.
        /// </summary>
        public RingQueue(object[] values, int capacity) : this(capacity)
        {
            for (int i = 0; i < values.Length; i++)
            {
                this.Offer(values[i]);
            }
        }

        public RingQueue(IObjectCollection collection, int capacity) : this(collection.GetIterator(), capacity)
        {
        }

        public RingQueue(IObjectIterator iterator, int capacity) : this(capacity)
        {
            while (iterator.HasNext)
            {
                this.Offer(iterator.Next());
            }
        }

        public RingQueue(IEnumerator enumerator, int capacity) : this(capacity)
        {
            while (enumerator.MoveNext())
            {
                this.Offer(enumerator.Current);
            }
        }

        public RingQueue(ObjectLinkedList list, int capacity) : this(capacity)
        {
            // Walks the list from FirstCell along GetPrevious, the traversal order LayoutRanker
            // also uses for its node list.
            for (ChainLink cell = list.FirstCell; cell != null; cell = cell.GetPrevious())
            {
                this.Offer(cell.Info);
            }
        }

        public RingQueue(GraphAlgorithms.ICursor cursor, int capacity) : this(capacity)
        {
            while (cursor.IsValid)
            {
                this.Offer(cursor.Current);
                cursor.Advance();
            }
        }

        public static RingQueue FromCollection(ICollection collection, int capacity)
        {
            return new RingQueue(collection.GetEnumerator(), capacity);
        }

        /// <summary>
        /// The generic enumerator is also an IEnumerator, so this reaches the IEnumerator
        /// constructor.
        /// </summary>
        public static RingQueue FromCollectionOf<T>(System.Collections.Generic.ICollection<T> collection, int capacity)
        {
            return new RingQueue(collection.GetEnumerator(), capacity);
        }

        /// <summary>
        /// Returns the slot at head without removing it; emptiness is not checked.
        /// </summary>
        public virtual object Peek()
        {
            return this.items[this.head];
        }

        public virtual object Dequeue()
        {
            // Reads at head, then advances, wrapping to start when head reaches end.
            object value = this.items[this.head++];
            if (this.head == this.end)
            {
                this.head = this.start;
            }
            return value;
        }

        public virtual object Receive()
        {
            object value = this.items[this.head++];
            if (this.head == this.end)
            {
                this.head = this.start;
            }
            return value;
        }

        public virtual void Enqueue(object value)
        {
            this.items[this.tail++] = value;
            if (this.tail == this.end)
            {
                this.tail = this.start;
            }
        }

        public virtual void Offer(object value)
        {
            this.items[this.tail++] = value;
            if (this.tail == this.end)
            {
                this.tail = this.start;
            }
        }

        public virtual void Clear()
        {
            // Resets both indexes; the slots keep their references until overwritten.
            this.head = this.tail = this.start;
        }

        public virtual int Count()
        {
            // A negative difference means tail has wrapped. Example: 5 slots, head 3 and tail 1
            // give -2, and 5 - 2 = 3 items, in slots 3, 4 and 0.
            int difference = this.tail - this.head;
            if (difference >= 0)
            {
                return difference;
            }
            return ((this.end - this.start) + difference);
        }

        public virtual int Capacity()
        {
            // The extra slot is not usable capacity.
            return (this.items.Length - 1);
        }

        public virtual bool IsEmpty()
        {
            return (this.head == this.tail);
        }

        /// <summary>
        /// Lists the count, then the items from head to tail, reading up to the array end and then
        /// from start when the contents wrap.
        /// </summary>
        public override string ToString()
        {
            string text = "size=[" + this.Count() + ']';
            for (int i = this.head; i != this.tail; i++)
            {
                if (i >= this.end)
                {
                    break;
                }
                text = text + ' ' + this.items[i].ToString();
            }
            if (this.tail < this.head)
            {
                for (int j = this.start; j < this.tail; j++)
                {
                    text = text + ' ' + this.items[j].ToString();
                }
            }
            return text;
        }
    }
}
