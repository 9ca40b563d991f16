/*
 * Wraps an OracleTimeStamp for ordering through IComparable, with the comparison held in a
 * replaceable delegate that defaults to CompareTimestamps. The default builds a DateTime from each
 * side's year through second, subtracts the time zone offset for TZ and LTZ types, and breaks ties
 * on nanoseconds. Years outside the DateTime range are first shifted together by 4000 so both
 * values can still be built, and years two or more apart are decided before anything is built.
 */
using System;
using Devart.Data.Oracle;
using SharedUtils = ZalriLio.Logging.SharedUtilsLog.SharedUtils;
using ZalriLio.Shared.Utils;

namespace ZalriLio.Oracle.DataCompare
{
    public class ComparableOracleTimestamp : IComparable
    {
        public OracleTimeStamp Timestamp { get; set; }

        public ComparableOracleTimestamp(OracleTimeStamp timestamp, Func<ComparableOracleTimestamp, ComparableOracleTimestamp, int> comparer)
        {
            Timestamp = timestamp;

            if (comparer == null)
                comparer = CompareTimestamps;

            Comparer = comparer;
        }

        public ComparableOracleTimestamp(OracleTimeStamp timestamp) : this(timestamp, CompareTimestamps)
        {
        }

        //Used when we need to truncate some info from a timestamp
        public ComparableOracleTimestamp(int year, int month, int day, int hour, int minute, int second) : this(new OracleTimeStamp(year, month, day, hour, minute, second), CompareTimestamps)
        {
        }

        /// <summary>
        /// Internal and settable, so code in the same assembly can swap an instance's ordering
        /// after construction; CompareTo always calls the left operand's delegate.
        /// </summary>
        internal Func<ComparableOracleTimestamp, ComparableOracleTimestamp, int> Comparer { get; set; }

        public DateTime Value { get { return Timestamp.Value; } }

        private static int CompareTimestamps(ComparableOracleTimestamp x, ComparableOracleTimestamp y)
        {
            try
            {
                SharedUtils.Logging.Logger.LogVerbose("ComparableOracleTimestamp", "Comparing {0} to {1}", x.Timestamp.ToString(), y.Timestamp.ToString());
            }
            catch
            {
            }

            int yearA = x.Timestamp.Year;
            int yearB = y.Timestamp.Year;
            SharedUtils.Logging.Logger.LogVerbose("ComparableOracleTimestamp", "yearA = {0}  yearB = {1}", yearA, yearB);

            // Years two or more apart are decided by the year alone, e.g. 2005 against 2003
            // returns 1 at once; equal or adjacent years go on to a full comparison, where a time
            // zone offset can still move a value across a year boundary.
            if (yearA > yearB + 1)
                return 1;
            if (yearA < yearB - 1)
                return -1;

            // DateTime only accepts years 1 to 9999, so both years move up together by 4000 while
            // both are at most 1, e.g. 0 and 1 become 4000 and 4001. Shifting by a multiple of 400
            // keeps leap years aligned, so 29 February stays valid.
            while ((yearA <= 1 && yearB <= 1))
            {
                yearA += 4000;
                yearB += 4000;
            }

            // The same applies at the top end: 9999 and 9999 become 5999 and 5999, while 9999
            // against 9998 is left alone because both must exceed 9998.
            while (yearA > 9998 && yearB > 9998)
            {
                yearA -= 4000;
                yearB -= 4000;
            }

            SharedUtils.Logging.Logger.LogVerbose("ComparableOracleTimestamp", "\r\nyearA = {0}\r\nmonthA= {1}\r\ndayA={2}\r\nhourA={3}\r\nminuteA={4}\r\nsecondA={5}", yearA, x.Timestamp.Month, x.Timestamp.Day, x.Timestamp.Hour, x.Timestamp.Minute, x.Timestamp.Second);
            DateTime a = new DateTime(yearA, x.Timestamp.Month, x.Timestamp.Day, x.Timestamp.Hour, x.Timestamp.Minute, x.Timestamp.Second);
            if (x.Timestamp.TimeStampType == OracleDbType.TimeStampTZ || x.Timestamp.TimeStampType == OracleDbType.TimeStampLTZ)
            {
                SharedUtils.Logging.Logger.LogVerbose("ComparableOracleTimestamp", "Subtracting TimeZoneOffset {0} from a", x.Timestamp.TimeZoneOffset.ToString());
                a = a.Subtract(x.Timestamp.TimeZoneOffset);
            }
            SharedUtils.Logging.Logger.LogVerbose("ComparableOracleTimestamp", "\r\nyearB = {0}\r\nmonthB= {1}\r\ndayB={2}\r\nhourB={3}\r\nminuteB={4}\r\nsecondB={5}", yearB, y.Timestamp.Month, y.Timestamp.Day, y.Timestamp.Hour, y.Timestamp.Minute, y.Timestamp.Second);
            DateTime b = new DateTime(yearB, y.Timestamp.Month, y.Timestamp.Day, y.Timestamp.Hour, y.Timestamp.Minute, y.Timestamp.Second);
            if (y.Timestamp.TimeStampType == OracleDbType.TimeStampTZ || y.Timestamp.TimeStampType == OracleDbType.TimeStampLTZ)
            {
                SharedUtils.Logging.Logger.LogVerbose("ComparableOracleTimestamp", "Subtracting TimeZoneOffset {0} from b", y.Timestamp.TimeZoneOffset.ToString());
                b = b.Subtract(y.Timestamp.TimeZoneOffset);
            }
            var compareResult = a.CompareTo(b);
            if (compareResult == 0)
            {
                SharedUtils.Logging.Logger.LogVerbose("ComparableOracleTimestamp", "Comparing Nanoseconds {0} to {1}", x.Timestamp.Nanosecond, y.Timestamp.Nanosecond);
                // Nanoseconds only matter when the second-level values are equal, since the
                // DateTimes built above carry no fraction.
                return x.Timestamp.Nanosecond.CompareTo(y.Timestamp.Nanosecond);
            }
            return compareResult;
        }

        public int CompareTo(object obj)
        {
            var other = obj as ComparableOracleTimestamp;
            if (other == null)
                throw new ArgumentException();

            return Comparer(this, other);
        }

        public override string ToString()
        {
            return Timestamp.ToString();
        }
    }
}
