/*
 * Produces money values either as a stepped sequence through the range or as random 64-bit
 * integers from an Int64Generator. That generator's bounds are the integer mantissas of the money
 * bounds. Each random integer becomes a money value by being read as a count of ten-thousandths.
 * Outside unique mode, the sequence path repeats its passes without end.
 */
using System;
using System.Collections;
using System.Data.SqlTypes;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Generators.Static;
using ZalriLio.SQLDataGenerator.Generators.Number;
using ZalriLio.SQLDataGenerator.Generators.Resources;

namespace ZalriLio.SQLDataGenerator.Generators.Number
{
    public class MoneyBaseGenerator : BaseNumericGenerator<SqlMoney, SqlMoney>
    {
        public MoneyBaseGenerator(GeneratorParameters parameters) : base(parameters) { }

        public override UIGeneratorStyle UIGeneratorStyle
        {
            get { return UIGeneratorStyle.MinMaxIncrement; }
        }

        /// <summary>
        ///  Returns an enumerator over the specified range and increment.
        /// </summary>
        public override IEnumerator GetNumericEnumerator(GenerationSession session)
        {
            if (m_UseSequence)
            {
                // A negative increment starts at the maximum, so stepping downward
                // covers the range from the top; a zero-width range always starts at the minimum.
                SqlMoney start =
                    m_Increment >= 0 || m_MinValue == m_MaxValue
                        ? m_MinValue
                        : m_MaxValue;

                if (m_Unique)
                {
                    // With a zero step, the start value is yielded just once, because repeating it
                    // would duplicate it.
                    if (m_Increment == (SqlMoney) 0)
                        yield return start;
                    else
                    {
                        for (SqlMoney i = start; i >= m_MinValue && i <= m_MaxValue; i += m_Increment)
                            yield return i;
                    }
                }
                else
                {
                    bool first;

                    // Each pass restarts from the start, so range 0–3 with step 1 runs 0, 1, 2, 3,
                    // 0, 1 and so on. A pass that yields nothing, as when the minimum exceeds the
                    // maximum, ends the stream.
                    do
                    {
                        first = false;

                        for (SqlMoney i = start; i >= m_MinValue && i <= m_MaxValue; i += m_Increment)
                        {
                            first = true;
                            yield return i;
                        }
                    } while (first);
                }

            }
            else
            {
                //handle non sequence

                Int64Generator generator = new Int64Generator(m_Parameters);

                generator.Seed = m_Seed;
                generator.Unique = m_Unique;
                generator.MinValue = ToLong((SqlMoney)m_MinValue.Value);
                generator.MaxValue = ToLong((SqlMoney)m_MaxValue.Value);

                IEnumerator enumerator = generator.GetNonNullEnumerator(null);

                while (enumerator.MoveNext())
                {
                    long value = (long) enumerator.Current;

                    // Math.Abs throws OverflowException for long.MinValue, so that value maps
                    // straight to SqlMoney.MinValue.
                    if (value == long.MinValue)
                    {
                        yield return SqlMoney.MinValue;
                    }
                    else
                    {
                        long absValue = Math.Abs(value);
                        int low = unchecked((int) absValue);
                        // The unchecked casts split the magnitude into the low and high 32-bit
                        // halves that the decimal constructor takes. With scale 4, 12345 becomes
                        // 1.2345, and it is negative when the long was.
                        int hi = unchecked((int) (absValue >> 32));

                        decimal d = new decimal(low, hi, 0, value < 0, 4);

                        yield return new SqlMoney(d);
                    }
                }
            }
        }

        private static long ToLong(SqlMoney val)
        {
            unchecked
            {
                decimal d = val.Value;
                // Combines the low and middle 32-bit words of the decimal's integer mantissa,
                // ignoring its scale and high word, then applies the sign. A mantissa of 12345
                // returns 12345, or -12345 for a negative value.
                int[] bits = decimal.GetBits(d);
                long l = (((long) ((uint) bits[0])) |
                          (long) ((ulong) ((ulong) ((uint) bits[1])) << 0x20));

                if (d >= 0)
                {
                    return l;
                }

                return -l;
            }
        }
    }
}
