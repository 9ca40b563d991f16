/*
 * Splits the layout graph into node blocks and matching edge groups. Initialize lays out each
 * group on its own with a radial tree layouter and records that layout's bounds on the group's
 * first node, the anchor. Compact later moves each block so its laid-out box sits where its anchor
 * stands at that moment, so whatever moves nodes between the two calls decides the final
 * placement. Initialize must run before Compact, because it fills Blocks, Chains, BoundsMap and
 * Aligner. Compact reads these, registers BoundsMap on the graph and sets the other three to null.
 */
using System;
using App.Geometry;
using GraphAlgorithms;
using App.Maps;
using TreeLayout;
using Algorithms;
using Geometry;

namespace GraphLayout
{
    internal class CompactionContext
    {
        /// <summary>
        /// Only keeps the graph; no block or bounds structure exists until Initialize runs.
        /// </summary>
        internal CompactionContext(LayoutGraph graph)
        {
            Graph = graph;
        }

        /// <summary>
        /// Chains[i] and Blocks[i] are taken as the same group, so Blocks needs at least
        /// Chains.Length entries. For each index only that chain's edges and endpoints are in the
        /// graph while the layouter runs, and the resulting bounds are stored on the anchor of
        /// Blocks at the same index.
        /// </summary>
        internal virtual void Initialize()
        {
            BoundsMap = Graph.CreateNodeMap();
            Aligner = new GraphMutator(Graph);
            Blocks = TreeAlgorithms.FindChainDecomposition(Graph);
            Chains = TreeAlgorithms.GroupEdgesByComponent(Graph, Blocks);
            var layouter = new RadialTreeLayouter();
            if (Blocks.Length == 1 && Blocks[0].Count == Graph.NodeCount)
                layouter.PreferredRootWedge = 360;
            else
                layouter.PreferredRootWedge = 360;
            Aligner.AddAllVertices();
            int index;
            for (index = 0; index < Chains.Length; index++)
            {
                var chain = Chains[index];
                // The previous pass left the graph empty, so after this call it holds only the
                // current chain's edges and their endpoints.
                EnsureNodes(chain.GetCursor2());
                layouter.ApplyLayout(Graph);
                var root = Blocks[index].GetFirstNode();
                // The anchor's own size is read before it is overwritten. The anchor takes the
                // width and height of the whole chain's layout, while the stored bounds keep the
                // layout's X and Y but carry the anchor's former size, truncated to int. For
                // example, a 30x20 anchor in a 200x120 layout becomes 200x120, and the map holds
                // 30 by 20 for Compact to restore.
                var size = Graph.GetSize(root);
                var bounds = Graph.GetBounds();
                Graph.SetSize(root, bounds.Width, bounds.Height);
                bounds.Width = (int)size.Width;
                bounds.Height = (int)size.Height;
                BoundsMap.SetObject(root, bounds);
                while (!Graph.Empty) Graph.RemoveNode(Graph.FirstNode);
            }

            // Aligner's queued work runs only after every chain has been laid out and removed from
            // the graph.
            Aligner.ProcessPending();
            for (index = 0; index < Blocks.Length; index++)
            {
                var block = Blocks[index];
                var cursor = block.GetNodeCursor();
                // An empty block is skipped; otherwise the anchor is read and passed over, and
                // every later node of the block is queued on Aligner.
                if (!cursor.IsValid) continue;
                _ = cursor.Node;
                cursor.Advance();
                for (; cursor.IsValid; cursor.Advance()) Aligner.AddVertex(cursor.Node);
            }
        }

