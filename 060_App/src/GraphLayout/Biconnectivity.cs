/*
 * Collects the nodes of the biconnected block that holds a start edge by adding, one at a time,
 * paths whose two ends are already collected. ComputeComponent first runs NumberDfs, which gives
 * every node it reaches a visit number, a low number and the edge that produced that low number.
 * It then walks a growing pending list. For each unused edge it either follows low edges downward
 * or tree-parent edges upward through CollectPath until it meets a collected node, and it splices
 * the new nodes in after the current one. FirstComponent only chooses the start edge and
 * delegates.
 */
namespace GraphLayout
{
    using GraphAlgorithms;
    using System.Runtime.CompilerServices;

    internal class Biconnectivity
    {
        internal Graph2 graph;
        /// <summary>
        /// Maps each node to its DfsInfo; a dfsNumber of 0 marks a node the numbering search has
        /// not reached.
        /// </summary>
        internal IMutableStore dfsInfos;
        /// <summary>
        /// Nodes already placed in the result; CollectPath stops at the first one it meets.
        /// </summary>
        internal IMutableStore visitedNodes;
        /// <summary>
        /// Edge by which the numbering search first reached each node; both ends of the start edge
        /// map to the start edge.
        /// </summary>
        internal IMutableStore treeParentEdges;
        /// <summary>
        /// For each node, the last edge that lowered its lowNumber in NumberDfs, either a tree edge
        /// to a child or a non-tree edge; CollectPath follows these downward.
        /// </summary>
        internal IMutableStore lowEdges;
        internal IMutableStore spareNodeMap;
        /// <summary>
        /// Edges already handled, so an edge seen again from its other end is skipped.
        /// </summary>
        internal IMutablePropertyStore visitedEdges;

        public Biconnectivity(Graph2 inputGraph)
        {
            this.graph = inputGraph;
        }

        [SpecialName]
        public virtual NodeList FirstComponent()
        {
            // Only the graph's first node is searched; its first incident edge that is not a
            // self-loop starts the component, and with none the result is an empty list.
            Vertex firstNode = this.graph.FirstNode;
            Edge startEdge = (Edge)null;
            IEdgeCursor edgeCursor = firstNode.EnumerateIncidentEdges();
            while (edgeCursor.IsValid)
            {
                Edge edge = edgeCursor.Edge;
                if (!edge.SelfLoop)
                {
                    startEdge = edge;
                    break;
                }
                else
                    edgeCursor.Advance();
            }
            if (startEdge == null)
                return new NodeList();
            return this.ComputeComponent(startEdge);
        }

        public virtual NodeList ComputeComponent(Edge startEdge)
        {
            // Every map is created anew on each call, and the returned list holds nodes in the
            // order the pending walk reaches them.
            NodeList component = new NodeList();
            this.visitedNodes = this.graph.CreateNodeMap();
            this.dfsInfos = this.graph.CreateNodeMap();
            this.treeParentEdges = this.graph.CreateNodeMap();
            this.lowEdges = this.graph.CreateNodeMap();
            this.visitedEdges = this.graph.CreateEdgeMap();
            Edge edge = startEdge;
            Vertex source = edge.Source;
            Vertex target = edge.Target;
            this.treeParentEdges.SetObject((object)target, (object)edge);
            this.treeParentEdges.SetObject((object)source, (object)edge);
            INodeCursor nodeCursor = this.graph.GetNodeCursor();
            while (nodeCursor.IsValid)
            {
                this.dfsInfos.SetObject((object)nodeCursor.Node, (object)new Biconnectivity.DfsInfo(this));
                nodeCursor.Advance();
            }//while
            Biconnectivity.DfsInfo targetInfo = (Biconnectivity.DfsInfo)this.dfsInfos.GetValue((object)target);
            // Target becomes the root of the numbering with number 1, and source its first child
            // with number 2, joined by the start edge.
            targetInfo.dfsNumber = 1;
            targetInfo.lowNumber = 1;
            // Target already has a nonzero number, so NumberDfs never enters it and uses it only
            // as the end of back edges; nodes reachable only through target keep number 0.
            this.NumberDfs(source, (Biconnectivity.DfsInfo)this.dfsInfos.GetValue((object)source), 2);
            // Both start ends count as collected before the walk, so any path that reaches them
            // ends there.
            this.visitedNodes.SetBool((object)source, true);
            this.visitedNodes.SetBool((object)target, true);
            this.visitedEdges.SetBool((object)edge, true);
            NodeList pending = new NodeList();
            pending.AddLast((object)target);
            pending.AddLast((object)source);
            NodeList path = new NodeList();
            ChainLink link = pending.FirstCell;
            // Pending nodes are walked from the first cell through GetPrevious, which steps toward
            // the tail in NodeList's reversed naming. InsertBefore puts new path nodes right after
            // the current link, so they are processed in this same pass.
            while (link != null)
            {
                Vertex info = (Vertex)link.Info;
                component.Add((object)info);
                IEdgeCursor edgeCursor = info.EnumerateIncidentEdges();
                while (edgeCursor.IsValid)
                {
                    edge = edgeCursor.Edge;
                    if (!this.visitedEdges.GetBoolValue((object)edge))
                    {
                        this.visitedEdges.SetBool((object)edge, true);
                        Vertex node = edge.GetOpposite(info);
                        if (info != node)
                        {
                            path.Clear();
                            // Edge is the tree edge down to child node. The child joins only if
                            // its subtree reaches strictly above info, since through this tree
                            // edge alone its low can only equal info's number. Example: info 3,
                            // child low 1, so the path follows low edges down the subtree until it
                            // meets a collected node.
                            if (this.treeParentEdges.GetValue((object)node) == (object)edge)
                            {
                                if (((Biconnectivity.DfsInfo)this.dfsInfos.GetValue((object)node)).lowNumber < ((Biconnectivity.DfsInfo)this.dfsInfos.GetValue((object)info)).dfsNumber)
                                    this.CollectPath(node, path, this.lowEdges);
                            }
                            else
                            {
                                // A non-tree edge: when info was numbered before node, node lies
                                // below info and the path climbs node's tree edges until it hits a
                                // collected node; otherwise the edge is only marked used.
                                int neighborNumber = ((Biconnectivity.DfsInfo)(this.dfsInfos.GetValue((object)node))).dfsNumber;
                                int currentNumber = ((Biconnectivity.DfsInfo)(this.dfsInfos.GetValue((object)info))).dfsNumber;

                                if (currentNumber < neighborNumber)
                                    this.CollectPath(node, path, this.treeParentEdges);
                            }

                            // Path nodes are inserted one by one right after link, so they end up
                            // in reverse order of collection and are walked next.
                            ChainLink pathLink = path.FirstCell;
                            while (pathLink != null)
                            {
                                pending.InsertBefore((object)pathLink.Info, link);
                                pathLink = pathLink.GetPrevious();
                            }
                        }
                    }
                    edgeCursor.Advance();
                }
                link = link.GetPrevious();
            }
            this.graph.RegisterNodeMap(this.visitedNodes);
            this.graph.RegisterNodeMap(this.dfsInfos);
            this.graph.RegisterNodeMap(this.treeParentEdges);
            this.graph.RegisterNodeMap(this.lowEdges);
            this.graph.RegisterEdgeMap(this.visitedEdges);
            return component;
        }

