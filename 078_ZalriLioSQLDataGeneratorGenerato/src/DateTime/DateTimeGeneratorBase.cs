/*
 * Generates date/time values for a column in one of three modes, chosen in GetNumericEnumerator.
 * The first is a stepped sequence between the min and max values. The second is random values
 * between them, or the current time. The third adds a random offset to the date already held in
 * another column of the output row. Values, bounds, increment and offsets are truncated down to a
 * whole multiple of the derived class's TicksMultiplier, so precision matches the target type.
 * Column-offset mode reads the base column from session.OutputRow each time a value is pulled, so
 * that column must already be filled by then. GetMessages checks the settings of whichever mode is
 * active, and the UI properties build a DateTimeUI on demand.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlTypes;
using System.Windows.Forms;
using ZalriLio.SQLDataGenerator.Engine;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Generators.Messages;
using ZalriLio.SQLDataGenerator.Engine.SDGTypes;
using ZalriLio.SQLDataGenerator.Generators.Resources;

namespace ZalriLio.SQLDataGenerator.Generators.DateTime
{
    /// <summary>
    /// Derived classes supply TicksMultiplier and the MinDate to MaxDate range used by the
    /// validators.
    /// </summary>
    public abstract class DateTimeGeneratorBase : BaseNumericGenerator<System.DateTime, System.TimeSpan>, IGeneratorUI, IGeneratorUIStyle
    {
        /// <summary>
        /// When true, random mode draws values at TicksMultiplier resolution. When false, it steps
        /// in whole days and keeps the time of day of the min value.
        /// </summary>
        protected bool m_RandomizeTime = true;
        private TimeSpan m_MaxOffset;
        private TimeSpan m_MinOffset;
        private UserControl m_UI;

        protected DateTimeGeneratorBase(GeneratorParameters parameters, bool showTime, bool showTimeZone)
            : base(parameters)
        {
            // The default increment is one day; derived constructors may replace it.
            m_Increment = new TimeSpan(1, 0, 0, 0);
            this.ShowTime = showTime;
            this.ShowTimeZone = showTimeZone;
            // Assigned through the setters, so the default offset range (1 second to 7 days plus 1
            // second) is already truncated. The setters call the derived TicksMultiplier override
            // while this base constructor is still running.
            MinOffset = new TimeSpan(0, 0, 1);
            MaxOffset = new TimeSpan(7, 0, 0, 1);
        }

        public bool RandomTimeZone { get; set; }
        public TimeSpan ConstantTimeZone { get; set; } = new TimeSpan();
        public bool ShowTime { get; }
        public bool ShowTimeZone { get; }

        public bool RandomizeTime
        {
            get
            {
                return m_RandomizeTime;
            }
            set
            {
                m_RandomizeTime = value;
            }
        }

        public string BaseColumn { get; set; }

        public TimeSpan MinOffset
        {
            get
            {
                return m_MinOffset;
            }
            set
            {
                // Truncates to a multiple of TicksMultiplier. With a multiplier of 10,000,000
                // ticks (one second), an offset of 1.5 s becomes 1 s. Because the C# remainder
                // keeps the sign, negative offsets are rounded toward zero.
                m_MinOffset = new TimeSpan(value.Ticks - (value.Ticks % TicksMultiplier));
            }
        }
        public TimeSpan MaxOffset
        {
            get
            {
                return m_MaxOffset;
            }
            set
            {
                m_MaxOffset = new TimeSpan(value.Ticks - (value.Ticks % TicksMultiplier));
            }
        }
        public DateTimeGeneratorType DateTimeGeneratorType { get; set; }

        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public override UIGeneratorStyle UIGeneratorStyle
        {
            get
            {
                return UIGeneratorStyle.DateTime;
            }
        }

        /// <summary>
        /// Uses the same truncation as the offsets, with no range check.
        /// </summary>
        public override TimeSpan ValidateIncrement(TimeSpan val)
        {
            return new TimeSpan(val.Ticks - (val.Ticks % TicksMultiplier));
        }
        /// <summary>
        /// Truncates first, then throws ArgumentOutOfRangeException if the result lies outside
        /// MinDate..MaxDate.
        /// </summary>
        public override System.DateTime ValidateMinValue(System.DateTime val)
        {
            System.DateTime returnValue = new System.DateTime(val.Ticks - (val.Ticks % TicksMultiplier));
            if (returnValue < MinDate || returnValue > MaxDate)
            {
                throw new ArgumentOutOfRangeException(ExceptionStrings.BadValue);
            }
            return returnValue;
        }

        public override System.DateTime ValidateMaxValue(System.DateTime val)
        {
            System.DateTime returnValue = new System.DateTime(val.Ticks - (val.Ticks % TicksMultiplier));
            if (returnValue < MinDate || returnValue > MaxDate)
            {
                throw new ArgumentOutOfRangeException(ExceptionStrings.BadValue);
            }
            return returnValue;
        }

        public override IEnumerator GetNumericEnumerator(GenerationSession session)
        {
            // Sequence mode works in units of TicksMultiplier, so LongSequence steps over whole
            // units. With a one-second multiplier and a one-day increment the step is 86,400
            // units, and each result is multiplied back to ticks.
            if (m_UseSequence)
            {
                var ticksMultiplier = TicksMultiplier;
                long increment = this.m_Increment.Ticks / ticksMultiplier;
                long min = this.m_MinValue.Ticks / ticksMultiplier;
                long max = this.m_MaxValue.Ticks / ticksMultiplier;
                var itor = GeneratorUtils.LongSequence(m_Unique, min, max, increment);
                foreach (long val in itor)
                {
                    yield return (new System.DateTime(val * ticksMultiplier));
                }
            }
            else if (UseColumnOffset)
            {
                // In unique mode the base dates are handed as a stream to RandomUniqueLongOffsets
                // instead of being paired with offsets here.
                if (m_Unique)
                {
                    var itor = GetUniqueOffsetSequence(session);
                    foreach (var val in itor)
                    {
                        yield return val;
                    }
                }
                else
                {
                    // In non-unique mode a random tick offset between MinOffset and MaxOffset is
                    // drawn for each row.
                    var itor = GeneratorUtils.TickEnumerable(m_Unique, m_Seed, m_MinOffset.Ticks, m_MaxOffset.Ticks, TicksMultiplier);
                    var colIterator = GetBaseValues(session);
                    foreach (var rand in itor)
                    {
                        // GetBaseValues never ends, so in practice the offset enumerable decides
                        // when this loop stops.
                        if (!colIterator.MoveNext())
                        {
                            break;
                        }

                        // A null, missing or non-date base value yields null instead of an offset
                        // date.
                        if (colIterator.Current == null)
                        {
                            yield return null;
                        }
                        else
                        {
                            yield return (System.DateTime)(colIterator.Current + new System.TimeSpan(rand));
                        }
                    }
                }
            }
            else
            {
                long maxValue;
                long minValue;
                if (m_RandomizeTime)
                {
                    // With minValue 0, each value from the enumerable is used as it is.
                    maxValue = TicksMultiplier;
                    minValue = 0;
                }
                else
                {
                    // 864,000,000,000 ticks is one day. minValue becomes the time of day of
                    // m_MinValue, which is added to every value below.
                    maxValue = 864000000000;
                    minValue = m_MinValue.Ticks % 864000000000;
                }

                var itor = GeneratorUtils.TickEnumerable(m_Unique, m_Seed, m_MinValue.Ticks, m_MaxValue.Ticks, maxValue);
                // Now and NowUtc still consume one enumerable value per item, so the item count
                // follows the enumerable; the value itself is ignored.
                foreach (var val in itor)
                {
                    switch (this.DateTimeGeneratorType)
                    {
                        case DateTimeGeneratorType.Now:
                            {
                                var now = System.DateTime.Now;
                                // Current local time truncated to TicksMultiplier, with its Kind
                                // kept.
                                yield return new System.DateTime(now.Ticks - (now.Ticks % TicksMultiplier), now.Kind);
                                break;
                            }

                        case DateTimeGeneratorType.NowUtc:
                            {
                                var utcNow = System.DateTime.UtcNow;
                                yield return new System.DateTime(utcNow.Ticks - (utcNow.Ticks % TicksMultiplier), utcNow.Kind);
                                break;
                            }

                        case DateTimeGeneratorType.MinMax:
                        default:
                            {
                                // Adds the time of day chosen above, which is zero when
                                // m_RandomizeTime is set.
                                yield return new System.DateTime(val + minValue);
                                break;
                            }
                    }
                }
            }
        }

        public override IEnumerable<GeneratorMessage> GetMessages()
        {
            if (this.UseColumnOffset)
            {
                // CompareTo greater than zero means MinOffset is later than MaxOffset.
                if (m_MinOffset.CompareTo(m_MaxOffset) > 0)
                {
                    yield return new Error("max < min", Resources.ExceptionStrings.MinMustBeLessThanEqualToMax);
                }

                if (string.IsNullOrEmpty(this.BaseColumn))
                {
                    yield return new Error("Column not selected", "An offset column must be selected.");
                }
            }
            else
            {
                // Outside column-offset mode, the base class's own checks apply.
                foreach (var msg in this.BaseGetMessages())
                {
                    yield return msg;
                }
            }
        }

        /// <summary>
        /// Returns false with a default DateTime in three cases: the base column is DBNull, it
        /// holds a null SqlDateTime, or it holds any type other than DateTime, SqlDateTime or
        /// SDGDateTimeOffset. An SDGDateTimeOffset contributes its UTC time.
        /// </summary>
        private bool GetBaseDate(GenerationSession session, out System.DateTime date)
        {
            var dataRecord = session.OutputRow;
            int ordinal = dataRecord.GetOrdinal(BaseColumn);
            if (dataRecord.IsDBNull(ordinal))
            {
                date = new System.DateTime();
                return false;
            }
            object val = dataRecord.GetValue(ordinal);
            if (val is System.DateTime)
            {
                date = (System.DateTime)val;
                return true;
            }
            if (val is SqlDateTime)
            {
                SqlDateTime sqlDate = (SqlDateTime)val;
                if (!sqlDate.IsNull)
                {
                    date = sqlDate.Value;
                    return true;
                }
            }
            else if (val is SDGDateTimeOffset)
            {
                SDGDateTimeOffset dateOffset = (SDGDateTimeOffset)val;
                date = dateOffset.UtcDateTime;
                return true;
            }

            date = new System.DateTime();
            return false;
        }

        /// <summary>
        /// An endless iterator. Each MoveNext reads whatever row session.OutputRow holds at that
        /// moment, then yields its date truncated to TicksMultiplier, or null.
        /// </summary>
        private IEnumerator<System.DateTime?> GetBaseValues(GenerationSession session)
        {
            while (true)
            {
                System.DateTime dt;

                bool retVal = GetBaseDate(session, out dt);

                if (retVal)
                {
                    dt = new System.DateTime(dt.Ticks - (dt.Ticks % TicksMultiplier));
                    yield return dt;
                    continue;
                }

                yield return null;
            }
        }

        /// <summary>
        /// Converts each date to a count of TicksMultiplier units, passing nulls through. It ends
        /// only when the source ends.
        /// </summary>
        private IEnumerator<long?> DateTimesToLongs(IEnumerator<System.DateTime?> itor, long ticksMultiplier)
        {
            while (true)
            {
                bool ret = itor.MoveNext();
                if (!ret)
                {
                    break;
                }

                var dt = itor.Current;
                if (dt == null)
                {
                    yield return null;
                    continue;
                }

                var val = ((System.DateTime)dt).Ticks / ticksMultiplier;
                yield return val;
            }
        }

        private IEnumerable<object> GetUniqueOffsetSequence(GenerationSession session)
        {
            var itor = this.GetBaseValues(session);
            return this.GetUniqueOffsetValues(itor);
        }

        /// <summary>
        /// Offsets and base dates are both in TicksMultiplier units before RandomUniqueLongOffsets
        /// sees them. Each non-null result is multiplied back to ticks to build the DateTime.
        /// </summary>
        private IEnumerable<object> GetUniqueOffsetValues(IEnumerator<System.DateTime?> colIterator)
        {
            long ticksMultiplier = TicksMultiplier;
            long minOffset = this.m_MinOffset.Ticks / ticksMultiplier;
            long maxOffset = this.m_MaxOffset.Ticks / ticksMultiplier;
            var itor = this.DateTimesToLongs(colIterator, ticksMultiplier);
            var longOffsets = GeneratorUtils.RandomUniqueLongOffsets(this.m_Seed, minOffset, maxOffset, itor);
            foreach (var offset in longOffsets)
            {
                if (offset == null)
                {
                    yield return null;
                    continue;
                }

                yield return new System.DateTime(offset.Value * ticksMultiplier);
            }
        }

        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public UserControl UserControl
        {
            get
            {
                // The control is created only on first access and then reused.
                if (m_UI == null)
                {
                    this.m_UI = new DateTimeUI(this);
                }

                return m_UI;
            }

            set
            {
                // The assigned value is ignored. Setting only drops the cached control, so the
                // next get builds a new DateTimeUI.
                this.m_UI = null;
            }
        }
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public IGeneratorSimpleUI IGeneratorSimpleUI
        {
            get
            {
                // Returns null when the control does not implement IGeneratorSimpleUI.
                return this.UserControl as IGeneratorSimpleUI;
            }

            set
            {
                this.m_UI = null;
            }
        }

        /// <summary>
        /// These bounds are the only range checked by ValidateMinValue and ValidateMaxValue.
        /// </summary>
        internal abstract System.DateTime MinDate { get; }
        internal abstract System.DateTime MaxDate { get; }

        /// <summary>
        /// Size in ticks of the smallest step the target type keeps. It is used as both divisor and
        /// modulus throughout, so it must be positive.
        /// </summary>
        protected abstract long TicksMultiplier { get; }
    }
}
