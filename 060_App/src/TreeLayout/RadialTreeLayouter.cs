/*
 * Computes a radial layout for a tree: the root is placed at the origin and each subtree is packed
 * into a wedge of angles around its parent. ApplyLayout rejects graphs that are not trees, picks a
 * root, stores subtree areas in a node map and gives every node a RadialNodeInfo that holds its
 * outline, offsets, distance from the parent and tangent angles. PositionSubtree then works
 * bottom-up: it lays out the children, lets AdjustChildWedges push them outward until their angles
 * fit the wedge and put them in order, rotates each child outline into place and merges the
 * outlines into the parent's. AssignCoordinates then walks top-down and turns the stored offsets
 * into absolute node centers.
 */
using GraphLayout;
using App.Geometry;
using GraphAlgorithms;
using App.Maps;
using Algorithms;
using System;
using System.Collections;

namespace TreeLayout {
    /// <summary>
    /// Each ApplyLayout call reassigns graph, subtreeWeights and nodeInfos, so an instance holds
    /// the working data of the last graph it laid out.
    /// </summary>
    internal class RadialTreeLayouter : CanonicalMultiStageLayouter {

        /// <summary>
        /// Wedge in degrees that a non-root node's children may fill. The setter clamps it to
        /// 1..359.
        /// </summary>
        private double preferredChildWedge = 340.0;
        /// <summary>
        /// Starts at 360, but the setter clamps any assigned value to 1..359, so a full circle is
        /// reachable only through this initial value.
        /// </summary>
        private double preferredRootWedge = 360.0;
        private double minimalEdgeLength = 40.0;
        /// <summary>
        /// Each round of AdjustChildWedges multiplies the children's radii by 1 + this value. With
        /// 0.5 a radius of 40 grows to 60, then to 90.
        /// </summary>
        private double compactnessFactor = 0.5;
        /// <summary>
        /// Subtree weights are areas. LevelAngleComparer treats two weights that differ by no more
        /// than this as equal.
        /// </summary>
        private static double WeightTolerance = 1000.0;
        private bool allowOverlaps;
        /// <summary>
        /// Holds a PriorityLevel cast to sbyte. SelectRootNode switches on its raw value.
        /// </summary>
        private sbyte rootNodePolicy;
        private bool fromSketchMode;
        private int minimalNodeDistance;
        private IMutableStore subtreeWeights;
        /// <summary>
        /// Holds a ToggleState cast to sbyte. Only the value 0 selects interleaved ordering.
        /// </summary>
        private sbyte childOrderingPolicy;
        /// <summary>
        /// Indexed by node.Index and rebuilt for each layout run.
        /// </summary>
        private RadialTreeLayouter.RadialNodeInfo[] nodeInfos;
        protected LayoutGraph graph;
        private IComparer comparator;

        public virtual IComparer Comparator {
            get {
                return (IComparer)this.comparator;
            }
            set {
                this.comparator = (IComparer)value;
            }
        }

        public virtual ToggleState ChildOrderingPolicy {
            get {
                return (ToggleState)this.childOrderingPolicy;
            }
            set {
                this.childOrderingPolicy = (sbyte)value;
            }
        }

        public virtual int MinimalNodeDistance {
            get {
                return this.minimalNodeDistance;
            }
            set {
                this.minimalNodeDistance = value;
            }
        }

        public virtual bool FromSketchMode {
            get {
                return this.fromSketchMode;
            }
            set {
                this.fromSketchMode = value;
            }
        }

        public virtual PriorityLevel RootNodePolicy {
            get {
                return (PriorityLevel)this.rootNodePolicy;
            }
            set {
                this.rootNodePolicy = (sbyte)value;
            }
        }

        /// <summary>
        /// The getter truncates the stored double to int.
        /// </summary>
        public virtual int PreferredChildWedge {
            get {
                return (int)this.preferredChildWedge;
            }
            set {
                if (value < 1)
                    value = 1;
                else if (value > 359)
                    value = 359;
                this.preferredChildWedge = (double)value;
            }
        }

