/*
 * Produces smallint values, either as a stepped sequence between the bounds or at random,
 * optionally without repeats. The defaults cover the whole Int16 range with a step of 1. Unique
 * random values come from a permutation of offsets, each added back to the minimum.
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
    [Generator(typeof (Int16), "SQL Type", "smallint", "Generates smallint (16-bit) values", DefaultScore = 3)]
    [SupportSqlType(SqlType.SmallInt)]
    public class Int16Generator : BaseNumericGenerator<Int16, Int16>
    {
        public Int16Generator(GeneratorParameters parameters) : base(parameters)
        {
            m_Increment = 1;
            m_MinValue = Int16.MinValue;
            m_MaxValue = Int16.MaxValue;
        }

        public override UIGeneratorStyle UIGeneratorStyle {
            get { return UIGeneratorStyle.AutoGenerator; }
        }

        public override IEnumerator GetNumericEnumerator(GenerationSession session) {
            if (m_UseSequence) {
                Int16 start = (m_Increment >= 0 || m_MinValue == m_MaxValue) ? m_MinValue : m_MaxValue;
                if (m_Unique) {
                    if (m_Increment == 0) {
                        yield return start;
                    } else {
                        // The step is taken in int so it cannot wrap; passing either bound
                        // ends the loop.
                        for (int i = start; i >= m_MinValue && i <= m_MaxValue; i += m_Increment) {
                            yield return (Int16) i;
                        }
                    }
                } else {
                    bool generatedRows;
                    do {
                        generatedRows = false;
                        // Here the counter is Int16 itself. Each pass restarts at start, and the
                        // outer loop ends only when a pass yields nothing.
                        for (Int16 i = start; i >= m_MinValue && i <= m_MaxValue; i += m_Increment) {
                            generatedRows = true;
                            yield return i;
                        }
                    } while (generatedRows);
                }
            } else if (m_Unique) {
                // The range size is computed in int, so the full Int16 range gives 65536 offsets.
                // Each offset is shifted by the minimum; for example, offset 0 yields -32768.
                foreach (int n in RandomSequence.UniqueValues(m_MaxValue - m_MinValue + 1, m_Seed)) {
                    yield return (Int16) (n + m_MinValue);
                }
            } else {
                // An empty range yields nothing instead of reaching Random.Next, which throws when
                // its lower bound exceeds its upper one.
                if (m_MinValue > m_MaxValue) {
                    yield break;
                }
                var r = new Random(m_Seed);
                while (true) {
                    // Next excludes its upper bound, hence max + 1, which is computed in int so
                    // 32767 + 1 does not wrap.
                    yield return (Int16) r.Next(m_MinValue, m_MaxValue + 1);
                }
            }
        }
    }
}
