/*
 * Produces datetimeoffset values by taking each item from the base DateTime generator and pairing
 * it with a time-zone offset. The offset is either drawn at random from the TimeZones table or
 * fixed at ConstantTimeZone. Precision follows the column's Scale through TicksMultiplier, and the
 * whole DateTime range is allowed, so validation only truncates. Items that are not DateTime, such
 * as the nulls from column-offset mode, become DBNull.Value.
 */
using System.Collections;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataGenerator.Engine;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Generators.Static;
using ZalriLio.SQLDataGenerator.Engine.SDGTypes;

namespace ZalriLio.SQLDataGenerator.Generators.DateTime
{
    /// <summary>
    /// Implements an <see cref="IGenerator"/> object that returns datetimeoffset values.
    /// </summary>
    [GeneratorAttribute(typeof(SDGDateTimeOffset), "SQL Type", "datetimeoffset", "Generates datetimeoffset values", DefaultScore = 3)]
    [SupportSqlType(SqlType.DateTimeOffset)]
    public class DateTimeOffsetGenerator : DateTimeGeneratorBase
    {
        /// <summary>
        /// Forty offsets from -12:00 to +14:00, including half-hour and quarter-hour ones. Negative
        /// minutes together with negative hours give, for example, -9 h 30 min.
        /// </summary>
        internal static System.TimeSpan[] TimeZones = new System.TimeSpan[]
                { new System.TimeSpan(-12, 0, 0),   // -12
                new System.TimeSpan(-11, 0, 0),     // -11
                new System.TimeSpan(-10, 0, 0),     // -10
                new System.TimeSpan(-9, -30, 0),    // -9.30
                new System.TimeSpan(-9, 0, 0),      // -9
                new System.TimeSpan(-8, 0, 0),      // -8
                new System.TimeSpan(-7, 0, 0),      // -7
                new System.TimeSpan(-6, 0, 0),      // -6
                new System.TimeSpan(-5, 0, 0),      // -5
                new System.TimeSpan(-4, -30, 0),    // -4.30
                new System.TimeSpan(-4, 0, 0),      // -4
                new System.TimeSpan(-3, -30, 0),    // -3.30
                new System.TimeSpan(-3, 0, 0),      // -3
                new System.TimeSpan(-2, 0, 0),      // -2
                new System.TimeSpan(-1, 0, 0),      // -1
                new System.TimeSpan(0, 0, 0),       // 0
                new System.TimeSpan(1, 0, 0),       // +1
                new System.TimeSpan(2, 0, 0),       // +2
                new System.TimeSpan(3, 0, 0),       // +3
                new System.TimeSpan(3, 30, 0),      // +3.30
                new System.TimeSpan(4, 0, 0),       // +4
                new System.TimeSpan(4, 30, 0),      // +4.30
                new System.TimeSpan(5, 0, 0),       // +5
                new System.TimeSpan(5, 30, 0),      // +5.30
                new System.TimeSpan(5, 45, 0),      // +5.45
                new System.TimeSpan(6, 0, 0),       // +6
                new System.TimeSpan(6, 30, 0),      // +6.30
                new System.TimeSpan(7, 0, 0),       // +7
                new System.TimeSpan(8, 0, 0),       // +8
                new System.TimeSpan(8, 45, 0),      // 8.45
                new System.TimeSpan(9, 0, 0),       // 9
                new System.TimeSpan(9, 30, 0),      // 9.30
                new System.TimeSpan(10, 0, 0),      // 10
                new System.TimeSpan(10, 30, 0),     // 10.30
                new System.TimeSpan(11, 0, 0),      // 11
                new System.TimeSpan(11, 30, 0),     // 11.30
                new System.TimeSpan(12, 0, 0),      // 12
                new System.TimeSpan(12, 45, 0),     // 12.45
                new System.TimeSpan(13, 0, 0),      // 13
                new System.TimeSpan(14, 0, 0)      // 14
                };

        ///<summary>
        ///Constructs a new instance of <see cref="DateTimeOffsetGenerator"/> with the specified
        ///parameters and generator properties.
        ///</summary>
        ///<param name="parameters">General generator parameters.</param>
        public DateTimeOffsetGenerator(GeneratorParameters parameters)
            : base(parameters, true, true)
        {
            // Replaces the base one-day default increment with one second and sets a default
            // min/max range.
            this.m_Increment = new System.TimeSpan(0, 0, 0, 1);
            this.m_MinValue = new System.DateTime(1953, 1, 1);
            this.m_MaxValue = new System.DateTime(2007, 12, 31);
        }

        protected override long TicksMultiplier
        {
            get
            {
                // Evaluated on every access, so it always follows the field's current Scale.
                return PrecisionHelper.GetTicksPerTypeMinPrecision(this.m_Parameters.Field.Scale);
            }
        }

        /// <summary>
        /// Returns the generated values as <see cref="SDGDateTimeOffset"/> objects,
        /// or <see cref="System.DBNull.Value"/> where no date was generated.
        /// </summary>
        public override IEnumerator GetNumericEnumerator(GenerationSession session)
        {
            IEnumerator enumerator = this.GetBaseNumericEnumerator(session);

            // Seeded with m_Seed, so runs with the same seed produce the same sequence of random
            // zones.
            System.Random rnd = new System.Random(m_Seed);

            while (enumerator.MoveNext())
            {
                System.TimeSpan timeZone;
                // A zone is drawn for every item, including those that become DBNull, so nulls do
                // not shift which zone later rows get. The upper bound of Next is exclusive, so
                // every index from 0 to 39 can be picked.
                if (this.RandomTimeZone)
                {
                    timeZone = DateTimeOffsetGenerator.TimeZones[rnd.Next(0, DateTimeOffsetGenerator.TimeZones.Length)];
                }
                else
                {
                    timeZone = this.ConstantTimeZone;
                }

                // Nulls from the base enumerator fail this test and fall through to DBNull.
                if (enumerator.Current is System.DateTime)
                {
                    System.DateTime date = (System.DateTime)enumerator.Current;
                    yield return new SDGDateTimeOffset(date, timeZone);
                }
                else
                {
                    yield return System.DBNull.Value;
                }
            }
        }

        /// <summary>
        /// Returns the base enumerator of <see cref="System.DateTime"/> values.
        /// </summary>
        private System.Collections.IEnumerator GetBaseNumericEnumerator(GenerationSession session)
        {
            // Gives the override's iterator a way to reach the base implementation it replaces.
            return base.GetNumericEnumerator(session);
        }

        /// <summary>
        /// With the full DateTime range, truncation can never move a value below MinValue or above
        /// MaxValue, so the validators never throw for this type.
        /// </summary>
        internal override System.DateTime MinDate
        {
            get
            {
                return System.DateTime.MinValue;
            }
        }

        internal override System.DateTime MaxDate
        {
            get
            {
                return System.DateTime.MaxValue;
            }
        }
    }
}
