/*
 * Wraps DoublePriorityQueue so that items can be found again after insertion. Add writes each
 * item's heap node through the acceptor, and the key, lookup and removal methods read it back
 * through the provider, so both must address the same per-item storage. ExtractMin and Remove
 * write null back, which is what Contains tests.
 */
using GraphLayout;
using GraphAlgorithms;

namespace Algorithms
{
    internal class PriorityQueue
    {
        private GraphLayout.DoublePriorityQueue queue;
        private ITypedAccessor provider;
        private IPropertySetter acceptor;
        public PriorityQueue(int initialSize, ITypedAccessor provider, IPropertySetter acceptor)
        {
            this.provider = provider;
            this.acceptor = acceptor;
            queue = new GraphLayout.DoublePriorityQueue(initialSize);
        }
        public virtual void Add(object item, double priority)
        {
            GraphLayout.DoublePriorityQueue.HeapNode node = queue.Enqueue(priority, item);
            acceptor.SetValue(item, node);
        }
        /// <summary>
        /// The int priority widens to double for the queue; the item must still be in the queue so
        /// that a node is stored for it.
        /// </summary>
        public virtual void DecreaseKey(object item, int priority)
        {
            GraphLayout.DoublePriorityQueue.HeapNode node = (GraphLayout.DoublePriorityQueue.HeapNode)provider.GetValue(item);
            queue.DecreasePriority(node, priority);
        }
        public virtual void IncreaseKey(object item, int priority)
        {
            GraphLayout.DoublePriorityQueue.HeapNode node = (GraphLayout.DoublePriorityQueue.HeapNode)provider.GetValue(item);
            queue.IncreasePriority(node, priority);
        }
        public virtual void UpdateKey(object item, int priority)
        {
            GraphLayout.DoublePriorityQueue.HeapNode node = (GraphLayout.DoublePriorityQueue.HeapNode)provider.GetValue(item);
            queue.UpdatePriority(node, priority);
        }
        public virtual object ExtractMin()
        {
            GraphLayout.DoublePriorityQueue.HeapNode node = queue.Peek();
            // The item's stored node is cleared after removal so Contains reports false for it
            // afterwards.
            queue.Remove(node);
            object obj = node.Value;
            acceptor.SetValue(obj, null);
            return obj;
        }
        public virtual object Min
        {
            get
            {
                GraphLayout.DoublePriorityQueue.HeapNode node = queue.Peek();
                return node.Value;
            }
        }
        public virtual double MinPriority
        {
            get
            {
                GraphLayout.DoublePriorityQueue.HeapNode node = queue.Peek();
                return node.Priority;
            }
        }
        public virtual bool Contains(object item)
        {
            // Before an item's first Add, this depends on whatever the provider returns for it.
            return provider.GetValue(item) != null;
        }
        public virtual bool Empty
        {
            get
            {
                return queue.IsEmpty();
            }
        }
        public virtual int Count()
        {
            return queue.Count();
        }
        public virtual double GetPriority(object item)
        {
            GraphLayout.DoublePriorityQueue.HeapNode node = (GraphLayout.DoublePriorityQueue.HeapNode)provider.GetValue(item);
            return node.Priority;
        }
        public virtual void Remove(object item)
        {
            GraphLayout.DoublePriorityQueue.HeapNode node = (GraphLayout.DoublePriorityQueue.HeapNode)provider.GetValue(item);
            queue.Remove(node);
            acceptor.SetValue(item, null);
        }
        public virtual void Clear()
        {
            // Items are extracted one at a time so that each one's stored node is set back to
            // null; clearing the heap alone would leave those nodes non-null.
            while (!this.Empty)
            {
                ExtractMin();
            }
            queue.Clear();
        }
        public virtual void Dispose()
        {
            // After this, any further call throws NullReferenceException.
            provider = null;
            acceptor = null;
            queue = null;
        }
    }
}
