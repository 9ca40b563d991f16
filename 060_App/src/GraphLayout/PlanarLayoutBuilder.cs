/*
 * Builds a dual graph for a planar embedding and uses its layout to size, place and route the
 * primal graph. Select stores the primal graph and embedding, LayoutMode and SetSelectedIndex set
 * mode and node size, ClearSelection builds dualGraph and its EdgeRecoverer (returned by
 * GetSelected), and SelectAll reads dual node centers and dual edge paths back onto the primal
 * nodes and edges. Primal nodes with out-degree below 5 share one dual node. Larger nodes get a
 * fresh dual node for each edge leaving them and are represented by a dual face. The calls must
 * come in the order Select, ClearSelection, SelectAll, because each reads maps the previous one
 * filled.
 */
using System;
using System.Collections;
using App.Geometry;
using App.Maps;
using Collections;
using GraphAlgorithms;
using Algorithms;

namespace GraphLayout
{
    /// <summary>
    /// Planar Embedding Algorithm
    /// </summary>
    internal class PlanarLayoutBuilder : ISelectionModel
    {
        /// <summary>
        /// layoutMode value for which SelectAll gives each node a box around its dual centers plus
        /// a margin and routes edges along the dual paths.
        /// </summary>
        public const short ModeCompact = 0;

        /// <summary>
        /// layoutMode value for which SelectAll gives nodes half the node size, centers large nodes
        /// by border medians and routes edges into node centers.
        /// </summary>
        public const short ModeExpanded = 1;

        private LayoutGraph graph;

        /// <summary>
        /// The primal embedding; its marks, twins and outer face are carried over to dualEmbedding.
        /// </summary>
        private PlanarEmbedding embedding;

        private LayoutGraph dualGraph;

        /// <summary>
        /// Built anew in each ClearSelection call with marks and twin links copied from the primal
        /// edges; returned by GetSelected.
        /// </summary>
        private EdgeRecoverer dualEmbedding;

        /// <summary>
        /// Only 0 and 1 have effect in SelectAll; any other value still finishes recovery and
        /// registers the centers but sets no sizes, locations or paths.
        /// </summary>
        private short layoutMode;

        /// <summary>
        /// Set through SetSelectedIndex: mode 1 gives nodes half of it, mode 0 adds half of it to
        /// each box extent.
        /// </summary>
        private int nodeSize;

        /// <summary>
        /// Per primal node: a dual Vertex for out-degree below 5; for larger nodes, first the last
        /// connector Edge from ClearSelection, then the dual Face containing that edge, which
        /// SelectAll reads.
        /// </summary>
        private IMutableStore nodeDualMap;

        /// <summary>
        /// Primal edge to the dual edge running from its left to its right dual node; supplies each
        /// primal edge's path.
        /// </summary>
        private IMutablePropertyStore dualEdgeMap;

        /// <summary>
        /// Left dual node of each primal edge, chosen by its source in GetDualNode.
        /// </summary>
        private IMutablePropertyStore leftDualNodes;

        /// <summary>
        /// Right dual node of each primal edge, taken from the left dual node of its twin.
        /// </summary>
        private IMutablePropertyStore rightDualNodes;

        public PlanarLayoutBuilder()
        {
        }

        /// <summary>
        /// The recoverer's graph is cast to LayoutGraph, so it must be one; the recoverer itself is
        /// kept as the primal embedding.
        /// </summary>
        public virtual void Select(EdgeRecoverer recoverer)
        {
            graph = (LayoutGraph)recoverer.Graph();
            embedding = recoverer;
        }

        public virtual void LayoutMode(short mode)
        {
            layoutMode = mode;
        }

        public virtual void SetSelectedIndex(int size)
        {
            nodeSize = size;
        }

        public virtual EdgeRecoverer GetSelected()
        {
            return dualEmbedding;
        }

