/*
 * Wraps a subtree shape so layout code can place it in a working orientation. The constructor
 * keeps the given shape and orientation matrix and builds a working copy transformed by the
 * matrix's inverse. Geometry queries, moves and placements then act on that copy, and the stored
 * shape reflects them only once Apply writes the copy back through the matrix. Placement methods
 * measure one side border of the copy against a caller's border function and translate the copy
 * along that side's direction. Expand methods merge a side border into the caller's border, Shrink
 * methods merge the caller's border into a side border, taking the minimum for sides whose
 * direction components sum below zero and the maximum otherwise.
 */
using System;
using GraphLayout;
using Collections;
using App.Geometry;
using GraphAlgorithms;
using Algorithms;
using Geometry;

namespace TreeLayout
{
    internal class LayoutNodeWrapper
    {
        /// <summary>
        /// Shape passed to the constructor; after construction only Apply passes it anywhere, and
        /// GetOriginalShape returns it.
        /// </summary>
        private GenericTreeLayouter.SubtreeShape originalShape;

        /// <summary>
        /// Its inverse produced the working copy, and Apply passes the matrix itself to
        /// TransformInto when writing the copy back.
        /// </summary>
        private TreeLayoutBase.OrientationMatrix modificationMatrix;
        /// <summary>
        /// Working copy that every positional getter, move, placement and border operation in this
        /// class reads or changes.
        /// </summary>
        private GenericTreeLayouter.SubtreeShape transformedShape;

        /// <summary>
        /// Sets no fields, so the shape, matrix and working copy stay null; only derived types can
        /// call it.
        /// </summary>
        protected LayoutNodeWrapper()
        {
        }

        /// <summary>
        /// Both arguments are checked before any field is assigned, so a null argument throws
        /// ArgumentNullException and no field is set. The working copy comes from the inverse of
        /// matrix, while Apply later uses matrix in the other direction.
        /// </summary>
        internal LayoutNodeWrapper(TreeLayoutBase.OrientationMatrix matrix, GenericTreeLayouter.SubtreeShape shape)
        {
            if (shape == null)
            {
                throw new ArgumentNullException("originalShape was null");
            }
            if (matrix == null)
            {
                throw new ArgumentNullException("modificationMatrix was null");
            }
            originalShape = shape;
            modificationMatrix = matrix;
            transformedShape = shape.CreateTransformed(matrix.GetInverse());
        }

        internal virtual void MoveBy(double dx, double dy)
        {
            transformedShape.AddBendPoint(dx, dy);
        }

        /// <summary>
        /// Returns one of the copy's border functions by index; GetPointForSide maps North to 0,
        /// East to 1, South to 2 and any other direction to 3.
        /// </summary>
        internal virtual PiecewiseFunction GetPoint(int index)
        {
            return transformedShape.GetBorderLine(index);
        }

        internal virtual RectangleBase GetBounds()
        {
            return transformedShape.Bounds;
        }

        internal virtual double GetConnectorX()
        {
            return transformedShape.ConnectorX;
        }

        internal virtual double GetConnectorY()
        {
            return transformedShape.ConnectorY;
        }

        internal virtual double GetMaxY()
        {
            return transformedShape.MaxY;
        }

        /// <summary>
        /// Midpoint of the copy's horizontal extent, e.g. MinX 10 and MaxX 30 give 20; GetCenterY
        /// does the same with the vertical extent.
        /// </summary>
        internal virtual double GetCenterX()
        {
            return (transformedShape.MaxX + transformedShape.MinX) * 0.5;
        }

        internal virtual double GetCenterY()
        {
            return (transformedShape.MaxY + transformedShape.MinY) * 0.5;
        }

        internal virtual double GetMaxX()
        {
            return transformedShape.MaxX;
        }

        internal virtual double GetMinX()
        {
            return transformedShape.MinX;
        }

        internal virtual double GetMinY()
        {
            return transformedShape.MinY;
        }

        internal virtual double GetOriginX()
        {
            return transformedShape.OriginX;
        }

