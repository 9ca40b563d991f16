/*
 * Assigns the segments of one channel, a band between minimum and maximum, to numbered subchannels
 * so that overlapping segments get distinct tracks, then maps each index to an evenly spaced
 * position across the band. A caller resets or constructs, adds plain or grouped segments, calls
 * Assign, then asks for positions or indices by key. Points are transposed for orientation 0, so
 * internally X runs along the channel and Y across it, and Y is compared with the band's center.
 * Assign first merges each group into one spanning segment, sorts all segments with
 * SegmentComparer, then threads them through a step-shaped profile whose heights become subchannel
 * indices.
 */
using System;
using System.Collections;
using GraphLayout;
using Collections;
using App.Geometry;
using GraphAlgorithms;
using App.Maps;
using OrthogonalRouting;
using Geometry;
using zaldaNia.yFiles.Util;

namespace OrthogonalRouting
{
    internal class ChannelAssigner
    {
        /// <summary>
        /// When 0, AddSegment and AddGroupedSegment swap X and Y of incoming points; any other
        /// value keeps them as given.
        /// </summary>
        private sbyte orientation;

        /// <summary>
        /// Maps a plain segment key, or after merging a group's segment list, to its
        /// ChannelSegment, and GetSegment resolves keys through it.
        /// </summary>
        private IMap segmentMap;

        /// <summary>
        /// Holds every segment Assign will place, including merged group segments appended by
        /// MergeGroups.
        /// </summary>
        private IObjectList segments;

        private double minimum;

        /// <summary>
        /// Midpoint of the band; GetRegion compares segment ends against it, which drives both the
        /// sort order and the profile flags.
        /// </summary>
        private double center;

        private double maximum;

        /// <summary>
        /// Highest subchannel produced by the profile, -1 after Reset; epsilon-short segments do
        /// not raise it.
        /// </summary>
        private int maxSubChannel;

        /// <summary>
        /// Maps a group object to the linked list of that group's segments, which is created when
        /// the group's first segment arrives.
        /// </summary>
        private IMap groupMap;

        private IObjectList groups;

        /// <summary>
        /// Maps a grouped segment key to its group's list, and that list is also the key of the
        /// merged segment in segmentMap.
        /// </summary>
        private IMap groupedSegmentMap;

        /// <summary>
        /// Gets plain segment keys at once, and grouped segment keys only when MergeGroups runs.
        /// </summary>
        private IObjectSet items;

        /// <summary>
        /// With the default epsilon of 0.5, a segment shorter than that along the channel skips the
        /// profile and gets subchannel 0.
        /// </summary>
        private bool epsilonChannelIgnored = true;

        private double epsilon = 0.5;

        /// <summary>
        /// The collections must exist before Reset, because Reset clears them before setting the
        /// bounds and orientation.
        /// </summary>
        public ChannelAssigner(double min, double max, Fill2 orientation)
        {
            groupMap = new HashMap();
            groups = new ObjectList();
            groupedSegmentMap = new HashMap();
            items = new HashSet();
            segmentMap = new HashMap(11);
            segments = new ObjectList(62);
            this.Reset(min, max, orientation);
        }

        // Fill2 value 1 is the horizontal channel (0, the vertical one, is turned by swapping X and Y).
        public ChannelAssigner(double min, double max) : this(min, max, Fill2.Down)
        {
        }

        /// <summary>
        /// Clears every segment and group, so one instance can be reused; the bounds are ordered,
        /// so Reset(40, 10, …) gives minimum 10, maximum 40 and center 25.
        /// </summary>
        public virtual void Reset(double first, double second, Fill2 channelOrientation)
        {
            items.Clear();
            groupedSegmentMap.Clear();
            groups.Clear();
            groupMap.Clear();
            minimum = Math.Min(first, second);
            maximum = Math.Max(first, second);
            center = (first + second) / 2d;
            orientation = (sbyte)channelOrientation;
            segmentMap.Clear();
            segments.Clear();
            maxSubChannel = -1;
        }

        /// <summary>
        /// The ends are swapped when needed so that start.XCoord &lt;= end.XCoord, which
        /// InsertSegment and the comparer rely on.
        /// </summary>
        public virtual void AddSegment(object key, Point2 start, Point2 end)
        {
            if (orientation == 0)
            {
                start = Point2.Transpose(start);
                end = Point2.Transpose(end);
            }
            ChannelSegment segment;
            if (start.XCoord > end.XCoord)
            {
                segment = new ChannelSegment(key, end, start);
            }
            else
            {
                segment = new ChannelSegment(key, start, end);
            }
            segmentMap.Put(key, segment);
            segments.Add(segment);
            items.Add(key);
        }

