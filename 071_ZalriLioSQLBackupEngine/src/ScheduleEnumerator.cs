/*
 * Enumerates a schedule's run times that fall between a start and an end time, and answers static
 * questions about which calendar days a schedule touches. MoveNext repeatedly asks GetNextTime for
 * the run after the current one and skips results before the start time. GetNextTime drives a
 * small state machine that alternates between finding the next legal day and stepping the sub-day
 * interval through that day's time window. The IsLegalDay overloads test a date against the daily,
 * weekly, monthly or monthly-relative rule, and OccursOnDate and GetFootprint reuse them without
 * an enumerator. The position is held in m_CurrentTime, m_State and m_SubDayEndTime, which Reset
 * reinitialises.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.SQLBackup.Engine
{
    /// <summary>
    /// Derived from the semantics described in the MSDN documentation about how SQL Server Agent schedules work.
    /// Specifically, <see href="http://msdn.microsoft.com/en-us/library/ms190130.aspx"/>.
    /// One case (where idle time is specified) is not supported.
    /// </summary>
    /// <remarks>
    /// The underlying <c>Schedule</c> must not be changed by anyone other than this class while it is active.
    /// </remarks>
    public class ScheduleEnumerator : IEnumerator<DateTime>
    {
        /// <summary>
        /// Position of the enumeration: starts at m_StartTime and afterwards holds the last run
        /// returned; GetNextTime always computes the next run from here.
        /// </summary>
        private DateTime m_CurrentTime;
        /// <summary>
        /// False until MoveNext accepts a run and again once enumeration ends; Current throws while
        /// it is false.
        /// </summary>
        private bool m_CurrentTimeIsValidScheduleTime;
        private readonly DateTime m_EndTime;
        private readonly Schedule m_Schedule;
        private readonly DateTime m_StartTime;
        /// <summary>
        /// Tells GetNextTime whether to step inside the current day's window or move on to the next
        /// legal day.
        /// </summary>
        private State m_State;
        /// <summary>
        /// Absolute end of the current day's sub-day window; it falls on the following date when
        /// the window crosses midnight.
        /// </summary>
        private DateTime m_SubDayEndTime;

        private enum State
        {
            /// <summary>
            /// Set by Reset so that the first major step may land on the starting date itself
            /// instead of skipping to the next day.
            /// </summary>
            InitialState,
            EnumeratingMajorFrequency,
            EnumeratingSubDayFrequency,
        }

        private enum MonthlyRelativeDay
        {
            Sunday = 1,
            Monday = 2,
            Tuesday = 3,
            Wednesday = 4,
            Thursday = 5,
            Friday = 6,
            Saturday = 7,
            Day = 8,
            Weekday = 9,
            WeekendDay = 10
        }

        /// <summary>
        /// Values are bit flags (1, 2, 4, 8, 16), so only a single flag matches a case; a combined
        /// value reaches the default branches and throws.
        /// </summary>
        private enum MonthlyRelativeInterval
        {
            First = 1,
            Second = 2,
            Third = 4,
            Fourth = 8,
            Last = 16
        }

        public ScheduleEnumerator(Schedule schedule, DateTime startTime, DateTime endTime)
        {
            m_Schedule = schedule;
            m_StartTime = startTime;
            m_EndTime = endTime;
            // Puts the enumerator before its first element, so MoveNext must be called before
            // Current.
            Reset();
        }

        public DateTime StartTime
        {
            get { return m_StartTime; }
        }

        public DateTime EndTime
        {
            get { return m_EndTime; }
        }

        private DateTime CurrentTime
        {
            get
            {
                // Guards against reading Current before the first MoveNext or after MoveNext has
                // returned false.
                if (m_CurrentTimeIsValidScheduleTime)
                    return m_CurrentTime;
                throw new InvalidOperationException();
            }
        }

        private DateTime ScheduleStartDate
        {
            get { return m_Schedule.ScheduleStartDate; }
        }

        private DateTime ScheduleEndDate
        {
            get { return m_Schedule.ScheduleEndDate; }
        }

        private TimeSpan ScheduleSubDayStartTime
        {
            get { return m_Schedule.ScheduleSubDayStartTime; }
        }

        private TimeSpan ScheduleSubDayEndTime
        {
            get { return m_Schedule.ScheduleSubDayEndTime; }
        }

        #region IEnumerator<DateTime>
        public void Dispose()
        {
        }

        object System.Collections.IEnumerator.Current
        {
            get { return CurrentTime; }
        }

        public DateTime Current
        {
            get { return CurrentTime; }
        }

        /// <summary>
        /// Rewinds to m_StartTime; m_SubDayEndTime is left alone because InitialState always sets
        /// it again before it is read.
        /// </summary>
        public void Reset()
        {
            m_CurrentTime = m_StartTime;
            m_CurrentTimeIsValidScheduleTime = false;
            m_State = State.InitialState;
        }
        #endregion

        /// <summary>
        /// Advances to the next run inside [StartTime, EndTime], looping past runs that fall before
        /// StartTime, which happens when the schedule itself starts earlier.
        /// </summary>
        public bool MoveNext()
        {
            while (true)
            {
                DateTime nextEvent = GetNextTime();
                // MinValue is GetNextTime's signal that the schedule has no further runs.
                if (nextEvent == DateTime.MinValue || nextEvent > m_EndTime)
                {
                    m_CurrentTimeIsValidScheduleTime = false;
                    return false;
                }

                // Stops if the schedule failed to move forward, so a repeated time can never be
                // returned twice or loop forever.
                if (nextEvent <= m_CurrentTime && m_CurrentTimeIsValidScheduleTime)
                {
                    m_CurrentTimeIsValidScheduleTime = false;
                    return false;
                }

                m_CurrentTime = nextEvent;
                m_CurrentTimeIsValidScheduleTime = true;
                // Runs earlier than StartTime still advance m_CurrentTime so the next call moves
                // past them, but they are not returned.
                if (nextEvent >= m_StartTime)
                    return true;
            }
        }

        /// <summary>
        /// Returns true when the schedule is enabled, the date lies within its start and end dates,
        /// and the date's rule matches, with the extra previous-day check below.
        /// </summary>
        public static bool OccursOnDate(Schedule schedule, DateTime date)
        {
            if (!schedule.Enabled)
                return false;

            if (date < schedule.ScheduleStartDate || date > schedule.ScheduleEndDate)
                return false;

            if (IsLegalDay(schedule, date))
                return true;

            // The sub-day logic means a schedule could start on one day (when the enumerator first returns a time) but
            // never return a time on that day. e.g. a weekly schedule starting on day 2 from 3am-2am, the enumerator will
            // start at day 2, 3am. If we then check days 1-7, the schedule will say that is occurs on day 1 (from 3am-2am),
            // but NOT on day 2 (since it stop at 2am). To be consistent, if you can't get on schedule on any days, then
            // check the previous day too.
            if (schedule.ScheduleSubDayEndTime < schedule.ScheduleSubDayStartTime)
            {
                // A window crossing midnight that opened on the previous legal day also produces
                // runs on this date.
                date = date.AddDays(-1);
                if (date < schedule.ScheduleStartDate)
                    return false;

                if (IsLegalDay(schedule, date))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Gives the span of this calendar day in which runs may occur: first and last stay
        /// MinValue when none do, and the result is false only when the schedule is disabled or the
        /// date is outside its range.
        /// </summary>
        public static bool GetFootprint(Schedule schedule, DateTime date, out DateTime first, out DateTime last)
        {
            first = DateTime.MinValue;
            last = DateTime.MinValue;

            if (!schedule.Enabled)
                return false;

            if (date < schedule.ScheduleStartDate || date > schedule.ScheduleEndDate)
                return false;

            date = date.Date;
            DateTime dayBefore = date.AddDays(-1);
            DateTime today = date;
            // Last tick of today, used as the end when a run continues past midnight.
            DateTime dayAfter = today.AddDays(+1).AddTicks(-1);

            // A window ending earlier than it starts crosses midnight, so yesterday's run can
            // spill into today.
            if (schedule.ScheduleSubDayEndTime < schedule.ScheduleSubDayStartTime)
            {
                if (IsLegalDay(schedule, dayBefore))
                {
                    if (IsLegalDay(schedule, date))
                    {
                        // Yesterday's window runs into today and today's window starts tonight, so
                        // the whole day is covered.
                        first = today;
                        last = dayAfter;
                    }
                    else
                    {
                        first = today;
                        // Only the tail of yesterday's window, from midnight to the sub-day end
                        // time, falls on today.
                        last = today.Add(schedule.ScheduleSubDayEndTime);
                    }
                }
                else if (IsLegalDay(schedule, date))
                {
                    // Today starts a run that lasts past midnight, e.g. 22:00 until the end of the
                    // day.
                    first = today.Add(schedule.ScheduleSubDayStartTime);
                    last = dayAfter;
                }
            }
            else
            {
                if (IsLegalDay(schedule, date))
                {
                    first = today.Add(schedule.ScheduleSubDayStartTime);
                    last = today.Add(schedule.ScheduleSubDayEndTime);
                }
            }
            return true;
        }

        public bool OccursOnDate(DateTime date)
        {
            return OccursOnDate(m_Schedule, date);
        }

        /// <summary>
        /// Tests the date part against the schedule's day rule; Once, OnIdle, OnStartup and unknown
        /// types throw because they have no day rule.
        /// </summary>
        private static bool IsLegalDay(Schedule schedule, DateTime date)
        {
            date = date.Date;

            switch (schedule.FreqType)
            {
                case ScheduleFrequencyType.Once:
                    throw new InvalidOperationException();

                case ScheduleFrequencyType.Daily:
                    {
                        int recurranceFactor = schedule.FreqInterval;
                        // Daily runs fall on every FreqInterval-th day counted from the start
                        // date; e.g. interval 3, start 1st, date 7th gives -6 days and -6 % 3 ==
                        // 0, so it matches.
                        TimeSpan ts = schedule.ScheduleStartDate - date;
                        int day = ts.Days;
                        return (day % recurranceFactor) == 0;
                    }

                case ScheduleFrequencyType.Weekly:
                    {
                        int recurranceFactor = schedule.FreqRecurranceFactor;

                        // Whole weeks since the start date; with a recurrence factor of 2, dates 7
                        // to 13 days after the start give week 1 and are rejected.
                        int weeks = (date - schedule.ScheduleStartDate).Days / 7;

                        if ((weeks % recurranceFactor) != 0)
                            return false;

                        // FreqInterval is a day mask: Sunday 1, Monday 2, Tuesday 4 and so on up
                        // to Saturday 64.
                        if (((schedule.FreqInterval & 1) != 0) && date.DayOfWeek == DayOfWeek.Sunday)
                            return true;

                        if (((schedule.FreqInterval & 2) != 0) && date.DayOfWeek == DayOfWeek.Monday)
                            return true;

                        if (((schedule.FreqInterval & 4) != 0) && date.DayOfWeek == DayOfWeek.Tuesday)
                            return true;

                        if (((schedule.FreqInterval & 8) != 0) && date.DayOfWeek == DayOfWeek.Wednesday)
                            return true;

                        if (((schedule.FreqInterval & 16) != 0) && date.DayOfWeek == DayOfWeek.Thursday)
                            return true;

                        if (((schedule.FreqInterval & 32) != 0) && date.DayOfWeek == DayOfWeek.Friday)
                            return true;

                        if (((schedule.FreqInterval & 64) != 0) && date.DayOfWeek == DayOfWeek.Saturday)
                            return true;

                        // Reached only when no day matched; a mask with no day bits set throws
                        // instead of quietly never running.
                        if ((schedule.FreqInterval & (1 | 2 | 4 | 8 | 16 | 32 | 64)) == 0)
                            throw new InvalidOperationException();

                        return false;
                    }

                case ScheduleFrequencyType.Monthly:
                case ScheduleFrequencyType.MonthlyRelative:
                    {
                        int recurrenceFactor = schedule.FreqRecurranceFactor;
                        // Months are numbered as year * 12 + month so their difference counts
                        // months across year boundaries.
                        int scheduleMonth = schedule.ScheduleStartDate.Year * 12 + schedule.ScheduleStartDate.Month;
                        int checkMonth = date.Year * 12 + date.Month;

                        if (schedule.FreqType == ScheduleFrequencyType.Monthly &&
                            schedule.FreqInterval >= 1 && schedule.FreqInterval <= 31)
                        {
                            // If e.g. the schedule is set to happen on the 31st of each month, but still hasn't run
                            // in say February, we don't want the test months to drift too quickly.

                            int[] daysInMonth = {31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31};

                            DateTime step = schedule.ScheduleStartDate;
                            // Moves the first counted month forward past months too short for the
                            // target day, using a 28-day February; e.g. day 31 with a February
                            // start counts from March.
                            while (schedule.FreqInterval > daysInMonth[step.Month - 1])
                            {
                                step = step.AddMonths(1);
                                scheduleMonth++;
                            }

                            // Dates in months before the shifted first month are counted as that
                            // month, so they pass the recurrence test and are then judged by the
                            // day check.
                            if (checkMonth < scheduleMonth)
                                checkMonth = scheduleMonth;
                        }

                        // Only every FreqRecurranceFactor-th month from the first counted month
                        // can match.
                        if (((checkMonth - scheduleMonth) % recurrenceFactor) != 0)
                            return false;

                        if (schedule.FreqType == ScheduleFrequencyType.Monthly)
                        {
                            if (date.Day == schedule.FreqInterval)
                                return true;
                        }

                        else if (schedule.FreqType == ScheduleFrequencyType.MonthlyRelative)
                        {
                            // For monthly-relative schedules FreqRelativeInterval holds which
                            // occurrence and FreqInterval holds which kind of day.
                            var interval = (MonthlyRelativeInterval) schedule.FreqRelativeInterval;
                            var day = (MonthlyRelativeDay) schedule.FreqInterval;

                            return IsLegalDay(schedule, date, interval, day);
                        }

                        else
                            throw new InvalidOperationException();

                        return false;
                    }

                case ScheduleFrequencyType.OnIdle:
                case ScheduleFrequencyType.OnStartup:
                    throw new InvalidOperationException();

                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Decides whether date is the chosen occurrence (first to fourth, or last) of the chosen
        /// kind of day within its month.
        /// </summary>
        private static bool IsLegalDay(Schedule schedule, DateTime date, MonthlyRelativeInterval interval, MonthlyRelativeDay day)
        {
            DateTime lastDayOfMonth = new DateTime(date.Year, date.Month, 1);
            lastDayOfMonth = lastDayOfMonth.AddMonths(1);
            lastDayOfMonth = lastDayOfMonth.AddDays(-1);
            // Number of days in date's month, found by going to the first of the next month and
            // back one day.
            int lastDate = lastDayOfMonth.Day;

            // A plain "day" occurrence is simply a day number, or the month's final day for Last.
            if (day == MonthlyRelativeDay.Day)
            {
                switch (interval)
                {
                    case MonthlyRelativeInterval.First:
                        return (date.Day == 1);
                    case MonthlyRelativeInterval.Second:
                        return (date.Day == 2);
                    case MonthlyRelativeInterval.Third:
                        return (date.Day == 3);
                    case MonthlyRelativeInterval.Fourth:
                        return (date.Day == 4);
                    case MonthlyRelativeInterval.Last:
                        return (date.Day == lastDate);
                    default:
                        throw new InvalidOperationException();
                }
            }

            if (interval == MonthlyRelativeInterval.Last)
            {
                DateTime step = new DateTime(date.Year, date.Month, lastDate);
                // Walks back from the month's final day to the last matching day; every supported
                // kind of day occurs within a week, so the loop ends within the month.
                while (true)
                {
                    if (IsLegalDay(step, day))
                        break;
                    step = step.AddDays(-1);
                }
                return step == date;
            }

            // Weekdays and weekend days do not recur every seven days, so the nth one is found by
            // counting from the 1st.
            if (day == MonthlyRelativeDay.WeekendDay || day == MonthlyRelativeDay.Weekday)
            {
                DateTime step = new DateTime(date.Year, date.Month, 1);
                int possibilities = 0;

                int lookFor;
                switch (interval)
                {
                    case MonthlyRelativeInterval.First: lookFor = 1; break;
                    case MonthlyRelativeInterval.Second: lookFor = 2; break;
                    case MonthlyRelativeInterval.Third: lookFor = 3; break;
                    case MonthlyRelativeInterval.Fourth: lookFor = 4; break;
                    default: throw new InvalidOperationException();
                }


                while (true)
                {
                    if (IsLegalDay(step, day))
                    {
                        possibilities++;
                        if (possibilities == lookFor)
                            return (step == date);
                    }

                    step = step.AddDays(1);
                    // Reaching the next month without finding the nth matching day throws rather
                    // than matching nothing.
                    if (step.Month != date.Month)
                        throw new InvalidOperationException();
                }
            }
            else
            {
                // A single named weekday recurs every seven days, so its first occurrence plus 7,
                // 14 or 21 days gives the second, third or fourth.
                DateTime step = new DateTime(date.Year, date.Month, 1);
                while (true)
                {
                    if (IsLegalDay(step, day))
                        break;
                    step = step.AddDays(1);
                }

                DateTime result;
                switch (interval)
                {
                    case MonthlyRelativeInterval.First:
                        result = step;
                        break;
                    case MonthlyRelativeInterval.Second:
                        result = step.AddDays(7);
                        break;
                    case MonthlyRelativeInterval.Third:
                        result = step.AddDays(14);
                        break;
                    case MonthlyRelativeInterval.Fourth:
                        result = step.AddDays(21);
                        break;
                    default:
                        throw new InvalidOperationException();
                }

                // Rejects any occurrence that lands in the following month.
                if (result.Month != date.Month)
                    return false;
                return (result == date);
            }
        }

        /// <summary>
        /// Tests one date against a MonthlyRelativeDay kind; Day is not handled here and throws.
        /// </summary>
        private static bool IsLegalDay(DateTime date, MonthlyRelativeDay day)
        {
            switch (day)
            {
                case MonthlyRelativeDay.Sunday:
                    return (date.DayOfWeek == DayOfWeek.Sunday);

                case MonthlyRelativeDay.Monday:
                    return (date.DayOfWeek == DayOfWeek.Monday);

                case MonthlyRelativeDay.Tuesday:
                    return (date.DayOfWeek == DayOfWeek.Tuesday);

                case MonthlyRelativeDay.Wednesday:
                    return (date.DayOfWeek == DayOfWeek.Wednesday);

                case MonthlyRelativeDay.Thursday:
                    return (date.DayOfWeek == DayOfWeek.Thursday);

                case MonthlyRelativeDay.Friday:
                    return (date.DayOfWeek == DayOfWeek.Friday);

                case MonthlyRelativeDay.Saturday:
                    return (date.DayOfWeek == DayOfWeek.Saturday);

                case MonthlyRelativeDay.Weekday:
                    return (date.DayOfWeek != DayOfWeek.Saturday &&
                            date.DayOfWeek != DayOfWeek.Sunday);

                case MonthlyRelativeDay.WeekendDay:
                    return (date.DayOfWeek == DayOfWeek.Saturday ||
                            date.DayOfWeek == DayOfWeek.Sunday);

                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Computes the run after m_CurrentTime and updates m_State and m_SubDayEndTime, returning
        /// MinValue when no run remains.
        /// </summary>
        private DateTime GetNextTime()
        {
            if (!m_Schedule.Enabled)
                return DateTime.MinValue;

            if (m_Schedule.FreqType == ScheduleFrequencyType.OnIdle ||
                m_Schedule.FreqType == ScheduleFrequencyType.OnStartup)
            {
                return DateTime.MinValue;
            }

            DateTime now = m_CurrentTime;
            // Nothing can run before the schedule's first window opens, so the search starts
            // there.
            if (now < ScheduleStartDate.Add(ScheduleSubDayStartTime))
            {
                now = ScheduleStartDate.Add(ScheduleSubDayStartTime);
                // A one-time schedule returns its single time only while the position is still
                // before it; every later call returns MinValue.
                if (m_Schedule.FreqType == ScheduleFrequencyType.Once)
                    return now;
            }

            if (m_Schedule.FreqType == ScheduleFrequencyType.Once)
                return DateTime.MinValue;

            if (m_State == State.EnumeratingSubDayFrequency)
            {
                DateTime nextSubDayEvent = now;

                switch (m_Schedule.FreqSubdayType)
                {
                    case ScheduleSubdayFrequencyType.AtTime:
                        throw new InvalidOperationException();
                    case ScheduleSubdayFrequencyType.Hours:
                        // E.g. interval 4 in a 00:00 to 23:59:59 window gives 00:00, 04:00, ...
                        // 20:00; 24:00 reaches the window end and hands over to the next day.
                        nextSubDayEvent = nextSubDayEvent.AddHours(m_Schedule.FreqSubdayInterval);
                        break;
                    case ScheduleSubdayFrequencyType.Minutes:
                        nextSubDayEvent = nextSubDayEvent.AddMinutes(m_Schedule.FreqSubdayInterval);
                        break;
                    case ScheduleSubdayFrequencyType.Seconds:
                        nextSubDayEvent = nextSubDayEvent.AddSeconds(m_Schedule.FreqSubdayInterval);
                        break;
                    default:
                        throw new InvalidOperationException();
                }

                if (nextSubDayEvent >= m_SubDayEndTime)
                {
                    m_State = State.EnumeratingMajorFrequency;

                    // In a window crossing midnight a step past the end can land on the next date;
                    // moving now there stops the day search below from restarting on the same
                    // date, e.g. 23:00 to 00:00 hourly yields 23:00, then the window ends, and the
                    // next run is 23:00 the next day.
                    if (ScheduleSubDayEndTime < ScheduleSubDayStartTime && nextSubDayEvent.Date != now.Date)
                        now = nextSubDayEvent;
                }
                else
                    now = nextSubDayEvent;
            }

            if (m_State == State.EnumeratingMajorFrequency || m_State == State.InitialState)
            {
                // Drops the time so the day search and the sub-day start time add up from
                // midnight.
                now = new DateTime(now.Year, now.Month, now.Day);

                if (m_State == State.InitialState)
                    m_State = State.EnumeratingMajorFrequency;
                else if (m_State != State.InitialState && ScheduleSubDayEndTime >= ScheduleSubDayStartTime)
                    now = now.AddDays(1);

                while (!IsLegalDay(now)) now = now.AddDays(1);
                // The first run of a day is at its sub-day start time; for AtTime schedules it is
                // the only run.
                now = now.Add(ScheduleSubDayStartTime);

                if (m_Schedule.FreqSubdayType != ScheduleSubdayFrequencyType.AtTime)
                {
                    m_State = State.EnumeratingSubDayFrequency;
                    // Anchors the window end to the day that was just chosen so sub-day steps
                    // compare against an absolute time.
                    m_SubDayEndTime = now.Date + ScheduleSubDayEndTime;
                    if (ScheduleSubDayEndTime < ScheduleSubDayStartTime)
                        m_SubDayEndTime = m_SubDayEndTime.AddDays(1);
                }
            }

            // Compares the full time with the end date; when the end date carries no time, runs
            // on the end date itself are kept.
            if (now > ScheduleEndDate && now.Date != ScheduleEndDate)
                return DateTime.MinValue;
            return now;
        }

        private bool IsLegalDay(DateTime date)
        {
            return IsLegalDay(m_Schedule, date);
        }

    }
}
