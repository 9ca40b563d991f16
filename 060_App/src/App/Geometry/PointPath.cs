/*
 * A polyline stored as a linked list of Point2 objects, with ways to walk it as points or as
 * consecutive line segments. PointIterator is a thin wrapper over a list cursor that adds a typed
 * Point accessor. SegmentIterator builds on a PointIterator and keeps the previous point one step
 * behind the cursor, so each position yields the segment from the previous point to the current
 * one. Conversions to a list, an array or a reversed path all produce new containers and leave
 * this path's list unchanged.
 */
using System;
using System.Text;
using GraphLayout;
using Collections;
using GraphAlgorithms;
using ICursor = GraphAlgorithms.ICursor;

namespace App.Geometry
{
    internal sealed class PointPath
    {
        /// <summary>
        /// Shared instance with no points, created by the static constructor.
        /// </summary>
        public static readonly PointPath Empty;
        internal ObjectLinkedList Points;
        public PointPath()
        {
            Points = new ObjectLinkedList();
        }
        /// <summary>
        /// A null or empty list gives an empty path. Otherwise elements are copied in iterator
        /// order without a type check, so anything other than a Point2 only fails later, when
        /// First, Last or ToArray casts it.
        /// </summary>
        public PointPath(IObjectList l)
        {
            this.Points = new ObjectLinkedList();
            if (l != null && !l.Empty)
            {
                IObjectIterator enumerator = l.GetIterator();
                while (enumerator.HasNext)
                    this.Points.Add(enumerator.Next());
            }
        }
        /// <summary>
        /// A null array gives an empty path instead of throwing.
        /// </summary>
        public PointPath(Point2[] path)
        {
            if (path == null)
                Points = new ObjectLinkedList();
            else
                Points = new ObjectLinkedList(path);
        }
        public ICursor GetCursor() => Points.GetCursor();
        public IPointHolder GetPointIterator() => new PointIterator(this, Points.GetCursor());
        public IObjectIterator GetIterator() => Points.GetIterator();
        public Point2 First => (Point2)this.Points.First;
        public Point2 Last => (Point2)this.Points.Last;
        public IObjectList ToList()
        {
            ObjectList list = new ObjectList(this.Points.Count);
            for (ICursor enumerator = this.GetCursor(); enumerator.IsValid; enumerator.Advance())
                list.Add(enumerator.Current);
            return list;
        }

        public Point2[] ToArray()
        {
            Point2[] array = new Point2[this.Points.Count];
            int num = 0;
            for (ICursor enumerator = this.GetCursor(); enumerator.IsValid; enumerator.Advance())
                array[num++] = (Point2)enumerator.Current;
            return array;
        }

        /// <summary>
        /// Each point is inserted at index 0, so A,B,C ends up as C,B,A. The result is a new path,
        /// and the Point2 instances are immutable.
        /// </summary>
        public PointPath Reversed()
        {
            ObjectList list = new ObjectList();
            for (ICursor enumerator = this.GetCursor(); enumerator.IsValid; enumerator.Advance())
                list.Add(0, enumerator.Current);
            return new PointPath(list);
        }
        public int PointCount() => this.Points.Count;
        public ILineSegmentHolder GetSegments() => new SegmentIterator(this, this.GetPointIterator());
        /// <summary>
        /// Segment i runs from point i to point i+1, so valid indices are 0 to Count-2. With three
        /// points, index 1 gives points 1 and 2, while index 2 fails the bounds test and returns
        /// null.
        /// </summary>
        public LineSegment GetSegment(int index)
        {
            Point2 start = null;
            Point2 end = null;
            if (index + 1 < this.Points.Count)
            {
                start = (Point2)this.Points.GetAt(index);
                end = (Point2)this.Points.GetAt(index + 1);
            }
            if (start != null && end != null) return new LineSegment(start, end);
            return null;
        }