        public virtual int PreferredRootWedge {
            get {
                return (int)this.preferredRootWedge;
            }
            set {
                if (value < 1)
                    value = 1;
                else if (value > 359)
                    value = 359;
                this.preferredRootWedge = (double)value;
            }
        }

        public virtual bool AllowOverlaps {
            get {
                return this.allowOverlaps;
            }
            set {
                this.allowOverlaps = value;
            }
        }

        public virtual double CompactnessFactor {
            get {
                return this.compactnessFactor;
            }
            set {
                // A zero or negative factor would stop AdjustChildWedges from growing radii, so it
                // is replaced by 0.05. Values above 1 are capped at 1.
                if (value <= 0.0)
                    value = 0.05;
                if (value > 1.0)
                    value = 1.0;
                this.compactnessFactor = value;
            }
        }

        public virtual int MinimalEdgeLength {
            get {
                return (int)this.minimalEdgeLength;
            }
            set {
                this.minimalEdgeLength = (double)value;
            }
        }

        public override void ApplyLayout(LayoutGraph layoutGraph) {
            if (!TreeAlgorithms.IsTreeByTraversal(layoutGraph))
                throw new zaldaNia.yFiles.Algorithms.InvalidGraphStructureException("Graph is not a tree");
            this.graph = layoutGraph;
            // The map is filled by ComputeSubtreeWeight and read by LevelAngleComparer while the
            // children are being ordered.
            this.subtreeWeights = layoutGraph.CreateNodeMap();
            Vertex root = this.SelectRootNode();
            // Every edge in this list is reversed once more by the loop at the end of the method.
            EdgeList2 treeEdges = TreeAlgorithms.CollectTreeEdges(layoutGraph, root);
            // This must run after the tree edges are collected, because the recursion follows
            // out-edges from the root.
            this.ComputeSubtreeWeight(root, this.subtreeWeights);
            LayoutUtilities.ResetAllEdgeRoutes(layoutGraph);
            nodeInfos = new RadialNodeInfo[layoutGraph.NodeCount];
            INodeCursor nodes = layoutGraph.GetNodeCursor();
            while (nodes.IsValid) {
                Vertex node = nodes.Node;
                // A non-root node starts at minimalEdgeLength plus its parent's node radius. With
                // 40 and a parent radius of 47.3 the start value is 87.3. The root's value is the
                // larger of minimalEdgeLength and minimalNodeDistance.
                if ((object)node != (object)root)
                    this.SetNodeInfo(node, new RadialTreeLayouter.RadialNodeInfo(this.minimalEdgeLength + this.GetNodeRadius(node.EnumerateInSourceNodes().Node)));
                else
                    this.SetNodeInfo(node, new RadialTreeLayouter.RadialNodeInfo(Math.Max(this.minimalEdgeLength, (double)this.minimalNodeDistance)));
                nodes.Advance();
            }
            // Every node's info must already exist here, since PositionSubtree reads the child
            // infos and writes into them.
            this.PositionSubtree(root);
            // AssignCoordinates places each node relative to its parent's center, so the root's
            // position fixes the whole drawing.
            layoutGraph.SetCenter(root, 0.0, 0.0);
            this.AssignCoordinates(root);
            // Reverses the collected tree edges, last one first.
            while (!treeEdges.Empty)
                layoutGraph.ReverseEdge(treeEdges.RemoveLastEdge());
            layoutGraph.RegisterNodeMap(this.subtreeWeights);
        }

        /// <summary>
        /// Post-order over out-edges: a node's weight is its own width times height plus the
        /// weights of all its children. A leaf of 20 by 10 stores 200, and its parent of 30 by 30
        /// with two such leaves stores 1300.
        /// </summary>
        private double ComputeSubtreeWeight(Vertex node, IMutableStore weights) {
            double num = (double)this.graph.GetWidth(node) * ((double)this.graph.GetHeight(node));
            Edge firstOutEdge = node.FirstOutEdge;
            while (firstOutEdge != null) {
                Vertex child = firstOutEdge.Target;
                num += this.ComputeSubtreeWeight(child, weights);
                firstOutEdge = firstOutEdge.NextOutEdge;
            }
            weights.SetDouble(node, num);
            return num;
        }

