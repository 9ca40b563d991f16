/*
 * Places edge labels along one segment of an edge route that has been clipped to keep a border
 * distance from both end nodes. FilterCandidates walks the clipped route segment by segment and
 * samples spots along each segment with ComputeRatios. It turns each spot and each allowed side
 * into a label corner with ComputeLabelLocation plus an outward offset, and records the choice in
 * a SegmentLabelParameter. ComputePosition replays one such parameter against the current route to
 * get the corner back. CreateModelParameter maps arbitrary label bounds to the parameter of the
 * nearest candidate.
 */
using System;

namespace App.Maps {
    
    internal class SegmentLabelModel : INodeLabelModel {
        
        /// <summary>
        /// Numeric value of the Anchor passed in; 0 yields the single center position and 1 the
        /// side positions 3 and 4, and GetPositions throws for any other value.
        /// </summary>
        private sbyte mode;
        
        /// <summary>
        /// Length of the first offset ring in FilterCandidates, applied to the normalized offset
        /// direction.
        /// </summary>
        private double offsetScale = 1;
        
        /// <summary>
        /// FilterCandidates keeps adding offset rings while the grown offset is shorter than this
        /// limit, with at most five rings.
        /// </summary>
        private double offsetLimit = 1;
        
        /// <summary>
        /// Scales the number of samples per segment in ComputeRatios; 1 keeps the base count.
        /// </summary>
        private double density = 1;
        
        /// <summary>
        /// Clearance passed to ClipRouteToNodes so label positions keep away from both end nodes.
        /// </summary>
        private double nodeBorderDistance = 9.125;
        
        /// <summary>
        /// Uses position 2, which PlaceAbove and PlaceLeft both treat as above and left whatever
        /// the segment's direction.
        /// </summary>
        private static readonly SegmentLabelModel.SegmentLabelParameter defaultSideParameter;
        
        private static readonly SegmentLabelModel.SegmentLabelParameter defaultCenterParameter;
        
        public SegmentLabelModel(Anchor mode) {
            this.mode = ((sbyte) (mode));
        }
        
        public virtual void SetOffset(double scale, double limit) {
            this.offsetScale = scale;
            this.offsetLimit = limit;
        }
        
        public virtual double Density {
            set {
                this.density = value;
            }
        }
        
        public virtual double NodeBorderDistance {
            set {
                this.nodeBorderDistance = value;
            }
        }
        
        public virtual object DefaultParameter {
            get {
                // Side mode falls back to the above-left parameter, every other mode to the
                // centered one; both name segment 0, ratio 0 and no offset.
                if ((this.mode == 1)) {
                    return SegmentLabelModel.defaultSideParameter;
                }
                return SegmentLabelModel.defaultCenterParameter;
            }
        }
        
        public virtual App.Geometry.Point2 ComputePosition(
                    App.Geometry.Extent labelSize, 
                    IPathLayout path, 
                    IRectangle sourceNode, 
                    IRectangle targetNode, 
                    object parameter) {
            // A null parameter means the model's default; any other object must be a
            // SegmentLabelParameter or the cast throws.
            SegmentLabelModel.SegmentLabelParameter modelParameter = ((SegmentLabelModel.SegmentLabelParameter)(parameter!=null ? parameter : this.DefaultParameter));
            int segmentNumber = modelParameter.SegmentNumber;
            sbyte labelPosition = modelParameter.LabelPosition;
            double ratio = modelParameter.Ratio;
            App.Geometry.Vector offsetVector = modelParameter.OffsetVector;
            // The route is clipped the same way as in FilterCandidates, so segment numbers stored
            // there index the same segments here.
            App.Geometry.PointPath clippedPath = LayoutUtilities.ClipRouteToNodes(path, sourceNode, targetNode, this.nodeBorderDistance);
            App.Geometry.LineSegment segment = clippedPath.GetSegment(segmentNumber);
            // When no segment has that number, the label goes to the source node's X/Y corner.
            if ((segment == null)) {
                return new App.Geometry.Point2(sourceNode.X, sourceNode.Y);
            }
            App.Geometry.Point2 start = segment.FirstEndPoint;
            App.Geometry.Point2 end = segment.SecondEndPoint;
            // When GetReversedScope returns 0, the segment's own end is replaced by a point 1e-6
            // from its start. That point lies in the direction from the source end to the target
            // end, each taken as node center plus its path point. ComputeLabelLocation then works
            // on that direction; if both ends coincide, the +x direction is used.
            if ((segment.GetReversedScope() == 0)) {
                double dx = ((targetNode.X 
                            + (targetNode.Width * 0.5)) 
                            + (path.TargetPoint.XCoord 
                            - ((sourceNode.X 
                            + (sourceNode.Width * 0.5)) 
                            + path.SourcePoint.XCoord)));
                double dy = ((targetNode.Y 
                            + (targetNode.Height * 0.5)) 
                            + (path.TargetPoint.YCoord 
                            - ((sourceNode.Y 
                            + (sourceNode.Height * 0.5)) 
                            + path.SourcePoint.YCoord)));
                if (((dx == 0) 
                            && (dy == 0))) {
                    end = new App.Geometry.Point2((start.XCoord + 1E-06), start.YCoord);
                }
                else {
                    double length = Math.Sqrt(((dx * dx) 
                                    + (dy * dy)));
                    end = new App.Geometry.Point2((start.XCoord 
                                    + (1E-06 * (dx / length))), (start.YCoord 
                                    + (1E-06 * (dy / length))));
                }
            }
            // ComputeLabelLocation returns a corner relative to the segment start, so the stored
            // offset and then the start are added to get absolute coordinates.
            App.Geometry.Point2 anchor = this.ComputeLabelLocation(ratio, start, end, labelSize, labelPosition);
            App.Geometry.Point2 location = App.Geometry.Vector.Add(anchor, offsetVector);
            location = App.Geometry.Point2.Add(location, start);
            return location;
        }
        
