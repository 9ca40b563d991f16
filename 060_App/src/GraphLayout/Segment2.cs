/*
 * Holds an axis-aligned segment as a start point, an end point and a vertical flag, and reads its
 * extents along and across the axis from those points. For a vertical segment the start and end
 * axis values and the length come from x, and the offsets and thickness come from y. For a
 * horizontal segment the roles swap. It also keeps two neighbouring SweepEvent references, a
 * one-way lock flag, and bound and mark fields left open to the namespace.
 */
using App.Geometry;

namespace GraphLayout {
    internal class Segment2
    {
        public Point2 Start;

        public Point2 End;

        private SweepEvent[] neighbors;

        protected bool vertical;

        private bool locked;

        /// <summary>
        /// These start at the largest and the smallest float, so a running minimum or maximum taken
        /// against them takes the first value compared.
        /// </summary>
        internal float minBound = float.MaxValue;

        internal float maxBound = float.MinValue;

        internal bool marked;

        public Segment2(double x1, double y1, double x2, double y2, bool isVertical)
        {
            Start = new Point2(x1, y1);
            End = new Point2(x2, y2);
            neighbors = new SweepEvent[2];
            vertical = isVertical;
        }

        public virtual void SetNeighbors(SweepEvent first, SweepEvent second)
        {
            neighbors[0] = first;
            neighbors[1] = second;
        }

        /// <summary>
        /// There is no matching unlock here; once set, locked stays true.
        /// </summary>
        public virtual void Lock()
        {
            locked = true;
        }

        public virtual SweepEvent GetFirstNeighbor()
        {
            return neighbors[0];
        }

        public virtual SweepEvent GetSecondNeighbor()
        {
            return neighbors[1];
        }

        /// <summary>
        /// Computes end minus start, not an absolute value. A vertical segment from (10, 0) to (30,
        /// 4) has length 20 and thickness 4, and swapping the points gives negative results.
        /// </summary>
        public virtual double GetLength()
        {
            if (vertical) {
                return End.XCoord - Start.XCoord;
            }
            return End.YCoord - Start.YCoord;
        }

        public virtual double GetThickness()
        {
            if (vertical) {
                return End.YCoord - Start.YCoord;
            }
            return End.XCoord - Start.XCoord;
        }

        public virtual double GetCenterX()
        {
            return (Start.XCoord + End.XCoord) / 2.0;
        }

        public virtual double GetCenterY()
        {
            return (Start.YCoord + End.YCoord) / 2.0;
        }

        public virtual double GetStartAxis()
        {
            if (vertical) {
                return Start.XCoord;
            }
            return Start.YCoord;
        }

        public virtual double GetEndAxis()
        {
            if (vertical) {
                return End.XCoord;
            }
            return End.YCoord;
        }

        public virtual double GetStartOffset()
        {
            if (!vertical) {
                return Start.XCoord;
            }
            return Start.YCoord;
        }

        public virtual double GetEndOffset()
        {
            if (!vertical) {
                return End.XCoord;
            }
            return End.YCoord;
        }

        public virtual bool GetVertical()
        {
            return vertical;
        }

        public virtual bool IsLocked()
        {
            return locked;
        }

        public override string ToString()
        {
            return "[" + (vertical ? "vertical" : "horizontal") + ";(" + Start + ")(" + End + ")]";
        }
    }
}