        internal virtual double GetOriginY()
        {
            return transformedShape.OriginY;
        }

        /// <summary>
        /// Acts only on the working copy; the stored shape changes only when Apply runs, which is
        /// why callers follow Commit with Apply.
        /// </summary>
        internal virtual void Commit()
        {
            transformedShape.AddBendSegments();
        }

        /// <summary>
        /// Adds distance past the maximum edge, e.g. MaxX 50 and distance 10 give 60; GetLeftOf and
        /// GetTopOf subtract it from the minimum edge instead.
        /// </summary>
        internal virtual double GetRightOf(double distance)
        {
            return GetMaxX() + distance;
        }

        internal virtual double GetBottomOf(double distance)
        {
            return GetMaxY() + distance;
        }

        internal virtual double GetLeftOf(double distance)
        {
            return GetMinX() - distance;
        }

        internal virtual double GetTopOf(double distance)
        {
            return GetMinY() - distance;
        }

        /// <summary>
        /// Merges other's working borders into this copy, then applies both wrappers so each stored
        /// shape matches its working copy; other must not be null because its copy is read
        /// directly.
        /// </summary>
        internal virtual void AbsorbShape(LayoutNodeWrapper other)
        {
            transformedShape.CopyBordersFrom(other.transformedShape);
            Apply();
            other.Apply();
        }

        internal virtual void OffsetXRight(double distance)
        {
            ShiftX(distance);
        }

        /// <summary>
        /// Up means negative y here: a distance of 5 becomes a shift of -5, as OffsetXLeft does on
        /// x; OffsetY and OffsetXRight pass the distance through unchanged.
        /// </summary>
        internal virtual void OffsetYUp(double distance)
        {
            ShiftY(-distance);
        }

        internal virtual void ShiftY(double distance)
        {
            SetOffset(0.0, distance);
        }

        internal virtual void OffsetY(double distance)
        {
            ShiftY(distance);
        }

        internal virtual void OffsetXLeft(double distance)
        {
            ShiftX(-distance);
        }

        internal virtual void ShiftX(double distance)
        {
            SetOffset(distance, 0.0);
        }

        /// <summary>
        /// Every Shift, Offset, Place and CenterAt method of this class ends in this single
        /// translation of the working copy.
        /// </summary>
        internal virtual void SetOffset(double dx, double dy)
        {
            transformedShape.Translate(dx, dy);
        }

        internal virtual GenericTreeLayouter.SubtreeShape GetOriginalShape()
        {
            return originalShape;
        }

        /// <summary>
        /// Writes the working copy back into the stored shape through the matrix.
        /// </summary>
        internal virtual void Apply()
        {
            transformedShape.TransformInto(originalShape, modificationMatrix);
        }

        /// <summary>
        /// The numbered Port variants map 0 to North (through PlaceAtPortChecked), 1 to East, 2 to
        /// South and 3 to West; the variants without Gap use a gap of 0, and none of them clamps.
        /// </summary>
        internal virtual TreeLayoutBase.CompassDirection PlaceAtPort2Gap(PiecewiseFunction border, double gap)
        {
            return PlaceTowards(TreeLayoutBase.CompassDirection.South, border, gap, clampNegative: false);
        }

        internal virtual TreeLayoutBase.CompassDirection PlaceAtPort1Gap(PiecewiseFunction border, double gap)
        {
            return PlaceTowards(TreeLayoutBase.CompassDirection.East, border, gap, clampNegative: false);
        }

        internal virtual TreeLayoutBase.CompassDirection PlaceAtPort3Gap(PiecewiseFunction border, double gap)
        {
            return PlaceTowards(TreeLayoutBase.CompassDirection.West, border, gap, clampNegative: false);
        }

        internal virtual TreeLayoutBase.CompassDirection PlaceAtPort0Gap(PiecewiseFunction border, double gap)
        {
            return PlaceAtPortChecked(border, gap, clampNegative: false);
        }