        /// <summary>
        /// Grouped segments get no subchannel of their own, because MergeGroups later stands one
        /// spanning segment in for the whole group, and the key reaches items only at that point.
        /// </summary>
        public virtual void AddGroupedSegment(object key, object group, Point2 start, Point2 end)
        {
            if (orientation == 0)
            {
                start = Point2.Transpose(start);
                end = Point2.Transpose(end);
            }
            ObjectLinkedList groupSegments = (ObjectLinkedList)groupMap.Get(group);
            if (groupSegments == null)
            {
                groupSegments = new ObjectLinkedList();
                groupMap.Put(group, groupSegments);
                groups.Add(groupSegments);
            }
            if (start.XCoord > end.XCoord)
            {
                groupSegments.Add(new ChannelSegment(key, end, start));
            }
            else
            {
                groupSegments.Add(new ChannelSegment(key, start, end));
            }
            groupedSegmentMap.Put(key, groupSegments);
        }

        public virtual IObjectIterator GetItems()
        {
            return items.GetIterator();
        }

        public virtual bool ContainsItem(object key)
        {
            return items.Contains(key);
        }

        /// <summary>
        /// Expects a group object, not a segment key, and is true only once Assign has merged that
        /// group.
        /// </summary>
        public virtual bool HasSegment(object key)
        {
            object group = groupMap.Get(key);
            return group != null && segmentMap.ContainsKey(group);
        }

        /// <summary>
        /// Subchannel values are written only here, so all additions must come first; with no
        /// segments nothing is placed and maxSubChannel stays -1.
        /// </summary>
        public virtual void Assign()
        {
            if (groupMap.Size() > 0)
            {
                MergeGroups();
            }
            // The scan finds the smallest start X and the largest end X; these become the
            // profile's two sentinel points at height -1, so the first segment over any free
            // stretch gets level 0.
            ChannelSegment[] array = new ChannelSegment[segments.Count];
            double min = double.MaxValue;
            double max = double.MinValue;
            checked
            {
                for (int i = segments.Count - 1; i >= 0; i--)
                {
                    array[i] = (ChannelSegment)segments.GetElementAt(i);
                    max = Math.Max(max, array[i].end.XCoord);
                    min = Math.Min(min, array[i].start.XCoord);
                }
                // The sort decides the outcome: among overlapping segments, the one inserted
                // earlier ends up on a lower subchannel.
                ArraySorter.Sort(array, new SegmentComparer(this));
                ObjectLinkedList profile = new ObjectLinkedList();
                profile.AddFirst(new ChannelPoint(min, -1.0));
                profile.AddLast(new ChannelPoint(max, -1.0));
                int last = array.Length - 1;
                for (int j = 0; j <= last; j++)
                {
                    InsertSegment(profile, array[j]);
                }
            }
        }

        /// <summary>
        /// Each group becomes one segment from its smallest start X to its largest end X, and each
        /// end takes the group's min or max Y depending on whether the segment that supplied that
        /// extreme X has that end below center. With center 5, the segments (0,2)-(5,2) and
        /// (3,8)-(9,8) give minX 0 from region 0, so the start Y is 2, and maxX 9 from region 3, so
        /// the end Y is 8; the merged segment is (0,2)-(9,8).
        /// </summary>
        private void MergeGroups()
        {
            int index = groups.Count - 1;
            checked
            {
                while (index >= 0)
                {
                    double minX = double.MaxValue;
                    double maxX = double.MinValue;
                    double minY = minX;
                    double maxY = maxX;
                    bool startLow = true;
                    bool endLow = true;
                    ObjectLinkedList group = (ObjectLinkedList)groups.GetElementAt(index);
                    ChainLink cell = group.FirstCell;
                    while (cell != null)
                    {
                        ChannelSegment segment = (ChannelSegment)cell.Info;
                        if (segment.start.YCoord < minY)
                        {
                            minY = segment.start.YCoord;
                        }
                        if (segment.end.YCoord < minY)
                        {
                            minY = segment.end.YCoord;
                        }
                        if (segment.start.YCoord > maxY)
                        {
                            maxY = segment.start.YCoord;
                        }
                        if (segment.end.YCoord > maxY)
                        {
                            maxY = segment.end.YCoord;
                        }
                        // The test is strict, so on ties the first segment found keeps the
                        // extreme.
                        if (segment.start.XCoord < minX)
                        {
                            minX = segment.start.XCoord;
                            sbyte region = segment.GetRegion(center);
                            startLow = (region == 1 || region == 0);
                        }
                        if (segment.end.XCoord > maxX)
                        {
                            maxX = segment.end.XCoord;
                            sbyte endRegion = segment.GetRegion(center);
                            endLow = (endRegion == 2 || endRegion == 0);
                        }
                        items.Add(segment.key);
                        cell = cell.GetPrevious();
                    }
                    Point2 groupStart = new Point2(minX, startLow ? minY : maxY);
                    Point2 groupEnd = new Point2(maxX, endLow ? minY : maxY);
                    ChannelSegment merged = new ChannelSegment(group, groupStart, groupEnd);
                    // The merged segment is keyed by the group's list, which is what
                    // groupedSegmentMap returns for each member key.
                    segmentMap.Put(group, merged);
                    segments.Add(merged);
                    index--;
                }
            }
        }

