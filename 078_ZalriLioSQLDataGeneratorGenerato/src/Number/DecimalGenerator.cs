/*
 * Produces SqlDecimal values for decimal and numeric columns, fitted to the column's precision and
 * scale. The constructor reads precision and scale from the field, picks a default step and
 * derives the widest range the column can hold. The Validate methods coerce a step or bound to
 * that precision and scale. Enumeration either walks a stepped sequence between the bounds, or
 * draws integers that Decompose and Compose map onto the range: Decompose reduces the range to a
 * slot count and a power-of-ten factor, and Compose turns each slot back into a decimal.
 */
using System;
using System.Collections;
using System.Data.SqlTypes;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Generators.Static;
using System.Collections.Generic;
using ZalriLio.SQLDataGenerator.Engine.Generators.Support;
using ZalriLio.SQLDataGenerator.Generators.Resources;

namespace ZalriLio.SQLDataGenerator.Generators.Number
{
    [Generator(typeof (SqlDecimal), "SQL Type", "decimal/numeric", "Generates decimal and numeric values", DefaultScore = 3)]
    [SupportSqlType(SqlType.Decimal)]
    [SupportSqlType(SqlType.Numeric)]
    public class DecimalGenerator : BaseNumericGenerator<SqlDecimal, SqlDecimal>
    {
        protected readonly int m_Precision;
        protected readonly int m_Scale;

        public DecimalGenerator(GeneratorParameters parameters) : base(parameters)
        {
            m_Unique = m_Parameters.Unique;
            m_Precision = parameters.Field.Precision;
            m_Scale = parameters.Field.Scale;
            // When every digit is fractional (precision equals scale) a step of 1 would not fit,
            // so 0.1 is used instead. For example, decimal(3,3) gets the step 0.100 and
            // decimal(5,2) gets 1.00.
            m_Increment = SqlDecimal.ConvertToPrecScale((m_Precision == m_Scale) ? new SqlDecimal(.1) : new SqlDecimal(1), m_Precision, m_Scale);
            InitMinMax();
        }

        /// <summary>
        /// Sets only precision, scale and the default bounds; the step and the uniqueness flag are
        /// not assigned here.
        /// </summary>
        internal DecimalGenerator(int prec, int scale) : base(null) {
            m_Precision = prec;
            m_Scale = scale;
            InitMinMax();
        }

        public override UIGeneratorStyle UIGeneratorStyle {
            get { return UIGeneratorStyle.AutoGenerator; }
        }

        /// <summary>
        /// The step is converted to the column's precision and scale; a SqlTruncateException from
        /// that conversion is rethrown as ArgumentOutOfRangeException.
        /// </summary>
        public override SqlDecimal ValidateIncrement(SqlDecimal val)
        {
            try
            {
                return SqlDecimal.ConvertToPrecScale(val, m_Precision, m_Scale);
            }
            catch(SqlTruncateException)
            {
                throw new ArgumentOutOfRangeException(ExceptionStrings.InvalidPrecision);
            }
        }

        /// <summary>
        /// Uses the same conversion and error mapping as ValidateIncrement, applied to the lower
        /// bound.
        /// </summary>
        public override SqlDecimal ValidateMinValue(SqlDecimal val)
        {
            try
            {
                return SqlDecimal.ConvertToPrecScale(val, m_Precision, m_Scale);
            }
            catch(SqlTruncateException)
            {
                throw new ArgumentOutOfRangeException(ExceptionStrings.InvalidPrecision);
            }
        }

        /// <summary>
        /// Uses the same conversion and error mapping as ValidateIncrement, applied to the upper
        /// bound.
        /// </summary>
        public override SqlDecimal ValidateMaxValue(SqlDecimal val)
        {
            try
            {
                return SqlDecimal.ConvertToPrecScale(val, m_Precision, m_Scale);
            }
            catch(SqlTruncateException)
            {
                throw new ArgumentOutOfRangeException(ExceptionStrings.InvalidPrecision);
            }
        }