        /// <summary>
        /// Recursive numbering that returns the next unused number. lowNumber ends as the smallest
        /// of the node's own number, its children's lowNumber and the numbers of already numbered
        /// neighbours, and lowEdges keeps the edge giving that minimum. The parent edge counts too,
        /// so a child's lowNumber never exceeds its parent's number. Example: path 1-2-3 plus edge
        /// 3-1, so node 3 gets lowNumber 1 through 3-1 and node 2 then also ends with lowNumber 1.
        /// </summary>
        private int NumberDfs(Vertex current, Biconnectivity.DfsInfo currentInfo, int number)
        {
            currentInfo.dfsNumber = number;
            currentInfo.lowNumber = number;
            ++number;
            IEdgeCursor edgeCursor = current.EnumerateIncidentEdges();
            while (edgeCursor.IsValid)
            {
                Edge edge = edgeCursor.Edge;
                Vertex node = edge.GetOpposite(current);
                if (current != node)
                {
                    Biconnectivity.DfsInfo nodeInfo = (Biconnectivity.DfsInfo)this.dfsInfos.GetValue((object)node);
                    // Unnumbered neighbour: the edge becomes its tree edge, and the child's result
                    // may lower this node's low value.
                    if (nodeInfo.dfsNumber == 0)
                    {
                        this.treeParentEdges.SetObject((object)node, (object)edge);
                        number = this.NumberDfs(node, nodeInfo, number);
                        if (nodeInfo.lowNumber < currentInfo.lowNumber)
                        {
                            currentInfo.lowNumber = nodeInfo.lowNumber;
                            this.lowEdges.SetObject((object)current, (object)edge);
                        }
                    }
                    else if (nodeInfo.dfsNumber < currentInfo.lowNumber)
                    {
                        currentInfo.lowNumber = nodeInfo.dfsNumber;
                        this.lowEdges.SetObject((object)current, (object)edge);
                    }
                }
                edgeCursor.Advance();
            }
            return number;
        }

        /// <summary>
        /// Follows edgeStore from node, adding each uncollected node to path and marking it and the
        /// edge taken. It stops before the first collected node, which is not added, and if node is
        /// already collected the path stays empty. Every node passed must have an edge in
        /// edgeStore.
        /// </summary>
        private void CollectPath(Vertex node, NodeList path, IMutableStore edgeStore)
        {
            while (!this.visitedNodes.GetBoolValue((object)node))
            {
                Edge edge = (Edge)edgeStore.GetValue((object)node);
                path.AddLast((object)node);
                this.visitedNodes.SetBool((object)node, true);
                this.visitedEdges.SetBool((object)edge, true);
                node = edge.GetOpposite(node);
            }//while
        }//method CollectPath

        /// <summary>
        /// Per-node search state; both numbers start at 0, which NumberDfs reads as not yet
        /// reached.
        /// </summary>
        internal class DfsInfo
        {
            internal int dfsNumber;
            internal int lowNumber;
            private readonly Biconnectivity owner;

            internal DfsInfo(Biconnectivity ownerInstance)
            {
                this.owner = ownerInstance;
            }
        }
    }
}