        /// <summary>
        /// Spreads indices evenly, with index 0 at minimum and index maxSubChannel at maximum: a
        /// band of 10..40 with maxSubChannel 3 puts index 1 at 10 + 1/3 * 30 = 20, and a single
        /// subchannel is centered instead.
        /// </summary>
        public virtual double GetChannelPosition(object key)
        {
            if (maxSubChannel == 0)
            {
                return (minimum + maximum) * 0.5;
            }
            return minimum + (double)GetSubChannelIndex(key) / (double)maxSubChannel * (maximum - minimum);
        }

        /// <summary>
        /// Gives 0 when nothing went through the profile, since maxSubChannel starts at -1.
        /// </summary>
        public virtual int SubChannelCount
        {
            get
            {
                return checked(maxSubChannel + 1);
            }
        }

        public virtual int GetSubChannelIndex(object key)
        {
            return GetSegment(key).subChannel;
        }

        /// <summary>
        /// Takes a group object and reports the index of the merged segment for that group.
        /// </summary>
        public virtual int GetNodeSubChannel(object key)
        {
            return GetSubChannelIndex(groupMap.Get(key));
        }

        /// <summary>
        /// The profile is a step function of ChannelPoints in ascending X, where each point's Y is
        /// the occupied height from its X to the next point; a new segment takes one more than the
        /// highest height over its span, then raises the profile across that span. Starting from
        /// (0,-1),(10,-1), inserting 2..6 gives level 0 and the profile
        /// (0,-1),(2,0),(6,-1),(10,-1); then 4..8 meets height 0 at 4, gets level 1 and leaves
        /// (0,-1),(2,0),(4,1),(8,-1),(10,-1).
        /// </summary>
        private void InsertSegment(ObjectLinkedList profile, ChannelSegment segment)
        {
            if (epsilonChannelIgnored && Math.Abs(segment.start.XCoord - segment.end.XCoord) < epsilon)
            {
                segment.subChannel = 0;
            }
            else
            {
                sbyte region = segment.GetRegion(center);
                // isOpen records whether that end lies below center: the start does in region 0 or
                // 1, the end in region 0 or 2.
                ChannelPoint startPoint = new ChannelPoint(segment.start.X, segment.start.Y, region == 0 || region == 1);
                ChannelPoint endPoint = new ChannelPoint(segment.end.X, segment.end.Y, region == 2 || region == 0);
                ChainLink cell = profile.FirstCell;
                ChannelPoint point = (ChannelPoint)cell.Info;
                double level = point.Y;
                // Walks forward to the first point at or past the start, while level keeps the
                // height in force at the start.
                while (startPoint.X > point.X)
                {
                    level = point.Y;
                    cell = cell.GetPrevious();
                    point = (ChannelPoint)cell.Info;
                }
                // The start point is placed just ahead of that cell as a placeholder, and its Info
                // is replaced further down.
                ChainLink inserted = profile.InsertAfter(startPoint, cell);
                double endLevel = level;
                // Removes the points inside the span, so level becomes the greatest height met and
                // endLevel the height in force at the end, which is restored after it; the null
                // check stops the walk once the segment reaches the last sentinel.
                while (endPoint.X >= point.X)
                {
                    endLevel = point.Y;
                    level = Math.Max(endLevel, level);
                    profile.RemoveCell(cell);
                    cell = cell.GetPrevious();
                    if (cell == null)
                    {
                        break;
                    }
                    point = (ChannelPoint)cell.Info;
                }
                // Profile points are always built with isOpen true, so this fires only when the
                // segment's start is not below center; if the step just before the start is less
                // than 5 units away, the height before that step also bounds the level.
                if (inserted.GetNext() != null)
                {
                    ChannelPoint nextPoint = (ChannelPoint)inserted.GetNext().Info;
                    if (nextPoint.X + 5.0 > startPoint.X && nextPoint.isOpen != startPoint.isOpen && inserted.GetNext().GetNext() != null)
                    {
                        nextPoint = (ChannelPoint)inserted.GetNext().GetNext().Info;
                        level = Math.Max(level, nextPoint.Y);
                    }
                }
                // The same rule applies at the end: if the end is not below center and the next
                // remaining profile point lies less than 5 units past it, that point's height also
                // bounds the level.
                if (inserted.GetPrevious() != null)
                {
                    ChannelPoint previousPoint = (ChannelPoint)inserted.GetPrevious().Info;
                    if (previousPoint.X - 5.0 < endPoint.X && previousPoint.isOpen != endPoint.isOpen)
                    {
                        level = Math.Max(level, previousPoint.Y);
                    }
                }
                // The placeholder becomes the step up to level + 1, and a step back down to
                // endLevel is added at the segment's end.
                inserted.Info = new ChannelPoint(segment.start.X, level + 1.0);
                profile.InsertBefore(new ChannelPoint(segment.end.X, endLevel), inserted);
                // Every level is a whole number held in a double, so rounding only converts it.
                double rounded = Math.Round(level + 1.0);
                segment.subChannel = checked((int)rounded);
                maxSubChannel = Math.Max(maxSubChannel, segment.subChannel);
            }
        }

