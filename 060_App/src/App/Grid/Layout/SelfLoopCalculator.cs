/*
 * Routes the self-loop edges of one node as orthogonal paths around the node's box. Self-loops are
 * first gathered, either from the node's out-edges or from a chain of edge cells, into reusable
 * LoopInfo records that hold each loop's source and target side. Side 0 lies at smaller Y, 1 at
 * larger X, 2 at larger Y and 3 at smaller X, which is how ComputeLoopPoint places them.
 * LayoutSelfLoops gives each side its own IntervalCompactor, registers every loop as intervals on
 * the sides it passes, compacts all four, and turns the resulting distances from the box into bend
 * points. Minimum segment lengths and spacings come from graph data providers when these are
 * registered, and otherwise from the constructor values.
 */
using System;
using App.Geometry;
using App.Maps;
using Collections;
using GraphAlgorithms;
using GraphLayout;

namespace App.Grid.Layout
{
    internal class SelfLoopCalculator
    {
        /// <summary>
        /// The list and the array both start sized for 60 loops. The single minimum length is used
        /// for both the first and the last segment.
        /// </summary>
        public SelfLoopCalculator(double minFirstSegmentLength, double minEdgeDistance)
        {
            this.loopList = new ObjectList(60);
            this.loops = new SelfLoopCalculator.LoopInfo[60];
            this.edgeDistance = minEdgeDistance;
            this.firstSegmentLength = (this.lastSegmentLength = minFirstSegmentLength);
        }

        /// <summary>
        /// Each self-loop is an out-edge of its node exactly once, so scanning the out-edges sees
        /// each loop once. LoopInfo records in loopList are reused by position; only the first
        /// count entries belong to this call, and later entries keep data from earlier nodes.
        /// Nothing is routed when the node has no self-loop.
        /// </summary>
        public virtual void CollectSelfLoops(LayoutGraph graph, Vertex node, ITypedAccessor sourceSides, ITypedAccessor targetSides)
        {
            int count = 0;
            Edge edge = node.FirstOutEdge;
            while (edge != null)
            {
                bool selfLoop = edge.SelfLoop;
                if (selfLoop)
                {
                    SelfLoopCalculator.LoopInfo loop;
                    if (this.loopList.Count > count)
                    {
                        loop = (SelfLoopCalculator.LoopInfo)this.loopList.GetElementAt(count);
                    }
                    else
                    {
                        loop = new SelfLoopCalculator.LoopInfo();
                        this.loopList.Add(loop);
                    }
                    loop.Edge = edge;
                    loop.SourceSide = OrthogonalEdgeRouter.GetSideIndex((PortSide)sourceSides.GetValue(edge), 3);
                    loop.TargetSide = OrthogonalEdgeRouter.GetSideIndex((PortSide)targetSides.GetValue(edge), 0);
                    count++;
                }
                edge = edge.NextOutEdge;
            }
            if (count > 0)
            {
                this.LayoutSelfLoops(graph, node, count, null);
            }
        }

        /// <summary>
        /// Starts at the list's first cell and passes no side profiles, so every side begins with a
        /// flat zero boundary.
        /// </summary>
        public virtual void CollectSelfLoopsOfGraph(LayoutGraph graph, Vertex node, ObjectLinkedList edges, ITypedAccessor sourceSides, ITypedAccessor targetSides)
        {
            this.CollectSelfLoopsFromCells(graph, node, edges.FirstCell, sourceSides, targetSides, null);
        }