        public override bool CanApplyLayout(LayoutGraph layoutGraph) {
            return TreeAlgorithms.IsTreeByTraversal(layoutGraph);
        }

        /// <summary>
        /// Returns null for a node that has no info assigned yet.
        /// </summary>
        protected internal virtual RadialTreeLayouter.RadialNodeInfo GetNodeInfo(Vertex node) {
            return this.nodeInfos[node.Index];
        }

        protected virtual Vertex SelectRootNode() {
            switch (this.rootNodePolicy) {
                // Any value other than 1 or 2 falls back to FindRootNode, the same as 0.
                case 0:
                    return TreeAlgorithms.FindRootNode(this.graph);
                case 1:
                    return TreeAlgorithms.FindTreeRoot(this.graph);
                case 2:
                    return TreeAlgorithms.FindCentroid(this.graph);
                default:
                    return TreeAlgorithms.FindRootNode(this.graph);
            }
        }

        /// <summary>
        /// Called only from PositionSubtree for a node with children, so OutDegree is at least 1 in
        /// the division below.
        /// </summary>
        protected virtual void AdjustChildWedges(Vertex node) {
            double wedge = this.GetChildWedge(node);
            double total;
            // The children's radii are scaled up until the summed tangent angles fit into the
            // wedge. Each round computes ComputeTotalAngle again, which rereads the grown radii.
            for (total = this.ComputeTotalAngle(node); !(total <= wedge); total = this.ComputeTotalAngle(node))
            {
                INodeCursor children = node.EnumerateOutTargetNodes();
                while (children.IsValid)
                {
                    this.GetNodeInfo(children.Node).radius *= 1.0 + this.compactnessFactor;
                    children.Advance();
                }
            }
            // Spare angle is split equally over both sides of every child. With a wedge of 340, a
            // total of 300 and 4 children, each child gets 5 more degrees on its left and on its
            // right, so the sum becomes exactly 340.
            double num = (wedge - total) / (2.0 * (double)node.OutDegree);
            INodeCursor targets = node.EnumerateOutTargetNodes();
            while (targets.IsValid)
            {
                RadialTreeLayouter.RadialNodeInfo info = this.GetNodeInfo(targets.Node);
                info.leftAngle += num;
                info.rightAngle += num;
                targets.Advance();
            }
            // Ordering comes after the angles are final, because the interleaved and alternating
            // orders sort by AngleSum.
            this.OrderChildren(node);
        }

        protected virtual void OrderChildren(Vertex node) {
            // The first setting that applies wins: sketch mode, then a custom comparator, then
            // ChildOrderingPolicy.
            if (this.fromSketchMode)
                this.OrderChildrenFromSketch(node);
            else if (this.comparator != null)
                node.SortOutEdges(this.comparator);
            else if ((int)this.childOrderingPolicy == 0)
                this.OrderChildrenInterleaved(node);
            else
                this.OrderChildrenAlternating(node);
        }

        /// <summary>
        /// Result in radians, in the range -pi to pi as Math.Atan2 returns it. From (0,0) to (0,10)
        /// gives pi/2.
        /// </summary>
        internal static double AngleBetween(Point2 from, Point2 to) {
            double x = to.XCoord - from.XCoord;
            double y = to.YCoord - from.YCoord;
            return Math.Atan2(y, x);
        }

        private void OrderChildrenFromSketch(Vertex node) {
            LayoutGraph layoutGraph = (LayoutGraph)node.Graph;
            Point2 center = layoutGraph.GetCenter(node);
            Point2 parentCenter = node.InDegree > 0 ? layoutGraph.GetCenter(node.FirstInEdge.Source) : (Point2)null;
            // The reference direction points toward the parent. A node without a parent uses pi.
            double zeroAngle = parentCenter == null ? Math.PI : RadialTreeLayouter.AngleBetween(center, parentCenter);
            IComparer comparer = new RadialTreeLayouter.AngleAroundCenterComparer(layoutGraph, center, zeroAngle);
            node.SortOutEdges(comparer);
        }

