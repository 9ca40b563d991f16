/*
 * Reduces edge crossings across a tree of nested layered graphs by sweeping their layers down and
 * up in turn. BuildStates copies one graph, with its node and edge ids, layers and port
 * constraints, into a LayerState stored under the given node. UpdateNeighbors must run after all
 * the states it should link are built. It makes the first state it sees the root, matches each
 * child's border vertices to the group node's edges in the parent, and records which child states
 * sit in each layer. GetOrdering then alternates forward and backward sweeps, sorting each nested
 * state right after its layer, and returns a position for every node id.
 */
using System;
using System.Collections;
using zaldaNia.yFiles.Util;
using GraphAlgorithms;
using App.Maps;
using Hierarchic.Layering;
using Tuple = zaldaNia.yFiles.Algorithms.Util.Tuple;

namespace GraphLayout
{
    internal class CrossingMinimizer
    {
        /// <summary>
        /// Orders the border layer of a child graph against its parent. Its three fields are set
        /// just before each border sort.
        /// </summary>
        internal sealed class PositionComparer : IComparer
        {
            internal IComparer baseComparer;

            /// <summary>
            /// Maps a child vertex to its connector edge in the parent graph; a vertex mapped to
            /// null counts as unconnected.
            /// </summary>
            internal ITypedAccessor connectorMap;

            /// <summary>
            /// Current position for each vertex Index, used only to keep unconnected vertices in
            /// their existing relative order.
            /// </summary>
            internal int[] indices;

            int IComparer.Compare(object x, object y)
            {
                Vertex first = (Vertex)x;
                Edge firstConnector = (Edge)this.connectorMap.GetValue(first);
                Vertex second = (Vertex)y;
                Edge secondConnector = (Edge)this.connectorMap.GetValue(second);
                // Unconnected vertices sort before connected ones and keep their current order
                // among themselves. Connected vertices follow, in the order baseComparer gives
                // their connector edges.
                if (firstConnector == null)
                {
                    if (secondConnector == null)
                    {
                        return this.indices[first.Index] - this.indices[second.Index];
                    }
                    return -1;
                }
                if (secondConnector == null)
                {
                    return 1;
                }
                return this.baseComparer.Compare(firstConnector, secondConnector);
            }
        }

        /// <summary>
        /// Working copy of one graph in the nesting tree, together with the sequencer that reorders
        /// its layers. As filled by BuildStates, parentMap maps node ids to copied vertices and
        /// childMap maps edge ids to copied edges. The layers field holds, for each layer index,
        /// the nested states whose group vertex lies in that layer.
        /// </summary>
        internal sealed class LayerState
        {
            /// <summary>
            /// Key under which the state is stored in CrossingMinimizer.states. AssignConnectors
            /// also looks this key up in the parent's id map to find the group vertex.
            /// </summary>
            internal object node;

            internal LayoutGraph graph;

            internal LayerSequencer sweepData;

            internal ITypedAccessor layerMap;

            /// <summary>
            /// For each border vertex, the parent edge chosen by AssignConnectors. The sweeps read
            /// it to sort borders and to number connector edges.
            /// </summary>
            internal IMutableStore connectorEdges;

            internal int layerCount;

            /// <summary>
            /// Border vertices of the copy on the upper side. The sweeps test only whether this
            /// array is non-empty; AssignConnectors walks its contents.
            /// </summary>
            internal Vertex[] upperNodes;

            internal Vertex[] lowerNodes;

            internal IMap parentMap;

            internal IMap childMap;

            internal ObjectLinkedList[] layers;

            /// <summary>
            /// Settings are copied from segmentProvider before Initialize, and the layers are
            /// rebuilt and group indices computed here. This leaves the sequencer ready for
            /// CollectChildStates and the sweeps. The connector map starts empty until
            /// AssignConnectors fills it.
            /// </summary>
            public LayerState(ISegmentProvider segmentProvider, object node, LayoutGraph graph, IMutableStore layerMap, int layerCount, Vertex[] upperNodes, Vertex[] lowerNodes, IMap parentMap, IMap childMap)
            {
                this.sweepData = new LayerSequencer();
                this.sweepData.CopyFrom(segmentProvider);
                this.graph = graph;
                this.layerMap = layerMap;
                this.layerCount = layerCount;
                this.node = node;
                this.childMap = childMap;
                this.parentMap = parentMap;
                this.upperNodes = upperNodes;
                this.lowerNodes = lowerNodes;
                this.connectorEdges = graph.CreateNodeMap();
                this.sweepData.Initialize(graph, layerMap, layerCount);
                this.sweepData.RebuildLayers(false);
                this.sweepData.ComputeGroupIndices();
            }
        }

