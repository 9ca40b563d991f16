/*
 * Integer priority queue of graph nodes, built from a linked list of buckets, one per key value,
 * each a node list tagged with its value. Two node maps give direct access: nodeCells holds a
 * node's cell inside its bucket, and nodeBuckets holds the cell of that bucket in the bucket list.
 * Bucket values run consecutively from first to last, so changing a key by one is a move to the
 * neighbouring bucket, and gaps are filled by creating empty buckets. Empty buckets left by moves
 * and removals stay in place until Min, DequeueMin or DequeueMax pass them at an end, or Clear
 * empties the list.
 */
using System;
using GraphAlgorithms;
using GraphLayout;
using Collections;
namespace Algorithms
{
    internal class NodeBucketQueue : IIntPriorityQueue
    {
        
        
        /// <summary>
        /// Per node, the ChainLink that holds the node inside its bucket, used to unlink it without
        /// searching.
        /// </summary>
        internal IMutableStore nodeCells;
        
        
        /// <summary>
        /// Per node, the ChainLink of its bucket in buckets; a null entry means the node is not
        /// queued, which Contains relies on.
        /// </summary>
        internal IMutableStore nodeBuckets;
        
        
        internal Graph2 graph;
        
        
        /// <summary>
        /// Buckets in ascending value from the first cell to the last, with no gaps between values.
        /// </summary>
        internal ObjectLinkedList buckets;
        
        
        /// <summary>
        /// Number of queued nodes, kept separately because empty buckets remain in the list.
        /// </summary>
        internal int count;
        
        
        public NodeBucketQueue(Graph2 graph)
        {
            this.graph = graph;
            this.nodeCells = graph.CreateNodeMap();
            this.nodeBuckets = graph.CreateNodeMap();
            this.buckets = new ObjectLinkedList();
            this.count = 0;
        }
        
        
        public NodeBucketQueue(Graph2 graph, ITypedAccessor intData, int minValue, int maxValue) : this(graph, intData, minValue, maxValue, null)
        {
        }
        
        
        public NodeBucketQueue(Graph2 graph, ITypedAccessor intData, int minValue, int maxValue, ITypedAccessor wantedNodes) : this(graph)
        {
            this.Initialize(intData, minValue, maxValue, wantedNodes);
        }
        
        
        /// <summary>
        /// Builds one bucket for each value from minValue to maxValue, empty ones included, so the
        /// list starts gap-free. With minValue 2 and maxValue 4 there are buckets 2, 3 and 4, and a
        /// node keyed 3 goes into array[1]. Every key read from intData must lie in that range, or
        /// the array index falls outside the array. When wantedNodes is given, it decides which
        /// nodes are queued.
        /// </summary>
        internal virtual void Initialize(ITypedAccessor intData, int minValue, int maxValue, ITypedAccessor wantedNodes)
        {
            NodeList[] array = new NodeList[maxValue - minValue + 1];
            for (int i = minValue; i <= maxValue; i++)
            {
                array[i - minValue] = new NodeBucketQueue.Bucket(i);
            }
            for (INodeCursor cursor = this.graph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
            {
                Vertex node = cursor.Node;
                if (wantedNodes == null || wantedNodes.GetBoolValue(node))
                {
                    this.nodeCells.SetObject(node, array[intData.GetIntValue(node) - minValue].AddFirst(node));
                    this.count++;
                }
            }
            // A bucket's cell exists only once the bucket is appended to buckets, so each node's
            // bucket entry is filled in this second pass, by walking that bucket's own nodes.
            for (int j = 0; j < array.Length; j++)
            {
                NodeList bucket = array[j];
                ChainLink bucketCell = this.buckets.AddLast(bucket);
                INodeCursor bucketCursor = bucket.GetNodeCursor();
                while (bucketCursor.IsValid)
                {
                    this.nodeBuckets.SetObject(bucketCursor.Node, bucketCell);
                    bucketCursor.Advance();
                }
            }
        }
        
        
        /// <summary>
        /// Passes both node maps made in the constructor to RegisterNodeMap on the graph.
        /// </summary>
        public virtual void Dispose()
        {
            this.graph.RegisterNodeMap(this.nodeBuckets);
            this.graph.RegisterNodeMap(this.nodeCells);
        }
        
        
        public virtual bool Empty
        {
            get
            {
                return this.count == 0;
            }
        }
        
        
        public virtual bool Contains(Vertex node)
        {
            return this.nodeBuckets.GetValue(node) != null;
        }
        
        
        public virtual int Count()
        {
            return this.count;
        }
        
        
        /// <summary>
        /// Places the node in the bucket of its priority, creating buckets where needed so values
        /// stay consecutive. If the first bucket is 5 and the priority is 3, buckets 4 and 3 are
        /// prepended one at a time and the node joins bucket 3. Above the last bucket, buckets are
        /// appended the same way.
        /// </summary>
        public virtual void Add(Vertex node, int priority)
        {
            this.count++;
            if (this.buckets.Empty)
            {
                NodeBucketQueue.Bucket bucket = new NodeBucketQueue.Bucket(priority);
                this.SetCells(this.buckets.AddFirst(bucket), bucket.AddLast(node), node);
                return;
            }
            NodeBucketQueue.Bucket current = (NodeBucketQueue.Bucket)this.buckets.First;
            if (current.Value() > priority)
            {
                while (current.Value() > priority)
                {
                    NodeBucketQueue.Bucket lower = new NodeBucketQueue.Bucket(current.Value() - 1);
                    this.buckets.AddFirst(lower);
                    current = lower;
                }
                this.SetCells(this.buckets.FirstCell, current.AddLast(node), node);
                return;
            }
            current = (NodeBucketQueue.Bucket)this.buckets.Last;
            if (current.Value() < priority)
            {
                while (current.Value() < priority)
                {
                    NodeBucketQueue.Bucket higher = new NodeBucketQueue.Bucket(current.Value() + 1);
                    this.buckets.AddLast(higher);
                    current = higher;
                }
                this.SetCells(this.buckets.LastCell, current.AddLast(node), node);
                return;
            }
            // Here the priority lies between the first and last values, so with no gaps this walk
            // finds a matching bucket. It starts at FirstCell and follows GetPrevious toward
            // higher values.
            ChainLink cell = this.buckets.FirstCell;
            while (cell != null)
            {
                current = (NodeBucketQueue.Bucket)cell.Info;
                if (current.Value() == priority)
                {
                    break;
                }
                cell = cell.GetPrevious();
            }
            this.SetCells(cell, current.AddLast(node), node);
        }
        
        
        private void SetCells(ChainLink bucketCell, ChainLink nodeCell, Vertex node)
        {
            this.nodeBuckets.SetObject(node, bucketCell);
            this.nodeCells.SetObject(node, nodeCell);
        }
        
        
        /// <summary>
        /// Only lowers a key: the node steps down one bucket per unit until it reaches priority, so
        /// going from bucket 5 to priority 2 takes three moves. A priority at or above the current
        /// value leaves the node where it is.
        /// </summary>
        public virtual void Update(Vertex node, int priority)
        {
            ChainLink nodeCell = (ChainLink)this.nodeCells.GetValue(node);
            ChainLink bucketCell = (ChainLink)this.nodeBuckets.GetValue(node);
            NodeBucketQueue.Bucket bucket = (NodeBucketQueue.Bucket)bucketCell.Info;
            for (int i = bucket.Value(); priority < i; i--)
            {
                this.MoveToPreviousBucket(node);
            }
        }
        
        
        public virtual int GetPriority(Vertex node)
        {
            ChainLink bucketCell = (ChainLink)this.nodeBuckets.GetValue(node);
            NodeBucketQueue.Bucket bucket = (NodeBucketQueue.Bucket)bucketCell.Info;
            return bucket.Value();
        }
        
        
        /// <summary>
        /// Only raises a key, one bucket per step, through MoveToNextBucket; a lower or equal
        /// priority leaves the node unchanged.
        /// </summary>
        public virtual void IncreaseKey(Vertex node, int priority)
        {
            ChainLink nodeCell = (ChainLink)this.nodeCells.GetValue(node);
            ChainLink bucketCell = (ChainLink)this.nodeBuckets.GetValue(node);
            NodeBucketQueue.Bucket bucket = (NodeBucketQueue.Bucket)bucketCell.Info;
            for (int i = bucket.Value(); priority > i; i++)
            {
                this.MoveToNextBucket(node);
            }
        }
        
        
        /// <summary>
        /// Returns a node of the lowest key without removing it. Empty buckets at the front are
        /// discarded first.
        /// </summary>
        public virtual Vertex Min
        {
            // Needs a non-empty queue; the node returned stays queued and keeps both map entries.
            get
            {
                while (((NodeList)this.buckets.First).Empty)
                {
                    this.buckets.PopFirst();
                }
                return ((NodeList)this.buckets.First).GetFirstNode();
            }
        }
        
        
        /// <summary>
        /// Each node's bucket cell is reset, so Contains reports false for every node afterwards.
        /// </summary>
        public virtual void Clear()
        {
            // nodeCells entries are left as they are; Add and Initialize overwrite them when a
            // node is queued again.
            for (INodeCursor cursor = this.graph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
            {
                this.nodeBuckets.SetObject(cursor.Node, null);
            }
            this.buckets.Clear();
            this.count = 0;
        }
        
        
        /// <summary>
        /// Lowers the count, as DequeueMin does.
        /// </summary>
        public virtual void Remove(Vertex node)
        {
            // Expects a queued node, since its bucket cell is read to find the bucket; the bucket
            // stays in the list even when it becomes empty.
            this.count--;
            ChainLink nodeCell = (ChainLink)this.nodeCells.GetValue(node);
            ChainLink bucketCell = (ChainLink)this.nodeBuckets.GetValue(node);
            this.nodeCells.SetObject(node, null);
            this.nodeBuckets.SetObject(node, null);
            NodeList bucket = (NodeList)bucketCell.Info;
            bucket.RemoveCell(nodeCell);
        }
        
        
        public virtual Vertex RemoveMin()
        {
            return this.DequeueMin();
        }
        
        
        /// <summary>
        /// Call only when Empty is false. Only empty buckets at the front are popped, which keeps
        /// the list gap-free. The node taken is the first one in the lowest non-empty bucket, and
        /// both of its map entries are cleared.
        /// </summary>
        public virtual Vertex DequeueMin()
        {
            while (((NodeList)this.buckets.First).Empty)
            {
                this.buckets.PopFirst();
            }
            this.count--;
            Vertex node = ((NodeList)this.buckets.First).PopNode();
            this.nodeBuckets.SetObject(node, null);
            this.nodeCells.SetObject(node, null);
            return node;
        }
        
        
        /// <summary>
        /// Mirrors DequeueMin: it trims empty buckets from the back and takes the first node of the
        /// highest non-empty bucket.
        /// </summary>
        public virtual Vertex DequeueMax()
        {
            while (((NodeList)this.buckets.Last).Empty)
            {
                this.buckets.PopLast();
            }
            this.count--;
            Vertex node = ((NodeList)this.buckets.Last).PopNode();
            this.nodeBuckets.SetObject(node, null);
            this.nodeCells.SetObject(node, null);
            return node;
        }
        
        
        /// <summary>
        /// Raises the node's key by one. The neighbour reached by GetPrevious holds the next higher
        /// value; when there is none, this bucket is the last, so a bucket one higher is appended.
        /// The bucket entry is updated first, then the node is unlinked from its old bucket and put
        /// at the front of the target, and the new cell is stored.
        /// </summary>
        public virtual void MoveToNextBucket(Vertex node)
        {
            ChainLink nodeCell = (ChainLink)this.nodeCells.GetValue(node);
            ChainLink bucketCell = (ChainLink)this.nodeBuckets.GetValue(node);
            NodeBucketQueue.Bucket bucket = (NodeBucketQueue.Bucket)bucketCell.Info;
            NodeList target = null;
            ChainLink targetCell = bucketCell.GetPrevious();
            if (targetCell != null)
            {
                target = (NodeList)targetCell.Info;
                this.nodeBuckets.SetObject(node, targetCell);
            }
            else
            {
                target = new NodeBucketQueue.Bucket(bucket.Value() + 1);
                this.nodeBuckets.SetObject(node, this.buckets.AddLast(target));
            }
            bucket.RemoveCell(nodeCell);
            this.nodeCells.SetObject(node, target.AddFirst(node));
        }
        
        
        /// <summary>
        /// Lowers the key by one, mirroring MoveToNextBucket: GetNext reaches the lower neighbour,
        /// and at the first bucket a new bucket one lower is prepended.
        /// </summary>
        public virtual void MoveToPreviousBucket(Vertex node)
        {
            ChainLink nodeCell = (ChainLink)this.nodeCells.GetValue(node);
            ChainLink bucketCell = (ChainLink)this.nodeBuckets.GetValue(node);
            NodeBucketQueue.Bucket bucket = (NodeBucketQueue.Bucket)bucketCell.Info;
            NodeList target = null;
            ChainLink targetCell = bucketCell.GetNext();
            if (targetCell != null)
            {
                target = (NodeList)targetCell.Info;
                this.nodeBuckets.SetObject(node, targetCell);
            }
            else
            {
                target = new NodeBucketQueue.Bucket(bucket.Value() - 1);
                this.nodeBuckets.SetObject(node, this.buckets.AddFirst(target));
            }
            bucket.RemoveCell(nodeCell);
            this.nodeCells.SetObject(node, target.AddFirst(node));
        }
        
        
        /// <summary>
        /// Starts at 1, so a graph with no nodes, or with only isolated nodes, yields 1; otherwise
        /// the result is the largest node degree.
        /// </summary>
        internal static int MaxDegree(Graph2 graph)
        {
            int max = 1;
            for (INodeCursor cursor = graph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
            {
                max = Math.Max(max, cursor.Node.Degree);
            }
            return max;
        }
        
        
        /// <summary>
        /// Keys every node by its degree and accepts every node, so one instance can serve as both
        /// intData and wantedNodes for Initialize. The range 0 to MaxDegree(graph) covers every key
        /// it gives.
        /// </summary>
        internal class DegreeKeyProvider : DataProviderBase2
        {
            public override int GetIntValue(object item)
            {
                return ((Vertex)item).Degree;
            }
            
            
            public override bool GetBoolValue(object item)
            {
                return true;
            }
        }
        
        
        /// <summary>
        /// Node list tagged with the key value that all of its nodes share.
        /// </summary>
        internal class Bucket : NodeList
        {
            
            
            internal int bucketValue;
            
            
            internal Bucket(int value)
            {
                this.bucketValue = value;
            }
            
            
            internal virtual int Value()
            {
                return this.bucketValue;
            }
        }
    }
}