        public override string ToString()
        {
            StringBuilder stringBulder = new StringBuilder();
            stringBulder.Append("YPointPath:\n");
            ICursor enumerator = this.GetCursor();
            while (enumerator.IsValid)
            {
                Point2 point = (Point2)enumerator.Current;
                stringBulder.Append(point.ToString() + "\n");
                enumerator.Advance();
            }
            return stringBulder.ToString();
        }
        /// <summary>
        /// Paths with fewer than two points have length 0.0. Otherwise, each visited link adds its
        /// distance from the point visited before it, and then becomes the new reference point.
        /// </summary>
        public double Length()
        {
            if (this.Points.Count > 1)
            {
                Point2 first = (Point2)this.Points.First;
                double num = 0.0;
                for (ChainLink link = this.Points.FirstCell.GetPrevious(); link != null; link = link.GetPrevious())
                {
                    Point2 point = (Point2)link.Info;
                    num += Point2.Distance(first, point);
                    first = point;
                }
                return num;
            }
            return 0.0;
        }
        static PointPath()
        {
            PointPath.Empty = new PointPath();
        }
        /// <summary>
        /// Passes every cursor operation straight through; Point only adds the cast of Current to
        /// Point2.
        /// </summary>
        internal class PointIterator : IPointHolder
        {
            internal PointIterator(PointPath owner, ICursor cursor)
            {
                this.owner = owner;
                this.cursor = cursor;
            }
            public virtual bool IsValid => this.cursor.IsValid;

            public virtual void Advance() => this.cursor.Advance();
            public virtual void Remove2() => this.cursor.Remove2();
            public virtual void Initialize() => this.cursor.Initialize();
            public virtual void Reset() => this.cursor.Reset();
            public virtual object Current => this.cursor.Current;
            public virtual int Size => this.cursor.Size;

            public virtual Point2 Point => (Point2)this.cursor.Current;

            internal ICursor cursor;
            private readonly PointPath owner;
        }
        internal class SegmentIterator : ILineSegmentHolder
        {
            /// <summary>
            /// Primes the iterator by storing the first point and moving past it, so the cursor
            /// sits on the end point of the first segment. A path with a single point leaves the
            /// iterator invalid, which means it yields no segments.
            /// </summary>
            internal SegmentIterator(PointPath owner, IPointHolder pointIterator)
            {
                this.owner = owner;
                this.PreviousPoint = null;
                this.pointIterator = pointIterator;
                if (this.pointIterator.IsValid)
                {
                    this.PreviousPoint = this.pointIterator.Point;
                    this.pointIterator.Advance();
                }
            }

            public virtual bool IsValid => this.pointIterator.IsValid;

            /// <summary>
            /// The current end point becomes the next segment's start point before the cursor moves
            /// on.
            /// </summary>
            public virtual void Advance()
            {
                this.PreviousPoint = this.pointIterator.Point;
                this.pointIterator.Advance();
            }
            public virtual void Remove2() => throw new System.NotSupportedException();

            /// <summary>
            /// Restarts the cursor and then primes it again exactly as the constructor does, so
            /// iteration begins again at segment 0.
            /// </summary>
            public virtual void Initialize()
            {
                this.pointIterator.Initialize();
                if (this.pointIterator.IsValid)
                {
                    this.PreviousPoint = this.pointIterator.Point;
                    this.pointIterator.Advance();
                }
            }
            public virtual void Reset()
            {
                this.pointIterator.Reset();
                this.pointIterator.Remove2();
                if (this.pointIterator.IsValid)
                {
                    this.PreviousPoint = this.pointIterator.Point;
                    this.pointIterator.Advance();
                }
            }
            public virtual object Current => this.LineSegment;

            /// <summary>
            /// Builds a new LineSegment on each read. It throws ArgumentNullException when either
            /// endpoint is missing, for example after the cursor has run past the last point.
            /// </summary>
            public virtual LineSegment LineSegment
            {
                get
                {
                    Point2 point = this.pointIterator.Point;
                    if (this.PreviousPoint != null && point != null)
                        return new LineSegment(this.PreviousPoint, point);
                    throw new ArgumentNullException();
                }
            }
            /// <summary>
            /// A path of n points gives n-1 segments, and 0 when it holds fewer than two points.
            /// </summary>
            public virtual int Size
            {
                get
                {
                    if (this.pointIterator.Size < 2) return 0;
                    return this.pointIterator.Size - 1;
                }
            }

            internal IPointHolder pointIterator;
            internal Point2 PreviousPoint;
            private readonly PointPath owner;
        }
    }
}
