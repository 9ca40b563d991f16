/*
 * Integer-priority queue of arbitrary items, built on GraphLayout.IntPriorityQueue. The heap
 * handle of each enqueued item is stored through acceptor and read back through provider, so
 * priority changes and removals reach the heap entry directly; both must refer to the same
 * storage. A null handle marks an item as not queued, and Dequeue, Remove and Clear write that
 * null.
 */
using System;
using System.Collections.Generic;
using GraphAlgorithms;
using GraphLayout;
namespace Algorithms
{
    internal class PriorityQueue2
    {
        
        
        private GraphLayout.IntPriorityQueue heap;
        
        
        private ITypedAccessor provider;
        
        
        private IPropertySetter acceptor;
        
        
        public PriorityQueue2(int initialSize, ITypedAccessor provider, IPropertySetter acceptor)
        {
            this.provider = provider;
            this.acceptor = acceptor;
            this.heap = new GraphLayout.IntPriorityQueue(initialSize);
        }
        
        
        public virtual void Add(object item, int priority)
        {
            // The handle returned by Enqueue is stored for the item, so later calls can find its
            // heap entry.
            GraphLayout.IntPriorityQueue.HeapNode node = this.heap.Enqueue(priority, item);
            this.acceptor.SetValue(item, node);
        }
        
        
        /// <summary>
        /// The item must be queued: its handle is read from provider and passed to the heap.
        /// </summary>
        public virtual void DecreasePriority(object item, int priority)
        {
            GraphLayout.IntPriorityQueue.HeapNode node = (GraphLayout.IntPriorityQueue.HeapNode)this.provider.GetValue(item);
            this.heap.DecreasePriority(node, priority);
        }
        
        
        public virtual void IncreasePriority(object item, int priority)
        {
            GraphLayout.IntPriorityQueue.HeapNode node = (GraphLayout.IntPriorityQueue.HeapNode)this.provider.GetValue(item);
            this.heap.IncreasePriority(node, priority);
        }
        
        
        public virtual void SetPriority(object item, int priority)
        {
            GraphLayout.IntPriorityQueue.HeapNode node = (GraphLayout.IntPriorityQueue.HeapNode)this.provider.GetValue(item);
            this.heap.UpdatePriority(node, priority);
        }
        
        
        /// <summary>
        /// Takes the heap's Peek entry, removes it and clears the item's handle so that Contains
        /// turns false. Needs a non-empty queue.
        /// </summary>
        public virtual object Dequeue()
        {
            GraphLayout.IntPriorityQueue.HeapNode node = this.heap.Peek();
            this.heap.Remove(node);
            object item = node.Value;
            this.acceptor.SetValue(item, null);
            return item;
        }
        
        
        public virtual object Min
        {
            get
            {
                return this.heap.Peek().Value;
            }
        }
        
        
        public virtual int MinPriority
        {
            get
            {
                return this.heap.Peek().Priority;
            }
        }
        
        
        /// <summary>
        /// Relies on the handle slot being null for items never added or already removed.
        /// </summary>
        public virtual bool Contains(object item)
        {
            return this.provider.GetValue(item) != null;
        }
        
        
        public virtual bool Empty
        {
            get
            {
                return this.heap.IsEmpty();
            }
        }
        
        
        public virtual int Count()
        {
            return this.heap.Count();
        }
        
        
        public virtual int GetPriority(object item)
        {
            GraphLayout.IntPriorityQueue.HeapNode node = (GraphLayout.IntPriorityQueue.HeapNode)this.provider.GetValue(item);
            return node.Priority;
        }
        
        
        public virtual void Remove(object item)
        {
            GraphLayout.IntPriorityQueue.HeapNode node = (GraphLayout.IntPriorityQueue.HeapNode)this.provider.GetValue(item);
            this.heap.Remove(node);
            this.acceptor.SetValue(item, null);
        }
        
        
        /// <summary>
        /// Dequeues item by item, rather than only clearing the heap, so every stored handle is
        /// reset to null; the final heap Clear then runs on an empty heap.
        /// </summary>
        public virtual void Clear()
        {
            while (!this.Empty)
            {
                this.Dequeue();
            }
            this.heap.Clear();
        }
        
        
        /// <summary>
        /// Drops the heap and both accessors; every other member reads them, so the queue cannot be
        /// used afterwards.
        /// </summary>
        public virtual void Dispose()
        {
            this.provider = null;
            this.acceptor = null;
            this.heap = null;
        }
    }
}
