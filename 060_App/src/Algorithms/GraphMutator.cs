/*
 * Takes vertices and edges out of a Graph2 and remembers them so they can be put back later. The
 * Add methods remove items from the graph and append them to pendingVertices and pendingEdges; a
 * vertex is always removed together with its in- and out-edges. ProcessPending puts every pending
 * item back, while the Remove methods put back only the items given and drop them from the pending
 * lists. The suppressEvents flag, true from construction and set through FireGraphEvents, picks
 * the Silently graph calls for every removal and reinsertion. CopyEdges and RemoveEdgesAndIsolated
 * are static and act on any graph passed in, independent of this state.
 */
using System;
using GraphAlgorithms;

namespace Algorithms
{

    internal class GraphMutator
    {
        private Graph2 graph;
        /// <summary>
        /// Hidden edges in the order they were taken out; ProcessPendingEdges restores them from
        /// the end.
        /// </summary>
        protected EdgeList2 pendingEdges;
        protected NodeList pendingVertices;
        private bool suppressEvents;
        public GraphMutator(Graph2 g)
        {
            this.suppressEvents = true;
            this.graph = g;
            this.pendingEdges = new EdgeList2();
            this.pendingVertices = new NodeList();
        }
        public virtual bool FireGraphEvents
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
        public virtual void AddAllVertices()
        {
            // Hiding every vertex also hides every edge, since AddVertex takes each vertex's
            // incident edges with it.
            INodeCursor cursor = this.graph.GetNodeCursor();
            while (cursor.IsValid)
            {
                AddVertex(cursor.Node);
                cursor.Advance();
            }
        }
        public virtual void AddAllEdges()
        {
            IEdgeCursor cursor = this.graph.GetEdgeCursor();
            while (cursor.IsValid)
            {
                AddEdge(cursor.Edge);
                cursor.Advance();
            }
        }
        public virtual void AddSelfLoopEdges()
        {
            IEdgeCursor cursor = this.graph.GetEdgeCursor();
            while (cursor.IsValid)
            {
                if (cursor.Edge.SelfLoop)
                {
                    AddEdge(cursor.Edge);
                }
                cursor.Advance();
            }
        }
        /// <summary>
        /// Only edges are hidden here: self-loops first, then, through PruneEdges, every edge
        /// beyond the first between each pair of vertices.
        /// </summary>
        public virtual void AddEdgesAndVertices()
        {
            AddSelfLoopEdges();
            PruneEdges();
        }
        public virtual void PruneEdges()
        {
            // Maps each neighbor of the vertex being scanned to the first edge seen toward it; it
            // is emptied again before the next vertex.
            IMutableStore edgeByNeighbor = this.graph.CreateNodeMap();
            INodeCursor nodeCursor = this.graph.GetNodeCursor();
            while (nodeCursor.IsValid)
            {
                Vertex node = nodeCursor.Node;
                // For example, a vertex v with edges e1 and e2 to w and e3 to x stores w to e1,
                // hides e2 as a parallel edge, and stores x to e3.
                IEdgeCursor edgeCursor = node.EnumerateIncidentEdges();
                while (edgeCursor.IsValid)
                {
                    Edge edge = edgeCursor.Edge;
                    Vertex key = edge.GetOpposite(node);
                    Edge existing = (Edge)edgeByNeighbor.GetValue(key);
                    // Meeting the stored edge itself again is not counted as a duplicate.
                    if (existing != edge)
                    {
                        if (existing == null)
                        {
                            edgeByNeighbor.SetObject(key, edge);
                        }
                        else
                        {
                            AddEdge(edge);
                        }
                    }
                    edgeCursor.Advance();
                }
                // Every stored key came from an edge that was kept and is still incident, so
                // walking the remaining incident edges clears all of them.
                IEdgeCursor clearCursor = node.EnumerateIncidentEdges();
                while (clearCursor.IsValid)
                {
                    Edge edge2 = clearCursor.Edge;
                    Vertex key2 = edge2.GetOpposite(node);
                    edgeByNeighbor.SetObject(key2, null);
                    clearCursor.Advance();
                }
                nodeCursor.Advance();
            }
            this.graph.RegisterNodeMap(edgeByNeighbor);
        }
        public virtual void ProcessPending()
        {
            // Vertices go back first so every restored edge finds both endpoints in the graph.
            ProcessPendingVertices();
            ProcessPendingEdges();
        }
        public virtual void ProcessPendingVertices()
        {
            while (!this.pendingVertices.Empty)
            {
                Vertex vertex = this.pendingVertices.PopNode();
                // A vertex already back in the graph is skipped rather than added a second time.
                if (!this.graph.Contains(vertex))
                {
                    ExcludeVertex(vertex);
                }
            }
        }
        public virtual void ProcessPendingEdges()
        {
            while (!this.pendingEdges.Empty)
            {
                Edge edge = this.pendingEdges.RemoveLastEdge();
                if (!this.graph.Contains(edge))
                {
                    ExcludeEdge(edge);
                }
            }
        }
        public virtual void AddVertex(Vertex vertex)
        {
            // All incident edges leave the graph before the vertex itself, so no edge is left
            // attached to a removed vertex.
            Edge inEdge = vertex.FirstInEdge;
            while (inEdge != null)
            {
                Edge currentIn = inEdge;
                // The next link is read before the removal, so the walk does not rely on the links
                // of an edge that has left the graph.
                inEdge = inEdge.NextInEdge;
                this.pendingEdges.AddLast(currentIn);
                if (this.suppressEvents)
                {
                    this.graph.RemoveEdgeSilently(currentIn);
                }
                else
                {
                    this.graph.RemoveEdge(currentIn);
                }
            }
            Edge outEdge = vertex.FirstOutEdge;
            while (outEdge != null)
            {
                Edge currentOut = outEdge;
                outEdge = outEdge.NextOutEdge;
                this.pendingEdges.AddLast(currentOut);
                if (this.suppressEvents)
                {
                    this.graph.RemoveEdgeSilently(currentOut);
                }
                else
                {
                    this.graph.RemoveEdge(currentOut);
                }
            }
            this.pendingVertices.AddLast(vertex);
            if (this.suppressEvents)
            {
                this.graph.RemoveNodeSilently(vertex);
            }
            else
            {
                this.graph.RemoveNode(vertex);
            }
        }
        public virtual void AddEdge(Edge edge)
        {
            this.pendingEdges.AddLast(edge);
            if (this.suppressEvents)
            {
                this.graph.RemoveEdgeSilently(edge);
                return;
            }
            this.graph.RemoveEdge(edge);
        }
        public virtual void AddEdges(EdgeList2 edges)
        {
            // Cells are followed from FirstCell through GetPrevious, the same walk every list loop
            // in this class uses.
            for (ChainLink cell = edges.FirstCell; cell != null; cell = cell.GetPrevious())
            {
                AddEdge((Edge)cell.Info);
            }
        }
        public virtual void AddVertices(NodeList vertices)
        {
            for (ChainLink cell = vertices.FirstCell; cell != null; cell = cell.GetPrevious())
            {
                AddVertex((Vertex)cell.Info);
            }
        }
        public virtual void AddEdgeCursor(IEdgeCursor cursor)
        {
            while (cursor.IsValid)
            {
                AddEdge(cursor.Edge);
                cursor.Advance();
            }
        }
        public virtual void AddVertexCursor(INodeCursor cursor)
        {
            while (cursor.IsValid)
            {
                AddVertex(cursor.Node);
                cursor.Advance();
            }
        }
        public virtual void AddItems(ICursor cursor)
        {
            while (cursor.IsValid)
            {
                System.Object current = cursor.Current;
                Vertex vertex = current as Vertex;
                if (vertex != null)
                {
                    AddVertex(vertex);
                }
                else
                {
                    Edge edge = current as Edge;
                    if (edge == null)
                    {
                        // Items before the offending one have already been hidden when this
                        // throws.
                        throw new InvalidCastException("Node or Edge expected");
                    }
                    AddEdge(edge);
                }
                cursor.Advance();
            }
        }
        public static void CopyEdges(Graph2 target, IEdgeCursor cursor)
        {
            // The cursor is re-initialized, so the whole sequence is copied no matter where it was
            // left.
            cursor.Initialize();
            while (cursor.IsValid)
            {
                Edge edge = cursor.Edge;
                // Missing endpoints are added before the edge so it can be inserted; the Contains
                // checks keep a node or edge that is already present from being added twice.
                if (!target.Contains(edge.Source))
                {
                    target.AddNodeSilently(edge.Source);
                }
                if (!target.Contains(edge.Target))
                {
                    target.AddNodeSilently(edge.Target);
                }
                if (!target.Contains(edge))
                {
                    target.AddEdgeSilently(edge);
                }
                cursor.Advance();
            }
        }
        public static void RemoveEdgesAndIsolated(Graph2 target, IEdgeCursor cursor)
        {
            cursor.Initialize();
            while (cursor.IsValid)
            {
                Edge edge = cursor.Edge;
                if (target.Contains(edge))
                {
                    target.RemoveEdgeSilently(edge);
                }
                // An endpoint is removed once its degree drops to zero; the Target != Source test
                // stops a self-loop's single vertex from being removed twice.
                if (edge.Source.Degree == 0)
                {
                    target.RemoveNodeSilently(edge.Source);
                }
                if (edge.Target != edge.Source && edge.Target.Degree == 0)
                {
                    target.RemoveNodeSilently(edge.Target);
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
        protected virtual void ExcludeEdge(Edge edge)
        {
            if (this.suppressEvents)
            {
                this.graph.AddEdgeSilently(edge);
                return;
            }
            this.graph.AddEdge(edge);
        }
        public virtual void RemoveEdge(Edge edge)
        {
            // A null Graph means the edge is out of every graph, so only then is it reinserted; it
            // leaves the pending list either way.
            if (edge.Graph == null)
            {
                ExcludeEdge(edge);
            }
            this.pendingEdges.Remove(edge);
        }
        public virtual void RemoveEdges(EdgeList2 edges)
        {
            EdgeList2 restored = new EdgeList2();
            for (ChainLink cell = edges.FirstCell; cell != null; cell = cell.GetPrevious())
            {
                Edge edge = (Edge)cell.Info;
                if (edge.Graph == null)
                {
                    ExcludeEdge(edge);
                    restored.Add(edge);
                }
            }
            // The mark map is sized by EdgeTally read after the reinsertions above, and it is set
            // only for edges restored in this call.
            IMutablePropertyStore marks = MapFactory.EdgeMapFromBools(new bool[this.graph.EdgeTally]);
            for (ChainLink restoredCell = restored.FirstCell; restoredCell != null; restoredCell = restoredCell.GetPrevious())
            {
                marks.SetBool(restoredCell.Info, true);
            }
            for (ChainLink pendingCell = this.pendingEdges.FirstCell; pendingCell != null; pendingCell = pendingCell.GetPrevious())
            {
                Edge pendingEdge = (Edge)pendingCell.Info;
                // A pending edge is dropped only if it is back in this graph and was restored by
                // this call. For example, with e1 and e2 pending and only e1 passed and out of the
                // graph, e1 is restored and dropped while e2 stays pending.
                if (pendingEdge.Graph == this.graph && marks.GetBoolValue(pendingEdge))
                {
                    this.pendingEdges.RemoveCell(pendingCell);
                }
            }
        }
        public virtual void RemoveVertices(NodeList vertices, bool removeEdges)
        {
            NodeList restored = new NodeList();
            for (ChainLink cell = vertices.FirstCell; cell != null; cell = cell.GetPrevious())
            {
                Vertex vertex = (Vertex)cell.Info;
                if (vertex.Graph == null)
                {
                    ExcludeVertex(vertex);
                    restored.Add(vertex);
                }
            }
            IMutableStore marks = MapFactory.NodeMapFromBools(new bool[this.graph.NodeTally]);
            for (ChainLink restoredCell = restored.FirstCell; restoredCell != null; restoredCell = restoredCell.GetPrevious())
            {
                marks.SetBool(restoredCell.Info, true);
            }
            for (ChainLink pendingCell = this.pendingVertices.FirstCell; pendingCell != null; pendingCell = pendingCell.GetPrevious())
            {
                // Any pending vertex now in this graph leaves the list, whether or not it was
                // among the vertices passed in.
                if (((Vertex)pendingCell.Info).Graph == this.graph)
                {
                    this.pendingVertices.RemoveCell(pendingCell);
                }
            }
            if (removeEdges)
            {
                for (ChainLink edgeCell = this.pendingEdges.FirstCell; edgeCell != null; edgeCell = edgeCell.GetPrevious())
                {
                    Edge edge = (Edge)edgeCell.Info;
                    // A pending edge is reinserted only if both endpoints are in this graph and at
                    // least one of them was restored in this call.
                    if (edge.Source.Graph == this.graph && edge.Target.Graph == this.graph)
                    {
                        if (marks.GetBoolValue(edge.Target) || marks.GetBoolValue(edge.Source))
                        {
                            this.pendingEdges.RemoveCell(edgeCell);
                            ExcludeEdge(edge);
                        }
                    }
                }
            }
        }
        public virtual void RemoveVertex(Vertex vertex, bool removeEdges)
        {
            if (vertex.Graph == null)
            {
                ExcludeVertex(vertex);
            }
            // The vertex leaves the pending list whether or not it was reinserted.
            this.pendingVertices.Remove(vertex);
            if (removeEdges)
            {
                for (ChainLink cell = this.pendingEdges.FirstCell; cell != null; cell = cell.GetPrevious())
                {
                    Edge edge = (Edge)cell.Info;
                    // Edges touching the vertex come back only when their other endpoint is also
                    // in this graph, so both ends are present when the edge is reinserted.
                    if ((edge.Source == vertex && edge.Target.Graph == this.graph) || (edge.Target == vertex && edge.Source.Graph == this.graph))
                    {
                        this.pendingEdges.RemoveCell(cell);
                        ExcludeEdge(edge);
                    }
                }
            }
        }
        protected virtual void ExcludeVertex(Vertex vertex)
        {
            if (this.suppressEvents)
            {
                this.graph.AddNodeSilently(vertex);
                return;
            }
            this.graph.AddNode(vertex);
        }
        public virtual INodeCursor GetVertexCursor()
        {
            // Enumerates the hidden vertices, not those in the graph.
            return this.pendingVertices.GetNodeCursor();
        }
        public virtual IEdgeCursor GetEdgeCursor()
        {
            return this.pendingEdges.GetCursor2();
        }
    }
}