        public override IEnumerator GetNumericEnumerator(GenerationSession session) {
            if (m_UseSequence) {
                // A negative step counts down from the maximum; with min equal to
                // max the single value is used whatever the step.
                SqlDecimal start = (m_Increment >= 0 || m_MinValue == m_MaxValue) ? m_MinValue : m_MaxValue;
                if (m_Unique) {
                    if (m_Increment == 0) {
                        yield return start;
                    }
                    else {
                        // The loop stops once i leaves the bounds in either direction, so a
                        // positive step ends above the maximum and a negative one ends below the
                        // minimum.
                        for (SqlDecimal i = start; i >= m_MinValue && i <= m_MaxValue; i += m_Increment) {
                            yield return i;
                        }
                    }
                }
                else {
                    // Each pass restarts from start. The outer loop ends only when a pass yields
                    // nothing, as when the minimum exceeds the maximum.
                    bool generatedRows;
                    do {
                        generatedRows = false;
                        for (SqlDecimal i = start; i >= m_MinValue && i <= m_MaxValue; i += m_Increment) {
                            generatedRows = true;
                            yield return i;
                        }
                    } while (generatedRows);
                }
            }
            else {
                int n;
                SqlDecimal start;
                SqlDecimal factor;
                // Maps the bounds to n integer slots, so integers drawn from [0, n) can be turned
                // back into decimals within the range.
                Decompose(m_MinValue, m_MaxValue, out n, out start, out factor);
                if (m_Unique) {
                    foreach (int a in RandomSequence.UniqueValues(n, m_Seed)) {
                        yield return Compose(m_MinValue, a, start, factor);
                    }
                }
                else {
                    // The seeded Random repeats the same values for the same seed; this stream
                    // allows duplicates and never ends.
                    var r = new Random(m_Seed);
                    while (true) {
                        yield return Compose(m_MinValue, r.Next(n), start, factor);
                    }
                }
            }
        }

        /// <summary>
        /// The upper bound is a string of nines: precision 5 with scale 2 gives 999.99, capped at
        /// decimal.MaxValue. The lower bound is zero at the column's scale. Any exception leaves
        /// the bounds as they were.
        /// </summary>
        private void InitMinMax() {
            string max = new string('9', m_Precision - m_Scale) + "." + new string('9', m_Scale);
            try {
                MaxValue = SqlDecimal.ConvertToPrecScale(SqlDecimal.Parse(max), m_Precision, m_Scale);
                if (MaxValue > new SqlDecimal(decimal.MaxValue)) {
                    MaxValue = decimal.MaxValue;
                }

                MinValue = SqlDecimal.ConvertToPrecScale((SqlDecimal) 0, m_Precision, m_Scale);
                if (MinValue < new SqlDecimal(decimal.MinValue)) {
                    MinValue = decimal.MinValue;
                }
            }
            catch {
            }
        }

        /// <summary>
        /// Keeps the same integer digits under another scale without rescaling them. For example,
        /// 12.34 (digits 1234, scale 2) becomes 1234 at scale 0 and 123.4 at scale 1.
        /// </summary>
        private SqlDecimal ToScale(SqlDecimal d, byte scale) {
            return new SqlDecimal(d.Precision, scale, d.IsPositive, d.Data);
        }

        private SqlDecimal DeScale(SqlDecimal d) {
            return ToScale(d, 0);
        }

        /// <summary>
        /// Divides by ten and drops the remainder: scale 1 moves the last digit into the fraction,
        /// Truncate removes it, and the result returns to scale 0. For example, 1234 becomes 123.
        /// </summary>
        private SqlDecimal Div10Truncate(SqlDecimal d) {
            return SqlDecimal.ConvertToPrecScale(SqlDecimal.Truncate(ToScale(d, 1), 0), d.Precision, 0);
        }

        /// <summary>
        /// Works on unscaled integers: both bounds lose their decimal point and the span d is
        /// taken. While d is at least 2^30, it is divided by ten and factor grows tenfold, so n = d
        /// + 1 fits in an int. For example, min 0.00 and max 99.99 give start 0, d 9999, factor 1
        /// and n 10000.
        /// </summary>
        private void Decompose(SqlDecimal min, SqlDecimal max, out int n, out SqlDecimal start, out SqlDecimal factor) {
            factor = 1;
            start = DeScale(min);
            max = DeScale(max);
            SqlDecimal d;
            // For 38-digit columns whose bounds differ in sign, the span is taken from max alone
            // and start is reset to zero.
            if (max.IsPositive != start.IsPositive && m_Precision == 38) {
                d = max; // Avoid overflow during subtraction
                start = 0;
            }
            else {
                d = max - start;
            }
            while (d >= 1073741824) {
                d = Div10Truncate(d);
                factor *= 10;
            }
            n = (int) d + 1;
        }

        /// <summary>
        /// Rebuilds an unscaled value as start + a*factor, then applies the column's precision and
        /// scale to its raw digits. For example, with start 0 and factor 1, a = 1234 for
        /// decimal(6,2) becomes 12.34.
        /// </summary>
        private SqlDecimal Compose(SqlDecimal min, int a, SqlDecimal start, SqlDecimal factor) {
            var r = (SqlDecimal) a;
            r = start + r*factor;
            r = new SqlDecimal((byte) m_Precision, (byte) m_Scale, r.IsPositive, r.Data);
            return r;
        }
    }
}