        /// <summary>
        /// outerEdge is the first edge of the primal outer face; later its dual edge selects the
        /// outer face of the dual embedding.
        /// </summary>
        public virtual void ClearSelection()
        {
            IEdgeCursor edgeCursor;
            INodeCursor nodeCursor;
            Face outerFace = embedding.OuterFace(); // external face term edge
            Edge outerEdge = outerFace.GetCursor().Edge; // use the node of the external term edge

            // generate nodes in middle of faces and build up dual graph in initial network
            dualGraph = new GraphBuilder();
            dualEmbedding = new EdgeRecoverer(dualGraph);

            // These stores are sized from the primal graph's node and edge tallies.
            nodeDualMap = MapFactory.NodeMapFromObjects(new object[this.graph.NodeTally]);

            dualEdgeMap = MapFactory.EdgeMapFromObjects(new object[this.graph.EdgeTally]);

            INodeCursor nodes = this.graph.GetNodeCursor();

            while (nodes.IsValid)
            {
                Vertex node = nodes.Node;
                // The bound < 5 here matches the > 4 checks elsewhere; only nodes below it get a
                // shared dual node, and GetDualNode later reads it from nodeDualMap.
                if (node.OutDegree < 5)
                {
                    Vertex dualNode = dualGraph.CreateNode();
                    nodeDualMap.SetObject(node, dualNode);
                }

                nodes.Advance();
            }

            // Hashtables for dual graph construction
            leftDualNodes = MapFactory.EdgeMapFromObjects(new object[this.graph.EdgeTally]);
            rightDualNodes = MapFactory.EdgeMapFromObjects(new object[this.graph.EdgeTally]);

            // generate edges of dual graph. for every original vertex v in a face gets an edge in the dual graph, connecting the faces to the left and the right of v in this face
            AssignDualNodes(leftDualNodes, rightDualNodes);

            // Walks each node's in-edge list cyclically from its first edge back to it. With
            // in-edges a, b, c it joins left(a)-left(b), left(b)-left(c), left(c)-left(a) and
            // makes dual edges for b, c, then a before stopping. This relies on MoveForwardWrap
            // wrapping past the end, and nodes with out-degree 0 are skipped.
            nodeCursor = graph.GetNodeCursor();
            while (nodeCursor.IsValid)
            {
                Vertex node = nodeCursor.Node;

                if (node.OutDegree != 0)
                {
                    edgeCursor = node.EnumerateInEdgeList();

                    Edge firstEdge = edgeCursor.Edge;

                    Vertex previousDual = (Vertex)leftDualNodes.GetValue(firstEdge);
                    edgeCursor.MoveForwardWrap();

                    while (edgeCursor.IsValid)
                    {
                        Edge edge = edgeCursor.Edge;

                        // dual nodes
                        Vertex leftDual = (Vertex)leftDualNodes.GetValue(edge);
                        Vertex rightDual = (Vertex)rightDualNodes.GetValue(edge);

                        // Equal dual nodes give a null connector; for nodes above out-degree 4 the
                        // map entry is overwritten each step, so the connector made last, back to
                        // the first edge's dual node, remains.
                        Edge connector = ConnectDualNodes(previousDual, leftDual);
                        if (node.OutDegree > 4)
                        {
                            nodeDualMap.SetObject(node, connector);
                        }

                        previousDual = (Vertex)leftDualNodes.GetValue(edge);

                        // Each primal edge gets one dual edge from its left to its right dual
                        // node, which is used for marking, twin linking and paths.
                        Edge dualEdge = dualGraph.CreateEdge(leftDual, rightDual);
                        dualEdgeMap.SetObject(edge, dualEdge);

                        if (edge == firstEdge)
                        {
                            break;
                        }

                        // fetch next adjacent dual node to build dual edge from
                        edgeCursor.MoveForwardWrap();
                    }
                }

                // next dual node
                nodeCursor.Advance();
            }

            // generate dual graph edges and orientation
            edgeCursor = graph.GetEdgeCursor();

            while (edgeCursor.IsValid)
            {
                Edge edge = edgeCursor.Edge;

                // A marked primal edge marks its dual edge, and any other edge's dual edge is
                // marked original. The dual edges of an edge and of its twin are then linked as
                // twins.
                if (embedding.IsEdgeMarked(edge))
                {
                    dualEmbedding.MarkEdge((Edge)dualEdgeMap.GetValue(edge));
                }
                else
                {
                    dualEmbedding.MarkOriginalEdge((Edge)dualEdgeMap.GetValue(edge));
                }

                Edge twin = embedding.GetTwin(edge);
                dualEmbedding.LinkTwins((Edge)dualEdgeMap.GetValue(edge), (Edge)dualEdgeMap.GetValue(twin));

                edgeCursor.Advance();
            }

            // Registered on the dual graph under NodeFacesKey, so the face flags set below can be
            // read through that key.
            IPropertyWriter faceFlags = dualEmbedding.CreateFaceBuilder();
            dualGraph.SetDataProvider(NodeSplitterKeys.NodeFacesKey, faceFlags);

            try
            {
                // Faces are computed only after all twin links exist, and the outer face is the
                // face of outerEdge's dual edge.
                dualEmbedding.FindFaces();

                Edge outerDualEdge = (Edge)dualEdgeMap.GetValue(outerEdge);
                dualEmbedding.SetOuterFace(dualEmbedding.GetFace(outerDualEdge));

                IDescriptor faces = dualEmbedding.EnumerateFaces();

                // Every face is cleared first, so afterwards only faces that stand for a node
                // above out-degree 4 are flagged. Each such face also replaces the connector
                // stored in nodeDualMap.
                while (faces.IsValid)
                {
                    faceFlags.SetBool(faces.GetEntry(), false);
                    faces.Advance();
                }

                INodeCursor bigNodes = graph.GetNodeCursor();

                while (bigNodes.IsValid)
                {
                    Vertex bigNode = bigNodes.Node;

                    if (bigNode.OutDegree > 4)
                    {
                        Edge representative = (Edge)nodeDualMap.GetValue(bigNode);
                        Face face = dualEmbedding.GetFace(representative);
                        nodeDualMap.SetObject(bigNode, face);
                        faceFlags.SetBool(face, true);
                    }

                    bigNodes.Advance();
                }
            }
            catch (Exception ex)
            {
                // Face calculation errors are written to standard error with a stack trace and
                // rethrown unchanged.
                Console.Error.WriteLine("Internal Error in Face calculation !");
                UtilityHelpers.WriteStackTrace(ex, Console.Error);
                throw;
            }

            // On each flagged face, the marking is set per face edge: the edge itself is marked
            // original and its twin is marked.
            GraphAlgorithms.ICursor faceCursor = dualEmbedding.EnumerateFaces();
            while (faceCursor.IsValid)
            {
                Face dualFace = (Face)faceCursor.Current;
                if (faceFlags.GetBoolValue(dualFace))
                {
                    IEdgeCursor faceEdges = dualFace.GetCursor();
                    while (faceEdges.IsValid)
                    {
                        Edge faceEdge = faceEdges.Edge;
                        dualEmbedding.MarkEdge(dualEmbedding.GetTwin(faceEdge));
                        dualEmbedding.MarkOriginalEdge(faceEdge);
                        faceEdges.Advance();
                    }
                }
                faceCursor.Advance();
            }

            return;
        }