        /// <summary>
        /// Every built LayerState, stored under the node passed to BuildStates. Nesting is found by
        /// looking up a graph's node ids here, so a child is linked only when its key equals a node
        /// id in its parent's copy.
        /// </summary>
        private IMap states;

        /// <summary>
        /// Set by the first UpdateNeighbors call; GetOrdering and the final CollectChildStates
        /// start from it.
        /// </summary>
        private CrossingMinimizer.LayerState rootState;

        private ISegmentProvider segmentProvider;

        /// <summary>
        /// One comparer shared by every sweep. Its fields are overwritten before each border sort,
        /// and the sort finishes before any recursion, so states never see each other's settings.
        /// </summary>
        private CrossingMinimizer.PositionComparer comparer;

        public CrossingMinimizer(ISegmentProvider segmentProvider)
        {
            this.states = new HashMap();
            this.comparer = new CrossingMinimizer.PositionComparer();
            this.segmentProvider = segmentProvider;
        }

        /// <summary>
        /// Builds the working copy for one graph and stores it under node. Originals and copies are
        /// matched only through their ids, so node ids should be unique. With two equal ids,
        /// nodeMap keeps only the later copy, and edges, border entries and layers for both end up
        /// on that copy. The copy carries the ids under NodeIdKey and EdgeIdKey for every later
        /// lookup.
        /// </summary>
        public virtual void BuildStates(object node, LayoutGraph graph, IMutableStore layerMap, int layerCount, NodeList upperNodes, NodeList lowerNodes, ITypedAccessor nodeIds, ITypedAccessor edgeIds, ITypedAccessor sourcePortConstraints, ITypedAccessor targetPortConstraints, ITypedAccessor sourceGroups, ITypedAccessor targetGroups)
        {
            GraphBuilder copy = new GraphBuilder();
            IMutableStore nodeKeys = copy.vmethod_38();
            IMutablePropertyStore edgeKeys = copy.vmethod_39();
            IMap nodeMap = new HashMap();
            IMap edgeMap = new HashMap();
            // Port constraint maps are created and registered on the copy only when the caller
            // passes them, so without them the copy has no such key.
            IMutableStore sourcePorts = null;
            if (sourcePortConstraints != null)
            {
                sourcePorts = copy.vmethod_38();
                copy.vmethod_42(PortConstraintKeys.SourcePortConstraintKey, sourcePorts);
            }
            IMutableStore targetPorts = null;
            if (targetPortConstraints != null)
            {
                targetPorts = copy.vmethod_38();
                copy.vmethod_42(PortConstraintKeys.TargetPortConstraintKey, targetPorts);
            }
            copy.vmethod_42(LayouterKeys.NodeIdKey, nodeKeys);
            copy.vmethod_42(LayouterKeys.EdgeIdKey, edgeKeys);
            INodeCursor nodeCursor = graph.GetNodeCursor();
            // Each copy gets the original's id and node layout. nodeMap lets the later loops find
            // a copy by id.
            while (nodeCursor.IsValid)
            {
                Vertex original = nodeCursor.Node;
                Vertex copyNode = copy.vmethod_2();
                object nodeId = nodeIds.GetValue(original);
                nodeKeys.SetObject(copyNode, nodeId);
                nodeMap.Put(nodeId, copyNode);
                copy.vmethod_89(copyNode, graph.GetNodeLayout(original));
                nodeCursor.Advance();
            }
            IEdgeCursor edgeCursor = graph.GetEdgeCursor();
            while (edgeCursor.IsValid)
            {
                Edge original = edgeCursor.Edge;
                // Edge ends are resolved through the ids of the original ends, which is why all
                // nodes are copied before any edge.
                Vertex source = (Vertex)nodeMap.Get(nodeIds.GetValue(original.Source));
                Vertex target = (Vertex)nodeMap.Get(nodeIds.GetValue(original.Target));
                Edge copyEdge = copy.vmethod_3(source, target);
                copy.vmethod_90(copyEdge, graph.GetEdgeLayout(original));
                object edgeId = edgeIds.GetValue(original);
                edgeKeys.SetObject(copyEdge, edgeId);
                edgeMap.Put(edgeId, copyEdge);
                if (sourcePortConstraints != null)
                {
                    // Only non-null constraints are stored, so edges without one stay unset in the
                    // copy's map.
                    object sourcePort = sourcePortConstraints.GetValue(original);
                    if (sourcePort != null)
                    {
                        sourcePorts.SetObject(copyEdge, sourcePort);
                    }
                }
                if (targetPortConstraints != null)
                {
                    object targetPort = targetPortConstraints.GetValue(original);
                    if (targetPort != null)
                    {
                        targetPorts.SetObject(copyEdge, targetPort);
                    }
                }
                edgeCursor.Advance();
            }
            Vertex[] upperCopies = new Vertex[upperNodes.Count];
            int index = 0;
            // Walks the list from FirstCell using GetPrevious and fills the array in the order of
            // that walk.
            for (ChainLink cell = upperNodes.FirstCell; cell != null; cell = cell.GetPrevious(), index++)
            {
                upperCopies[index] = (Vertex)nodeMap.Get(nodeIds.GetValue(cell.Info));
            }
            Vertex[] lowerCopies = new Vertex[lowerNodes.Count];
            index = 0;
            for (ChainLink cell = lowerNodes.FirstCell; cell != null; cell = cell.GetPrevious(), index++)
            {
                lowerCopies[index] = (Vertex)nodeMap.Get(nodeIds.GetValue(cell.Info));
            }
            // Layer numbers are carried over by id, so each copy ends up in the same layer as its
            // original.
            IMutableStore copyLayers = copy.vmethod_38();
            INodeCursor layerCursor = graph.GetNodeCursor();
            while (layerCursor.IsValid)
            {
                Vertex original = layerCursor.Node;
                object key = nodeIds.GetValue(original);
                copyLayers.SetObject(nodeMap.Get(key), layerMap.GetValue(original));
                layerCursor.Advance();
            }
            // nodeMap is passed as parentMap and edgeMap as childMap.
            CrossingMinimizer.LayerState state = new CrossingMinimizer.LayerState(this.segmentProvider, node, copy, copyLayers, layerCount, upperCopies, lowerCopies, nodeMap, edgeMap);
            this.states.Put(node, state);
        }

