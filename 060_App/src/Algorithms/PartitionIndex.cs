/*
 * Groups the graph's nodes by a partition id read from an accessor, and hides or restores whole
 * partitions, single nodes or edges by removing them from the same graph and adding them back.
 * Repartition records, for each id, the nodes, the edges inside the partition and the edges that
 * cross its boundary; HidePartition, RestorePartition and HideOtherPartitions work from these
 * lists. Every node and edge hidden here is also appended to hiddenNodes or hiddenEdges, which
 * RestoreAll replays. Removing and re-adding go through the silent graph calls unless
 * FireGraphEventsEnabled is set.
 */
using System;
using zaldaNia.yFiles.Util;
using GraphAlgorithms;
using ICursor = GraphAlgorithms.ICursor;
using GraphLayout;
using Collections;
namespace Algorithms
{
    internal class PartitionIndex
    {
        
        
        private Graph2 graph;
        
        
        /// <summary>
        /// Edges removed by this index, in removal order. Partition restores do not take entries
        /// out, so an entry may already be back in the graph or appear twice, which is why
        /// RestoreEdges checks Contains.
        /// </summary>
        private IObjectList hiddenEdges;
        
        
        /// <summary>
        /// Nodes removed by this index, kept under the same rules as hiddenEdges.
        /// </summary>
        private IObjectList hiddenNodes;
        
        
        /// <summary>
        /// Accessor from the last Repartition; HideOtherPartitions reads each node's id through it
        /// at the time of the call.
        /// </summary>
        private ITypedAccessor partitionIds;
        
        
        /// <summary>
        /// Maps each partition id to its PartitionBucket, with NullKey standing in for a null id.
        /// </summary>
        private IMap partitions;
        
        
        /// <summary>
        /// True by default, so hiding and restoring use the silent graph calls.
        /// </summary>
        private bool suppressEvents = true;
        
        
        /// <summary>
        /// Sentinel object used as the map key for nodes whose id is null, set once in the static
        /// constructor.
        /// </summary>
        private static readonly object NullKey;
        
        
        public PartitionIndex(Graph2 graph, ITypedAccessor partitionId)
        {
            this.graph = graph;
            this.hiddenEdges = new ObjectList(graph.EdgeTally);
            this.hiddenNodes = new ObjectList(graph.NodeTally);
            this.Repartition(partitionId);
        }
        
        
        /// <summary>
        /// Rebuilds the partition map from scratch; the hidden lists are not touched. Two ids count
        /// as equal when they are the same reference or Equals says so, and null matches only null.
        /// An edge whose ends differ is listed as connecting in both end buckets, once through the
        /// target's in-edges and once through the source's out-edges. An edge inside a partition is
        /// listed as inner only once, at its source.
        /// </summary>
        public virtual void Repartition(ITypedAccessor partitionId)
        {
            this.partitions = new HashMap();
            this.partitionIds = partitionId;
            for (INodeCursor cursor = this.graph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
            {
                Vertex node = cursor.Node;
                object key = partitionId.GetValue(node);
                PartitionIndex.PartitionBucket bucket = (PartitionIndex.PartitionBucket)this.partitions.Get(key ?? PartitionIndex.NullKey);
                if (bucket == null)
                {
                    bucket = new PartitionIndex.PartitionBucket();
                    this.partitions.Put(key ?? PartitionIndex.NullKey, bucket);
                }
                bucket.Nodes.Add(node);
                // In-edges add only connecting edges; inner edges come from out-edges so that each
                // is stored once.
                for (Edge inEdge = node.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge)
                {
                    object x = partitionId.GetValue(inEdge.Source);
                    if (x != key && (x == null || !x.Equals(key)))
                    {
                        bucket.ConnectingEdges.Add(inEdge);
                    }
                }
                for (Edge outEdge = node.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge)
                {
                    object x = partitionId.GetValue(outEdge.Target);
                    if (x != key && (x == null || !x.Equals(key)))
                    {
                        bucket.ConnectingEdges.Add(outEdge);
                    }
                    else
                    {
                        bucket.InnerEdges.Add(outEdge);
                    }
                }
            }
        }
        
        
        /// <summary>
        /// An unknown id does nothing. HideNode also removes each node's incident edges, so inner
        /// and connecting edges are hidden along with the nodes.
        /// </summary>
        public virtual void HidePartition(object partitionId)
        {
            PartitionIndex.PartitionBucket bucket = (PartitionIndex.PartitionBucket)this.partitions.Get(partitionId ?? PartitionIndex.NullKey);
            if (bucket != null)
            {
                for (int i = bucket.Nodes.Count - 1; i >= 0; i--)
                {
                    Vertex node = (Vertex)bucket.Nodes.GetElementAt(i);
                    this.HideNode(node);
                }
            }
        }
        
        
        /// <summary>
        /// Nodes come back first, because the edges need their endpoints in the graph. A connecting
        /// edge is re-added only when both of its ends are present, so edges to partitions that are
        /// still hidden stay out. Restored items stay in hiddenNodes and hiddenEdges; the Contains
        /// checks there skip them later.
        /// </summary>
        public virtual void RestorePartition(object partitionId)
        {
            PartitionIndex.PartitionBucket bucket = (PartitionIndex.PartitionBucket)this.partitions.Get(partitionId ?? PartitionIndex.NullKey);
            if (bucket != null)
            {
                for (int i = bucket.Nodes.Count - 1; i >= 0; i--)
                {
                    Vertex node = (Vertex)bucket.Nodes.GetElementAt(i);
                    if (!this.graph.Contains(node))
                    {
                        this.RestoreNode(node);
                    }
                }
                for (int j = bucket.InnerEdges.Count - 1; j >= 0; j--)
                {
                    Edge edge = (Edge)bucket.InnerEdges.GetElementAt(j);
                    if (!this.graph.Contains(edge))
                    {
                        this.RestoreEdge(edge);
                    }
                }
                for (int k = bucket.ConnectingEdges.Count - 1; k >= 0; k--)
                {
                    Edge edge = (Edge)bucket.ConnectingEdges.GetElementAt(k);
                    if (this.graph.Contains(edge.Source) && this.graph.Contains(edge.Target) && !this.graph.Contains(edge))
                    {
                        this.RestoreEdge(edge);
                    }
                }
            }
        }
        
        
        /// <summary>
        /// Hides every node whose current id differs from partitionId, then brings back the
        /// partition's own nodes and inner edges, including any hidden before. Connecting edges are
        /// not re-added.
        /// </summary>
        public virtual void HideOtherPartitions(object partitionId)
        {
            INodeCursor cursor = this.graph.GetNodeCursor();
            while (cursor.IsValid)
            {
                Vertex node = cursor.Node;
                object x = this.partitionIds.GetValue(node);
                // A node is kept when the ids are the same reference or partitionId.Equals(x)
                // holds; a null partitionId keeps only nodes with a null id.
                if (x != partitionId && (partitionId == null || !partitionId.Equals(x)))
                {
                    this.HideNode(node);
                }
                cursor.Advance();
            }
            PartitionIndex.PartitionBucket bucket = (PartitionIndex.PartitionBucket)this.partitions.Get(partitionId ?? PartitionIndex.NullKey);
            if (bucket != null)
            {
                for (int i = bucket.Nodes.Count - 1; i >= 0; i--)
                {
                    Vertex hiddenNode = (Vertex)bucket.Nodes.GetElementAt(i);
                    if (!this.graph.Contains(hiddenNode))
                    {
                        this.RestoreNode(hiddenNode);
                    }
                }
                for (int j = bucket.InnerEdges.Count - 1; j >= 0; j--)
                {
                    Edge edge = (Edge)bucket.InnerEdges.GetElementAt(j);
                    if (!this.graph.Contains(edge))
                    {
                        this.RestoreEdge(edge);
                    }
                }
            }
        }
        
        
        /// <summary>
        /// Setting it to true switches hiding and restoring to the graph calls that fire events;
        /// false, the default, selects the silent ones.
        /// </summary>
        public virtual bool FireGraphEventsEnabled
        {
            get
            {
                return !this.suppressEvents;
            }
            set
            {
                this.suppressEvents = !value;
            }
        }
        
        
        public virtual void HideAllNodes()
        {
            for (INodeCursor cursor = this.graph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
            {
                this.HideNode(cursor.Node);
            }
        }
        
        
        public virtual void HideAllEdges()
        {
            for (IEdgeCursor cursor = this.graph.GetEdgeCursor(); cursor.IsValid; cursor.Advance())
            {
                this.HideEdge(cursor.Edge);
            }
        }
        
        
        public virtual void HideSelfLoops()
        {
            IEdgeCursor edgeCursor = this.graph.GetEdgeCursor();
            while (edgeCursor.IsValid)
            {
                if (edgeCursor.Edge.SelfLoop)
                {
                    this.HideEdge(edgeCursor.Edge);
                }
                edgeCursor.Advance();
            }
        }
        
        
        public virtual void HideSelfLoopsAndParallelEdges()
        {
            this.HideSelfLoops();
            this.HideParallelEdges();
        }
        
        
        /// <summary>
        /// Keeps one edge for each pair of neighbouring nodes, regardless of direction, and hides
        /// the rest. For each node, the first incident edge seen to each neighbour is stored in
        /// firstEdgeTo, and a later edge to the same neighbour is hidden. With edges e1 and e2 both
        /// between u and v, e1 is stored when u is visited and e2 is hidden.
        /// </summary>
        public virtual void HideParallelEdges()
        {
            IMutableStore firstEdgeTo = this.graph.CreateNodeMap();
            for (INodeCursor nodeCursor = this.graph.GetNodeCursor(); nodeCursor.IsValid; nodeCursor.Advance())
            {
                Vertex node = nodeCursor.Node;
                for (IEdgeCursor edgeCursor = node.EnumerateIncidentEdges(); edgeCursor.IsValid; edgeCursor.Advance())
                {
                    Edge edge = edgeCursor.Edge;
                    Vertex node2 = edge.GetOpposite(node);
                    Edge firstEdge = (Edge)firstEdgeTo.GetValue(node2);
                    // The stored edge itself is left alone if the walk meets it again.
                    if (firstEdge != edge)
                    {
                        if (firstEdge == null)
                        {
                            firstEdgeTo.SetObject(node2, edge);
                        }
                        else
                        {
                            this.HideEdge(edge);
                        }
                    }
                }
                // The map serves one node at a time: the entries set for this node's neighbours
                // are cleared, so the next node starts from an empty map. The edges that were kept
                // are still incident, so this walk reaches every entry set above.
                for (IEdgeCursor edgeCursor = node.EnumerateIncidentEdges(); edgeCursor.IsValid; edgeCursor.Advance())
                {
                    Edge edge2 = edgeCursor.Edge;
                    Vertex node3 = edge2.GetOpposite(node);
                    firstEdgeTo.SetObject(node3, null);
                }
            }
            this.graph.RegisterNodeMap(firstEdgeTo);
        }
        
        
        /// <summary>
        /// Nodes first, so every edge finds its endpoints when it is re-added.
        /// </summary>
        public virtual void RestoreAll()
        {
            this.RestoreNodes();
            this.RestoreEdges();
        }
        
        
        /// <summary>
        /// Walks hiddenNodes backwards, undoing hides in reverse order, skips nodes already back in
        /// the graph, then empties the list.
        /// </summary>
        public virtual void RestoreNodes()
        {
            for (int i = this.hiddenNodes.Count - 1; i >= 0; i--)
            {
                Vertex node = (Vertex)this.hiddenNodes.GetElementAt(i);
                if (!this.graph.Contains(node))
                {
                    this.RestoreNode(node);
                }
            }
            this.hiddenNodes.Clear();
        }
        
        
        /// <summary>
        /// Endpoints are not checked here, which is why RestoreAll restores the nodes first.
        /// </summary>
        public virtual void RestoreEdges()
        {
            for (int i = this.hiddenEdges.Count - 1; i >= 0; i--)
            {
                Edge edge = (Edge)this.hiddenEdges.GetElementAt(i);
                if (!this.graph.Contains(edge))
                {
                    this.RestoreEdge(edge);
                }
            }
            this.hiddenEdges.Clear();
        }
        
        
        /// <summary>
        /// A node that is absent is ignored, so hiding it twice records nothing new. Incident edges
        /// are removed and recorded one by one before the node itself, so RestoreEdges can bring
        /// them back.
        /// </summary>
        public virtual void HideNode(Vertex node)
        {
            if (!this.graph.Contains(node))
            {
                return;
            }
            Edge inEdge = node.FirstInEdge;
            while (inEdge != null)
            {
                // The next link is read before the edge is removed, so the walk does not depend on
                // the links of the removed edge.
                Edge current = inEdge;
                inEdge = inEdge.NextInEdge;
                this.hiddenEdges.Add(current);
                if (this.suppressEvents)
                {
                    this.graph.RemoveEdgeSilently(current);
                }
                else
                {
                    this.graph.RemoveEdge(current);
                }
            }
            Edge outEdge = node.FirstOutEdge;
            while (outEdge != null)
            {
                Edge current = outEdge;
                outEdge = outEdge.NextOutEdge;
                this.hiddenEdges.Add(current);
                if (this.suppressEvents)
                {
                    this.graph.RemoveEdgeSilently(current);
                }
                else
                {
                    this.graph.RemoveEdge(current);
                }
            }
            this.hiddenNodes.Add(node);
            if (this.suppressEvents)
            {
                this.graph.RemoveNodeSilently(node);
                return;
            }
            this.graph.RemoveNode(node);
        }
        
        
        /// <summary>
        /// An absent edge is ignored, so an edge that is already hidden is not recorded again.
        /// </summary>
        public virtual void HideEdge(Edge edge)
        {
            if (!this.graph.Contains(edge))
            {
                return;
            }
            this.hiddenEdges.Add(edge);
            if (this.suppressEvents)
            {
                this.graph.RemoveEdgeSilently(edge);
                return;
            }
            this.graph.RemoveEdge(edge);
        }
        
        
        public virtual void HideEdges(EdgeList2 edges)
        {
            // Visits the list from its first cell along GetPrevious until the chain ends, the same
            // walk NodeBucketQueue uses from first to last.
            ChainLink cell = edges.FirstCell;
            while (cell != null)
            {
                this.HideEdge((Edge)cell.Info);
                cell = cell.GetPrevious();
            }
        }
        
        
        public virtual void HideNodes(NodeList nodes)
        {
            ChainLink cell = nodes.FirstCell;
            while (cell != null)
            {
                this.HideNode((Vertex)cell.Info);
                cell = cell.GetPrevious();
            }
        }
        
        
        public virtual void HideEdges(IEdgeCursor edgeCursor)
        {
            while (edgeCursor.IsValid)
            {
                this.HideEdge(edgeCursor.Edge);
                edgeCursor.Advance();
            }
        }
        
        
        public virtual void HideNodes(INodeCursor nodeCursor)
        {
            while (nodeCursor.IsValid)
            {
                this.HideNode(nodeCursor.Node);
                nodeCursor.Advance();
            }
        }
        
        
        /// <summary>
        /// Accepts nodes and edges mixed together; any other element throws InvalidCastException,
        /// after the elements before it have already been hidden.
        /// </summary>
        public virtual void HideItems(ICursor cursor)
        {
            while (cursor.IsValid)
            {
                object current = cursor.Current;
                if (current is Vertex)
                {
                    this.HideNode((Vertex)current);
                }
                else
                {
                    if (!(current is Edge))
                    {
                        throw new InvalidCastException("Node or Edge expected");
                    }
                    this.HideEdge((Edge)current);
                }
                cursor.Advance();
            }
        }
        
        
        public virtual Graph2 Graph
        {
            get
            {
                return this.graph;
            }
        }
        
        
        /// <summary>
        /// Re-adds the same edge object; both restore helpers follow suppressEvents, as the hide
        /// methods do.
        /// </summary>
        protected virtual void RestoreEdge(Edge edge)
        {
            if (this.suppressEvents)
            {
                this.graph.AddEdgeSilently(edge);
                return;
            }
            this.graph.AddEdge(edge);
        }
        
        
        protected virtual void RestoreNode(Vertex node)
        {
            if (this.suppressEvents)
            {
                this.graph.AddNodeSilently(node);
                return;
            }
            this.graph.AddNode(node);
        }
        
        
        static PartitionIndex()
        {
            PartitionIndex.NullKey = new object();
        }
        
        
        /// <summary>
        /// Lists for one partition, filled by Repartition: its member nodes, the edges with both
        /// ends inside (each stored once) and the edges that cross the boundary.
        /// </summary>
        internal sealed class PartitionBucket
        {
            
            
            internal IObjectList Nodes;
            
            
            internal IObjectList InnerEdges;
            
            
            internal IObjectList ConnectingEdges;
            
            
            public PartitionBucket()
            {
                this.Nodes = new ObjectList(32);
                this.InnerEdges = new ObjectList(32);
                this.ConnectingEdges = new ObjectList(16);
            }
        }
    }
}