        public virtual GraphAlgorithms.ObjectLinkedList FilterCandidates(
                    IEdgeLabelHolder label, 
                    IPathLayout path, 
                    IRectangle sourceNode, 
                    IRectangle targetNode) {
            sbyte[] positions = SegmentLabelModel.GetPositions(this.mode);
            App.Geometry.Extent box = label.Box;
            double width = box.Width;
            double height = box.Height;
            GraphAlgorithms.ObjectLinkedList candidates = new GraphAlgorithms.ObjectLinkedList();
            App.Geometry.PointPath clippedPath = LayoutUtilities.ClipRouteToNodes(path, sourceNode, targetNode, this.nodeBorderDistance);
            App.Geometry.IPointHolder cursor = clippedPath.GetPointIterator();
            // A route without points yields an empty candidate list.
            if ((cursor.IsValid == false)) {
                App.Geometry.Point2 fallbackLocation = new App.Geometry.Point2(sourceNode.X, sourceNode.Y);
                EdgePlacedLabel fallbackLabel = new EdgePlacedLabel(fallbackLocation, box, label, null);
                return candidates;
            }
            // One entry per segment, filled by MeasureSegments with each segment's share of the
            // total length and the route length before it.
            double[] segmentRatios = new double[(clippedPath.PointCount() - 1)];
            double[] segmentOffsets = new double[(clippedPath.PointCount() - 1)];
            double totalLength = this.MeasureSegments(clippedPath, segmentRatios, segmentOffsets);
            App.Geometry.Point2 current = cursor.Point;
            cursor.Advance();
            int segmentIndex = 0;
            for (; cursor.IsValid; ) {
                App.Geometry.Point2 previous = current;
                current = cursor.Point;
                double dx = (current.X - previous.X);
                double dy = (current.Y - previous.Y);
                // Sample ratios depend on the segment's direction and the label size, so they are
                // recomputed for each segment.
                double[] ratios = this.ComputeRatios(dx, dy, width, height);
                for (int i = 0; (i < positions.Length); i++) {
                    bool isCenter = false;
                    if ((positions[i] == 0)) {
                        isCenter = true;
                    }
                    // The step points away from the segment for side positions and is the zero
                    // vector for the center position 0.
                    App.Geometry.Vector step = this.GetOffsetVector(dx, dy, width, height, ((Quadrant)(positions[i])));
                    App.Geometry.Vector offset = App.Geometry.Vector.Normalized(step);
                    offset.Scale(this.offsetScale);
                    int maxSteps = 5;
                    int stepCount = 1;
                    // Each pass emits one candidate per ratio, then moves the offset one step
                    // further out. Center mode stops after the first pass; side modes go on while
                    // the offset is shorter than offsetLimit, for at most maxSteps passes.
                    // Example: step length 10, offsetScale 1 and offsetLimit 25 give passes at
                    // offset lengths 1, 11 and 21, then 31 ends the loop.
                    while (true) {
                        for (int j = 0; (j < ratios.Length); j++) {
                            double ratio = ratios[j];
                            App.Geometry.Point2 anchor = this.ComputeLabelLocation(ratio, previous, current, box, positions[i]);
                            App.Geometry.Point2 location = App.Geometry.Vector.Add(anchor, offset);
                            location = App.Geometry.Point2.Add(location, previous);
                            // Position along the whole route as a fraction: the share before this
                            // segment plus ratio times the segment's share. Example: segments 30
                            // and 10 long (total 40), ratio 0.5 on the second gives 30/40 + 0.5 ×
                            // 0.25 = 0.875.
                            double absRatio = ((segmentOffsets[segmentIndex] / totalLength) 
                                        + (ratio * segmentRatios[segmentIndex]));
                            SegmentLabelModel.SegmentLabelParameter parameter = new SegmentLabelModel.SegmentLabelParameter(segmentIndex, ratio, offset, positions[i], absRatio);
                            EdgePlacedLabel candidate = new EdgePlacedLabel(location, box, parameter, label, isCenter);
                            candidates.Add(candidate);
                        }
                        offset.Add(step);
                        if (((offset.Length() 
                                    < this.offsetLimit) 
                                    && ((this.mode != 0) 
                                    && (stepCount < maxSteps)))) {
                            stepCount = (stepCount + 1);
                            continue;
                        }
                        break;
                    }
                }
                cursor.Advance();
                segmentIndex = (segmentIndex + 1);
            }
            return candidates;
        }
        
