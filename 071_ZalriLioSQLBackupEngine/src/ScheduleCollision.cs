/*
 * Finds the times at which runs of two schedules overlap within a range of days, given a fixed run
 * length for each schedule. ScheduleCollision.Collide walks the range one calendar day at a time
 * and uses ScheduleEnumerator.GetFootprint to find each schedule's earliest and latest run times
 * around that day. Only when those two spans overlap on that day does it enumerate the actual runs
 * of both schedules and compare them pair by pair. Each overlapping pair becomes a
 * ScheduleCollisionPoint holding the shared interval, both run starts and the two caller-supplied
 * tags.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.SQLBackup.Engine
{
    internal class ScheduleCollisionPoint
    {
        private DateTime m_Start = DateTime.MinValue;
        private TimeSpan m_Duration = TimeSpan.Zero;
        private DateTime m_ItemOneStart = DateTime.MinValue;
        private DateTime m_ItemTwoStart = DateTime.MinValue;
        private object m_TagOne;
        private object m_TagTwo;

        // Methods
        public ScheduleCollisionPoint()
        {
        }

        public ScheduleCollisionPoint(DateTime collisionStart, TimeSpan collisionDuration, DateTime itemOneStart,
                                      DateTime itemTwoStart, object tagOne, object tagTwo)
        {
            m_Start = collisionStart;
            m_Duration = collisionDuration;
            m_ItemOneStart = itemOneStart;
            m_ItemTwoStart = itemTwoStart;
            m_TagOne = tagOne;
            m_TagTwo = tagTwo;
        }

        public DateTime StartTime
        {
            get { return m_Start; }
            set { m_Start = value; }
        }

        public TimeSpan Duration
        {
            get { return m_Duration; }
            set { m_Duration = value; }
        }

        public DateTime ItemOneStartTime
        {
            get { return m_ItemOneStart; }
            set { m_ItemOneStart = value; }
        }

        public DateTime ItemTwoStartTime
        {
            get { return m_ItemTwoStart; }
            set { m_ItemTwoStart = value; }
        }

        public object TagOne
        {
            get { return m_TagOne; }
            set { m_TagOne = value; }
        }

        public object TagTwo
        {
            get { return m_TagTwo; }
            set { m_TagTwo = value; }
        }
    }

    internal class ScheduleCollision
    {
        // Methods
        private IList<ScheduleCollisionPoint> Collide(Schedule scheduleOne, TimeSpan scheduleOneItemDuration,
                                                      Schedule scheduleTwo, TimeSpan scheduleTwoItemDuration,
                                                      DateTime startDate, DateTime endDate, object tagOne, object tagTwo)
        {
            List<ScheduleCollisionPoint> list = new List<ScheduleCollisionPoint>();
            // Keyed by the pair of run start times. Day windows can overlap because of the
            // look-back and the duration widening below, so the same pair of runs may be met on
            // more than one day; it is recorded only once.
            HashSet<KeyValuePair<DateTime, DateTime>> seenPairs = new HashSet<KeyValuePair<DateTime, DateTime>>();
            // Only whole calendar days are walked, so any time of day in the bounds is dropped and
            // endDate's own day is included.
            startDate = startDate.Date;
            endDate = endDate.Date;
            for (DateTime now = startDate; now <= endDate; now = now.AddDays(1))
            {
                // Backs off by the run length from the schedule's sub-day start to find the first
                // day whose runs could still be running today. For example, a sub-day start of
                // 00:30 with a 2-hour run gives the previous day, so yesterday's footprint is
                // merged in too.
                DateTime date = (now + scheduleOne.ScheduleSubDayStartTime - scheduleOneItemDuration).Date;
                DateTime date2 = (now + scheduleTwo.ScheduleSubDayStartTime - scheduleTwoItemDuration).Date;
                DateTime earliestCheckDate = Min(date, date2);
                // The MaxValue/MinValue seeds let the first footprint found replace them through
                // Min and Max. A schedule with no footprint keeps the empty MaxValue..MinValue
                // span.
                DateTime earliestTimeToday = DateTime.MaxValue;
                DateTime latestTimeToday = DateTime.MinValue;
                DateTime earliestTimeTodayTwo = DateTime.MaxValue;
                DateTime latestTimeTodayTwo = DateTime.MinValue;
                // The footprint is requested for each day from the earliest check date up to now,
                // and the results of days that have runs are merged.
                while (earliestCheckDate <= now)
                {
                    DateTime earliestTime;
                    DateTime latestTime;
                    // A footprint counts only when GetFootprint returns true and its earliest time
                    // is set; days without runs leave the merged span unchanged.
                    if (ScheduleEnumerator.GetFootprint(scheduleOne, earliestCheckDate, out earliestTime, out latestTime)
                        && earliestTime != DateTime.MinValue)
                    {
                        earliestTimeToday = Min(earliestTimeToday, earliestTime);
                        latestTimeToday = Max(latestTimeToday, latestTime);
                    }
                    if (ScheduleEnumerator.GetFootprint(scheduleTwo, earliestCheckDate, out earliestTime, out latestTime)
                        && earliestTime != DateTime.MinValue)
                    {
                        earliestTimeTodayTwo = Min(earliestTimeTodayTwo, earliestTime);
                        latestTimeTodayTwo = Max(latestTimeTodayTwo, latestTime);
                    }
                    earliestCheckDate = earliestCheckDate.AddDays(1);
                }
                if ((earliestTimeToday != DateTime.MinValue) && (earliestTimeTodayTwo != DateTime.MinValue))
                {
                    // A span still at MaxValue..MinValue never collides, because MaxValue <=
                    // endTwo fails, so days where either schedule had no footprint stop here.
                    if (DateRangesCollide(earliestTimeToday, latestTimeToday, earliestTimeTodayTwo, latestTimeTodayTwo))
                    {
                        // This is the intersection of the two spans. It must touch the current
                        // day, from midnight to one tick before the next midnight, or the day is
                        // skipped.
                        DateTime earliest = Max(earliestTimeToday, earliestTimeTodayTwo);
                        DateTime latest = Min(latestTimeToday, latestTimeTodayTwo);
                        if (DateRangesCollide(now, now.AddDays(1).AddTicks(-1), earliest, latest))
                        {
                            // Moves the window start back by the longer run length so that runs
                            // which began before the overlap but are still running inside it are
                            // enumerated too.
                            earliest -= Max(scheduleOneItemDuration, scheduleTwoItemDuration);
                            ScheduleEnumerator dTwo = new ScheduleEnumerator(scheduleOne, earliest, latest);
                            while (dTwo.MoveNext())
                            {
                                // A fresh enumerator for schedule two is needed for each run of
                                // schedule one, since each inner pass consumes it.
                                ScheduleEnumerator dInner = new ScheduleEnumerator(scheduleTwo, earliest, latest);
                                while (dInner.MoveNext())
                                {
                                    DateTime itemOnestart = dTwo.Current;
                                    DateTime itemOneEnd = itemOnestart + scheduleOneItemDuration;
                                    DateTime itemTwoStart = dInner.Current;
                                    DateTime itemTwoEnd = itemTwoStart + scheduleTwoItemDuration;
                                    // Ends are inclusive, so runs that merely touch count: a run
                                    // at 02:00 for 1 hour and another starting at 03:00 give a
                                    // point with zero duration.
                                    if (DateRangesCollide(itemOnestart, itemOneEnd, itemTwoStart, itemTwoEnd)
                                        && seenPairs.Add(new KeyValuePair<DateTime, DateTime>(itemOnestart, itemTwoStart)))
                                    {
                                        ScheduleCollisionPoint point = new ScheduleCollisionPoint();
                                        // The shared interval runs from the later start to the
                                        // earlier end; for 02:00 + 1h and 02:30 + 1h that is 02:30
                                        // for 30 minutes.
                                        point.StartTime = Max(itemOnestart, itemTwoStart);
                                        point.Duration = Min(itemOneEnd, itemTwoEnd) - point.StartTime;
                                        point.ItemOneStartTime = dTwo.Current;
                                        point.ItemTwoStartTime = dInner.Current;
                                        point.TagOne = tagOne;
                                        point.TagTwo = tagTwo;
                                        list.Add(point);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Returns b on ties, as do the other Min and Max helpers.
        /// </summary>
        private DateTime Min(DateTime a, DateTime b)
        {
            if (a < b)
            {
                return a;
            }
            return b;
        }

        private DateTime Max(DateTime a, DateTime b)
        {
            if (a > b)
            {
                return a;
            }
            return b;
        }

        private TimeSpan Max(TimeSpan a, TimeSpan b)
        {
            if (a > b)
            {
                return a;
            }
            return b;
        }

        private TimeSpan Min(TimeSpan a, TimeSpan b)
        {
            if (a < b)
            {
                return a;
            }
            return b;
        }
        /// <summary>
        /// Closed-interval overlap test with both endpoints inclusive; it assumes each start is not
        /// after its own end.
        /// </summary>
        private bool DateRangesCollide(DateTime startOne, DateTime endOne, DateTime startTwo, DateTime endTwo)
        {
            return (startOne <= endTwo) && (endOne >= startTwo);
        }
    }
}
