/*
 * Produces bigint values, either as a stepped sequence or at random, optionally unique, defaulting
 * to the full Int64 range with a step of 1. Widths are held as ulong. A unique random span wider
 * than 2^30 is covered by a permutation of 2^30 slots spread with SpreadLong, and non-unique draws
 * use NextRandomLong.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Generators.Static;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataGenerator.Engine.Generators.Support;

namespace ZalriLio.SQLDataGenerator.Generators.Number
{
    [Generator(typeof (Int64), "SQL Type", "bigint", "Generates bigint (64-bit) values", DefaultScore = 3)]
    [SupportSqlType(SqlType.BigInt)]
    public class Int64Generator : BaseNumericGenerator<Int64, Int64>
    {
        public Int64Generator(GeneratorParameters parameters) : base(parameters)
        {
            m_Increment = 1;
            m_MinValue = Int64.MinValue;
            m_MaxValue = Int64.MaxValue;
        }

        public override UIGeneratorStyle UIGeneratorStyle {
            get { return UIGeneratorStyle.AutoGenerator; }
        }

        public override IEnumerator GetNumericEnumerator(GenerationSession session) {
            if (m_UseSequence) {
                Int64 start = (m_Increment >= 0 || m_MinValue == m_MaxValue) ? m_MinValue : m_MaxValue;
                if (m_Unique) {
                    if (m_Increment == 0) {
                        yield return start;
                    } else {
                        // The loop stops once i passes either bound.
                        for (Int64 i = start; i >= m_MinValue && i <= m_MaxValue; i += m_Increment) {
                            yield return i;
                        }
                    }
                } else {
                    bool generatedRows;
                    do {
                        generatedRows = false;
                        // Each pass restarts from start. The outer loop ends only when a pass
                        // yields nothing, as when the minimum exceeds the maximum.
                        for (Int64 i = start; i >= m_MinValue && i <= m_MaxValue; i += m_Increment) {
                            generatedRows = true;
                            yield return i;
                        }
                    } while (generatedRows);
                }
            } else {
                if (m_Unique) {
                    // As with int, the wrapped difference reads correctly as ulong; the full range
                    // gives 18446744073709551615.
                    ulong range = (ulong) (m_MaxValue - m_MinValue);
                    int maxrange = 1 << 30;
                    // Spans over 2^30 are sampled through 2^30 permuted slots, each passed with
                    // the full width and a seeded Random to SpreadLong, so at most 2^30 values
                    // come out.
                    if (range > (ulong) maxrange) {
                        var r = new Random(m_Seed);
                        foreach (int n in RandomSequence.UniqueValues(maxrange, m_Seed)) {
                            yield return m_MinValue + (Int64) RandomSequence.SpreadLong((uint) n, (uint) maxrange, range, r);
                        }
                    } else {
                        // Narrow spans are permuted fully. Here range is at most 2^30, so (Int32)
                        // range + 1 fits in an int.
                        foreach (int n in RandomSequence.UniqueValues((Int32) range + 1, m_Seed)) {
                            yield return m_MinValue + n;
                        }
                    }
                } else {
                    if (m_MinValue > m_MaxValue) {
                        yield break;
                    }
                    var r = new Random(m_Seed);
                    ulong range = (ulong) (m_MaxValue - m_MinValue);
                    // The width becomes an exclusive count for NextRandomLong, except at
                    // ulong.MaxValue, where adding one would wrap to zero.
                    if (range < ulong.MaxValue) {
                        range++;
                    }
                    while (true) {
                        var v = RandomSequence.NextRandomLong(r, range);
                        yield return m_MinValue + (Int64) v;
                    }
                }
            }
        }
    }
}