        public virtual object CreateModelParameter(
                    App.Geometry.Rectangle2 labelBounds, 
                    IPathLayout path, 
                    IRectangle sourceNode, 
                    IRectangle targetNode) {
            // Wrapping the bounds in a slot lets FilterCandidates generate the same candidates it
            // would for a real label of that size.
            EdgeLabelSlot slot = new EdgeLabelSlot();
            slot.Box = labelBounds;
            GraphAlgorithms.ObjectLinkedList candidates = this.FilterCandidates(slot, path, sourceNode, targetNode);
            if (candidates.Empty) {
                return this.DefaultParameter;
            }
            // The candidate nearest to the bounds' location decides the parameter; an empty list
            // or no nearest candidate gives the default.
            PlacedLabel closest = GraphLayout.LabelPlacer.FindNearest(candidates, labelBounds.Location);
            if ((closest == null)) {
                return this.DefaultParameter;
            }
            return closest.ModelParameter;
        }
        
        public virtual App.Geometry.Vector GetOffsetVector(
                    double dx, 
                    double dy, 
                    double width, 
                    double height, 
                    Quadrant quadrant) {
            // The center position needs no offset.
            if ((((sbyte)(quadrant)) == 0)) {
                return new App.Geometry.Vector(0, 0);
            }
            double absDx = Math.Abs(dx);
            double absDy = Math.Abs(dy);
            // dy / dx is NaN only when both are zero, and slope 1 is used then. When dx is 0 and
            // dy is not, slope is infinite, the horizontal branch is taken and halfHeight / slope
            // becomes 0.
            double slope = (dy / dx);
            if (Double.IsNaN(slope)) {
                slope = 1;
            }
            width = Math.Max(0.01, width);
            height = Math.Max(0.01, height);
            double boxSlope = (height / width);
            double halfWidth = (width * 0.5);
            double halfHeight = (height * 0.5);
            // Segments flatter than the label box diagonal get a vertical shift, steeper ones a
            // horizontal shift. The shift is half the box's extent plus how far the line climbs
            // across half the box, so the box clears the line. Example: a 40×20 label on dx 100,
            // dy 0 gives a vertical shift of 10; position 3 with dx > 0 counts as above, so the
            // result is (0, -10).
            if ((absDy < (absDx * boxSlope))) {
                double verticalShift = (halfHeight 
                            + Math.Abs((halfWidth * slope)));
                if (SegmentLabelModel.PlaceAbove(((sbyte)(quadrant)), dx, dy)) {
                    return new App.Geometry.Vector(0, -verticalShift);
                }
                return new App.Geometry.Vector(0, verticalShift);
            }
            double horizontalShift = (halfWidth 
                        + Math.Abs((halfHeight / slope)));
            if (SegmentLabelModel.PlaceLeft(((sbyte)(quadrant)), dx, dy)) {
                return new App.Geometry.Vector(-horizontalShift, 0);
            }
            return new App.Geometry.Vector(horizontalShift, 0);
        }
        
        /// <summary>
        /// Mode 0 gives only position 0 (the array's default value); mode 1 gives positions 3 and
        /// 4.
        /// </summary>
        private static sbyte[] GetPositions(sbyte mode) {
            if ((mode == 0)) {
                sbyte[] centerPositions = new sbyte[1];
                return centerPositions;
            }
            if ((mode == 1)) {
                sbyte[] sidePositions = new sbyte[2];
                sidePositions[0] = ((sbyte)(3));
                sidePositions[1] = ((sbyte)(4));
                return sidePositions;
            }
            throw new System.ArgumentException(("Unknown model mode " + mode));
        }
        
