/*
 * Extends Segment2 with the state used while segments are linked and placed. It holds lists of
 * linked segments in a forward and a backward direction, and a list of edge crossings placed by
 * coordinate along the segment's axis. It also stores a rank, a pinned flag, start and end
 * coordinates, and lower and upper bounds, which this class only sets and returns, apart from
 * ResetCoord. AddLink and RemoveLink touch only this segment's own list, while RemoveLinksTo edits
 * the opposite lists of the linked segments.
 */
using GraphAlgorithms;

namespace GraphLayout {
    internal class LinkedSegment : Segment2
    {
        private int rank;

        /// <summary>
        /// Holds the crossing entries and stays null until AddEdgeEnd or AddEdgeEndEntry accepts
        /// one. HasEdges therefore reports whether the list was ever created, not whether it is
        /// non-empty.
        /// </summary>
        protected ObjectLinkedList edges;

        /// <summary>
        /// Forward and Backward are created in the constructor, are never null here, and hold
        /// LinkedSegment objects.
        /// </summary>
        public ObjectLinkedList Forward;

        public ObjectLinkedList Backward;

        protected bool pinned;

        protected double startCoord;

        protected double endCoord;

        protected double lowerBound;

        protected double upperBound;

        /// <summary>
        /// Upper and Lower have setters but are also public fields; they start null.
        /// </summary>
        public ObjectLinkedList Upper;

        public ObjectLinkedList Lower;

        public LinkedSegment(double x1, double y1, double x2, double y2, bool isVertical) : base(x1, y1, x2, y2, isVertical)
        {
            Forward = new ObjectLinkedList();
            Backward = new ObjectLinkedList();
        }

        public virtual bool GetPinned()
        {
            return pinned;
        }

        public virtual void SetPinned(bool value)
        {
            pinned = value;
        }

        public virtual double GetStartCoord()
        {
            return startCoord;
        }

        public virtual void SetStartCoord(double value)
        {
            startCoord = value;
        }

        public virtual double GetEndCoord()
        {
            return endCoord;
        }

        public virtual void SetEndCoord(double value)
        {
            endCoord = value;
        }

        public virtual void SetUpper(ObjectLinkedList value)
        {
            Upper = value;
        }

        public virtual void SetLower(ObjectLinkedList value)
        {
            Lower = value;
        }

        public virtual double GetLowerBound()
        {
            return lowerBound;
        }

        public virtual void SetLowerBound(double value)
        {
            lowerBound = value;
        }

        public virtual double GetUpperBound()
        {
            return upperBound;
        }

        public virtual void SetUpperBound(double value)
        {
            upperBound = value;
        }

        public virtual int GetRank()
        {
            return rank;
        }

        public virtual void SetRank(int value)
        {
            rank = value;
        }

        public virtual ObjectLinkedList GetEdges()
        {
            return edges;
        }

        public virtual bool HasEdges()
        {
            return edges != null;
        }

        /// <summary>
        /// Adds the given list through AppendList; earlier links are not cleared first.
        /// </summary>
        public virtual void SetLinkList(bool forward, ObjectLinkedList list)
        {
            if (forward) {
                Forward.AppendList(list);
                return;
            }
            Backward.AppendList(list);
        }

        /// <summary>
        /// Only this segment's list changes; the other segment gets no back link.
        /// </summary>
        public virtual void AddLink(bool forward, LinkedSegment segment)
        {
            if (forward) {
                Forward.Add(segment);
                return;
            }
            Backward.Add(segment);
        }

        /// <summary>
        /// Removes the first occurrence only, matched by reference; a segment that is not in the
        /// list is ignored.
        /// </summary>
        public virtual void RemoveLink(bool forward, LinkedSegment segment)
        {
            ObjectLinkedList links = forward ? Forward : Backward;
            GraphAlgorithms.ICursor cursor = links.GetCursor();
            while (cursor.IsValid) {
                if (segment == cursor.Current) {
                    links.RemoveAt(cursor);
                    return;
                }
                cursor.Advance();
            }
        }