        /// <summary>
        /// Connects two dual nodes by a pair of twin edges and returns the reverse one.
        /// </summary>
        private Edge ConnectDualNodes(Vertex first, Vertex second)
        {
            // Equal nodes create nothing and return null, so callers must accept a null connector.
            // If second has in-edges, the reverse edge is placed next to the one after the first,
            // using Toggle.Before and Toggle.After; otherwise it is created plainly. Both edges
            // are linked as twins in dualEmbedding.
            if (first.Equals(second))
            {
                return null;
            }

            Edge edge = dualGraph.CreateEdge(first, second); // dummy edge between the two dual nodes

            IEdgeCursor inEdges = second.EnumerateInEdgeList();

            Edge reverse;
            if (!inEdges.IsValid)
            {
                reverse = dualGraph.CreateEdge(second, first);
            }
            else
            {
                inEdges.Advance();
                Edge neighbourEdge = inEdges.Edge;
                reverse = dualGraph.CreateEdge(second, neighbourEdge, first,
                        null, Toggle.Before, Toggle.After);
            }

            dualEmbedding.LinkTwins(edge, reverse);
            return reverse;
        }

        /// <summary>
        /// The left dual node of every edge comes from GetDualNode while walking each node's
        /// in-edge list. Each edge's right node is its twin's left node, set from both sides:
        /// left(e)=p and left(twin)=q give right(e)=q and right(twin)=p.
        /// </summary>
        private void AssignDualNodes(IMutablePropertyStore leftNodes, IMutablePropertyStore rightNodes)
        {
            INodeCursor nodes = graph.GetNodeCursor();
            IEdgeCursor edges;
            while (nodes.IsValid)
            {
                Vertex node = nodes.Node;
                edges = node.EnumerateInEdgeList();
                Edge edge;
                while (edges.IsValid)
                {
                    edge = edges.Edge;
                    Vertex dualNode = GetDualNode(edge);
                    leftNodes.SetObject(edge, dualNode);
                    edges.Advance();
                }
                nodes.Advance();
            }

            edges = graph.GetEdgeCursor();
            while (edges.IsValid)
            {
                Edge edge = edges.Edge;
                Edge twin = embedding.GetTwin(edge);
                rightNodes.SetObject(edge, leftNodes.GetValue(twin));
                rightNodes.SetObject(twin, leftNodes.GetValue(edge));
                edges.Advance();
            }
            return;
        }

