/*
 * Represents a moment as a UTC-based DateTime plus an offset in whole minutes, and formats and
 * parses such values. The constructor checks the offset against the input's DateTimeKind and
 * converts the offset to minutes. It then subtracts the offset from the input's ticks, so the
 * stored DateTime is always the UTC instant with Unspecified kind. Calendar properties and both
 * string forms rebuild the local wall-clock time by adding the offset back, while UtcDateTime and
 * equality use the stored instant directly. Parse splits a trailing signed offset off the text and
 * passes both parts to the constructor.
 */
using System;
using System.Text;
using ZalriLio.SQLDataGenerator.Engine.Text;

namespace ZalriLio.SQLDataGenerator.Engine.SDGTypes
{
    public struct SDGDateTimeOffset : IEquatable<SDGDateTimeOffset>
    {
        /// <summary>
        /// 600,000,000 ticks = 60 seconds × 10,000,000 ticks per second; every offset must be an
        /// exact multiple of this.
        /// </summary>
        private const long c_TicksPerMinute = 600000000;
        private const long c_DateTimeMaxTicks = 3155378975999999999;// #12/31/9999 11:59:59.999 PM#
        private const long c_DateTimeMinTicks = 0;//// #1/1/0001 12:00:00 AM#
        /// <summary>
        /// 504,000,000,000 / 600,000,000 = 840 minutes, so offsets are limited to ±14 hours, which
        /// fits in the short used to store minutes.
        /// </summary>
        private const long c_OffsetMaxTicks = 504000000000;
        private const long c_OffsetMinTicks = -504000000000;

        public static SDGDateTimeOffset MinValue { get; } = new SDGDateTimeOffset(new DateTime(c_DateTimeMinTicks), TimeSpan.Zero);
        public static SDGDateTimeOffset MaxValue { get; } = new SDGDateTimeOffset(new DateTime(c_DateTimeMaxTicks), TimeSpan.Zero);

        /// <summary>
        /// UTC instant (input ticks minus offset ticks), kept with Unspecified kind.
        /// </summary>
        private readonly DateTime m_DateTime;


        /// <summary>
        /// Offset in whole minutes, from -840 to 840.
        /// </summary>
        private readonly short m_Offset;

        public TimeSpan Offset
        {
            get
            {
                return new TimeSpan(0, m_Offset, 0);
            }
        }

        public DateTime DateTime
        {
            get
            {
                // Local wall-clock time: for example, stored 08:00 with m_Offset 120 gives 10:00.
                // Every calendar property below reads from this value, not from the stored UTC
                // value.
                return m_DateTime.AddMinutes(m_Offset);
            }
        }

        public long Ticks
        {
            get
            {
                // Ticks of the local wall-clock time, not of the UTC instant.
                return DateTime.Ticks;
            }
        }

        public int Day
        {
            get
            {
                return DateTime.Day;
            }
        }

        public DayOfWeek DayOfWeek
        {
            get
            {
                return DateTime.DayOfWeek;
            }
        }

        public int DayOfYear
        {
            get
            {
                return DateTime.DayOfYear;
            }
        }
        public int Hour
        {
            get
            {
                return DateTime.Hour;
            }
        }
        public int Millisecond
        {
            get
            {
                return DateTime.Millisecond;
            }
        }
        public int Minute
        {
            get
            {
                return DateTime.Minute;
            }
        }

        public int Month
        {
            get
            {
                return DateTime.Month;
            }
        }

        public int Second
        {
            get
            {
                return DateTime.Second;
            }
        }

        public TimeSpan TimeOfDay
        {
            get
            {
                return DateTime.TimeOfDay;
            }
        }

        public int Year
        {
            get
            {
                return DateTime.Year;
            }
        }

        public DateTime UtcDateTime
        {
            get
            {
                // Only relabels the stored value as Utc; no conversion is needed because it
                // already holds the UTC instant.
                return DateTime.SpecifyKind(m_DateTime, DateTimeKind.Utc);
            }
        }
        public SDGDateTimeOffset(DateTime dateTime, TimeSpan offset)
        {
            // Local inputs must carry the machine's current offset for that time, and Utc inputs
            // must carry zero; Unspecified inputs accept any offset.
            if (dateTime.Kind == DateTimeKind.Local)
            {
                if (offset != TimeZone.CurrentTimeZone.GetUtcOffset(dateTime))
                {
                    throw new ArgumentException(ExceptionErrorMessages.OffsetInvalid, "offset");
                }
            }
            else if (dateTime.Kind == DateTimeKind.Utc)
            {
                if (offset != TimeSpan.Zero)
                {
                    throw new ArgumentException(ExceptionErrorMessages.OffsetInvalid, "offset");
                }
            }

            // The offset is validated first, so a bad offset reports its own error before the
            // range check on the resulting UTC ticks.
            m_Offset = GetOffset(offset);
            m_DateTime = GetDateTime(dateTime, offset);
        }

        private static short GetOffset(TimeSpan offset)
        {
            // Rejects offsets with seconds or finer parts, for example 1 hour 30 seconds.
            if (offset.Ticks % c_TicksPerMinute != 0)
            {
                throw new ArgumentException(ExceptionErrorMessages.OffsetPrecission, "offset");
            }

            if (offset.Ticks < c_OffsetMinTicks || offset.Ticks > c_OffsetMaxTicks)
            {
                throw new ArgumentOutOfRangeException("offset", ExceptionErrorMessages.OffsetOutOfRange);
            }

            return (short)(offset.Ticks / c_TicksPerMinute);
        }