        /// <summary>
        /// Walks from the given cell along GetPrevious links and collects self-loops the same way
        /// CollectSelfLoops does. A null accessor sets that end's side to 3. With both accessors
        /// null, every loop starts and ends on side 3 and so takes the same-side case in
        /// LayoutSelfLoops.
        /// </summary>
        internal virtual void CollectSelfLoopsFromCells(LayoutGraph graph, Vertex node, ChainLink cell, ITypedAccessor sourceSides, ITypedAccessor targetSides, PiecewiseFunction[] sideProfiles)
        {
            int count = 0;
            while (cell != null)
            {
                Edge edge = (Edge)cell.Info;
                bool selfLoop = edge.SelfLoop;
                if (selfLoop)
                {
                    SelfLoopCalculator.LoopInfo loop;
                    if (this.loopList.Count > count)
                    {
                        loop = (SelfLoopCalculator.LoopInfo)this.loopList.GetElementAt(count);
                    }
                    else
                    {
                        loop = new SelfLoopCalculator.LoopInfo();
                        this.loopList.Add(loop);
                    }
                    loop.Edge = edge;
                    loop.SourceSide = ((sourceSides == null) ? 3 : OrthogonalEdgeRouter.GetSideIndex((PortSide)sourceSides.GetValue(edge), 3));
                    loop.TargetSide = ((targetSides == null) ? 3 : OrthogonalEdgeRouter.GetSideIndex((PortSide)targetSides.GetValue(edge), 0));
                    count++;
                }
                cell = cell.GetPrevious();
            }
            if (count > 0)
            {
                this.LayoutSelfLoops(graph, node, count, sideProfiles);
            }
        }