        /// <summary>
        /// Sources below out-degree 5 share the dual node stored in nodeDualMap, while a larger
        /// source gets a new dual node on every call, so two calls for one edge give two different
        /// nodes.
        /// </summary>
        private Vertex GetDualNode(Edge edge)
        {
            if (edge.Source.OutDegree < 5)
            {
                return (Vertex)nodeDualMap.GetValue(edge.Source);
            }

            return dualGraph.CreateNode();
        }

        /// <summary>
        /// Uses whatever centers the dual graph nodes hold at this point. For nodes above
        /// out-degree 4 it reads a Face from nodeDualMap, which only ClearSelection stores. At the
        /// end the per-node center lists are registered on the primal graph.
        /// </summary>
        public virtual void SelectAll()
        {
            // construct new hash table
            IMutableStore dualCenters = graph.CreateNodeMap();

            // centers of the dual nodes for all primal graph nodes
            INodeCursor nodes = graph.GetNodeCursor();
            while (nodes.IsValid)
            {
                Vertex node = nodes.Node;
                ObjectLinkedList centers = new ObjectLinkedList();
                // A large node collects the center of the source of each edge on its face, and a
                // small node the single center of its dual node.
                if (node.OutDegree > 4)
                {
                    Face face = (Face)nodeDualMap.GetValue(node);
                    IEdgeCursor faceEdges = face.GetCursor();

                    while (faceEdges.IsValid)
                    {
                        Edge edge = faceEdges.Edge;
                        Point2 center = dualGraph.GetCenter(edge.Source);

                        centers.Add(center);
                        faceEdges.Advance();
                    }
                }
                else
                {
                    Vertex dualNode = (Vertex)nodeDualMap.GetValue(node);
                    Point2 center = dualGraph.GetCenter(dualNode);
                    centers.Add(center);
                }

                dualCenters.SetObject(node, centers);
                nodes.Advance();
            }

            // for all primal nodes calculate the bounds of all their adj dual nodes and place the primal nodes there
            INodeCursor primalNodes = graph.GetNodeCursor();
            while (primalNodes.IsValid)
            {
                Vertex node = primalNodes.Node;

                // Bounding box of the node's centers, each bound truncated to int; centers (3.7,
                // 2) and (10.2, 8) give minX 3, maxX 10, minY 2, maxY 8.
                int minX = int.MaxValue;
                int maxX = int.MinValue;
                int minY = int.MaxValue;
                int maxY = int.MinValue;

                ObjectLinkedList centers = (ObjectLinkedList)dualCenters.GetValue(node);
                GraphAlgorithms.ICursor centerCursor = centers.GetCursor();
                while (centerCursor.IsValid)
                {
                    Point2 center = (Point2)centerCursor.Current;
                    if (center.X < minX)
                    {
                        minX = (int)center.X;
                    }
                    if (center.Y < minY)
                    {
                        minY = (int)center.Y;
                    }
                    if (center.X > maxX)
                    {
                        maxX = (int)center.X;
                    }
                    if (center.Y > maxY)
                    {
                        maxY = (int)center.Y;
                    }
                    centerCursor.Advance();
                }
                if (layoutMode == 1)
                {
                    graph.SetSize(node, ((double)nodeSize * 0.5), ((double)nodeSize * 0.5));
                    NodeList topBorder = new NodeList();
                    NodeList bottomBorder = new NodeList();
                    NodeList leftBorder = new NodeList();
                    NodeList rightBorder = new NodeList();

                    if (node.OutDegree > 4)
                    {
                        Face face = (Face)nodeDualMap.GetValue(node);
                        IEdgeCursor faceEdges = face.GetCursor();
                        while (faceEdges.IsValid)
                        {
                            Edge edge = faceEdges.Edge;
                            Point2 dualCenter = dualGraph.GetCenter(edge.Source);

                            // A center strictly between minX and maxX that lies on minY or maxY
                            // adds its X to the top or bottom list; one strictly between minY and
                            // maxY on minX or maxX adds its Y to the left or right list. The
                            // equality tests compare a double with a truncated bound, so only
                            // whole-number coordinates match.
                            if (dualCenter.X > minX && dualCenter.X < maxX)
                            {
                                if (dualCenter.Y == minY)
                                {
                                    topBorder.Add((int)dualCenter.X);
                                }

                                if (dualCenter.Y == maxY)
                                {
                                    bottomBorder.Add((int)dualCenter.X);
                                }
                            }

                            if (dualCenter.Y > minY && dualCenter.Y < maxY)
                            {
                                if (dualCenter.X == minX)
                                {
                                    leftBorder.Add((int)dualCenter.Y);
                                }

                                if (dualCenter.X == maxX)
                                {
                                    rightBorder.Add((int)dualCenter.Y);
                                }
                            }

                            faceEdges.Advance();
                        }

                        // Each axis takes the median of its sampled border positions, or the box
                        // midpoint when none were sampled.
                        int centerX = ComputeBorderMedian(topBorder, bottomBorder, minX, maxX);
                        int centerY = ComputeBorderMedian(leftBorder, rightBorder, minY, maxY);

                        graph.SetCenter(node, centerX, centerY);
                    }
                    else
                    {
                        // A small node has a single center, so (minX, minY) is that center
                        // truncated.
                        graph.SetCenter(node, minX, minY);
                    }
                }
                if (layoutMode == 0)
                {
                    // The box spans all centers plus nodeSize/4 on each side; minX 10, maxX 30 and
                    // nodeSize 8 give width 24 at x 8, covering 8 to 32.
                    graph.SetSize(node, ((double)(maxX - minX) + ((double)this.nodeSize) / 2.0), ((double)(maxY - minY) + ((double)this.nodeSize) / 2.0));
                    graph.SetLocation(node, ((double)minX - ((double)this.nodeSize) / 4.0), ((double)minY - ((double)this.nodeSize) / 4.0));

                }

                primalNodes.Advance();
            }

            // Recovery of the dual embedding is finished before any dual edge paths are read.
            dualEmbedding.FinishRecovery();

            if (layoutMode == 1)
            {
                IEdgeCursor edges = graph.GetEdgeCursor();
                while (edges.IsValid)
                {
                    // get the edge to which the dual node belongs to
                    Edge edge = edges.Edge;
                    // The edge follows its dual edge's path. An end at a node above out-degree 4
                    // is extended to that end's dual node center, and both end points sit at the
                    // node centers.
                    IObjectList points = dualGraph.GetPath((Edge)dualEdgeMap.GetValue(edge)).ToList();
                    // drawing edge from dual to primal

                    if (edge.Source.OutDegree > 4)
                    {
                        points.Add(0, dualGraph.GetCenter((Vertex)leftDualNodes.GetValue(edge)));
                    }
                    if (edge.Target.OutDegree > 4)
                    {
                        points.Add(dualGraph.GetCenter((Vertex)rightDualNodes.GetValue(edge)));
                    }

                    graph.SetPath(edge, new PointPath(points));
                    graph.SetSourcePointRel(edge, new Point2(0.0, 0.0));
                    graph.SetTargetPointRel(edge, new Point2(0.0, 0.0));
                    edges.Advance();
                }
            }

            // set bends: drawing edge from primal to dual
            if (layoutMode == 0)
            {
                // End points are placed absolutely at the left and right dual node centers, and
                // the bends come from the dual edge's path.
                IEdgeCursor layoutEdges = graph.GetEdgeCursor();
                while (layoutEdges.IsValid)
                {
                    Edge layoutEdge = layoutEdges.Edge;
                    graph.SetSourcePointAbs(layoutEdge, dualGraph.GetCenter((Vertex)leftDualNodes.GetValue(layoutEdge)));
                    graph.SetTargetPointAbs(layoutEdge, dualGraph.GetCenter((Vertex)rightDualNodes.GetValue(layoutEdge)));
                    graph.SetPath(layoutEdge, dualGraph.GetPath((Edge)dualEdgeMap.GetValue(layoutEdge)));
                    layoutEdges.Advance();
                }
            }

            graph.RegisterNodeMap(dualCenters);
        }

