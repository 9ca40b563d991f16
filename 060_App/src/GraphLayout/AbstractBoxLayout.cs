/*
 * Lays items out as evenly spaced rows and columns inside a box and keeps an edge list whose count
 * sizes the box. The size getters compute their values from origin, extent, spacing and margin
 * fields and from that count. Each setter changes one or two of those fields and then calls
 * ResetCursors, so the row and column cursors restart just past the first item. GetMinY and
 * GetMinX return successive positions from those cursors. CreateSize pairs the results of the
 * subclass hooks Offset and Scale.
 */
using System.Runtime.CompilerServices;
using App.Geometry;
using GraphAlgorithms;

namespace GraphLayout
{
    internal abstract class AbstractBoxLayout : IGeometryOptions
    {
        protected double leftOrigin;

        protected double columnSpacing = 10.0;

        protected double itemExtent = 20.0;

        protected double topOrigin;

        protected double rowSpacing = 10.0;

        protected double topExtent;

        protected double topMargin;

        protected double leftMargin;

        /// <summary>
        /// Next row position returned by GetMinY; ResetCursors puts it at topOrigin + topExtent.
        /// </summary>
        private double rowCursor;

        /// <summary>
        /// Next column position returned by GetMinX; ResetCursors puts it at leftOrigin +
        /// itemExtent.
        /// </summary>
        private double columnCursor;

        private EdgeList2 points;

        public AbstractBoxLayout()
        {
            // Runs after the field initializers, so with the defaults the row cursor starts at 0
            // and the column cursor at 20.
            this.ResetCursors();
        }

        [SpecialName]
        public virtual double GetWidth()
        {
            int count = this.GetCount();
            // The first item takes the full extent and each further item adds one spacing. With no
            // edges only the origin is left.
            if (count < 1)
            {
                return this.topOrigin;
            }
            // Example: topOrigin 0, topExtent 20, rowSpacing 10 and 3 edges give 0 + 20 + 2·10 =
            // 40.
            return this.topOrigin + this.topExtent + (double)(count - 1) * this.rowSpacing;
        }

        [SpecialName]
        public virtual double GetMaxX()
        {
            int count = this.GetCount();
            if (count < 1)
            {
                return this.leftOrigin;
            }
            // With the defaults (leftOrigin 0, itemExtent 20, columnSpacing 10) and 3 edges: 0 +
            // 20 + 2·10 = 40.
            return this.leftOrigin + this.itemExtent + (double)(count - 1) * this.columnSpacing;
        }

        [SpecialName]
        public virtual double GetHeight()
        {
            int count = this.GetCount();
            if (count < 1)
            {
                return this.topOrigin;
            }
            // Same sum as GetWidth plus topMargin.
            return this.topOrigin + this.topExtent + (double)(count - 1) * this.rowSpacing + this.topMargin;
        }

        [SpecialName]
        public virtual double GetMaxY()
        {
            int count = this.GetCount();
            if (count < 1)
            {
                return this.leftOrigin;
            }
            // Same sum as GetMaxX plus leftMargin.
            return this.leftOrigin + this.itemExtent + (double)(count - 1) * this.columnSpacing + this.leftMargin;
        }

        public virtual void ResetCursors()
        {
            this.rowCursor = this.topOrigin + this.topExtent;
            this.columnCursor = this.leftOrigin + this.itemExtent;
        }

        public virtual double GetMinY()
        {
            // Post-increment: successive calls after a reset give topOrigin + topExtent, then that
            // value plus rowSpacing, then plus 2·rowSpacing, and so on.
            double result = this.rowCursor;
            this.rowCursor += this.rowSpacing;
            return result;
        }

        public virtual double GetMinX()
        {
            double result = this.columnCursor;
            this.columnCursor += this.columnSpacing;
            return result;
        }

        public virtual Point2 CreateSize(double x, double y)
        {
            // Both hooks receive the same x and y; Offset gives the first coordinate of the result
            // and Scale the second.
            return new Point2(this.Offset(x, y), this.Scale(x, y));
        }

        [SpecialName]
        public virtual void SetHeight(double value)
        {
            this.topExtent = value;
            // Every setter resets the cursors, so any positions already taken from GetMinX or
            // GetMinY are dropped and counting starts again from the new values.
            this.ResetCursors();
        }

        [SpecialName]
        public virtual void SetMinY(double value)
        {
            this.itemExtent = value;
            this.ResetCursors();
        }

        [SpecialName]
        public virtual void SetWidth(double value)
        {
            this.topOrigin = value;
            this.ResetCursors();
        }

        [SpecialName]
        public virtual void SetY(double value)
        {
            // One value sets both topMargin and rowSpacing.
            this.topMargin = (this.rowSpacing = value);
            this.ResetCursors();
        }

        [SpecialName]
        public virtual void SetX(double value)
        {
            this.topMargin = value;
            this.ResetCursors();
        }

        [SpecialName]
        public virtual void SetMinX(double value)
        {
            this.leftOrigin = value;
            this.ResetCursors();
        }

        [SpecialName]
        public virtual void SetMaxY(double value)
        {
            // One value sets both columnSpacing and leftMargin.
            this.columnSpacing = (this.leftMargin = value);
            this.ResetCursors();
        }

        [SpecialName]
        public virtual void SetMaxX(double value)
        {
            this.leftMargin = value;
            this.ResetCursors();
        }

        public virtual void RemovePoint(Edge edge)
        {
            // Inserts at the front of the list, while AddPoint appends. Both go through GetPoints,
            // so the list exists after either call.
            this.GetPoints().AddFirst(edge);
        }

        public virtual void AddPoint(Edge edge)
        {
            this.GetPoints().AddLast(edge);
        }

        public abstract Point2 CreatePoint(double x, double y);

        public abstract double Offset(double x, double y);

        public abstract double Scale(double x, double y);

        public virtual int GetCount()
        {
            // Reads the field directly instead of calling GetPoints, so asking for the count never
            // creates the list.
            int result;
            if (this.points == null)
            {
                result = 0;
            }
            else
            {
                result = this.points.Count;
            }
            return result;
        }

        [SpecialName]
        public virtual EdgeList2 GetPoints()
        {
            // The list is created on first use and then reused for the life of the object.
            if (this.points == null)
            {
                this.points = new EdgeList2();
            }
            return this.points;
        }
    }
}