        /// <summary>
        /// Routes the first count collected loops in two passes. The first pass registers intervals
        /// on the side compactors, using an axis on each side that runs clockwise: the X offset for
        /// side 0, Y for side 1, -X for side 2 and -Y for side 3. After compaction, the second pass
        /// reads each loop's distance from every side it uses and writes the bend points. Any given
        /// sideProfiles are shifted during mapping and then shifted back.
        /// </summary>
        private void LayoutSelfLoops(LayoutGraph graph, Vertex node, int count, PiecewiseFunction[] sideProfiles)
        {
            // Only the first count entries of the array are read below; entries after them may be
            // left over from earlier calls.
            this.loops = (SelfLoopCalculator.LoopInfo[])this.loopList.CopyToTypedArray(this.loops);
            IRectangle nodeBox = graph.GetNodeLayout(node);
            IntervalCompactor[] compactors = new IntervalCompactor[4];
            // Every interval is registered with this same weight.
            double weight = 1.0;
            // The node distance becomes the spacing inside each side's compactor.
            double nodeDistance = this.GetMinNodeDistance(graph, node);
            for (int i = 0; i < 4; i++)
            {
                compactors[i] = new IntervalCompactor();
                compactors[i].SetSpacing(nodeDistance);
                // Without a profile, a side's boundary is zero along its whole axis.
                PiecewiseFunction boundary = new PiecewiseFunction(double.MinValue, double.MaxValue, 0.0);
                // A profile is used only when the array is long enough and the entry for this side
                // is non-null.
                if (sideProfiles != null && sideProfiles.Length > i && sideProfiles[i] != null)
                {
                    PiecewiseFunction profile = sideProfiles[i];
                    PiecewiseFunction mapped = new PiecewiseFunction(double.MinValue, double.MaxValue, 0.0);
                    // Each case moves the profile's domain so that 0 lies at the side's midpoint,
                    // mirrors the domain for sides 2 and 3 so that positions run the same way as
                    // that side's axis, and derives the mapped values by negating them or by
                    // subtracting the node width or height. The closing offsets undo both shifts
                    // on the caller's profile.
                    switch (i)
                    {
                        case 0:
                        {
                            // Example: for a node 40 wide, domain position 25 becomes 5, which is
                            // 5 right of the midpoint of side 0.
                            profile.OffsetDomain(-nodeBox.Width * 0.5);
                            PiecewiseFunction.Segment segment = profile.LastSegment();
                            while (segment != null)
                            {
                                mapped.AssignRange(profile.SegmentPosition(segment), profile.SegmentEnd(segment), -profile.SegmentValue(segment));
                                segment = segment.Previous();
                            }
                            profile.OffsetDomain(nodeBox.Width * 0.5);
                            break;
                        }
                        case 1:
                        {
                            profile.OffsetDomain(-nodeBox.Height * 0.5);
                            profile.OffsetValues(-nodeBox.Width);
                            PiecewiseFunction.Segment segment = profile.LastSegment();
                            while (segment != null)
                            {
                                mapped.AssignRange(profile.SegmentPosition(segment), profile.SegmentEnd(segment), profile.SegmentValue(segment));
                                segment = segment.Previous();
                            }
                            profile.OffsetValues(nodeBox.Width);
                            profile.OffsetDomain(nodeBox.Height * 0.5);
                            break;
                        }
                        case 2:
                        {
                            profile.OffsetDomain(-nodeBox.Width * 0.5);
                            profile.OffsetValues(-nodeBox.Height);
                            PiecewiseFunction.Segment segment = profile.LastSegment();
                            while (segment != null)
                            {
                                // Swapping and negating the segment bounds mirrors the range, so a
                                // segment from 5 to 15 maps to the range from -15 to -5.
                                mapped.AssignRange(-profile.SegmentEnd(segment), -profile.SegmentPosition(segment), profile.SegmentValue(segment));
                                segment = segment.Previous();
                            }
                            profile.OffsetValues(nodeBox.Height);
                            profile.OffsetDomain(nodeBox.Width * 0.5);
                            break;
                        }
                        case 3:
                        {
                            profile.OffsetDomain(-nodeBox.Height * 0.5);
                            PiecewiseFunction.Segment segment = profile.LastSegment();
                            while (segment != null)
                            {
                                mapped.AssignRange(-profile.SegmentEnd(segment), -profile.SegmentPosition(segment), -profile.SegmentValue(segment));
                                segment = segment.Previous();
                            }
                            profile.OffsetDomain(nodeBox.Height * 0.5);
                            break;
                        }
                    }
                    // ApplyMax lays the mapped profile over the zero boundary before it is handed
                    // to the compactor.
                    boundary.ApplyMax(mapped);
                }
                compactors[i].SetUpperBoundary(boundary);
            }
            // This coordinate lies far beyond any point of the node and is used to push interval
            // ends past a side's corner. Example: a 30 by 40 node gives (40 + 50) * 4 = 360.
            double extent = (Math.Max(nodeBox.Width, nodeBox.Height) + 50.0) * 4.0;
            for (int j = 0; j < count; j++)
            {
                SelfLoopCalculator.LoopInfo loop = this.loops[j];
                // Counts the clockwise quarter steps from the source side to the target side.
                // Source 3 with target 0 gives (4 + 0 - 3) & 3 = 1, and source 0 with target 3
                // gives 7 & 3 = 3; equal sides give 0 and opposite sides give 2.
                int turn = 4 + loop.TargetSide - loop.SourceSide & 3;
                Point2 sourceOffset = graph.GetSourcePointRel(loop.Edge);
                Point2 targetOffset = graph.GetTargetPointRel(loop.Edge);
                // These are per-edge values; the first and last segment lengths become lower
                // bounds on the loop's distance from the box.
                double edgeSpacing = this.GetMinEdgeDistance(graph, loop.Edge);
                double firstSegment = this.GetMinFirstSegmentLength(graph, loop.Edge);
                double lastSegment = this.GetMinLastSegmentLength(graph, loop.Edge);
                switch (turn)
                {
                    // Both ends sit on one side, so a single interval between the two end
                    // coordinates is enough. One distance has to satisfy both the first and the
                    // last segment length, which is why the larger of the two is used.
                    case 0:
                    {
                        double start;
                        double end;
                        switch (loop.SourceSide)
                        {
                            default:
                                start = sourceOffset.XCoord;
                                end = targetOffset.XCoord;
                                break;
                            case 1:
                                start = sourceOffset.YCoord;
                                end = targetOffset.YCoord;
                                break;
                            case 2:
                                start = -sourceOffset.XCoord;
                                end = -targetOffset.XCoord;
                                break;
                            case 3:
                                start = -sourceOffset.YCoord;
                                end = -targetOffset.YCoord;
                                break;
                        }
                        compactors[loop.SourceSide].AddInterval(loop, weight, edgeSpacing, start, true, end, true).MinPosition = Math.Max(firstSegment, lastSegment);
                        break;
                    }
                    // The target side is the clockwise neighbour. The source interval runs toward
                    // +extent and the target interval toward -extent, so both reach past the
                    // shared corner, and adding the far end's coordinate keeps the intervals of
                    // different loops distinct there.
                    case 1:
                    {
                        double sourceStart;
                        double targetStart;
                        double sourceEnd;
                        double targetEnd;
                        switch (loop.SourceSide)
                        {
                            default:
                                sourceStart = sourceOffset.XCoord;
                                targetStart = targetOffset.YCoord;
                                sourceEnd = extent + targetOffset.YCoord;
                                targetEnd = -extent + sourceOffset.XCoord;
                                break;
                            case 1:
                                sourceStart = sourceOffset.YCoord;
                                targetStart = -targetOffset.XCoord;
                                sourceEnd = extent - targetOffset.XCoord;
                                targetEnd = -extent + sourceOffset.YCoord;
                                break;
                            case 2:
                                sourceStart = -sourceOffset.XCoord;
                                targetStart = -targetOffset.YCoord;
                                sourceEnd = extent - targetOffset.YCoord;
                                targetEnd = -extent - sourceOffset.XCoord;
                                break;
                            case 3:
                                sourceStart = -sourceOffset.YCoord;
                                targetStart = targetOffset.XCoord;
                                sourceEnd = extent + targetOffset.XCoord;
                                targetEnd = -extent - sourceOffset.YCoord;
                                break;
                        }
                        compactors[loop.SourceSide].AddInterval(loop, weight, edgeSpacing, sourceStart, true, sourceEnd, true).MinPosition = firstSegment;
                        compactors[loop.TargetSide].AddInterval(loop, weight, edgeSpacing, targetStart, true, targetEnd, true).MinPosition = lastSegment;
                        break;
                    }
                    // The loop passes the clockwise neighbour (SourceSide + 1 & 3) on its way to
                    // the opposite side, so it gets three intervals: one from the source past the
                    // corner, a middle one on the neighbour, and one from the target reaching back
                    // toward it. The middle interval has no minimum position.
                    case 2:
                    {
                        double sourceStart;
                        double targetStart;
                        double middleStart;
                        double middleEnd;
                        switch (loop.SourceSide)
                        {
                            default:
                                sourceStart = sourceOffset.XCoord;
                                targetStart = -targetOffset.XCoord;
                                middleStart = extent - targetOffset.XCoord;
                                middleEnd = -extent + sourceOffset.XCoord;
                                break;
                            case 1:
                                sourceStart = sourceOffset.YCoord;
                                targetStart = -targetOffset.YCoord;
                                middleStart = extent - targetOffset.YCoord;
                                middleEnd = -extent + sourceOffset.YCoord;
                                break;
                            case 2:
                                sourceStart = -sourceOffset.XCoord;
                                targetStart = targetOffset.XCoord;
                                middleStart = extent + targetOffset.XCoord;
                                middleEnd = -extent - sourceOffset.XCoord;
                                break;
                            case 3:
                                sourceStart = -sourceOffset.YCoord;
                                targetStart = targetOffset.YCoord;
                                middleStart = extent + targetOffset.YCoord;
                                middleEnd = -extent - sourceOffset.YCoord;
                                break;
                        }
                        // Example with extent 360 and a target X offset of 10 on source side 0:
                        // middleStart is 360 - 10 = 350, and the source interval ends at 350 + 360
                        // = 710.
                        compactors[loop.SourceSide].AddInterval(loop, weight, edgeSpacing, sourceStart, true, middleStart + extent, true).MinPosition = firstSegment;
                        compactors[loop.SourceSide + 1 & 3].AddInterval(loop, weight, edgeSpacing, middleStart, true, middleEnd, true);
                        compactors[loop.TargetSide].AddInterval(loop, weight, edgeSpacing, targetStart, true, middleEnd - extent, true).MinPosition = lastSegment;
                        break;
                    }
                    // This mirrors the one-step case because the target side is the
                    // counter-clockwise neighbour. Here the source interval runs toward -extent
                    // and the target interval toward +extent.
                    case 3:
                    {
                        double sourceStart;
                        double targetStart;
                        double sourceEnd;
                        double targetEnd;
                        switch (loop.SourceSide)
                        {
                            default:
                                sourceStart = sourceOffset.XCoord;
                                targetStart = -targetOffset.YCoord;
                                sourceEnd = -extent - targetOffset.YCoord;
                                targetEnd = extent + sourceOffset.XCoord;
                                break;
                            case 1:
                                sourceStart = sourceOffset.YCoord;
                                targetStart = targetOffset.XCoord;
                                sourceEnd = -extent + targetOffset.XCoord;
                                targetEnd = extent + sourceOffset.YCoord;
                                break;
                            case 2:
                                sourceStart = -sourceOffset.XCoord;
                                targetStart = targetOffset.YCoord;
                                sourceEnd = -extent + targetOffset.YCoord;
                                targetEnd = extent - sourceOffset.XCoord;
                                break;
                            case 3:
                                sourceStart = -sourceOffset.YCoord;
                                targetStart = -targetOffset.XCoord;
                                sourceEnd = -extent - targetOffset.XCoord;
                                targetEnd = extent - sourceOffset.YCoord;
                                break;
                        }
                        compactors[loop.SourceSide].AddInterval(loop, weight, edgeSpacing, sourceStart, true, sourceEnd, true).MinPosition = firstSegment;
                        compactors[loop.TargetSide].AddInterval(loop, weight, edgeSpacing, targetStart, true, targetEnd, true).MinPosition = lastSegment;
                        break;
                    }
                }
            }
            // All intervals must be registered before compaction, because each compactor places
            // every loop on its side together.
            for (int k = 0; k < 4; k++)
            {
                compactors[k].Compact();
            }
            for (int l = 0; l < count; l++)
            {
                extent -= 20.0;
                SelfLoopCalculator.LoopInfo loop = this.loops[l];
                IPathLayout path = graph.GetEdgeLayout(loop.Edge);
                // Earlier bends of the edge are discarded, so only the points added below remain.
                path.ClearPoints();
                int turn = 4 + loop.TargetSide - loop.SourceSide & 3;
                int sourceSide = loop.SourceSide;
                int targetSide = loop.TargetSide;
                // Sides 0 and 2 lie along X, so when the target is on one of them its Y is the
                // outer coordinate of the corner bend.
                bool targetSideEven = (loop.TargetSide & 1) == 0;
                Point2 sourceOffset = graph.GetSourcePointRel(loop.Edge);
                Point2 targetOffset = graph.GetTargetPointRel(loop.Edge);
                switch (turn)
                {
                    // Both points come from the same compactor and so share one distance, giving a
                    // single segment parallel to the side.
                    case 0:
                    {
                        Point2 sourcePoint = SelfLoopCalculator.ComputeLoopPoint(nodeBox, sourceOffset, sourceSide, compactors[loop.SourceSide].GetPosition(loop));
                        path.AddPoint(sourcePoint.XCoord, sourcePoint.YCoord);
                        Point2 targetPoint = SelfLoopCalculator.ComputeLoopPoint(nodeBox, targetOffset, targetSide, compactors[loop.TargetSide].GetPosition(loop));
                        path.AddPoint(targetPoint.XCoord, targetPoint.YCoord);
                        break;
                    }
                    // A single bend sits outside the corner between the two sides. For source 1
                    // and target 0, it takes the source point's X and the target point's Y.
                    case 1:
                    {
                        Point2 sourcePoint = SelfLoopCalculator.ComputeLoopPoint(nodeBox, sourceOffset, sourceSide, compactors[loop.SourceSide].GetPosition(loop));
                        path.AddPoint(sourcePoint.XCoord, sourcePoint.YCoord);
                        Point2 targetPoint = SelfLoopCalculator.ComputeLoopPoint(nodeBox, targetOffset, targetSide, compactors[loop.TargetSide].GetPosition(loop));
                        if (targetSideEven)
                        {
                            path.AddPoint(sourcePoint.XCoord, targetPoint.YCoord);
                        }
                        else
                        {
                            path.AddPoint(targetPoint.XCoord, sourcePoint.YCoord);
                        }
                        path.AddPoint(targetPoint.XCoord, targetPoint.YCoord);
                        break;
                    }
                    case 2:
                    {
                        Point2 sourcePoint = SelfLoopCalculator.ComputeLoopPoint(nodeBox, sourceOffset, sourceSide, compactors[loop.SourceSide].GetPosition(loop));
                        Point2 targetPoint = SelfLoopCalculator.ComputeLoopPoint(nodeBox, targetOffset, targetSide, compactors[loop.TargetSide].GetPosition(loop));
                        // This is the distance of the run along the middle side, read from the
                        // clockwise neighbour's compactor where the first pass registered it.
                        double middleDistance = compactors[loop.SourceSide + 1 & 3].GetPosition(loop);
                        path.AddPoint(sourcePoint.XCoord, sourcePoint.YCoord);
                        switch (loop.SourceSide)
                        {
                            case 0:
                                // Source 0 passes side 1, so the two middle bends lie right of the
                                // box at that distance, one level with each end point.
                                path.AddPoint(nodeBox.X + nodeBox.Width + middleDistance, sourcePoint.YCoord);
                                path.AddPoint(nodeBox.X + nodeBox.Width + middleDistance, targetPoint.YCoord);
                                break;
                            case 1:
                                path.AddPoint(sourcePoint.XCoord, nodeBox.Y + nodeBox.Height + middleDistance);
                                path.AddPoint(targetPoint.XCoord, nodeBox.Y + nodeBox.Height + middleDistance);
                                break;
                            case 2:
                                path.AddPoint(nodeBox.X - middleDistance, sourcePoint.YCoord);
                                path.AddPoint(nodeBox.X - middleDistance, targetPoint.YCoord);
                                break;
                            case 3:
                                path.AddPoint(sourcePoint.XCoord, nodeBox.Y - middleDistance);
                                path.AddPoint(targetPoint.XCoord, nodeBox.Y - middleDistance);
                                break;
                        }
                        path.AddPoint(targetPoint.XCoord, targetPoint.YCoord);
                        break;
                    }
                    // The bend is chosen exactly as in the one-step case; only the interval
                    // directions in the first pass differ.
                    case 3:
                    {
                        Point2 sourcePoint = SelfLoopCalculator.ComputeLoopPoint(nodeBox, sourceOffset, sourceSide, compactors[loop.SourceSide].GetPosition(loop));
                        path.AddPoint(sourcePoint.XCoord, sourcePoint.YCoord);
                        Point2 targetPoint = SelfLoopCalculator.ComputeLoopPoint(nodeBox, targetOffset, targetSide, compactors[loop.TargetSide].GetPosition(loop));
                        if (targetSideEven)
                        {
                            path.AddPoint(sourcePoint.XCoord, targetPoint.YCoord);
                        }
                        else
                        {
                            path.AddPoint(targetPoint.XCoord, sourcePoint.YCoord);
                        }
                        path.AddPoint(targetPoint.XCoord, targetPoint.YCoord);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// When a provider is registered under this key, its per-edge value is used; otherwise the
        /// constructor's length applies to every edge. The two methods that follow work the same
        /// way.
        /// </summary>
        protected virtual double GetMinFirstSegmentLength(LayoutGraph graph, Edge edge)
        {
            ITypedAccessor accessor = graph.GetDataProvider(SelfLoopCalculator.MinimumFirstSegmentLengthKey);
            double result;
            if (accessor != null)
            {
                result = accessor.GetDoubleValue(edge);
            }
            else
            {
                result = this.firstSegmentLength;
            }
            return result;
        }

        protected virtual double GetMinLastSegmentLength(LayoutGraph graph, Edge edge)
        {
            ITypedAccessor accessor = graph.GetDataProvider(SelfLoopCalculator.MinimumLastSegmentLengthKey);
            double result;
            if (accessor != null)
            {
                result = accessor.GetDoubleValue(edge);
            }
            else
            {
                result = this.lastSegmentLength;
            }
            return result;
        }

        protected virtual double GetMinEdgeDistance(LayoutGraph graph, Edge edge)
        {
            ITypedAccessor accessor = graph.GetDataProvider(SelfLoopCalculator.MinimumEdgeDistanceKey);
            double result;
            if (accessor != null)
            {
                result = accessor.GetDoubleValue(edge);
            }
            else
            {
                result = this.edgeDistance;
            }
            return result;
        }

        /// <summary>
        /// Without a provider, this falls back to the largest of the constructor's spacing and
        /// segment lengths; for example, edge distance 5 and segment length 10 give 10.
        /// </summary>
        protected virtual double GetMinNodeDistance(LayoutGraph graph, Vertex node)
        {
            ITypedAccessor accessor = graph.GetDataProvider(SelfLoopCalculator.MinimumNodeDistanceKey);
            double result;
            if (accessor != null)
            {
                result = accessor.GetDoubleValue(node);
            }
            else
            {
                result = Math.Max(this.edgeDistance, Math.Max(this.firstSegmentLength, this.lastSegmentLength));
            }
            return result;
        }

        /// <summary>
        /// Places a loop end outside the box. The offset is taken relative to the box centre along
        /// the side, and distance pushes the point outward from that side. Any side other than 1, 2
        /// or 3 is treated as side 0. Example: a box at (0, 0) that is 40 by 20, with X offset 5,
        /// side 0 and distance 10, gives (25, -10).
        /// </summary>
        internal static Point2 ComputeLoopPoint(IRectangle box, Point2 offset, int side, double distance)
        {
            Point2 result;
            switch (side)
            {
                default:
                    result = new Point2(offset.XCoord + box.X + box.Width * 0.5, box.Y - distance);
                    break;
                case 1:
                    result = new Point2(box.X + box.Width + distance, box.Y + box.Height * 0.5 + offset.YCoord);
                    break;
                case 2:
                    result = new Point2(offset.XCoord + box.X + box.Width * 0.5, box.Y + box.Height + distance);
                    break;
                case 3:
                    result = new Point2(box.X - distance, box.Y + box.Height * 0.5 + offset.YCoord);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Sets the keys under which callers register the per-node and per-edge values that the
        /// GetMin methods read.
        /// </summary>
        static SelfLoopCalculator()
        {
            SelfLoopCalculator.MinimumNodeDistanceKey = "y.layout.hierarchic.incremental.SelfloopCalculator.MINIMUM_NODE_DISTANCE_DPKEY";
            SelfLoopCalculator.MinimumFirstSegmentLengthKey = "y.layout.hierarchic.incremental.SelfloopCalculator.MINIMUM_FIRST_SEGMENT_LENGTH_DPKEY";
            SelfLoopCalculator.MinimumLastSegmentLengthKey = "y.layout.hierarchic.incremental.SelfloopCalculator.MINIMUM_LAST_SEGMENT_LENGTH_DPKEY";
            SelfLoopCalculator.MinimumEdgeDistanceKey = "y.layout.hierarchic.incremental.SelfloopCalculator.MINIMUM_EDGE_DISTANCE_DPKEY";
        }

        /// <summary>
        /// Pool of LoopInfo records reused across calls; the code here only adds to it.
        /// </summary>
        private IObjectList loopList;

        /// <summary>
        /// Typed array view of loopList, refreshed at the start of each LayoutSelfLoops call.
        /// </summary>
        private SelfLoopCalculator.LoopInfo[] loops;

        public static readonly object MinimumNodeDistanceKey;

        public static readonly object MinimumFirstSegmentLengthKey;

        public static readonly object MinimumLastSegmentLengthKey;

        public static readonly object MinimumEdgeDistanceKey;

        private double firstSegmentLength;

        private double lastSegmentLength;

        private double edgeDistance;

        /// <summary>
        /// Holds one collected self-loop: its edge and its source and target side indices.
        /// </summary>
        internal sealed class LoopInfo
        {
            public LoopInfo()
            {
            }

            internal Edge Edge;

            internal int SourceSide;

            internal int TargetSide;
        }
    }
}