        /// <summary>
        /// The children are sorted by LevelAngleComparer, removed and added back taking one from
        /// each end in turn. With 5 sorted edges the sequence is 0, 4, 1, 3, 2, so small and large
        /// subtrees alternate.
        /// </summary>
        private void OrderChildrenInterleaved(Vertex node) {
            Edge[] edgeArray = new Edge[node.OutDegree];
            int index = 0;
            IEdgeCursor edges = node.EnumerateInEdgeList();
            while (edges.IsValid)
            {
                edgeArray[index] = edges.Edge;
                edges.Advance();
                ++index;
            }
            ArraySorter.Sort(edgeArray, new RadialTreeLayouter.LevelAngleComparer(this));
            for (int i = 0; i < edgeArray.Length; ++i)
                this.graph.RemoveEdgeSilently(edgeArray[i]);
            for (int index1 = 0; index1 < edgeArray.Length; ++index1)
            {
                int index2 = edgeArray.Length - 1 - index1;
                // The two indices have crossed, so every edge is added again. With 4 edges this
                // happens after 0, 3, 1, 2.
                if (index2 < index1)
                    break;
                this.graph.AddEdgeSilently(edgeArray[index1]);
                // When the indices meet, the middle edge is added only once.
                if (index2 != index1)
                    this.graph.AddEdgeSilently(edgeArray[index2]);
            }
        }

        /// <summary>
        /// The children are sorted by AngleSum ascending and then added back as the even positions
        /// rising, then the odd positions falling. With 5 edges the sequence is 0, 2, 4, 3, 1,
        /// which puts the widest subtrees near the middle.
        /// </summary>
        private void OrderChildrenAlternating(Vertex node) {
            Edge[] edgeArray = new Edge[node.OutDegree];
            int index = 0;
            IEdgeCursor edges = node.EnumerateInEdgeList();
            while (edges.IsValid)
            {
                edgeArray[index] = edges.Edge;
                edges.Advance();
                ++index;
            }
            ArraySorter.Sort(edgeArray, new RadialTreeLayouter.AngleSumComparer(this));
            for (int i = 0; i < edgeArray.Length; ++i)
                this.graph.RemoveEdgeSilently(edgeArray[i]);
            for (int index1 = 0; index1 < edgeArray.Length; index1 += 2)
                this.graph.AddEdgeSilently(edgeArray[index1]);
            int index2 = edgeArray.Length - 1;
            // Makes index2 the highest odd index: with 5 edges it starts at 3, with 4 at 3.
            if (index2 % 2 == 0)
                --index2;
            while (index2 > 0)
            {
                this.graph.AddEdgeSilently(edgeArray[index2]);
                index2 -= 2;
            }
        }

        /// <summary>
        /// The root gets preferredRootWedge. A node with exactly two children is limited to 180
        /// degrees.
        /// </summary>
        protected virtual double GetChildWedge(Vertex node) {
            if (node.InDegree == 0)
                return this.preferredRootWedge;
            if (node.OutDegree == 2)
                return Math.Min(180.0, this.preferredChildWedge);
            return this.preferredChildWedge;
        }