        public virtual void ClearLinks(bool forward)
        {
            ObjectLinkedList links = forward ? Forward : Backward;
            links.Clear();
        }

        /// <summary>
        /// For each segment in this one's Forward (or Backward) list, rewrites that segment's
        /// opposite list where it points back at this segment. With a null replacement every such
        /// reference is removed; otherwise each one is overwritten with the replacement. This
        /// segment's own list is left as is; ClearLinks empties it.
        /// </summary>
        public virtual void RemoveLinksTo(bool forward, LinkedSegment replacement)
        {
            ObjectLinkedList links = forward ? Forward : Backward;
            if (replacement == null) {
                GraphAlgorithms.ICursor cursor = links.GetCursor();
                while (cursor.IsValid) {
                    LinkedSegment linked = (LinkedSegment) cursor.Current;
                    ObjectLinkedList backLinks = forward ? linked.Backward : linked.Forward;
                    GraphAlgorithms.ICursor backCursor = backLinks.GetCursor();
                    while (backCursor.IsValid) {
                        LinkedSegment candidate = (LinkedSegment) backCursor.Current;
                        if (this == candidate) {
                            backLinks.RemoveAt(backCursor);
                        }
                        backCursor.Advance();
                    }
                    cursor.Advance();
                }
                return;
            }
            GraphAlgorithms.ICursor linkCursor = links.GetCursor();
            while (linkCursor.IsValid) {
                LinkedSegment linked = (LinkedSegment) linkCursor.Current;
                ObjectLinkedList backLinks = forward ? linked.Backward : linked.Forward;
                // Cells are rewritten in place, so the order of the back links is kept.
                ChainLink firstCell = backLinks.FirstCell;
                while (firstCell != null) {
                    if (this == (LinkedSegment) firstCell.Info)
                        backLinks.SetCellValue( firstCell, replacement );
                    firstCell = backLinks.GetNextCell( firstCell );
                }
                linkCursor.Advance();
            }
        }

        /// <summary>
        /// Coordinates outside the segment's axis range, inclusive of both ends, are ignored.
        /// Otherwise the method walks past entries whose coordinate is at most coord, places the
        /// new entry with InsertAfter at the first entry with a larger coordinate, and appends when
        /// there is none. Example: with entries at 2 and 5, coord 5 walks past both and is
        /// appended. Duplicates are not checked here, unlike in AddEdgeEndEntry.
        /// </summary>
        public virtual void AddEdgeEnd(Edge edge, double coord, sbyte side, bool sourceEnd)
        {
            // If the start axis is greater than the end axis, every coordinate fails this test.
            if (coord < GetStartAxis() || coord > GetEndAxis()) {
                return;
            }
            LinkedSegment.EdgeCrossing crossing = null;
            if (edges == null) {
                edges = new ObjectLinkedList();
                crossing = new LinkedSegment.EdgeCrossing(this, edge, coord, side, sourceEnd);
                edges.Add(crossing);
            }
            else {
                bool inserted;
                inserted = false;
                ChainLink cell = edges.FirstCell;
                while (cell != null) {
                    if (inserted) {
                        break;
                    }
                    double nodeCrossingCoordinate = ((LinkedSegment.EdgeCrossing)cell.Info).Coord;
                    if (nodeCrossingCoordinate <= coord) {
                        cell = edges.GetNextCell(cell);
                        continue;
                    }
                    crossing = new LinkedSegment.EdgeCrossing(this, edge, coord, side, sourceEnd);
                    cell = edges.InsertAfter(crossing, cell);
                    inserted = true;
                }
                if (!inserted) {
                    crossing = new LinkedSegment.EdgeCrossing(this, edge, coord, side, sourceEnd);
                    edges.Add(crossing);
                }
            }
        }