        internal virtual TreeLayoutBase.CompassDirection PlaceAtPort2(PiecewiseFunction border)
        {
            return PlaceTowards(TreeLayoutBase.CompassDirection.South, border, 0.0, clampNegative: false);
        }

        internal virtual TreeLayoutBase.CompassDirection PlaceAtPort1(PiecewiseFunction border)
        {
            return PlaceTowards(TreeLayoutBase.CompassDirection.East, border, 0.0, clampNegative: false);
        }

        internal virtual TreeLayoutBase.CompassDirection PlaceAtPort3(PiecewiseFunction border)
        {
            return PlaceTowards(TreeLayoutBase.CompassDirection.West, border, 0.0, clampNegative: false);
        }

        internal virtual TreeLayoutBase.CompassDirection PlaceAtPort0(PiecewiseFunction border)
        {
            return PlaceAtPortChecked(border, 0.0, clampNegative: false);
        }

        /// <summary>
        /// Only entry point through which a caller can choose clampNegative.
        /// </summary>
        internal virtual TreeLayoutBase.CompassDirection PlaceAtPortChecked(PiecewiseFunction border, double gap, bool clampNegative)
        {
            return PlaceTowards(TreeLayoutBase.CompassDirection.North, border, gap, clampNegative);
        }

        /// <summary>
        /// Translates the copy by the x and y components of the computed offset and returns that
        /// offset so the caller sees the move applied.
        /// </summary>
        private TreeLayoutBase.CompassDirection PlaceTowards(TreeLayoutBase.CompassDirection side, PiecewiseFunction border, double gap, bool clampNegative)
        {
            TreeLayoutBase.CompassDirection offset = ComputeOffset(side, border, gap, clampNegative);
            SetOffset(offset.GetComponent(0), offset.GetComponent(1));
            return offset;
        }

        /// <summary>
        /// The offset is the side direction scaled by distance minus gap: distance 30 and gap 10
        /// give 20. With distance 4 and gap 10 the result is -6, which moves the copy the other way
        /// unless clampNegative turns it into Zero.
        /// </summary>
        private TreeLayoutBase.CompassDirection ComputeOffset(TreeLayoutBase.CompassDirection side, PiecewiseFunction border, double gap, bool clampNegative)
        {
            double d = GetDistanceToSide(side, border) - gap;
            if (clampNegative && d < 0.0)
            {
                return TreeLayoutBase.CompassDirection.Zero;
            }
            return side.Scale(d);
        }

        /// <summary>
        /// The sign of the direction's component sum picks the operand order of MinimumDifference:
        /// for a negative sum the caller's border is the receiver and the side border the argument,
        /// otherwise the side border is the receiver.
        /// </summary>
        internal virtual double GetDistanceToSide(TreeLayoutBase.CompassDirection side, PiecewiseFunction border)
        {
            double result;
            if (side.Sum() < 0.0)
            {
                result = border.MinimumDifference(GetPointForSide(side));
            }
            else
            {
                result = GetPointForSide(side).MinimumDifference(border);
            }
            return result;
        }

        internal virtual double GetDistanceToIndex(int index, PiecewiseFunction border)
        {
            return GetDistanceToSide(TreeLayoutBase.CompassDirection.FromIndex(index), border);
        }

        /// <summary>
        /// Directions other than North, East and South, including West, all fall through to border
        /// 3.
        /// </summary>
        internal virtual PiecewiseFunction GetPointForSide(TreeLayoutBase.CompassDirection side)
        {
            if (side.Equals(TreeLayoutBase.CompassDirection.North))
            {
                return GetPoint(0);
            }
            if (side.Equals(TreeLayoutBase.CompassDirection.East))
            {
                return GetPoint(1);
            }
            if (side.Equals(TreeLayoutBase.CompassDirection.South))
            {
                return GetPoint(2);
            }
            return GetPoint(3);
        }

        internal virtual PiecewiseFunction ExpandToSide1(PiecewiseFunction border)
        {
            return ExpandTo(TreeLayoutBase.CompassDirection.East, border);
        }