        /// <summary>
        /// For each child the pivot (-radius, offsetY) is the parent's position in the child's
        /// outline coordinates. Two tangents are found by walking the outline backward and then
        /// forward from its first cell, and the angles of these tangents become leftAngle and
        /// rightAngle in degrees. The returned value is the sum over all children.
        /// </summary>
        protected virtual double ComputeTotalAngle(Vertex node) {
            double totalAngle = 0.0;
            this.GetNodeRadius(node);
            IEdgeCursor edges = node.EnumerateInEdgeList();
            while (edges.IsValid)
            {
                Edge edge = edges.Edge;
                Vertex child = edge.Target;
                RadialTreeLayouter.RadialNodeInfo info = this.GetNodeInfo(child);
                double left = -info.radius;
                double bottom = info.offsetY;
                ObjectLinkedList outline = info.outline;
                double outlineSlope = 0.0;
                double pivotSlope = 1.0;
                ChainLink cell = outline.FirstCell;
                Point2 current = (Point2)cell.Info;
                Point2 previous = null;
                while (pivotSlope > outlineSlope)
                {
                    previous = current;
                    cell = outline.GetPreviousCircular(cell);
                    current = (Point2)cell.Info;
                    // outlineSlope is the slope of the outline edge being walked. pivotSlope is the slope from
                    // the pivot (-radius, offsetY) to the previous point. The walk stops once the
                    // outline no longer rises faster than that line, which leaves pivotSlope at the
                    // tangent.
                    outlineSlope = (current.Y - previous.Y) / (current.X - previous.X);
                    pivotSlope = (previous.Y - bottom) / (previous.X - left);
                }
                // The sign is flipped so that leftAngle and rightAngle are added together as
                // widths on the two sides.
                info.leftAngle = -GeometryUtils.RadiansToDegrees(Math.Atan(pivotSlope));
                outlineSlope = 0.0;
                pivotSlope = -1.0;
                cell = outline.FirstCell;
                current = (Point2)cell.Info;
                // Steps back over earlier points that share the first cell's X, so the forward
                // walk starts at the beginning of that vertical run.
                while (((Point2)cell.GetPrevious().Info).X == current.X)
                {
                    cell = cell.GetPrevious();
                    current = (Point2)cell.Info;
                }
                while (pivotSlope < outlineSlope)
                {
                    previous = current;
                    cell = outline.GetNextCircular(cell);
                    current = (Point2)cell.Info;
                    outlineSlope = (current.Y - previous.Y) / (current.X - previous.X);
                    pivotSlope = (previous.Y - bottom) / (previous.X - left);
                }
                info.rightAngle = GeometryUtils.RadiansToDegrees(Math.Atan(pivotSlope));
                totalAngle += info.leftAngle + info.rightAngle;
                edges.Advance();
            }
            return totalAngle;
        }

        internal virtual void SetNodeInfo(Vertex node, RadialTreeLayouter.RadialNodeInfo info) {
            this.nodeInfos[node.Index] = info;
        }

        /// <summary>
        /// A square of side 2r with its corner at the origin. For r = 30 the corners are (0,0) to
        /// (60,60) and the node center, kept in offsetX and offsetY, is (30,30).
        /// </summary>
        internal virtual void CreateSquareOutline(Vertex node) {
            RadialTreeLayouter.RadialNodeInfo info = this.GetNodeInfo(node);
            ObjectLinkedList outline = new ObjectLinkedList();
            double num = 2.0 * this.GetNodeRadius(node);
            outline.Add(new Point2(0.0, 0.0));
            outline.Add(new Point2(0.0, num));
            outline.Add(new Point2(num, num));
            outline.Add(new Point2(num, 0.0));
            info.outline = outline;
            info.offsetX = num / 2.0;
            info.offsetY = num / 2.0;
        }