        private static DateTime GetDateTime(DateTime dateTime, TimeSpan offset)
        {
            // For example, 10:00 at +02:00 gives 08:00 UTC. A positive offset near MinValue or a
            // negative one near MaxValue moves the result outside the DateTime range, and it is
            // rejected.
            long utcTicks = dateTime.Ticks - offset.Ticks;

            if (utcTicks < 0 || utcTicks > c_DateTimeMaxTicks)
            {
                throw new ArgumentOutOfRangeException("dateTime", ExceptionErrorMessages.DateTimeOutOfRange);
            }

            return new DateTime(utcTicks, DateTimeKind.Unspecified);
        }

        public string ToXmlString(int scale)
        {
            var stringBuilder = new StringBuilder();
            // scale is the number of fractional-second digits; 3 gives a format ending in ss.fff.
            if (scale == 0)
            {
                stringBuilder.Append(DateTime.ToString("yyyy-MM-ddTHH:mm:ss"));
            }
            else
            {
                stringBuilder.Append(DateTime.ToString("yyyy-MM-ddTHH:mm:ss." + new string('f', scale)));
            }

            // A zero offset is written as Z. Otherwise the sign comes from m_Offset, and the hours
            // and minutes come from the absolute quotient and remainder by 60: for example, -330
            // gives -05:30.
            if (m_Offset == 0)
            {
                stringBuilder.Append("Z");
            }
            else
            {
                stringBuilder.Append(m_Offset >= 0 ? "+" : "-");
                stringBuilder.Append(string.Format("{0:00}", Math.Abs(m_Offset / 60)));
                stringBuilder.Append(":");
                stringBuilder.Append(string.Format("{0:00}", Math.Abs(m_Offset % 60)));
            }

            return stringBuilder.ToString();
        }

        public override string ToString()
        {
            var stringBuilder = new StringBuilder();
            // Appends the local DateTime in the current culture's default format; a zero offset
            // leaves only the trailing space.
            stringBuilder.Append(DateTime);
            stringBuilder.Append(" ");
            if (m_Offset != 0)
            {
                stringBuilder.Append(m_Offset >= 0 ? "+" : "-");
                stringBuilder.Append(string.Format("{0:00}", Math.Abs(m_Offset / 60)));
                stringBuilder.Append(":");
                stringBuilder.Append(string.Format("{0:00}", Math.Abs(m_Offset % 60)));
            }

            return stringBuilder.ToString();
        }
        public bool Equals(SDGDateTimeOffset sdgDateTimeOffset)
        {
            // Two values are equal only when both the UTC instant and the offset match, so the
            // same instant at different offsets is unequal.
            return Equals(m_DateTime, sdgDateTimeOffset.m_DateTime) && m_Offset == sdgDateTimeOffset.m_Offset;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is SDGDateTimeOffset))
            {
                return false;
            }

            return Equals((SDGDateTimeOffset)obj);
        }
        public override int GetHashCode()
        {
            // Combines the instant's hash with the offset, so values that differ only in offset
            // usually hash differently.
            return m_DateTime.GetHashCode() + 29 * m_Offset;
        }

        public static SDGDateTimeOffset Parse(string s)
        {
            var inputToParse = s.Trim();
            var offsetDividerPosition = -1;
            // Finds the last whitespace character; the text after it is the candidate offset, for
            // example " +02:00".
            for (var offsetSeparatorIndex = inputToParse.Length - 1; offsetSeparatorIndex >= 0; offsetSeparatorIndex--)
            {
                if (char.IsWhiteSpace(inputToParse, offsetSeparatorIndex))
                {
                    offsetDividerPosition = offsetSeparatorIndex;
                    break;
                }
            }

            if (offsetDividerPosition >= 0)
            {
                var offset = inputToParse.Substring(offsetDividerPosition).Trim();

                if (offset[0] == '-' || offset[0] == '+')
                {
                    // A leading '+' is dropped before TimeSpan.TryParse, while '-' is kept so the
                    // parsed span is negative.
                    if (offset[0] == '+')
                    {
                        offset = offset.Substring(1);
                    }

                    TimeSpan offsetTimeSpan;
                    // When the offset parses, the text before the whitespace becomes the DateTime;
                    // for example, "+02:00" yields 2 hours.
                    if (TimeSpan.TryParse(offset, out offsetTimeSpan))
                    {
                        return new SDGDateTimeOffset(DateTime.Parse(inputToParse.Substring(0, offsetDividerPosition)), offsetTimeSpan);
                    }

                    // If the signed text is not a TimeSpan, or there is no sign or no whitespace,
                    // the whole original string is parsed as a DateTime with a zero offset.
                    return new SDGDateTimeOffset(DateTime.Parse(s), new TimeSpan(0));
                }

                return new SDGDateTimeOffset(DateTime.Parse(s), new TimeSpan());
            }
                
            return new SDGDateTimeOffset(DateTime.Parse(s), new TimeSpan());
        }
    }
}
