/*
 * Provides four graph-node priority queues that let graph algorithms repeatedly take the node with
 * the smallest key and change the keys of queued nodes. BucketPriorityQueue keeps integer keys in
 * a bounded range as an array of linked-list buckets indexed by key. It gives each node
 * preallocated list cells, so enqueueing and moving a node relinks cells instead of allocating,
 * and it tracks the minimum incrementally. The other three wrap a heap and keep each node's heap
 * handle in an array indexed by Vertex.Index or in a node map, so key changes and removals reach
 * the entry directly. In each wrapper a null handle means the node is not queued, so every removal
 * path clears it.
 */
using System;
using System.Collections;
using GraphLayout;
using GraphAlgorithms;
namespace Algorithms
{
	/// <summary>
	/// Keys must lie in 0..maxSize, since they index the bucket array directly. Remove and
	/// IncreaseKey find the next minimum by scanning buckets upward from the old one, which relies
	/// on no queued node having a key below minPriority.
	/// </summary>
	internal class BucketPriorityQueue : IIntPriorityQueue
	{
		/// <summary>
		/// Holds each node's current key; Remove and Update read it to locate the node's current
		/// bucket, so it must not change behind the queue's back while the node is queued.
		/// </summary>
		private IMutableStore priorityMap;
		/// <summary>
		/// True when this queue created priorityMap itself, so that Dispose passes it to
		/// graph.RegisterNodeMap.
		/// </summary>
		private bool ownsPriorityMap;
		/// <summary>
		/// Slot k holds the nodes with key k; a slot stays null until GetBucket first creates it.
		/// </summary>
		private ObjectLinkedList[] buckets;
		/// <summary>
		/// Lists every queued node once; its Count is the emptiness test and Clear walks it.
		/// </summary>
		private ObjectLinkedList queuedNodes;
		private BucketEntry[] entries;
		/// <summary>
		/// Null when the queue is empty; minPriority is then stale, and Add ignores it because it
		/// checks minNode first.
		/// </summary>
		private Vertex minNode;
		private int minPriority;
		private Graph2 graph;
		/// <summary>
		/// Holds two detached list cells per node, one for its bucket and one for queuedNodes, plus
		/// the flag read by Contains and by the consistency check in Remove.
		/// </summary>
		internal class BucketEntry
		{
			internal ChainLink bucketItem;
			internal ChainLink queueItem;
			internal bool inQueue;
			/// <summary>
			/// The scratch list is used only to mint two cells carrying the node; removing them and
			/// clearing it leaves the cells in no list and lets the next node reuse the same
			/// scratch list.
			/// </summary>
			internal BucketEntry(Vertex node, ObjectLinkedList scratch)
			{
				this.bucketItem = null;
				this.queueItem = null;
				this.queueItem = scratch.AddLast(node);
				this.bucketItem = scratch.AddLast(node);
				scratch.RemoveCell(this.queueItem);
				scratch.RemoveCell(this.bucketItem);
				scratch.Clear();
				return;
			}
		}
		public BucketPriorityQueue(Graph2 _graph, int maxSize)
		{
			this.priorityMap = null;
			this.buckets = null;
			this.queuedNodes = null;
			this.entries = null;
			this.minNode = null;
				IMutableStore valueMap = _graph.CreateNodeMap();
				this.Initialize(_graph, valueMap, maxSize);
				this.ownsPriorityMap = true;
				return;
		}
        public BucketPriorityQueue(Graph2 _graph, ITypedAccessor _initValues)
		{
			this.priorityMap = null;
			this.buckets = null;
			this.queuedNodes = null;
			this.entries = null;
			this.minNode = null;
			// Builds its own map, sizes the bucket range from the largest initial value, and then
			// enqueues every node of the graph.
			this.priorityMap = _graph.CreateNodeMap();
			var maxValue = 0;
			INodeCursor cursor = _graph.GetNodeCursor();
            int num;
            // The update clause runs after each body, so maxValue ends as the largest initial
            // value or 0; for values 3, 7 and 2 it is 7, giving 8 buckets.
            for(; cursor.IsValid; maxValue = System.Math.Max(num, maxValue), cursor.Advance())
			{
				num = _initValues.GetIntValue(cursor.Node);
			}
			this.Initialize(_graph, this.priorityMap, maxValue);
			for(INodeCursor cursor2 = this.graph.GetNodeCursor(); cursor2.IsValid; cursor2.Advance())
			{
				this.Add(cursor2.Node, _initValues.GetIntValue(cursor2.Node));
			}
			this.ownsPriorityMap = true;
		}
		/// <summary>
		/// The caller's map is used as is and is not handed to RegisterNodeMap on Dispose.
		/// </summary>
		public BucketPriorityQueue(Graph2 _graph, IMutableStore _valueMap, int maxSize)
		{
			this.priorityMap = null;
			this.buckets = null;
			this.queuedNodes = null;
			this.entries = null;
			this.minNode = null;
			this.Initialize(_graph, _valueMap, maxSize);
			this.ownsPriorityMap = false;
		}
		private void Initialize(Graph2 targetGraph, IMutableStore valueMap, int maxSize)
		{
			this.graph = targetGraph;
			this.priorityMap = valueMap;
			// One extra slot so that key maxSize is itself a valid index.
			this.buckets = new ObjectLinkedList[maxSize + 1];
			this.minNode = null;
			this.queuedNodes = new ObjectLinkedList();
			// Entries are filled in cursor order but read by Vertex.Index, so node indices must
			// run 0..NodeCount-1 in cursor order.
			this.entries = new BucketEntry[this.graph.NodeCount];
			var index = 0;
			ObjectLinkedList scratch = new ObjectLinkedList();
			for(INodeCursor cursor = this.graph.GetNodeCursor(); cursor.IsValid; index++, cursor.Advance())
			{
				this.entries[index] = new BucketEntry(cursor.Node, scratch);
			}
		}
		public virtual void Clear()
		{
			GraphAlgorithms.ICursor cursor = this.queuedNodes.GetCursor();
			for(; cursor.IsValid; cursor.Advance())
			{
				Vertex current = (Vertex) cursor.Current;
				// Clearing the whole bucket of each queued node's key empties every non-empty
				// bucket, since each holds at least one queued node; a shared key just clears the
				// same bucket again.
				this.buckets[this.priorityMap.GetIntValue(current)].Clear();
				this.entries[current.Index].inQueue = false;
			}
			this.queuedNodes.Clear();
			this.minNode = null;
		}
		public virtual bool Empty
		{
			get
			{
				return this.queuedNodes.Count == 0;
			}
		}
		public virtual bool Contains(Vertex n)
		{
			return this.entries[n.Index].inQueue;
		}
		public virtual void Add(Vertex n, int newValue)
		{
			var index = n.Index;
			// The key is stored before bucketing because Remove and Update later find the bucket
			// through this map.
			this.priorityMap.SetInt(n, newValue);
			this.entries[index].inQueue = true;
			ObjectLinkedList bucket = this.GetBucket(newValue);
			bucket.RelinkLast(this.entries[index].bucketItem);
			this.queuedNodes.RelinkLast(this.entries[index].queueItem);
			// Strict comparison: with a minimum key of 5, adding a node with key 3 makes it the
			// minimum, while adding one with key 5 keeps the earlier node.
			if(this.minNode == null || newValue < this.minPriority)
			{
				this.minNode = n;
				this.minPriority = newValue;
			}
		}
		public virtual void Remove(Vertex n)
		{
			var index = n.Index;
			this.entries[index].inQueue = false;
			var bucket = this.buckets[this.priorityMap.GetIntValue(n)];
			bucket.RemoveCell(this.entries[index].bucketItem);
			this.queuedNodes.RemoveCell(this.entries[index].queueItem);
            // An empty queue has no minimum, so the scan below is skipped.
            if(this.queuedNodes.Count <= 0)
            {
                this.minNode = null;
                return;
            }
            // Climbs past null or empty buckets; for example, removing the only key-2 node while
            // buckets 3 is empty and 4 is filled leaves minPriority at 4.
            while(this.minPriority < this.buckets.Length)
            {
                if(this.buckets[this.minPriority] == null || this.buckets[this.minPriority].Count <= 0)
                {
                    ++this.minPriority;
                    continue;
                }
                break;
            }
            this.minNode = (Vertex) this.buckets[this.minPriority].First;
            // The head of the found bucket must be marked queued; otherwise bucket contents and
            // flags disagree and a System.Exception is thrown.
            if(!this.entries[this.minNode.Index].inQueue)
            {
                object[] objArray = new object[5]
                                    {
                                        "Consistency check failed: Tried to make ",
                                        this.minNode,
                                        " with ",
                                        this.minPriority,
                                        " to new minimal node which is not part of the actual list !"
                                    };
                var owner = new System.Exception(string.Concat(objArray));
                throw owner;
            }
        }
		public virtual Vertex Min
		{
			get
			{
				return this.minNode;
			}
		}
		/// <summary>
		/// Moves the node's cell to the end of the new key's bucket; SetKey calls this only when
		/// the new key is lower, and the minimum changes only when it drops below minPriority.
		/// </summary>
		public virtual void Update(Vertex node, int newValue)
		{
			var bucket = this.buckets[this.priorityMap.GetIntValue(node)];
			var item = this.entries[node.Index].bucketItem;
			bucket.RemoveCell(item);
			this.GetBucket(newValue).RelinkLast(item);
			this.priorityMap.SetInt(node, newValue);
			if(newValue >= this.minPriority)
			{
				return;
			}
			this.minNode = node;
			this.minPriority = newValue;
		}
		public virtual void IncreaseKey(Vertex node, int newValue)
		{
			var num = this.priorityMap.GetIntValue(node);
			var bucket = this.buckets[num];
			var item = this.entries[node.Index].bucketItem;
			bucket.RemoveCell(item);
			this.GetBucket(newValue).RelinkLast(item);
			this.priorityMap.SetInt(node, newValue);
			// Raising a node that is not the minimum cannot change the minimum.
			if(node != this.minNode)
			{
				return;
			}
			// Scans upward from the old key; it stops at newValue at the latest because the node
			// now sits there. A minimum at 3 raised to 7 stays at 3 if another node has key 3,
			// otherwise it moves to the next filled bucket.
			while(bucket == null || bucket.Empty)
			{
				bucket = this.buckets[++num];
			}
			this.minNode = (Vertex) bucket.First;
			this.minPriority = num;
		}
		/// <summary>
		/// Routes lower keys to Update and higher keys to IncreaseKey; an equal key changes
		/// nothing.
		/// </summary>
		public virtual void SetKey(Vertex node, int newValue)
		{
			var num = this.GetPriority(node);
			if(newValue < num)
			{
				this.Update(node, newValue);
				return;
			}
			if(num >= newValue)
			{
				return;
			}
			this.IncreaseKey(node, newValue);
		}
		/// <summary>
		/// Removes the current minimum through Remove, which also finds the next minimum.
		/// </summary>
		public virtual Vertex RemoveMin()
		{
			var min = this.minNode;
			this.Remove(min);
			return min;
		}
		public virtual int GetPriority(Vertex node)
		{
			return this.priorityMap.GetIntValue(node);
		}
		public virtual void Dispose()
		{
			if(this.ownsPriorityMap)
            {
                this.graph.RegisterNodeMap(this.priorityMap);
            }
        }
		/// <summary>
		/// Creates the bucket on first use; a key outside 0..maxSize throws
		/// IndexOutOfRangeException from the array access.
		/// </summary>
		protected virtual ObjectLinkedList GetBucket(int key)
		{
            if (this.buckets[key] == null)
            {
                this.buckets[key] = new ObjectLinkedList();
            }
            return this.buckets[key];
		}
	}
	/// <summary>
	/// Adapts GraphLayout.DoublePriorityQueue to nodes by keeping each node's heap node in handles,
	/// slot Vertex.Index.
	/// </summary>
	internal class DoublePriorityQueue : IDoublePriorityQueue
	{
		private GraphLayout.DoublePriorityQueue heap;
		/// <summary>
		/// A null slot means the node is not queued; Contains, RemoveMin, Remove and Clear rely on
		/// this.
		/// </summary>
		private GraphLayout.DoublePriorityQueue.HeapNode[] handles;
		private Graph2 graph;
		public DoublePriorityQueue(Graph2 graph)
		{
			this.graph = graph;
			this.heap = new GraphLayout.DoublePriorityQueue(graph.NodeCount);
			this.handles = new GraphLayout.DoublePriorityQueue.HeapNode[graph.NodeCount];
		}
		public virtual void Add(Vertex n, double newValue)
		{
			var handle = this.heap.Enqueue(newValue, n);
			if(n.Index < this.handles.Length)
			{
				this.handles[n.Index] = handle;
				return;
			}
			// Grows to at least double size; with 4 slots and index 9 the new array has max(8, 10)
			// = 10 slots.
			var array = new GraphLayout.DoublePriorityQueue.HeapNode[System.Math.Max(2 * this.handles.Length, n.Index + 1)];
			System.Array.Copy(this.handles, 0, array, 0, this.handles.Length);
			this.handles = array;
			this.handles[n.Index] = handle;
		}
		public virtual void Update(Vertex n, double newValue)
		{
			// Decreases the key through the stored handle; the node must be queued so the handle
			// is not null.
			var item = this.handles[n.Index];
			this.heap.DecreasePriority(item, newValue);
		}
		public virtual void IncreaseKey(Vertex n, double newValue)
		{
			var item = this.handles[n.Index];
			this.heap.IncreasePriority(item, newValue);
		}
		public virtual void UpdatePriority(Vertex n, double newValue)
		{
			this.heap.UpdatePriority(this.handles[n.Index], newValue);
		}
		public virtual Vertex RemoveMin()
		{
			// Peeks before removing so the handle slot of the removed node can be cleared.
			var item = this.heap.Peek();
			this.heap.Remove(item);
			var node = (Vertex) item.Value;
			this.handles[node.Index] = null;
			return node;
		}
		public virtual Vertex Min
		{
			get
			{
				// Reads the top without removing it; the queue must not be empty.
				return (Vertex)this.heap.Peek().Value;
			}
		}
		public virtual double MinPriority
		{
			get
			{
				return this.heap.Peek().Priority;
			}
		}
		public virtual bool Contains(Vertex n)
		{
			return this.handles[n.Index] != null;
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
		public virtual double GetPriority(Vertex node)
		{
			// Reads the key from the handle, so the node must be queued.
			return this.handles[node.Index].Priority;
		}
		public virtual void Remove(Vertex node)
		{
			this.heap.Remove(this.handles[node.Index]);
			this.handles[node.Index] = null;
		}
		public virtual void Clear()
		{
			// Nulls each queued node's handle before emptying the heap, so Contains reports false
			// afterwards.
			for(INodeCursor cursor = this.graph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
			{
				if(this.Contains(cursor.Node))
				{
					this.handles[cursor.Node.Index] = null;
				}
			}
			this.heap.Clear();
		}
		public virtual void Dispose()
		{
		}
	}
	/// <summary>
	/// Same handle-array scheme as DoublePriorityQueue, over GraphLayout.IntPriorityQueue with
	/// integer keys.
	/// </summary>
	internal class IntPriorityQueue : IIntPriorityQueue
	{
		private GraphLayout.IntPriorityQueue heap;
		private GraphLayout.IntPriorityQueue.HeapNode[] handles;
		private Graph2 graph;
		public IntPriorityQueue(Graph2 graph)
		{
			this.graph = graph;
			this.heap = new GraphLayout.IntPriorityQueue(graph.NodeCount);
			this.handles = new GraphLayout.IntPriorityQueue.HeapNode[graph.NodeCount];
		}
		public virtual void Add(Vertex n, int newValue)
		{
			var handle = this.heap.Enqueue(newValue, n);
			if(n.Index < this.handles.Length)
			{
				this.handles[n.Index] = handle;
				return;
			}
			// Growth rule as in DoublePriorityQueue: max(2 * length, index + 1) slots.
			var array = new GraphLayout.IntPriorityQueue.HeapNode[System.Math.Max(2 * this.handles.Length, n.Index + 1)];
			System.Array.Copy(this.handles, 0, array, 0, this.handles.Length);
			this.handles = array;
			this.handles[n.Index] = handle;
		}
		public virtual void Update(Vertex n, int newValue)
		{
			var item = this.handles[n.Index];
			this.heap.DecreasePriority(item, newValue);
		}
		public virtual void IncreaseKey(Vertex n, int newValue)
		{
			var item = this.handles[n.Index];
			this.heap.IncreasePriority(item, newValue);
		}
		public virtual void UpdatePriority(Vertex n, int newValue)
		{
			this.heap.UpdatePriority(this.handles[n.Index], newValue);
		}
		public virtual Vertex RemoveMin()
		{
			var item = this.heap.Peek();
			this.heap.Remove(item);
			var node = (Vertex) item.Value;
			this.handles[node.Index] = null;
			return node;
		}
		public virtual Vertex Min
		{
			get
			{
				return (Vertex)this.heap.Peek().Value;
			}
		}
		public virtual int MinPriority
		{
			get
			{
				return this.heap.Peek().Priority;
			}
		}
		public virtual bool Contains(Vertex n)
		{
			return this.handles[n.Index] != null;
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
		public virtual int GetPriority(Vertex node)
		{
			return this.handles[node.Index].Priority;
		}
		public virtual void Remove(Vertex node)
		{
			this.heap.Remove(this.handles[node.Index]);
			this.handles[node.Index] = null;
		}
		public virtual void Clear()
		{
			for(INodeCursor cursor = this.graph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
			{
				if(this.Contains(cursor.Node))
				{
					this.handles[cursor.Node.Index] = null;
				}
			}
			this.heap.Clear();
		}
		public virtual void Dispose()
		{
		}
	}
	/// <summary>
	/// Orders arbitrary key objects with the supplied comparer through an IndexedHeap, and keeps
	/// each node's heap entry in a node map, null when not queued.
	/// </summary>
	internal class ObjectPriorityQueue : IObjectPriorityQueue
	{
		private IndexedHeap heap;
		private IMutableStore entryMap;
		private Graph2 graph;
		/// <summary>
		/// Backs the entry map with an array of NodeTally entries, all null, so no node starts
		/// queued.
		/// </summary>
		public ObjectPriorityQueue(Graph2 graph, IComparer c) : this(graph, c, MapFactory.NodeMapFromObjects(new IndexedHeap.HeapEntry[graph.NodeTally]))
		{
		}
		public ObjectPriorityQueue(Graph2 graph, IComparer c, IMutableStore dynamicMap)
		{
			this.graph = graph;
			this.heap = new IndexedHeap(graph.NodeTally, c);
			this.entryMap = dynamicMap;
		}
		public virtual void Add(Vertex n, object newValue)
		{
			// The entry returned by Push is stored so later key changes and removals reach it
			// without a search.
			var entry = this.heap.Push(n, newValue);
			this.entryMap.SetObject(n, entry);
		}
		public virtual void Update(Vertex n, object newValue)
		{
			// DecreaseKey, IncreaseKey and SetKey below differ only in which IndexedHeap operation
			// receives the stored entry.
			this.heap.DecreaseKey((IndexedHeap.HeapEntry)this.entryMap.GetValue(n), newValue);
		}
		public virtual void IncreaseKey(Vertex n, object newValue)
		{
			this.heap.IncreaseKey((IndexedHeap.HeapEntry)this.entryMap.GetValue(n), newValue);
		}
		public virtual void UpdatePriority(Vertex n, object newValue)
		{
			this.heap.SetKey((IndexedHeap.HeapEntry)this.entryMap.GetValue(n), newValue);
		}
		public virtual Vertex RemoveMin()
		{
			// The heap's top under the comparer is removed, and its map entry is nulled so
			// Contains turns false.
			var item = this.heap.Top();
			this.heap.Remove(item);
			var node = (Vertex) item.value;
			this.entryMap.SetObject(node, null);
			return node;
		}
		public virtual Vertex Min
		{
			get
			{
				return (Vertex)this.heap.Top().value;
			}
		}
		public virtual object MinPriority
		{
			get
			{
				return this.heap.Top().priority;
			}
		}
		public virtual void Remove(Vertex v)
		{
			this.heap.Remove((IndexedHeap.HeapEntry)this.entryMap.GetValue(v));
			this.entryMap.SetObject(v, null);
		}
		public virtual void Clear()
		{
			for(INodeCursor cursor = this.graph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
			{
				if(this.Contains(cursor.Node))
				{
					this.entryMap.SetObject(cursor.Node, null);
				}
			}
			this.heap.Clear();
		}
		public virtual bool Contains(Vertex v)
		{
			// A null entry means the node is not queued.
			return this.entryMap.GetValue(v) != null;
		}
		public virtual bool Empty
		{
			get
			{
				return this.heap.IsEmpty();
			}
		}
		public virtual int GetCount()
		{
			return this.heap.Size();
		}
		public virtual object GetValue(Vertex node)
		{
			// Returns the key object of the node's entry, so the node must be queued.
			return ((IndexedHeap.HeapEntry)this.entryMap.GetValue(node)).priority;
		}
	}
}