        internal virtual PiecewiseFunction ExpandToSide2(PiecewiseFunction border)
        {
            return ExpandTo(TreeLayoutBase.CompassDirection.South, border);
        }

        internal virtual PiecewiseFunction ExpandToSide3(PiecewiseFunction border)
        {
            return ExpandTo(TreeLayoutBase.CompassDirection.West, border);
        }

        internal virtual PiecewiseFunction ExpandToSide0(PiecewiseFunction border)
        {
            return ExpandTo(TreeLayoutBase.CompassDirection.North, border);
        }

        /// <summary>
        /// Changes the caller's border in place and returns that same object: ApplyMin for
        /// negative-sum sides, ApplyMax for the others.
        /// </summary>
        private PiecewiseFunction ExpandTo(TreeLayoutBase.CompassDirection side, PiecewiseFunction border)
        {
            PiecewiseFunction sideBorder = GetPointForSide(side);
            if (side.Sum() < 0.0)
            {
                border.ApplyMin(sideBorder);
            }
            else
            {
                border.ApplyMax(sideBorder);
            }
            return border;
        }

        internal virtual void ShrinkToSide1(PiecewiseFunction border)
        {
            ShrinkTo(TreeLayoutBase.CompassDirection.East, border);
        }

        internal virtual void ShrinkToSide2(PiecewiseFunction border)
        {
            ShrinkTo(TreeLayoutBase.CompassDirection.South, border);
        }

        internal virtual void ShrinkToSide3(PiecewiseFunction border)
        {
            ShrinkTo(TreeLayoutBase.CompassDirection.West, border);
        }

        internal virtual void ShrinkToSide0(PiecewiseFunction border)
        {
            ShrinkTo(TreeLayoutBase.CompassDirection.North, border);
        }

        /// <summary>
        /// Unlike ExpandTo, this writes into the wrapper's own side border and returns nothing.
        /// </summary>
        private void ShrinkTo(TreeLayoutBase.CompassDirection side, PiecewiseFunction border)
        {
            PiecewiseFunction sideBorder = GetPointForSide(side);
            if (side.Sum() < 0.0)
            {
                sideBorder.ApplyMin(border);
            }
            else
            {
                sideBorder.ApplyMax(border);
            }
        }

        /// <summary>
        /// Absorbs the list elements in iteration order, each cast to LayoutNodeWrapper, so any
        /// other element type throws InvalidCastException; each absorbed wrapper is also applied.
        /// </summary>
        internal virtual void AbsorbChildShapes(IObjectList children)
        {
            IObjectIterator iterator = children.GetIterator();
            while (iterator.HasNext)
            {
                LayoutNodeWrapper child = (LayoutNodeWrapper)iterator.Next();
                AbsorbShape(child);
            }
        }

        internal virtual RectangleBase GetCoreBounds()
        {
            return transformedShape.CoreBounds;
        }

        /// <summary>
        /// Moves the copy so its origin lands on (x, y): origin (5, 5) and target (20, 10) give an
        /// offset of (15, 5).
        /// </summary>
        internal virtual void CenterAt(double x, double y)
        {
            SetOffset(x - GetOriginX(), y - GetOriginY());
        }

        /// <summary>
        /// East side first, then West; ShrinkToInnerSides does South, then North.
        /// </summary>
        internal virtual void ShrinkToOuterSides(PiecewiseFunction border)
        {
            ShrinkToSide1(border);
            ShrinkToSide3(border);
        }

        internal virtual void ShrinkToInnerSides(PiecewiseFunction border)
        {
            ShrinkToSide2(border);
            ShrinkToSide0(border);
        }

        /// <summary>
        /// Extent of the working copy along y; GetWidth does the same along x.
        /// </summary>
        internal virtual double GetHeight()
        {
            return GetMaxY() - GetMinY();
        }

        internal virtual TreeLayoutBase.OrientationMatrix GetModificationMatrix()
        {
            return modificationMatrix;
        }

        internal virtual double GetWidth()
        {
            return GetMaxX() - GetMinX();
        }
    }
}