        /// <summary>
        /// The sample count is how many label lengths fit along the segment's dominant axis, at
        /// least 2, then scaled by density and capped at 20. Ratios run evenly from 0 to 1.
        /// Example: dx 100, dy 0 and width 30 give 3 samples (0, 0.5, 1); density 2 turns this into
        /// 3 + 1 × 2 = 5 samples (0, 0.25, 0.5, 0.75, 1).
        /// </summary>
        private double[] ComputeRatios(double dx, double dy, double width, double height) {
            dx = Math.Abs(dx);
            dy = Math.Abs(dy);
            width = Math.Max(0.01, width);
            int count;
            if ((dy < (dx * height / width))) {
                count = Math.Max(2, ((int)(Math.Floor((dx / width)))));
            }
            else {
                count = Math.Max(2, ((int)(Math.Floor((dy / height)))));
            }
            count = ((int)((count + ((this.density - 1) * (count - 1)))));
            count = Math.Min(count, 20);
            double step = (1 / ((double)(count - 1)));
            double[] ratios = new double[count];
            // ratios[0] keeps its default 0, the loop fills the inner values, and the last entry
            // is set to exactly 1.
            for (int i = (count - 2); (i > 0); i = (i - 1)) {
                ratios[i] = (step * i);
            }
            ratios[(count - 1)] = 1;
            return ratios;
        }
        
        /// <summary>
        /// Returns the label's upper-left corner relative to start. Along the dominant axis, both
        /// ends of the usable stretch move inward by half the label plus a gap of 1, and the other
        /// coordinate follows the line. Side positions shift the stretch sideways by the same
        /// amount GetOffsetVector computes. ratio then interpolates inside the stretch.
        /// </summary>
        private App.Geometry.Point2 ComputeLabelLocation(
                    double ratio, 
                    App.Geometry.Point2 start, 
                    App.Geometry.Point2 end, 
                    App.Geometry.Extent labelSize, 
                    sbyte position) {
            double dx = (end.X - start.X);
            double dy = (end.Y - start.Y);
            // absDx is kept above zero only for the flat-versus-steep test; slope still uses the
            // signed dx.
            double absDx = Math.Max(0.00000010000000000000001, Math.Abs(dx));
            double absDy = Math.Abs(dy);
            double slope = (dy / dx);
            if (Double.IsNaN(slope)) {
                slope = 1;
            }
            double width = Math.Max(0.01, labelSize.Width);
            double height = Math.Max(0.01, labelSize.Height);
            double boxSlope = (height / width);
            double gap = 1;
            double startX;
            double startY;
            double endX;
            double endY;
            double halfWidth = (width * 0.5);
            double halfHeight = (height * 0.5);
            if ((absDy < (absDx * boxSlope))) {
                if ((dx > 0)) {
                    startX = (gap + halfWidth);
                }
                else {
                    startX = -(gap + halfWidth);
                }
                endX = (dx - startX);
                startY = (slope * startX);
                endY = (dy - startY);
                if ((position != 0)) {
                    double verticalShift = (halfHeight 
                                + Math.Abs((halfWidth * slope)));
                    if (SegmentLabelModel.PlaceAbove(position, dx, dy)) {
                        startY = (startY - verticalShift);
                        endY = (endY - verticalShift);
                    }
                    else {
                        startY = (startY + verticalShift);
                        endY = (endY + verticalShift);
                    }
                }
            }
            else {
                double inverseSlope = (1 / slope);
                if ((dy > 0)) {
                    startY = (gap + halfHeight);
                }
                else {
                    startY = -(gap + halfHeight);
                }
                endY = (dy - startY);
                startX = (startY / slope);
                endX = (dx - startX);
                if ((position != 0)) {
                    double horizontalShift = (halfWidth 
                                + Math.Abs((halfHeight * inverseSlope)));
                    if (SegmentLabelModel.PlaceLeft(position, dx, dy)) {
                        startX = (startX - horizontalShift);
                        endX = (endX - horizontalShift);
                    }
                    else {
                        startX = (startX + horizontalShift);
                        endX = (endX + horizontalShift);
                    }
                }
            }
            double spanX = (endX - startX);
            double spanY = (endY - startY);
            // When the segment is too short for the label, the shrunk stretch runs backwards and
            // the label goes to its midpoint instead. Example: start (0,0), end (100,0), a 20×10
            // label, ratio 0.5, center: the stretch is 11 to 89 and the result is (40, -5). With
            // end (10,0) the stretch is 11 to -1, so its midpoint 5 gives x = -5.
            if ((!((spanX * dx) < 0) 
                        && ((spanY * dy) >= 0))) {
                return new App.Geometry.Point2(((startX + (spanX * ratio)) 
                                - halfWidth), ((startY + (spanY * ratio)) 
                                - halfHeight));
            }
            return new App.Geometry.Point2((((startX + endX) * 0.5) 
                            - halfWidth), (((startY + endY) * 0.5) 
                            - halfHeight));
        }
        