        /// <summary>
        /// After an optional rotation of each block to face away from its neighbours in other
        /// blocks, the block is shifted by its anchor's offset. Blocks, Chains and Aligner are
        /// dropped at the end, so Compact can run only once per Initialize.
        /// </summary>
        internal virtual void Compact()
        {
            Aligner.ProcessPending();
            // Holds block number plus one per node index, so 0 means the node is in no block; a
            // node listed in several blocks keeps the last one.
            var blockOfNode = new int[Graph.NodeCount];
            int blockIndex;
            NodeList block;
            INodeCursor cursor;
            Vertex vertex;
            for (blockIndex = 0; blockIndex < Blocks.Length; blockIndex++)
            {
                block = Blocks[blockIndex];
                cursor = block.GetNodeCursor();
                // The assignment sits in the for header so it runs after the body has read the
                // current node and before the cursor moves on.
                for (; cursor.IsValid; blockOfNode[vertex.Index] = blockIndex + 1, cursor.Advance())
                    vertex = cursor.Node;
            }

            int chainIndex;
            NodeList chainBlock;
            Vertex root;
            Point2 center;
            GraphBounds bounds;
            Extent size;
            double left;
            double top;
            double boundsX;
            double boundsY;
            double offsetX;
            double offsetY;
            int ownBlock;
            double directionX;
            double directionY;
            double norm;
            IEdgeCursor edges;
            Edge edge;
            Vertex neighbor;
            double deltaX;
            double deltaY;
            INodeCursor nodes;
            Vertex node;
            for (chainIndex = 0; chainIndex < Blocks.Length; chainIndex++)
            {
                chainBlock = Blocks[chainIndex];
                root = chainBlock.GetFirstNode();
                center = Graph.GetCenter(root);
                bounds = (GraphBounds)BoundsMap.GetValue(root);
                size = Graph.GetSize(root);
                // Top-left corner of the anchor where it stands now. With centre (100, 50) and
                // size 40x20 this gives left 80 and top 40. With stored bounds at (-10, -5) the
                // offset becomes (90, 45), which is later added to every node of the block.
                left = center.X - size.Width / 2d;
                top = center.Y - size.Height / 2d;
                boundsX = bounds.X;
                boundsY = bounds.Y;
                offsetX = left - boundsX;
                offsetY = top - boundsY;
                // Restores the anchor's original size saved by Initialize and puts it at the
                // origin, the point PlaceChain rotates about.
                Graph.SetSize(root, bounds.Width, bounds.Height);
                Graph.SetCenter(root, 0, 0);
                ownBlock = blockOfNode[root.Index];
                directionX = 0;
                directionY = 0;
                // Sums unit vectors pointing from each neighbour in another block toward the
                // anchor; edges inside the same block are ignored. Neighbours in blocks handled
                // earlier in this loop are read at their already shifted positions, and two
                // opposite neighbours cancel to zero.
                edges = root.EnumerateIncidentEdges();
                while (edges.IsValid)
                {
                    edge = edges.Edge;
                    neighbor = edge.GetOpposite(root);
                    if (blockOfNode[neighbor.Index] != ownBlock)
                    {
                        deltaX = center.X - Graph.GetCenterX(neighbor);
                        deltaY = center.Y - Graph.GetCenterY(neighbor);
                        // A neighbour at the same centre as the root gives a zero norm and adds
                        // nothing to the direction.
                        norm = Math.Sqrt(deltaX * deltaX + deltaY * deltaY);
                        if (norm > 0)
                        {
                            deltaX /= norm;
                            deltaY /= norm;
                            directionX += deltaX;
                            directionY += deltaY;
                        }
                    }

                    edges.Advance();
                }

                if (directionX != 0 || directionY != 0)
                {
                    norm = Math.Sqrt(directionX * directionX + directionY * directionY);
                    directionX /= norm;
                    directionY /= norm;
                    // The chain is rotated only when the summed direction is nonzero. Otherwise it
                    // keeps its radial orientation.
                    PlaceChain(chainBlock.GetNodeCursor(), directionX, directionY);
                }

                // Every node of the block, anchor included, is shifted by the offset taken from
                // the anchor's position before it was moved to the origin.
                nodes = chainBlock.GetNodeCursor();
                while (nodes.IsValid)
                {
                    node = nodes.Node;
                    Graph.MoveBy(node, offsetX, offsetY);
                    nodes.Advance();
                }
            }

            Graph.RegisterNodeMap(BoundsMap);
            Chains = null;
            Blocks = null;
            Aligner = null;
        }

        /// <summary>
        /// Rotates each node centre about the origin by the angle whose cosine and sine are given;
        /// with (0, 1) a node at (10, 0) moves to (0, 10). The cursor is reset first, so a cursor
        /// that has already advanced can be passed in. A pair that is not a unit vector also scales
        /// distances.
        /// </summary>
        internal virtual void PlaceChain(INodeCursor cursor, double cos, double sin)
        {
            cursor.Initialize();
            Vertex node;
            double x;
            double y;
            while (cursor.IsValid)
            {
                node = cursor.Node;
                x = Graph.GetCenterX(node);
                y = Graph.GetCenterY(node);
                Graph.SetCenter(cursor.Node, x * cos - sin * y,
                    x * sin + cos * y);
                cursor.Advance();
            }
        }

        /// <summary>
        /// Endpoints are added before the edge, and anything already in the graph is left alone, so
        /// shared nodes and repeated edges are added only once.
        /// </summary>
        internal virtual void EnsureNodes(IEdgeCursor cursor)
        {
            cursor.Initialize();
            while (cursor.IsValid)
            {
                var edge = cursor.Edge;
                if (!Graph.Contains(edge.Source)) Graph.AddNode(edge.Source);
                if (!Graph.Contains(edge.Target)) Graph.AddNode(edge.Target);
                if (!Graph.Contains(edge)) Graph.AddEdge(edge);
                cursor.Advance();
            }
        }

        internal LayoutGraph Graph;

        /// <summary>
        /// Maps each anchor to its chain's layout bounds, whose width and height hold the anchor's
        /// original size rather than the layout's.
        /// </summary>
        internal IMutableStore BoundsMap;

        /// <summary>
        /// Edge groups built from Blocks, one per block index.
        /// </summary>
        internal EdgeList2[] Chains;

        /// <summary>
        /// Node lists, one per block; the first node of each is the anchor the whole block is
        /// placed by.
        /// </summary>
        internal NodeList[] Blocks;

        internal GraphMutator Aligner;

        internal bool preserveWedges;
    }
}