        /// <summary>
        /// Plain keys resolve directly, while grouped keys resolve through their group's list to
        /// the merged segment, so all members of one group share a subchannel; an unknown key
        /// throws ArgumentException.
        /// </summary>
        private ChannelSegment GetSegment(object key)
        {
            ChannelSegment segment = (ChannelSegment)segmentMap.Get(key);
            if (segment != null)
            {
                return segment;
            }
            object group = groupedSegmentMap.Get(key);
            if (group != null)
            {
                return (ChannelSegment)segmentMap.Get(group);
            }
            throw new ArgumentException("No such key registered!");
        }

        public virtual bool EpsilonChannelIgnored
        {
            get
            {
                return epsilonChannelIgnored;
            }
            set
            {
                epsilonChannelIgnored = value;
            }
        }

        public virtual double Epsilon
        {
            get
            {
                return epsilon;
            }
            set
            {
                epsilon = value;
            }
        }

        /// <summary>
        /// A profile point whose X is a position along the channel and whose Y is the occupied
        /// height from there on; the two-argument form marks the point open.
        /// </summary>
        private class ChannelPoint : PointBase.MutablePoint
        {
            public ChannelPoint(double x, double y) : this(x, y, true)
            {
            }

            internal ChannelPoint(double x, double y, bool open) : base(x, y)
            {
                isOpen = open;
            }

            internal bool isOpen;
        }

        /// <summary>
        /// Orders first by region 0 through 3, so segments lying wholly below center are inserted
        /// first, and within a region by how the spans nest or overlap. Regions 0 and 3 fall back
        /// to start X, then end X, and give 0 only when both match.
        /// </summary>
        private class SegmentComparer : IComparer
        {
            private readonly ChannelAssigner assigner;