        /// <summary>
        /// The input points are a square of half-side r around the node's center at the origin plus
        /// the children's outlines, which PositionSubtree has already moved into this node's frame.
        /// The result of GeometryUtils.CloneMesh over them is shifted so that its smallest X and Y
        /// become 0.
        /// </summary>
        internal virtual void CreateHullOutline(Vertex node) {
            if (node.OutDegree == 0) {
                // A leaf has no child outlines to merge, so its square is enough.
                this.CreateSquareOutline(node);
                return;
            }
            RadialTreeLayouter.RadialNodeInfo info = this.GetNodeInfo(node);
            double num = this.GetNodeRadius(node);
            ObjectLinkedList points = new ObjectLinkedList();
            points.Add(new Point2(-num, -num));
            points.Add(new Point2(-num, num));
            points.Add(new Point2(num, -num));
            points.Add(new Point2(num, num));
            INodeCursor children = node.EnumerateOutTargetNodes();
            while (children.IsValid)
            {
                points.AppendList(this.GetNodeInfo(children.Node).outline);
                children.Advance();
            }
            ObjectLinkedList hull = GeometryUtils.CloneMesh(points);
            double minX = double.MaxValue;
            double minY = double.MaxValue;
            double maxX = double.MinValue;
            double maxY = double.MinValue;
            GraphAlgorithms.ICursor cursor = hull.GetCursor();
            while (cursor.IsValid) {
                Point2 point = (Point2)cursor.Current;
                if (point.X < minX)
                    minX = point.X;
                if (point.X > maxX)
                    maxX = point.X;
                if (point.Y < minY)
                    minY = point.Y;
                if (point.Y > maxY)
                    maxY = point.Y;
                cursor.Advance();
            }

            cursor = hull.GetCursor();
            ObjectLinkedList outline = new ObjectLinkedList();
            while (cursor.IsValid) {
                Point2 current = (Point2)cursor.Current;
                // Moves the minimum corner to the origin. With minX -50 and minY -20 the point
                // (-50,-20) becomes (0,0).
                outline.Add(new Point2(current.X - minX, current.Y - minY));
                cursor.Advance();
            }

            info.outline = outline;
            // The node's center, which was at the origin before the shift, now lies at (-minX,
            // -minY) in the new outline.
            info.offsetX = -minX;
            info.offsetY = -minY;
        }

        /// <summary>
        /// Works bottom-up. Child outlines must exist before AdjustChildWedges measures their
        /// angles, and they must be rotated before CreateHullOutline merges them into this node's
        /// outline.
        /// </summary>
        internal virtual void PositionSubtree(Vertex node) {
            if (node.OutDegree == 0) {
                this.CreateHullOutline(node);
                return;
            }
            for (INodeCursor children = node.EnumerateOutTargetNodes(); children.IsValid; children.Advance())
                this.PositionSubtree(children.Node);
            this.AdjustChildWedges(node);
            double precedingAngles = 0.0;
            INodeCursor targets = node.EnumerateOutTargetNodes();
            while (targets.IsValid) {
                Vertex child = targets.Node;
                RadialTreeLayouter.RadialNodeInfo info = this.GetNodeInfo(child);
                // The first child starts at the wedge edge: with a wedge of 340 and rightAngle 20
                // the direction is 180 - 10 - 0 - 20 = 150 degrees. Each later child is pushed
                // further by the AngleSum of the children placed before it.
                double direction = 180.0 - (360.0 - this.GetChildWedge(node)) / 2.0 - precedingAngles - (info.rightAngle + info.spanAngle);
                precedingAngles += info.AngleSum;
                double zeroAngle = GeometryUtils.DegreesToRadians(direction);
                double sin = Math.Sin(zeroAngle);
                double cos = Math.Cos(zeroAngle);
                ChainLink cell = info.outline.FirstCell;
                while (cell != null) {
                    Point2 point = (Point2)cell.Info;
                    // Shifts a point so that the pivot (-radius, offsetY) goes to the origin,
                    // which is the parent's center, and then rotates it by direction.
                    double x = point.X + info.radius;
                    double y = point.Y - info.offsetY;
                    Point2 rotated = new Point2(x * cos - sin * y, x * sin + cos * y);
                    cell.Info = rotated;
                    cell = cell.GetPrevious();
                }
                // The child's center (offsetX, offsetY) moves to (offsetX + radius, 0) and is then
                // rotated. From here on the offsets give the child's center relative to its
                // parent.
                double distance = info.offsetX + info.radius;
                info.offsetX = distance * cos;
                info.offsetY = distance * sin;
                targets.Advance();
            }
            this.CreateHullOutline(node);
        }

