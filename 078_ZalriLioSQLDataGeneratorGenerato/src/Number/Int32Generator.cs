/*
 * Produces int values, either as a stepped sequence or at random, optionally unique, defaulting to
 * the full Int32 range with a step of 1. Span widths are held as uint, so max minus min fits even
 * across the full range. Unique random draws over more than 2^30 values use a permutation of 2^30
 * slots, and each slot is spread over the wider span with RandomSequence.Spread.
 */
using System;
using System.Collections;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Generators.Static;
using ZalriLio.DalbeBex.Engine;
using System.Collections.Generic;
using ZalriLio.SQLDataGenerator.Engine.Generators.Support;

namespace ZalriLio.SQLDataGenerator.Generators.Number
{
    [Generator(typeof (Int32), "SQL Type", "int", "Generates int (32-bit) values", DefaultScore = 3)]
    [SupportSqlType(SqlType.Int)]
    public class Int32Generator : BaseNumericGenerator<Int32, Int32>
    {
        public Int32Generator(GeneratorParameters paramters) : base(paramters)
        {
            m_Increment = 1;
            m_MinValue = Int32.MinValue;
            m_MaxValue = Int32.MaxValue;
        }

        public override UIGeneratorStyle UIGeneratorStyle {
            get { return UIGeneratorStyle.AutoGenerator; }
        }

        public override IEnumerator GetNumericEnumerator(GenerationSession session) {
            Int32 start;
            if (m_UseSequence) {
                // A negative step starts at the maximum.
                start = (m_Increment >= 0 || m_MinValue == m_MaxValue) ? m_MinValue : m_MaxValue;
                if (m_Unique) {
                    if (m_Increment == 0) {
                        yield return start;
                    } else {
                        // The loop stops once i passes either bound.
                        for (Int32 i = start; i >= m_MinValue && i <= m_MaxValue; i += m_Increment) {
                            yield return i;
                        }
                    }
                } else {
                    bool generatedRows;
                    do {
                        generatedRows = false;
                        // Each pass restarts from start. The outer loop ends only when a pass
                        // yields nothing, as when the minimum exceeds the maximum.
                        for (Int32 i = start; i >= m_MinValue && i <= m_MaxValue; i += m_Increment) {
                            generatedRows = true;
                            yield return i;
                        }
                    } while (generatedRows);
                }
            } else {
                if (m_Unique) {
                    // In the default unchecked context the subtraction wraps, but the cast to uint
                    // recovers the true width: min -2147483648 and max 2147483647 give 4294967295.
                    uint range = (uint) (m_MaxValue - m_MinValue);
                    const int maxrange = 1 << 30;
                    // A span this wide is not permuted directly. Each of the 2^30 permuted slots
                    // is passed to Spread with the full width and a seeded Random, and the result
                    // is offset from the minimum.
                    if (range > (uint) maxrange) {
                        var r = new Random(m_Seed);
                        foreach (int n in RandomSequence.UniqueValues(maxrange, m_Seed)) {
                            yield return m_MinValue + (Int32) RandomSequence.Spread((uint) n, maxrange, range, r);
                        }
                    } else {
                        // Narrow spans are permuted in full over width + 1 offsets, so min 5 and
                        // max 7 yield 5, 6 and 7 in some order.
                        foreach (int n in RandomSequence.UniqueValues((Int32) range + 1, m_Seed)) {
                            yield return m_MinValue + n;
                        }
                    }
                } else {
                    if (m_MinValue > m_MaxValue) {
                        yield break;
                    }
                    var r = new Random(m_Seed);
                    uint range = (uint) (m_MaxValue - m_MinValue);
                    // The width becomes an exclusive count for NextRandom. A width of
                    // uint.MaxValue cannot grow by one, so it stays as it is.
                    if (range < uint.MaxValue) {
                        range++;
                    }
                    while (true) {
                        yield return m_MinValue + (Int32) RandomSequence.NextRandom(r, range);
                    }
                }
            }
        }
    }
}