            int IComparer.Compare(object x, object y)
            {
                ChannelSegment first = (ChannelSegment)x;
                ChannelSegment second = (ChannelSegment)y;
                sbyte firstRegion = first.GetRegion(assigner.center);
                sbyte secondRegion = second.GetRegion(assigner.center);
                if (firstRegion != secondRegion)
                {
                    return firstRegion - secondRegion;
                }
                switch (firstRegion)
                {
                    // With both ends below center, a span nested strictly inside the other comes
                    // first, and of two disjoint spans the one at lower X comes first.
                    case 0:
                        {
                            if (first.start.XCoord > second.start.XCoord && first.end.XCoord < second.end.XCoord)
                            {
                                return -1;
                            }
                            if (second.start.XCoord > first.start.XCoord && second.end.XCoord < first.end.XCoord)
                            {
                                return 1;
                            }
                            if (first.end.XCoord < second.start.XCoord)
                            {
                                return -1;
                            }
                            if (second.end.XCoord < first.start.XCoord)
                            {
                                return 1;
                            }
                            break;
                        }
                    // With the start below and the end not, the one of two staggered spans lying
                    // further along X comes first; a shared start puts the one ending later first,
                    // a shared end puts the one starting later first, and otherwise the enclosing
                    // span leads.
                    case 1:
                        {
                            if (first.start.XCoord > second.start.XCoord && first.end.XCoord > second.end.XCoord)
                            {
                                return -1;
                            }
                            if (second.start.XCoord > first.start.XCoord && second.end.XCoord > first.end.XCoord)
                            {
                                return 1;
                            }
                            if (first.start.XCoord == second.start.XCoord)
                            {
                                return (first.end.XCoord <= second.end.XCoord) ? 1 : -1;
                            }
                            if (first.end.XCoord == second.end.XCoord)
                            {
                                return (first.start.XCoord <= second.start.XCoord) ? 1 : -1;
                            }
                            return (first.start.XCoord <= second.start.XCoord) ? -1 : 1;
                        }
                    // This mirrors region 1: the staggered span lying earlier along X comes first,
                    // a shared start puts the one ending earlier first, a shared end puts the one
                    // starting earlier first, and otherwise the enclosed span leads.
                    case 2:
                        {
                            if (first.start.XCoord < second.start.XCoord && first.end.XCoord < second.end.XCoord)
                            {
                                return -1;
                            }
                            if (second.start.XCoord < first.start.XCoord && second.end.XCoord < first.end.XCoord)
                            {
                                return 1;
                            }
                            if (first.start.XCoord == second.start.XCoord)
                            {
                                return (first.end.XCoord >= second.end.XCoord) ? 1 : -1;
                            }
                            if (first.end.XCoord == second.end.XCoord)
                            {
                                return (first.start.XCoord >= second.start.XCoord) ? 1 : -1;
                            }
                            return (first.start.XCoord >= second.start.XCoord) ? -1 : 1;
                        }
                    // With both ends not below center, the enclosing span comes first, and of two
                    // disjoint spans the one at lower X comes first.
                    case 3:
                        {
                            if (first.start.XCoord < second.start.XCoord && first.end.XCoord > second.end.XCoord)
                            {
                                return -1;
                            }
                            if (second.start.XCoord < first.start.XCoord && second.end.XCoord > first.end.XCoord)
                            {
                                return 1;
                            }
                            if (first.end.XCoord < second.start.XCoord)
                            {
                                return -1;
                            }
                            if (second.end.XCoord < first.start.XCoord)
                            {
                                return 1;
                            }
                            break;
                        }
                }
                double difference = first.start.XCoord - second.start.XCoord;
                if (difference == 0.0)
                {
                    difference = first.end.XCoord - second.end.XCoord;
                    if (difference == 0.0)
                    {
                        difference = first.start.XCoord - second.start.XCoord;
                        if (difference > 0.0)
                        {
                            return -1;
                        }
                        return (!(difference < 0.0)) ? 0 : 1;
                    }
                    else
                    {
                        if (difference > 0.0)
                        {
                            return 1;
                        }
                        return -1;
                    }
                }
                else
                {
                    if (difference > 0.0)
                    {
                        return 1;
                    }
                    return -1;
                }
            }

            internal SegmentComparer(ChannelAssigner owner)
            {
                assigner = owner;
            }
        }

        /// <summary>
        /// A segment in channel coordinates with start.XCoord &lt;= end.XCoord; key is the caller's
        /// key, or a group's list for a merged segment, and InsertSegment writes subChannel.
        /// </summary>
        internal class ChannelSegment
        {
            internal ChannelSegment(object key, Point2 start, Point2 end)
            {
                this.key = key;
                this.start = start;
                this.end = end;
            }

            /// <summary>
            /// Classifies by which ends are strictly below threshold: 0 means both, 1 only the
            /// start, 2 only the end, 3 neither, and a Y equal to the threshold counts as not
            /// below.
            /// </summary>
            internal virtual sbyte GetRegion(double threshold)
            {
                if (start.YCoord < threshold)
                {
                    if (end.YCoord < threshold)
                    {
                        return 0;
                    }
                    return 1;
                }
                else
                {
                    if (end.YCoord < threshold)
                    {
                        return 2;
                    }
                    return 3;
                }
            }

            internal object key;

            internal Point2 start;

            internal Point2 end;

            internal int subChannel;

            internal const sbyte BothBelow = 0;

            internal const sbyte StartBelow = 1;

            internal const sbyte EndBelow = 2;

            internal const sbyte BothAbove = 3;
        }
    }
}