        /// <summary>
        /// Top-down pass. Each child's center is set before recursing, because the recursion reads
        /// both the child's center and its parent's.
        /// </summary>
        internal virtual void AssignCoordinates(Vertex node) {
            Point2 center = this.graph.GetCenter(node);
            double parentAngle = 0.0;
            if (node.InDegree > 0) {
                Vertex parent = node.EnumerateInSourceNodes().Node;
                Point2 parentCenter = this.graph.GetCenter(parent);
                // This is the direction from the parent to this node. For a parent at (0,0) and
                // the node at (0,100), Atan2 gives -pi/2 and the sum is pi/2.
                parentAngle = Math.PI + Math.Atan2(parentCenter.Y - center.Y, parentCenter.X - center.X);
            }
            INodeCursor children = node.EnumerateOutTargetNodes();
            while (children.IsValid) {
                Vertex child = children.Node;
                RadialTreeLayouter.RadialNodeInfo info = this.GetNodeInfo(child);
                // parentAngle stays exactly 0 only for the root. Every other node rotates its children's
                // offsets by its own direction from the parent, plus pi.
                if (parentAngle != 0.0) {
                    double cos = Math.Cos(parentAngle);
                    double sin = Math.Sin(parentAngle);
                    double offsetX = info.offsetX * cos - sin * info.offsetY;
                    double offsetY = info.offsetX * sin + cos * info.offsetY;
                    info.offsetX = offsetX;
                    info.offsetY = offsetY;
                }
                this.graph.SetCenter(child, center.X + info.offsetX, center.Y + info.offsetY);
                this.AssignCoordinates(child);
                children.Advance();
            }
        }

        /// <summary>
        /// With overlaps allowed the radius is the mean of the half sides, otherwise 1.41 times
        /// half the longer side. Half of minimalNodeDistance is added in both cases. For 60 by 40
        /// and a distance of 10 the results are 30 and 47.3.
        /// </summary>
        internal virtual double GetNodeRadius(Vertex node) {
            if (this.allowOverlaps)
                return ((double)this.graph.GetWidth(node) + (double)graph.GetHeight(node)) / 4.0 + 0.5 * (double)this.minimalNodeDistance;
            return 1.41 * (Math.Max((double)this.graph.GetWidth(node), (double)this.graph.GetHeight(node)) / 2.0) + 0.5 * (double)this.minimalNodeDistance;
        }

        /// <summary>
        /// Writes the message, the node count and the values stored for every node in inAngles and
        /// for every listed edge in outAngles to Logger.ErrorLine.
        /// </summary>
        internal virtual void DumpLayoutInfo(Graph2 treeGraph, object message, IMutablePropertyStore outAngles, IMutableStore inAngles) {
            Logger.ErrorLine((object)message);
            Logger.ErrorLine((object)("nodes: " + (object)treeGraph.NodeCount));
            INodeCursor nodes = treeGraph.GetNodeCursor();
            while (nodes.IsValid) {
                Vertex node = nodes.Node;
                Logger.ErrorLine((object)((object)node + " inAngle: " + inAngles.GetValue(node)));
                IEdgeCursor edges = node.EnumerateInEdgeList();
                while (edges.IsValid) {
                    Edge edge = edges.Edge;
                    Logger.ErrorLine((object)(" >edge to " + (object)edge.Target + " outAngle: " + outAngles.GetValue(edge)));
                    edges.Advance();
                }
                nodes.Advance();
            }
        }

        public RadialTreeLayouter() {
        }

        static RadialTreeLayouter() {
        }

        /// <summary>
        /// Working data for one node: its outline and offsets, its distance from the parent, and
        /// the angles that its subtree covers as seen from the parent.
        /// </summary>
        public class RadialNodeInfo {
            /// <summary>
            /// Before the parent rotates it, this is the node's center in its own outline.
            /// Afterward it is the center relative to the parent's center.
            /// </summary>
            internal double offsetX;
            internal double offsetY;
            internal ObjectLinkedList outline;
            public double leftAngle;
            public double rightAngle;
            public double spanAngle;
            /// <summary>
            /// Distance from the parent's center to the left edge (X = 0) of this node's outline
            /// before rotation. AdjustChildWedges may enlarge it.
            /// </summary>
            public double radius;

