/*
 * Turns a stream of 64-bit numbers into digit sequences of varying length, where each digit
 * indexes into an alphabet of range + 1 symbols. Init gives each length, from the minimum upward,
 * a consecutive block of numbers whose size is the alphabet size raised to that length, so shorter
 * lengths take the lowest numbers. The constructor sizes a unique Int64Generator to cover those
 * blocks. MoveNext shifts each drawn value to start at zero, and NextResult picks its block and
 * writes its digits into Current, of which ResultLength are valid.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ZalriLio.SQLDataGenerator.Generators
{
    internal class RandomByteSequence
    {
        private readonly IEnumerator m_LongEnumerator = null;
        private readonly Number.Int64Generator m_LongGenerator = null;
        private readonly int m_MaxLength;
        private readonly int m_MinLength;
        private readonly List<UInt64> m_Partitions;
        private readonly UInt64 m_Range;
        private readonly int m_Seed;
        private UInt64 m_MaxSequence;
        private int m_MinGenLength;
        private bool m_Overflow;

        public RandomByteSequence(ZalriLio.SQLDataGenerator.Engine.Generators.GeneratorParameters parameters, int seed, UInt32 range,
            int minLength, int maxLength)
        {
            m_Seed = seed;
            m_Range = range + 1UL;
            m_MinLength = minLength;
            m_MaxLength = maxLength;
            m_Partitions = new List<UInt64>();
            
            // Init must run first: it sets MaxPossibleLength, which sizes Current, and
            // m_MaxSequence, which bounds the number generator.
            Init();
            Current = new uint[MaxPossibleLength];

            m_LongGenerator = new Number.Int64Generator(parameters);
            m_LongGenerator.Seed = m_Seed;
            m_LongGenerator.Unique = true;

            if (m_MaxSequence > (ulong) Int64.MaxValue)
            {
                // When the count exceeds Int64.MaxValue the range is shifted down, since ~x+1
                // negates x. The minimum becomes -(m_MaxSequence - Int64.MaxValue), so the span
                // from it up to Int64.MaxValue holds as many values as 0 to m_MaxSequence.
                m_LongGenerator.MinValue = (~((Int64) m_MaxSequence - Int64.MaxValue) + 1);
                m_LongGenerator.MaxValue = Int64.MaxValue;
            }
            else
            {
                m_LongGenerator.MinValue = 0;
                m_LongGenerator.MaxValue = (long) m_MaxSequence;
            }
            m_LongEnumerator = m_LongGenerator.GetNonNullEnumerator(null);

        }

        #region Public Properties
        public Int32 ResultLength { get; private set; }

        public UInt32[] Current { get; }

        public Int32 MaxPossibleLength { get; private set; }
        #endregion

        #region Public Methods
        public bool MoveNext()
        {
            if (!m_LongEnumerator.MoveNext()) return false;

            UInt64 val;
            long nextVal = (long)m_LongEnumerator.Current;

            // Undoes the shift so the lowest generator value maps to 0: both branches compute
            // nextVal minus MinValue, so MinValue -5 with nextVal 3 gives 8.
            if (m_LongGenerator.MinValue < 0)
            {
                // two's complement negative
                if (nextVal >= 0)
                {
                    val = ((UInt64) (~(m_LongGenerator.MinValue) + 1L + nextVal));
                }
                else
                {
                    val = ((UInt64) (~(m_LongGenerator.MinValue - nextVal) + 1));
                }
            }
            else
            {
                val = ((UInt64)nextVal);
            }

            ResultLength = NextResult(val);

            return true;
        }
        #endregion

        #region Private Methods
        private void Init()
        {
            UInt64 cumulativeSum = 0;
            // A power or running total that exceeds UInt64 stops the loop, leaving blocks only for
            // the lengths that fit.
            for (int i = m_MinLength; i <= m_MaxLength; i++)
            {
                try
                {
                    // raise base to power to check for overflow mid sequence, as we want 
                    // shortest strings weighted more heavily
                    UInt64 tmp = 1;
                    checked
                    {
                        for (int j = 0; j < i; j++)
                        {
                            tmp *= m_Range;
                        }
                    }

                    checked
                    {
                        cumulativeSum += tmp;
                    }

                    m_Partitions.Add(cumulativeSum);
                }
                catch (OverflowException)
                {
                    m_Overflow = true;
                    break;
                }
            }

            // With overflow the whole UInt64 range is used, MaxPossibleLength counts alphabet-size
            // multiplications up to the overflow, and the minimum generated length is clamped to
            // it.
            if (m_Overflow)
            {
                m_MaxSequence = UInt64.MaxValue;
                try
                {
                    MaxPossibleLength = 0;
                    ulong tmp = 1;
                    int j = 0;
                    checked
                    {
                        while (true)
                        {
                            MaxPossibleLength++;
                            tmp *= m_Range;
                            j++;
                        }
                    }
                }
                catch (OverflowException)
                {
                    MaxPossibleLength++;
                }

                if (m_MinLength <= MaxPossibleLength)
                {
                    m_MinGenLength = m_MinLength;
                }
                else
                {
                    m_MinGenLength = MaxPossibleLength;
                }
            }
            else
            {
                m_MaxSequence = m_Partitions[m_Partitions.Count - 1] - 1;
                m_MinGenLength = m_MinLength;
                MaxPossibleLength = m_MinLength + m_Partitions.Count;
            }

        }

        private Int32 NextResult(UInt64 number)
        {
            UInt64 localSeq = number;
            Int32 currentLength = m_MinGenLength;

            var foundPartition = false;

            // Finds the first block whose running total exceeds the number, then subtracts the
            // previous total to get the position within that length. With 26 symbols and lengths 1
            // to 2 the totals are 26 and 702, so number 30 lands at position 4 with length minimum
            // plus 1.
            for (var i = 0; i < m_Partitions.Count; i++)
            {
                if (localSeq < m_Partitions[i])
                {
                    if (i > 0)
                    {
                        localSeq -= m_Partitions[i - 1];
                        currentLength = (m_MinGenLength) + i;
                    }
                    foundPartition = true;
                    break;
                }
            }
            // A number beyond every block, or any number when overflow left no blocks, is written
            // with MaxPossibleLength digits.
            if (!foundPartition)
            {
                if (m_Partitions.Count > 0)
                    localSeq -= m_Partitions[m_Partitions.Count - 1];

                currentLength = MaxPossibleLength;
            }

            // Writes the digits least significant first, so 4 at length 2 becomes 4, 0. Entries
            // past this length keep older values, so only ResultLength of them are read.
            for (var i = 0; i < currentLength; i++)
            {
                Current[i] = (UInt32)(localSeq % m_Range);
                localSeq /= m_Range;
            }

           return currentLength;

        }
        #endregion
    }
}