        /// <summary>
        /// Two empty lists give the integer midpoint, e.g. min 10 and max 15 give 12. One non-empty
        /// list gives its own median, and two give the median of their union, so GetMedian is never
        /// handed an empty list from here.
        /// </summary>
        private int ComputeBorderMedian(ObjectLinkedList first, ObjectLinkedList second, int min, int max)
        {
            ObjectLinkedList merged = new ObjectLinkedList();
            if (first.Count == 0 && second.Count == 0)
            {
                return (max + min) / 2;
            }
            if (first.Count > 0 && second.Count == 0)
            {
                return GetMedian(first);
            }
            if (first.Count == 0 && second.Count > 0)
            {
                return GetMedian(second);
            }

            GraphAlgorithms.ICursor firstCursor = first.GetCursor();
            while (firstCursor.IsValid)
            {
                int? entry = (int?)firstCursor.Current;
                merged.Add(entry);
                firstCursor.Advance();
            }

            GraphAlgorithms.ICursor secondCursor = second.GetCursor();
            while (secondCursor.IsValid)
            {
                int? entry = (int?)secondCursor.Current;
                merged.Add(entry);
                secondCursor.Advance();
            }
            return GetMedian(merged);
        }

        // get the median element of a list
        private int GetMedian(ObjectLinkedList values)
        {
            // Sorts the passed list in place, then steps Count/2 times, which gives the upper
            // median for even counts: [1,3,5,7] gives 5, [2,4,9] gives 4.
            values.SortWith(new NullableIntComparer());

            GraphAlgorithms.ICursor cursor = values.GetCursor();
            for (int i = 0; i < values.Count / 2; i++)
            {
                cursor.Advance();
            }
            return UtilityHelpers.ConvertToInt32((IConvertible)(int?)cursor.Current);
        }

        private sealed class NullableIntComparer : IComparer
        {
            public NullableIntComparer()
            {
            }

            /// <summary>
            /// Returns the difference of the two values as ints, which yields ascending order.
            /// </summary>
            int IComparer.Compare(object x, object y)
            {
                int? first = (int?)x;
                int? second = (int?)y;
                return UtilityHelpers.ConvertToInt32((IConvertible)first) - UtilityHelpers.ConvertToInt32((IConvertible)second);
            }
        }
    }
}