            internal RadialNodeInfo(double radius) {
                this.radius = radius;
                this.outline = new ObjectLinkedList();
            }

            /// <summary>
            /// Total angle in degrees that the subtree takes inside the parent's wedge.
            /// </summary>
            public virtual double AngleSum {
                get {
                    return this.leftAngle + this.rightAngle + this.spanAngle;
                }
            }
        }

        /// <summary>
        /// Orders edges by the angle of their target around the center, in radians, going down from
        /// zeroAngle + 2pi to zeroAngle. An angle below zeroAngle is raised by 2pi.
        /// </summary>
        private sealed class AngleAroundCenterComparer : IComparer {
            private readonly LayoutGraph graph;
            private readonly Point2 center;
            private readonly double zeroAngle;

            public AngleAroundCenterComparer(LayoutGraph graph, Point2 center, double zeroAngle) {
                this.graph = graph;
                this.center = center;
                this.zeroAngle = zeroAngle;
            }

            int IComparer.Compare(object x, object y) {
                Point2 targetCenter1 = this.graph.GetCenter(((Edge)x).Target);
                Point2 targetCenter2 = this.graph.GetCenter(((Edge)y).Target);
                double angle1 = RadialTreeLayouter.AngleBetween(this.center, targetCenter1);
                if (angle1 < this.zeroAngle)
                    angle1 += 6.283185307179586;
                double angle2 = RadialTreeLayouter.AngleBetween(this.center, targetCenter2);
                if (angle2 < this.zeroAngle)
                    angle2 += 6.283185307179586;
                // Larger angles sort first. With zeroAngle 0, a child at -pi/2 becomes 3pi/2 and
                // comes before a child at pi/2.
                if (angle1 < angle2)
                    return 1;
                return angle1 > angle2 ? -1 : 0;
            }
        }

        internal class LevelAngleComparer : IComparer {
            private readonly RadialTreeLayouter layouter;

            int IComparer.Compare(object x, object y) {
                Vertex target1 = ((Edge)x).Target;
                Vertex target2 = ((Edge)y).Target;
                double weight1 = (double)this.layouter.subtreeWeights.GetDoubleValue((object)target1);
                double weight2 = (double)this.layouter.subtreeWeights.GetDoubleValue((object)target2);
                // A weight more than WeightTolerance above the other sorts later. Weights of 5000
                // and 7000 are ordered by weight. For 5000 and 5800 the AngleSum values decide.
                if (weight1 > weight2 + RadialTreeLayouter.WeightTolerance)
                    return 1;
                if (weight1 + RadialTreeLayouter.WeightTolerance < weight2)
                    return -1;
                double angleDifference = this.layouter.GetNodeInfo(target1).AngleSum - this.layouter.GetNodeInfo(target2).AngleSum;
                return angleDifference > 0.0 ? 1 : (angleDifference < 0.0 ? -1 : 0);
            }

            internal LevelAngleComparer(RadialTreeLayouter layouter) {
                this.layouter = layouter;
            }
        }

        internal class AngleSumComparer : IComparer {
            private readonly RadialTreeLayouter layouter;

            /// <summary>
            /// Sorts ascending by AngleSum, so narrow subtrees come first.
            /// </summary>
            int IComparer.Compare(object x, object y) {
                Vertex target1 = ((Edge)x).Target;
                Vertex target2 = ((Edge)y).Target;
                double num = this.layouter.GetNodeInfo(target1).AngleSum - this.layouter.GetNodeInfo(target2).AngleSum;
                return num > 0.0 ? 1 : (num < 0.0 ? -1 : 0);
            }

            internal AngleSumComparer(RadialTreeLayouter layouter) {
                this.layouter = layouter;
            }
        }
    }
}