        /// <summary>
        /// Only the first call sets rootState, whatever node later calls pass. Every vertex of this
        /// state that has a built state gets its connectors assigned, and that assignment recurses
        /// through the child's whole subtree. Finally the root's per-layer child lists are rebuilt.
        /// States built after this call are linked only by a later call.
        /// </summary>
        public virtual void UpdateNeighbors(object node)
        {
            CrossingMinimizer.LayerState state = (CrossingMinimizer.LayerState)this.states.Get(node);
            if (this.rootState == null)
            {
                this.rootState = state;
            }
            ITypedAccessor nodeKeys = state.graph.GetDataProvider(LayouterKeys.NodeIdKey);
            INodeCursor cursor = state.graph.GetNodeCursor();
            while (cursor.IsValid)
            {
                Vertex vertex = cursor.Node;
                object key = nodeKeys.GetValue(vertex);
                CrossingMinimizer.LayerState child = (CrossingMinimizer.LayerState)this.states.Get(key);
                if (child != null)
                {
                    this.AssignConnectors(state, child);
                }
                cursor.Advance();
            }
            this.CollectChildStates(this.rootState);
        }

        /// <summary>
        /// For each border vertex of child, searches the group vertex's in-edges (upper border) or
        /// out-edges (lower border) in the parent copy. It looks for the edge whose id tuple names
        /// the same group id or dummy id and stores the first match. It then recurses into
        /// grandchildren and rebuilds child's layer lists, so one call covers the whole subtree
        /// under child.
        /// </summary>
        private void AssignConnectors(CrossingMinimizer.LayerState parent, CrossingMinimizer.LayerState child)
        {
            ITypedAccessor childNodeKeys = child.graph.GetDataProvider(LayouterKeys.NodeIdKey);
            // child.node must be a node id in the parent copy; parentMap resolves it to the group
            // vertex whose edges are searched.
            Vertex groupNode = (Vertex)parent.parentMap.Get(child.node);
            ITypedAccessor parentNodeKeys = parent.graph.GetDataProvider(LayouterKeys.NodeIdKey);
            ITypedAccessor parentEdgeKeys = parent.graph.GetDataProvider(LayouterKeys.EdgeIdKey);
            for (int i = 0; i < child.upperNodes.Length; i++)
            {
                Vertex upperNode = child.upperNodes[i];
                object nodeData = childNodeKeys.GetValue(upperNode);
                Edge connector = null;
                // Border ids must be Tuples: this cast sits outside the try blocks, so any other
                // id type throws out of the method. A vertex tagged neither as a group border node
                // nor as a dummy border node gets no connector.
                Tuple nodeTuple = (Tuple)nodeData;
                if (SequencedLayouter.UpperGroupNodeKey.Equals(nodeTuple.o1))
                {
                    // For an upper group border node, o2.o1 holds the group id that is compared
                    // with the connector's port tuple.
                    object groupId = ((Tuple)nodeTuple.o2).o1;
                    for (Edge edge = groupNode.FirstInEdge; edge != null; edge = edge.NextInEdge)
                    {
                        object edgeData = parentEdgeKeys.GetValue(edge);
                        if (edgeData is Tuple)
                        {
                            // The nested casts assume one tuple shape. An edge whose id has
                            // another shape throws one of the caught exceptions and is skipped,
                            // and the search goes on with the next in-edge.
                            try
                            {
                                Tuple edgeTuple = (Tuple)edgeData;
                                if (GroupNodeConnectorBuilder.TargetGroupNodeConnectorKey.Equals(edgeTuple.o1))
                                {
                                    // Upper group connectors keep their port data at o2.o1.o2; the
                                    // lower side reads o2.o2.o2 instead.
                                    object portData = ((Tuple)((Tuple)edgeTuple.o2).o1).o2;
                                    if (portData is Tuple && ((Tuple)portData).o1 is Tuple)
                                    {
                                        Tuple portTuple = (Tuple)((Tuple)portData).o1;
                                        // Matches when the inner tuple is tagged TargetInEdgeKey
                                        // and carries the same group id.
                                        if (portTuple.o1 is Tuple && SequencedLayouter.TargetInEdgeKey.Equals(((Tuple)portTuple.o1).o1) && groupId.Equals(portTuple.o2))
                                        {
                                            connector = edge;
                                            break;
                                        }
                                    }
                                }
                            }
                            catch (InvalidCastException)
                            {
                            }
                            catch (ArgumentNullException)
                            {
                            }
                            catch (NullReferenceException)
                            {
                            }
                        }
                    }
                }
                else if (SequencedLayouter.UpperDummyNodeKey.Equals(nodeTuple.o1))
                {
                    // For an upper dummy border node the id sits at o2.o1. Each in-edge is then
                    // tested against three id shapes.
                    object dummyId = ((Tuple)((Tuple)nodeData).o2).o1;
                    for (Edge edge = groupNode.FirstInEdge; edge != null; edge = edge.NextInEdge)
                    {
                        object edgeData = parentEdgeKeys.GetValue(edge);
                        if (edgeData is Tuple)
                        {
                            try
                            {
                                Tuple edgeTuple = (Tuple)edgeData;
                                // Edges tagged DummyNodeFactory.string_2 are matched through the
                                // id tuple of their source vertex in the parent, tagged either
                                // BendRouter.string_1 or DummyNodeFactory.string_1.
                                if (DummyNodeFactory.string_2.Equals(edgeTuple.o1))
                                {
                                    Tuple endTuple = (Tuple)parentNodeKeys.GetValue(edge.Source);
                                    if (BendRouter.string_1.Equals(endTuple.o1))
                                    {
                                        object bendId = ((Tuple)((Tuple)endTuple.o2).o2).o1;
                                        if (dummyId.Equals(bendId))
                                        {
                                            connector = edge;
                                            break;
                                        }
                                    }
                                    // Not an else: when the bend check does not match, the same
                                    // end tuple is still tested against the dummy tag.
                                    if (DummyNodeFactory.string_1.Equals(endTuple.o1))
                                    {
                                        // The dummy data is either a Tuple holding the id at o2.o1
                                        // or the id itself, and both forms are compared.
                                        object dummyData = ((Tuple)((Tuple)((Tuple)endTuple.o2).o1).o2).o1;
                                        if (dummyData is Tuple && ((Tuple)dummyData).o2 is Tuple)
                                        {
                                            object innerId = ((Tuple)((Tuple)dummyData).o2).o1;
                                            if (dummyId.Equals(innerId))
                                            {
                                                connector = edge;
                                                break;
                                            }
                                        }
                                        if (dummyId.Equals(dummyData))
                                        {
                                            connector = edge;
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    // Any other edge matches on the id at o2.o1 directly. If that
                                    // value is a Tuple tagged InEdgeKey or OutEdgeKey, the id one
                                    // level further in is compared as well.
                                    object edgeId = ((Tuple)edgeTuple.o2).o1;
                                    if (dummyId.Equals(edgeId))
                                    {
                                        connector = edge;
                                        break;
                                    }
                                    if (edgeId is Tuple)
                                    {
                                        object edgeKind = ((Tuple)edgeId).o1;
                                        if (SequencedLayouter.InEdgeKey.Equals(edgeKind) || SequencedLayouter.OutEdgeKey.Equals(edgeKind))
                                        {
                                            edgeId = ((Tuple)((Tuple)edgeId).o2).o1;
                                            if (dummyId.Equals(edgeId))
                                            {
                                                connector = edge;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            catch (InvalidCastException)
                            {
                            }
                            catch (ArgumentNullException)
                            {
                            }
                            catch (NullReferenceException)
                            {
                            }
                        }
                    }
                }
                // Border vertices without a match stay unset, and the sweeps treat them as
                // unconnected.
                if (connector != null)
                {
                    child.connectorEdges.SetObject(upperNode, connector);
                }
            }
            // Lower border: the same search over the group vertex's out-edges, using the
            // source-side keys, BendRouter.string_0 and each edge's target vertex in place of its
            // source.
            for (int i = 0; i < child.lowerNodes.Length; i++)
            {
                Vertex lowerNode = child.lowerNodes[i];
                object nodeData = childNodeKeys.GetValue(lowerNode);
                Edge connector = null;
                Tuple nodeTuple = (Tuple)nodeData;
                if (SequencedLayouter.LowerGroupNodeKey.Equals(nodeTuple.o1))
                {
                    object groupId = ((Tuple)nodeTuple.o2).o1;
                    for (Edge edge = groupNode.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
                    {
                        object edgeData = parentEdgeKeys.GetValue(edge);
                        if (edgeData is Tuple)
                        {
                            try
                            {
                                Tuple edgeTuple = (Tuple)edgeData;
                                if (GroupNodeConnectorBuilder.SourceGroupNodeConnectorKey.Equals(edgeTuple.o1))
                                {
                                    object portData = ((Tuple)((Tuple)edgeTuple.o2).o2).o2;
                                    if (portData is Tuple && ((Tuple)portData).o1 is Tuple)
                                    {
                                        Tuple portTuple = (Tuple)((Tuple)portData).o1;
                                        if (portTuple.o1 is Tuple && SequencedLayouter.SourceOutEdgeKey.Equals(((Tuple)portTuple.o1).o1) && groupId.Equals(portTuple.o2))
                                        {
                                            connector = edge;
                                            break;
                                        }
                                    }
                                }
                            }
                            catch (InvalidCastException)
                            {
                            }
                            catch (ArgumentNullException)
                            {
                            }
                            catch (NullReferenceException)
                            {
                            }
                        }
                    }
                }
                else if (SequencedLayouter.LowerDummyNodeKey.Equals(nodeTuple.o1))
                {
                    object dummyId = ((Tuple)((Tuple)nodeData).o2).o1;
                    for (Edge edge = groupNode.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
                    {
                        object edgeData = parentEdgeKeys.GetValue(edge);
                        if (edgeData is Tuple)
                        {
                            try
                            {
                                Tuple edgeTuple = (Tuple)edgeData;
                                if (DummyNodeFactory.string_2.Equals(edgeTuple.o1))
                                {
                                    Tuple endTuple = (Tuple)parentNodeKeys.GetValue(edge.Target);
                                    if (BendRouter.string_0.Equals(endTuple.o1))
                                    {
                                        object bendId = ((Tuple)((Tuple)endTuple.o2).o2).o1;
                                        if (dummyId.Equals(bendId))
                                        {
                                            connector = edge;
                                            break;
                                        }
                                    }
                                    if (DummyNodeFactory.string_1.Equals(endTuple.o1))
                                    {
                                        object dummyData = ((Tuple)((Tuple)((Tuple)endTuple.o2).o1).o2).o1;
                                        if (dummyData is Tuple && ((Tuple)dummyData).o2 is Tuple)
                                        {
                                            object innerId = ((Tuple)((Tuple)dummyData).o2).o1;
                                            if (dummyId.Equals(innerId))
                                            {
                                                connector = edge;
                                                break;
                                            }
                                        }
                                        if (dummyId.Equals(dummyData))
                                        {
                                            connector = edge;
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    object edgeId = ((Tuple)edgeTuple.o2).o1;
                                    if (dummyId.Equals(edgeId))
                                    {
                                        connector = edge;
                                        break;
                                    }
                                    if (edgeId is Tuple)
                                    {
                                        object edgeKind = ((Tuple)edgeId).o1;
                                        if (SequencedLayouter.InEdgeKey.Equals(edgeKind) || SequencedLayouter.OutEdgeKey.Equals(edgeKind))
                                        {
                                            edgeId = ((Tuple)((Tuple)edgeId).o2).o1;
                                            if (dummyId.Equals(edgeId))
                                            {
                                                connector = edge;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            catch (InvalidCastException)
                            {
                            }
                            catch (ArgumentNullException)
                            {
                            }
                            catch (NullReferenceException)
                            {
                            }
                        }
                    }
                }
                if (connector != null)
                {
                    child.connectorEdges.SetObject(lowerNode, connector);
                }
            }
            // Continues down the nesting: vertices of the child graph that have states of their
            // own get their connectors from the child copy.
            INodeCursor cursor = child.graph.GetNodeCursor();
            while (cursor.IsValid)
            {
                Vertex vertex = cursor.Node;
                object key = childNodeKeys.GetValue(vertex);
                CrossingMinimizer.LayerState grandchild = (CrossingMinimizer.LayerState)this.states.Get(key);
                if (grandchild != null)
                {
                    this.AssignConnectors(child, grandchild);
                }
                cursor.Advance();
            }
            // Rebuilt on every call, so the lists show the states that exist at this point.
            this.CollectChildStates(child);
        }

        /// <summary>
        /// Rebuilds state.layers from the sequencer's current layers. Entry i lists, in the order
        /// the layer is walked, the child states whose vertex lies in layer i, and stays null when
        /// there are none. The array is sized from sweepData.layers, which the LayerState
        /// constructor has already built.
        /// </summary>
        private void CollectChildStates(CrossingMinimizer.LayerState state)
        {
            ITypedAccessor nodeKeys = state.graph.GetDataProvider(LayouterKeys.NodeIdKey);
            state.layers = new ObjectLinkedList[state.sweepData.layers.Length];
            for (int i = 0; i < state.sweepData.layers.Length; i++)
            {
                NodeList layer = state.sweepData.layers[i];
                for (ChainLink cell = layer.FirstCell; cell != null; cell = cell.GetPrevious())
                {
                    Vertex vertex = (Vertex)cell.Info;
                    object key = nodeKeys.GetValue(vertex);
                    CrossingMinimizer.LayerState child = (CrossingMinimizer.LayerState)this.states.Get(key);
                    if (child != null)
                    {
                        if (state.layers[i] == null)
                        {
                            state.layers[i] = new ObjectLinkedList();
                        }
                        state.layers[i].Add(child);
                    }
                }
            }
        }

        /// <summary>
        /// Requires UpdateNeighbors to have run so rootState is set. Runs at most 20 rounds, each a
        /// forward then a backward sweep over the whole tree. It stops when a forward sweep counts
        /// 0 or when the next round sees a backward count of 0 or less. Example: counts 5 and 3 in
        /// round one, then 0 from the forward sweep in round two, end after two rounds.
        /// </summary>
        public virtual IMap GetOrdering()
        {
            CrossingMinimizer.LayerState root = this.rootState;
            // Starts at int.MaxValue so the first round always runs.
            int crossings = int.MaxValue;
            int rounds = 20;
            while (rounds-- > 0)
            {
                if (crossings <= 0)
                {
                    break;
                }
                crossings = this.SweepForward(null, root);
                if (crossings == 0)
                {
                    break;
                }
                crossings = this.SweepBackward(null, root);
            }
            // The result maps every node id in every nested copy to its current position.
            IMap ordering = new HashMap();
            this.CollectOrdering(root, ordering);
            return ordering;
        }

        /// <summary>
        /// Depth-first: a vertex's nested state is collected right after the vertex itself. When
        /// ids repeat across copies, the last write wins.
        /// </summary>
        private void CollectOrdering(CrossingMinimizer.LayerState state, IMap ordering)
        {
            ITypedAccessor nodeKeys = state.graph.GetDataProvider(LayouterKeys.NodeIdKey);
            INodeCursor cursor = state.graph.GetNodeCursor();
            while (cursor.IsValid)
            {
                object key = nodeKeys.GetValue(cursor.Node);
                // nodeOrder is indexed by the copy's vertex Index; the border renumbering in the
                // sweeps writes positions into it.
                ordering.Put(key, state.sweepData.nodeOrder[cursor.Node.Index]);
                CrossingMinimizer.LayerState child = (CrossingMinimizer.LayerState)this.states.Get(key);
                if (child != null)
                {
                    this.CollectOrdering(child, ordering);
                }
                cursor.Advance();
            }
        }

        /// <summary>
        /// Top-down sweep of one state and, through recursion, the states nested in it. Returns the
        /// crossings counted in this state plus all states below it. Each nested state is swept
        /// right after its own layer here is sorted, before the next layer.
        /// </summary>
        private int SweepForward(CrossingMinimizer.LayerState parent, CrossingMinimizer.LayerState state)
        {
            LayerSequencer parentData = (parent != null) ? parent.sweepData : null;
            LayerSequencer data = state.sweepData;
            state.graph.GetDataProvider(LayouterKeys.NodeIdKey);
            int crossings = 0;
            if (parent != null)
            {
                // A child with upper border vertices takes the order of its first layer from the
                // parent. Unconnected border vertices stay in front in their existing order, and
                // connected ones follow in the order the parent's backwardOrderComparer gives
                // their connector edges.
                bool hasUpper = state.upperNodes != null && state.upperNodes.Length > 0;
                if (hasUpper)
                {
                    this.comparer.baseComparer = parent.sweepData.backwardOrderComparer;
                    this.comparer.indices = data.nodeOrder;
                    this.comparer.connectorMap = state.connectorEdges;
                    data.layers[0].SortWith(this.comparer);
                    int position = 0;
                    // Renumbers layer 0 as 0, 1, 2 and so on, so later sorts and the crossing
                    // count see the new order.
                    for (ChainLink cell = data.layers[0].FirstCell; cell != null; cell = cell.GetPrevious(), position++)
                    {
                        data.nodeOrder[((Vertex)cell.Info).Index] = position;
                    }
                }
                for (int i = 0; i < data.layers.Length; i++)
                {
                    // Layer 0 is never resorted here: it has either just been set from the parent
                    // or is left as it is.
                    if (i > 0)
                    {
                        data.SortLayerFromAbove(i);
                    }
                    if (state.layers[i] != null)
                    {
                        for (ChainLink cell = state.layers[i].FirstCell; cell != null; cell = cell.GetPrevious())
                        {
                            crossings += this.SweepForward(state, (CrossingMinimizer.LayerState)cell.Info);
                        }
                    }
                }
                // Transposition skips layer 0 when the parent fixed it. With a single layer and
                // upper border vertices the range is empty and the call is skipped.
                if (data.UseTransposition && data.layers.Length - (hasUpper ? 1 : 0) > 0)
                {
                    data.SweepLayerRange(hasUpper ? 1 : 0, data.layers.Length - 1);
                }
                if (state.lowerNodes != null && state.lowerNodes.Length > 0)
                {
                    // Numbers the parent's connector edges 1, 2, and so on in the order of this
                    // state's last layer, writing them into the parent's outEdgeGroup. Example:
                    // last layer a(e5), b(no connector), c(e2) gives outEdgeGroup[5] = 1 and
                    // outEdgeGroup[2] = 2.
                    int group = 1;
                    for (ChainLink cell = data.layers[data.layers.Length - 1].FirstCell; cell != null; cell = cell.GetPrevious())
                    {
                        Vertex vertex = (Vertex)cell.Info;
                        Edge connector = (Edge)state.connectorEdges.GetValue(vertex);
                        if (connector != null)
                        {
                            parentData.outEdgeGroup[connector.Index] = group++;
                        }
                    }
                }
                crossings += data.CountCrossings();
            }
            else
            {
                // Root case: loops up to layerCount rather than sweepData.layers.Length, fixes no
                // border and runs no transposition.
                for (int i = 0; i < state.layerCount; i++)
                {
                    if (i > 0)
                    {
                        data.SortLayerFromAbove(i);
                    }
                    if (state.layers[i] != null)
                    {
                        for (ChainLink cell = state.layers[i].FirstCell; cell != null; cell = cell.GetPrevious())
                        {
                            crossings += this.SweepForward(state, (CrossingMinimizer.LayerState)cell.Info);
                        }
                    }
                }
                crossings += data.CountCrossings();
            }
            return crossings;
        }

        /// <summary>
        /// Mirror of SweepForward, working up from the last layer. A child's last layer takes its
        /// order from the parent's forwardOrderComparer, and the layers above are sorted from
        /// below. Nested states are swept after their layer. Connector order from the first layer
        /// is written into the parent's inEdgeGroup.
        /// </summary>
        public virtual int SweepBackward(CrossingMinimizer.LayerState parent, CrossingMinimizer.LayerState state)
        {
            LayerSequencer parentData = (parent != null) ? parent.sweepData : null;
            LayerSequencer data = state.sweepData;
            state.graph.GetDataProvider(LayouterKeys.NodeIdKey);
            int crossings = 0;
            if (parent != null)
            {
                bool hasLower = state.lowerNodes != null && state.lowerNodes.Length > 0;
                if (hasLower)
                {
                    this.comparer.baseComparer = parent.sweepData.forwardOrderComparer;
                    this.comparer.indices = data.nodeOrder;
                    this.comparer.connectorMap = state.connectorEdges;
                    // Same border sort as the forward sweep but on the last layer, followed by
                    // renumbering it as 0, 1, 2 and so on.
                    data.layers[data.layers.Length - 1].SortWith(this.comparer);
                    int position = 0;
                    for (ChainLink cell = data.layers[data.layers.Length - 1].FirstCell; cell != null; cell = cell.GetPrevious(), position++)
                    {
                        data.nodeOrder[((Vertex)cell.Info).Index] = position;
                    }
                }
                for (int i = data.layers.Length - 1; i >= 0; i--)
                {
                    if (i < data.layers.Length - 1)
                    {
                        data.SortLayerFromBelow(i);
                    }
                    if (state.layers[i] != null)
                    {
                        for (ChainLink cell = state.layers[i].FirstCell; cell != null; cell = cell.GetPrevious())
                        {
                            crossings += this.SweepBackward(state, (CrossingMinimizer.LayerState)cell.Info);
                        }
                    }
                }
                // Transposition starts from the second-to-last layer when the last one was fixed,
                // otherwise from the last, and runs down to 0. Example: 4 layers with lower border
                // vertices give the range 2 to 0.
                if (data.UseTransposition && data.layers.Length - (hasLower ? 1 : 0) > 0)
                {
                    data.SweepLayerRange(data.layers.Length - (hasLower ? 2 : 1), 0);
                }
                // Same numbering as the forward sweep, read from the first layer and written into
                // the parent's inEdgeGroup.
                if (state.upperNodes != null && state.upperNodes.Length > 0)
                {
                    int group = 1;
                    for (ChainLink cell = data.layers[0].FirstCell; cell != null; cell = cell.GetPrevious())
                    {
                        Vertex vertex = (Vertex)cell.Info;
                        Edge connector = (Edge)state.connectorEdges.GetValue(vertex);
                        if (connector != null)
                        {
                            parentData.inEdgeGroup[connector.Index] = group++;
                        }
                    }
                }
                crossings += data.CountCrossings();
            }
            else
            {
                // Root case: loops from layerCount - 1 down, with no border sort and no
                // transposition.
                for (int i = state.layerCount - 1; i >= 0; i--)
                {
                    if (i < state.layerCount - 1)
                    {
                        data.SortLayerFromBelow(i);
                    }
                    if (state.layers[i] != null)
                    {
                        for (ChainLink cell = state.layers[i].FirstCell; cell != null; cell = cell.GetPrevious())
                        {
                            crossings += this.SweepBackward(state, (CrossingMinimizer.LayerState)cell.Info);
                        }
                    }
                }
                crossings += data.CountCrossings();
            }
            return crossings;
        }
    }
}