        /// <summary>
        /// Position 2 is always above. 3 is above on segments with dx &gt; 0 and 4 on segments with
        /// dx &lt; 0, so 3 and 4 stay on opposite sides of the segment relative to its direction.
        /// </summary>
        private static bool PlaceAbove(sbyte position, double dx, double dy) {
            if ((((position == 2) 
                        || ((dx > 0) 
                        && (position == 3))) 
                        || ((dx < 0) 
                        && (position == 4)))) {
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Position 2 is always left. 4 is left when dy &gt; 0 and 3 when dy &lt; 0, which matches
        /// PlaceAbove in keeping 3 and 4 on fixed sides relative to the segment's direction.
        /// </summary>
        private static bool PlaceLeft(sbyte position, double dx, double dy) {
            if ((((position == 2) 
                        || ((dy > 0) 
                        && (position == 4))) 
                        || ((dy < 0) 
                        && (position == 3)))) {
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Makes two passes over the points: the first sums the segment lengths, the second stores
        /// each segment's share of that total and the length before it. Both arrays need one entry
        /// per segment. A route without points returns 0 and fills nothing.
        /// </summary>
        private double MeasureSegments(App.Geometry.PointPath path, double[] ratios, double[] offsets) {
            App.Geometry.Point2 current = null;
            App.Geometry.Point2 previous = null;
            App.Geometry.IPointHolder cursor = path.GetPointIterator();
            if ((cursor.IsValid == false)) {
                return 0;
            }
            double totalLength = 0;
            current = cursor.Point;
            cursor.Advance();
            for (; cursor.IsValid; ) {
                previous = current;
                current = cursor.Point;
                double dx = (previous.X - current.X);
                double dy = (previous.Y - current.Y);
                totalLength = (totalLength + Math.Sqrt(((dx * dx) 
                                + (dy * dy))));
                cursor.Advance();
            }
            cursor = path.GetPointIterator();
            current = cursor.Point;
            cursor.Advance();
            double accumulated = 0;
            int index = 0;
            for (; cursor.IsValid; ) {
                previous = current;
                current = cursor.Point;
                double segmentDx = (previous.X - current.X);
                double segmentDy = (previous.Y - current.Y);
                double segmentLength = Math.Sqrt(((segmentDx * segmentDx) 
                                + (segmentDy * segmentDy)));
                offsets[index] = accumulated;
                ratios[index] = (segmentLength / totalLength);
                accumulated = (accumulated + segmentLength);
                index = (index + 1);
                cursor.Advance();
            }
            return totalLength;
        }
        
        static SegmentLabelModel() {
            SegmentLabelModel.defaultSideParameter = new SegmentLabelModel.SegmentLabelParameter(0, 0, new App.Geometry.Vector(0, 0), 2, 0);
            SegmentLabelModel.defaultCenterParameter = new SegmentLabelModel.SegmentLabelParameter(0, 0, new App.Geometry.Vector(0, 0), 0, 0);
        }
        
        public class SegmentLabelParameter {
            
            private int segmentNumber;
            
            private double ratio;
            
            private App.Geometry.Vector offsetVector;
            
            private sbyte labelPosition;
            
            /// <summary>
            /// Fraction of the whole clipped route, as computed in FilterCandidates;
            /// ComputePosition does not read it.
            /// </summary>
            private double absRatio;
            
            public SegmentLabelParameter(
                        int s, 
                        double r, 
                        App.Geometry.Vector v, 
                        sbyte p, 
                        double aRatio) {
                this.segmentNumber = s;
                this.ratio = r;
                this.offsetVector = new App.Geometry.Vector(v);
                this.labelPosition = p;
                this.absRatio = aRatio;
            }
            
            public virtual int SegmentNumber {
                get {
                    return this.segmentNumber;
                }
            }
            
            public virtual double Ratio {
                get {
                    return this.ratio;
                }
            }
            
            public virtual App.Geometry.Vector OffsetVector {
                get {
                    return this.offsetVector;
                }
            }
            
            public virtual sbyte LabelPosition {
                get {
                    return this.labelPosition;
                }
            }
            
            public virtual double AbsRatio {
                get {
                    return this.absRatio;
                }
            }
        }
    }
}