        /// <summary>
        /// Places an existing entry the same way as AddEdgeEnd, with one difference at equal
        /// coordinates. If an entry with the same coordinate already has the same edge and
        /// SourceEnd, nothing is added; other entries at that coordinate are walked past.
        /// </summary>
        public virtual void AddEdgeEndEntry(LinkedSegment.EdgeCrossing crossing)
        {
            if (crossing.Coord < GetStartAxis() || crossing.Coord > GetEndAxis()) {
                return;
            }
            if (edges == null) {
                edges = new ObjectLinkedList();
                edges.Add(crossing);
            }
            else {
                bool inserted;
                inserted = false;
                ChainLink cell = edges.FirstCell;
                while (cell != null) {
                    if (inserted) {
                        break;
                    }
                    double cellCoord = ((LinkedSegment.EdgeCrossing)cell.Info).Coord;
                    if (cellCoord < crossing.Coord) {
                        cell = edges.GetNextCell(cell);
                    }
                    else {
                        if (cellCoord > crossing.Coord) {
                            cell = edges.InsertAfter(crossing, cell);
                            inserted = true;
                        }
                        else {
                            LinkedSegment.EdgeCrossing existing = (LinkedSegment.EdgeCrossing)cell.Info;
                            // The match ignores Side, so an entry that differs only by side is not
                            // added.
                            if (existing.Edge == crossing.Edge && existing.SourceEnd == crossing.SourceEnd) {
                                inserted = true;
                            }
                            else {
                                cell = edges.GetNextCell(cell);
                            }
                        }
                    }
                }
                if (!inserted) {
                    edges.Add(crossing);
                }
            }
        }

        /// <summary>
        /// Removes at most one entry: the first whose edge, SourceEnd and coordinate all match.
        /// Doubles are compared with ==, so a coordinate computed differently may not match.
        /// </summary>
        public virtual void RemoveEdgeEnd(Edge edge, double coord, bool sourceEnd)
        {
            if (edges == null) {
                return;
            }
            bool removed;
            removed = false;
            GraphAlgorithms.ICursor cursor = edges.GetCursor();
            while (cursor.IsValid) {
                // The flag is checked at the top of the next pass, after Advance, so the loop
                // stops after the first removal.
                if (removed) {
                    break;
                }
                LinkedSegment.EdgeCrossing crossing = (LinkedSegment.EdgeCrossing)cursor.Current;
                if (edge == crossing.Edge && coord == crossing.Coord && sourceEnd == crossing.SourceEnd) {
                    edges.RemoveAt(cursor);
                    removed = true;
                }
                cursor.Advance();
            }
        }

        /// <summary>
        /// Matches by reference, so only this exact entry object is removed, and only once.
        /// </summary>
        public virtual void RemoveEdgeEntry(LinkedSegment.EdgeCrossing crossing)
        {
            if (edges == null) {
                return;
            }
            bool removed;
            removed = false;
            GraphAlgorithms.ICursor cursor = edges.GetCursor();
            while (cursor.IsValid) {
                if (removed) {
                    break;
                }
                LinkedSegment.EdgeCrossing current = (LinkedSegment.EdgeCrossing)cursor.Current;
                if (crossing == current) {
                    edges.RemoveAt(cursor);
                    removed = true;
                }
                cursor.Advance();
            }
        }

        /// <summary>
        /// Resets startCoord or endCoord to the segment's own axis value from Segment2.
        /// </summary>
        public virtual void ResetCoord(bool start)
        {
            if (start) {
                startCoord = GetStartAxis();
                return;
            }
            endCoord = GetEndAxis();
        }

        /// <summary>
        /// Records one edge end on a segment: the edge, its coordinate along the segment's axis, a
        /// side code, and whether it is the source end.
        /// </summary>
        internal class EdgeCrossing
        {
            public Edge Edge;

            public double Coord;

            public sbyte Side;

            public bool SourceEnd;

            private readonly LinkedSegment owner;

            public EdgeCrossing(LinkedSegment owner, Edge edge, double coord, sbyte side, bool sourceEnd)
            {
                this.owner = owner;
                Edge = edge;
                Coord = coord;
                Side = side;
                SourceEnd = sourceEnd;
            }

            public override string ToString()
            {
                return "[e=" + Edge + "; coord=" + Coord + "; side=" + Side + "; sourceEnd=" + SourceEnd + "]";
            }
        }
    }
}
